/*
 * Payee data for a proceeds record, kept on a DomainObject that routes every read and write
 * through GetProperty/SetProperty and serializes its fields as data members. Choosing Type
 * cascades to OrganizationType and TINType, and setting OrganizationType in turn sets the parent
 * record's IsExempt flag when that record has no OrderID. The ICanReset members tell whether a
 * field may revert, using the parent record's SellerID and its tagged values. GetProperties wraps
 * every descriptor in a CanResetPropertyDescriptor.
 */
#region using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

using GarroTix.ProceedsTracking.Client.Validations;

using GarroTix.ClientModel;
using GarroTix.ClientModel.Validations;

using GarroTix.Select.Client.Validations;

using AllowedValuesAttribute = GarroTix.ClientModel.Validations.AllowedValuesAttribute;

#endregion

namespace GarroTix.ProceedsTracking.Client
{
	[DataContract(Namespace = Constants.ProceedTrackingNamespaceV1)]
	class Payee : DomainObject, IPayee, ICanReset
	{
		/// <summary>
		/// Back-reference used for OrderID, SellerID, IsExempt and tag lookups; it is also
		/// serialized with the payee.
		/// </summary>
		[DataMember(Name = "ParentRecord")]
		internal Record _parentRecord;

		/// <summary>
		/// New payees start as an individual with a Social Security identifier and no name or TIN
		/// text.
		/// </summary>
		public Payee(Record parentRecord, IServiceProvider site)
			: base(site)
		{
			_parentRecord = parentRecord;
			_type = PayeeType.Individual;
			_organizationType = OrganizationType.Individual;
			_name = null;
			_name2 = null;
			_nameControl = null;
			_tin = null;
			_tin2 = null;
			_tintype = TaxIdentifierType.SocialSecurity;
		}

		#region Public Properties
		[DataMember(Name = "Type")]
		private PayeeType _type;
		[PayeeReadOnlyValidation, PayeeFromOrderConstraint]
		public PayeeType Type
		{
			get
			{
				return GetProperty("Type", _type);
			}
			set
			{
				SetProperty("Type", ref _type, value);

				// The dependent fields are assigned inside a DisableConstraints scope, which is
				// disposed when the block ends. Each assignment runs its own setter, so the
				// OrganizationType setter below also runs and can change the parent's IsExempt.
				using (DisableConstraints())
				{
					// Individual maps to Individual/SocialSecurity. Any other payee type maps to
					// Corporation/TaxIdentifier.
					if (value == PayeeType.Individual)
					{
						OrganizationType = OrganizationType.Individual;
						TINType = TaxIdentifierType.SocialSecurity;
					}
					else
					{
						OrganizationType = OrganizationType.Corporation;
						TINType = TaxIdentifierType.TaxIdentifier;
					}
				}
			}
		}

		[DataMember(Name = "OrganizationType")]
		private OrganizationType _organizationType;
		[AllowedValues("path://./OrganizationTypeAllowedValues"), PayeeReadOnlyValidation, PayeeFromOrderConstraint, OrganizationTypeReadOnlyConstraint]
		public OrganizationType OrganizationType
		{
			get
			{
				return GetProperty("OrganizationType", _organizationType);
			}
			set
			{
				SetProperty("OrganizationType", ref _organizationType, value);
				// IsExempt follows the organization type only while the record has no OrderID.
				// Records with an OrderID keep their current IsExempt value.
				if (!_parentRecord.OrderID.HasValue)
				{
					// The scope is opened on the parent record because the field being written
					// belongs to the parent, not to this payee.
					using (_parentRecord.DisableConstraints())
					{
						if (value == OrganizationType.Corporation)
						{
							_parentRecord.IsExempt = true;
						}
						else
						{
							_parentRecord.IsExempt = false;
						}
					}
				}
			}
		}
		/// <summary>
		/// Source for the AllowedValues path on OrganizationType. The list is sized to the enum's
		/// count but holds only the eight non-individual types, so Individual is never offered.
		/// </summary>
		private List<OrganizationType> OrganizationTypeAllowedValues()
		{
			Array types = Enum.GetValues(typeof(OrganizationType));
			List<OrganizationType> allowedValues = new List<OrganizationType>(types.Length);

			allowedValues.Add(OrganizationType.Corporation);
			allowedValues.Add(OrganizationType.LimitedLiabilityCorp);
			allowedValues.Add(OrganizationType.LimitedLiabilityCompany);
			allowedValues.Add(OrganizationType.LimitedPartnership);
			allowedValues.Add(OrganizationType.Partnership);
			allowedValues.Add(OrganizationType.Trust);
			allowedValues.Add(OrganizationType.Estate);
			allowedValues.Add(OrganizationType.Other);
			return allowedValues;
		}

		[DataMember(Name = "Name")]
		private string _name;
		[StringLengthValidation(Minimum = 0, Maximum = 40, Message = "The seller name can only be 40 characters."), PayeeReadOnlyValidation]
		public string Name
		{
			get
			{
				return GetProperty("Name", _name);
			}
			set
			{
				SetProperty("Name", ref _name, value);
			}
		}

		[DataMember(Name = "Name2")]
		private string _name2;
		[StringLengthValidation(Minimum = 0, Maximum = 40, Message = "The seller name continuation can only be 40 characters."), PayeeReadOnlyValidation]
		public string Name2
		{
			get
			{
				return GetProperty("Name2", _name2);
			}
			set
			{
				SetProperty("Name2", ref _name2, value);
			}
		}

		[DataMember(Name = "NameControl")]
		private string _nameControl;
		[StringLengthValidation(Minimum = 0, Maximum = 4, Message = "The name control can only be 4 characters."), PayeeReadOnlyValidation, PatternMatch("^[a-zA-Z0-9]*$", Message="The name should contain only alphanumeric characters.")]
		public string NameControl
		{
			get
			{
				return GetProperty("NameControl", _nameControl);
			}
			set
			{
				SetProperty("NameControl", ref _nameControl, value);
			}
		}

		[DataMember(Name = "TIN")]
		private string _tin;
		[TaxIDValidation(Message = "The TaxID must in the format of an SSN (999-99-9999) or TIN (99-9999999)"),
		ValidValue("path://./TINValidValue"), MaxLength(11), PayeeReadOnlyValidation, PayeeFromOrderConstraint]
		public string TIN
		{
			get
			{
				return GetProperty("TIN", _tin);
			}
			set
			{
				SetProperty("TIN", ref _tin, value);
			}
		}

		[DataMember(Name = "TIN2")]
		private string _tin2;
		[TaxIDValidation(Message = "The second TaxID must in the format of an SSN (999-99-9999) or TIN (99-9999999)"),
		ValidValue("path://./TINValidValue"), MaxLength(11), PayeeReadOnlyValidation, PayeeFromOrderConstraint]
		public string TIN2
		{
			get
			{
				return GetProperty("TIN2", _tin2);
			}
			set
			{
				SetProperty("TIN2", ref _tin2, value);
			}
		}

		/// <summary>
		/// Validation handler named by the ValidValue paths on TIN and TIN2. It marks the value
		/// invalid when every character after dash removal equals the first character. Null or
		/// empty values pass unchanged.
		/// </summary>
		internal void TINValidValue( object sender, ValidValueEventArgs e )
		{
			string taxid = e.NewValue as string;

			if (!string.IsNullOrEmpty(taxid))
			{
				string firstDigit = taxid.Substring(0, 1);
				taxid = taxid.Replace("-", "");

				// For example, "111-11-1111" gives firstDigit "1" and "111111111". Removing every
				// "1" leaves length 0, so the value is rejected. "123-45-6789" leaves eight
				// characters and passes.
				if (taxid.Replace(firstDigit, "").Length == 0)
				{
					e.IsValid = false;
					e.Message = "SSN values must not contain all the same digits.";
				}
			}
		}

		[DataMember(Name = "TINType")]
		private TaxIdentifierType _tintype;
		[PayeeReadOnlyValidation]
		public TaxIdentifierType TINType
		{
			get
			{
				return GetProperty("TINType", _tintype);
			}
			set
			{
				SetProperty("TINType", ref _tintype, value);
			}
		}
		#endregion

		#region ICanReset
		/// <summary>
		/// With a SellerID, name fields may reset only when the user typed a value that differs
		/// from the record's tagged value. Without a SellerID they always may. Type and
		/// OrganizationType may reset only without a SellerID and when they differ from Individual
		/// and Corporation respectively. Any other property name may reset only when there is no
		/// SellerID.
		/// </summary>
		bool ICanReset.CanReset(string property)
		{
			switch (property)
			{
				case "Type":
					return !_parentRecord.SellerID.HasValue && _type != PayeeType.Individual;

				case "OrganizationType":
					return !_parentRecord.SellerID.HasValue && _organizationType != OrganizationType.Corporation;

				case "NameControl":
					return _parentRecord.SellerID.HasValue ? GetIsUserEntered(_nameControl, "ProFormNameControl") : true;

				case "Name":
					return _parentRecord.SellerID.HasValue ? GetIsUserEntered(_name, "ProFormName") : true;

				case "Name2":
					return _parentRecord.SellerID.HasValue ? GetIsUserEntered(_name2, "ProFormName2") : true;

				default:
					return !_parentRecord.SellerID.HasValue;
			}
		}

		void ICanReset.Reset(string property)
		{
			// The scope is opened only when CanReset allows it.
			if (((ICanReset)this).CanReset(property))
			{
				using (DisableConstraints())
				{
				}
			}
		}

		/// <summary>
		/// True when the value is non-empty and does not equal the parent record's tag of that
		/// name. An empty value counts as not user-entered.
		/// </summary>
		private bool GetIsUserEntered(string value, string tag)
		{
			return !string.IsNullOrEmpty(value) && value != ((IRecord)_parentRecord).GetTag(tag);
		}
		#endregion

		protected override IEnumerable<PropertyDescriptor> GetProperties()
		{
			// Passing true reads the class's declared properties without consulting a custom type
			// descriptor on this instance.
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(this, true);
			List<PropertyDescriptor> newProperties = new List<PropertyDescriptor>();
			foreach (PropertyDescriptor prop in properties)
			{
				newProperties.Add(new CanResetPropertyDescriptor(prop));
			}
			return newProperties;
		}
	}
}
