/*
 * Address and legal description of the property tied to a proceeds record, stored on a
 * DomainObject through GetProperty/SetProperty. Switching IsForeign blanks whichever address
 * fields no longer apply. The Zip setter trims one input shape before storing. CanReset compares
 * current values against the parent record's tags when a SellerID exists, and GetProperties
 * exposes every property through CanResetPropertyDescriptor.
 */
#region using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

using GarroTix.ProceedsTracking.Client.Validations;

using GarroTix.ClientModel;
using GarroTix.ClientModel.Validations;

using GarroTix.Select.Client;
using GarroTix.Select.Client.Enumerations;

using AllowedValuesAttribute = GarroTix.ClientModel.Validations.AllowedValuesAttribute;
#endregion

namespace GarroTix.ProceedsTracking.Client
{
	[DataContract(Namespace = Constants.ProceedTrackingNamespaceV1)]
	class Property : DomainObject, IProperty, ICanReset
	{
		/// <summary>
		/// Parent record supplying SellerID and the tag values used by CanReset.
		/// </summary>
		[DataMember(Name = "ParentRecord")]
		internal Record _parentRecord;

		public Property(Record parentRecord, IServiceProvider site)
			: base(site)
		{
			_parentRecord = parentRecord;
			_isForeign = false;
			_address = null;
			_city = null;
			_state = null;
			_zip = null;
			_foreignAddress = null;
			_legalDescription = null;
		}

		#region Public Properties

		[DataMember(Name = "IsForeign")]
		private bool _isForeign;
		[PropertyReadOnlyValidation, DefaultValue(false)]
		public bool IsForeign
		{
			get
			{
				return GetProperty("IsForeign", _isForeign);
			}
			// Both branches run inside a DisableConstraints scope. Foreign property sets City,
			// State and Zip to empty strings, and a domestic one sets ForeignAddress to an empty
			// string, each through its own setter.
			set
			{
				SetProperty("IsForeign", ref _isForeign, value);
				using (DisableConstraints())
				{
					if (value)
					{
						City = string.Empty;
						State = string.Empty;
						Zip = string.Empty;
					}
					else
					{
						ForeignAddress = string.Empty;
					}
				}
			}
		}

		[DataMember(Name = "Address")]
		private string _address;
		[StringLengthValidation(Minimum = 0, Maximum = 100, Message = "The address can only be 100 characters."), PropertyReadOnlyValidation]
		public string Address
		{
			get
			{
				return GetProperty("Address", _address);
			}
			set
			{
				SetProperty("Address", ref _address, value);
			}
		}

		[DataMember(Name = "City")]
		private string _city;
		[StringLengthValidation(Minimum = 0, Maximum = 40, Message = "The city can only be 40 characters."), PropertyReadOnlyValidation, SupportedValidation]
		public string City
		{
			get
			{
				return GetProperty("City", _city);
			}
			set
			{
				SetProperty("City", ref _city, value);
			}
		}

		[DataMember(Name = "State")]
		private string _state;
		[StringLengthValidation(Minimum = 0, Maximum = 2, Message = "The state can only be 2 characters."),
		AllowedValues("path://./StateAllowedValues", DisplayMembers = "Code, Description", DisplayMembersAs = "Code, Name", KeyMember = "Code"), PropertyReadOnlyValidation, SupportedValidation]
		public string State
		{
			get
			{
				return GetProperty("State", _state);
			}
			set
			{
				SetProperty("State", ref _state, value);
			}
		}
		/// <summary>
		/// The state list comes from the site's IEnumManager service and is rebuilt on every call.
		/// </summary>
		private List<IState> StateAllowedValues()
		{
			IEnumManager enumManager = Site.GetService<IEnumManager>();
			return enumManager.GetEnum<IState>().Values.ToList();
		}

		[DataMember(Name = "Zip")]
		private string _zip;
		[Format(FormatterKind.Mask),
		PatternMatch("^[0-9]{5}$|^[0-9]{5}[-][0-9]{4}$", Message = "Invalid Format. Zip code should contain 5 or 9 digits."),
		PropertyReadOnlyValidation, SupportedValidation]
		public string Zip
		{
			get
			{
				return GetProperty("Zip", _zip);
			}
			set
			{
				// A six-character value keeps only its first five characters. For example,
				// "12345-" becomes "12345", which then matches the five-digit pattern. Lengths 5
				// and 10 are stored as given.
				if (!string.IsNullOrEmpty(value) && value.Length == 6)
				{
					value = value.Substring(0, 5);
				}
				SetProperty("Zip", ref _zip, value);
			}
		}

		[DataMember(Name = "ForeignAddress")]
		private string _foreignAddress;
		[StringLengthValidation(Minimum = 0, Maximum = 100, Message = "The foreign address can only be 100 characters."), PropertyReadOnlyValidation, SupportedValidation]
		public string ForeignAddress
		{
			get
			{
				return GetProperty("ForeignAddress", _foreignAddress);
			}
			set
			{
				SetProperty("ForeignAddress", ref _foreignAddress, value);
			}
		}

		[DataMember(Name = "LegalDescription")]
		private string _legalDescription;
		[StringLengthValidation(Minimum = 0, Maximum = 39, Message = "The legal description can only be 39 characters."), PropertyReadOnlyValidation, PropertyFromOrderConstraint]
		public string LegalDescription
		{
			get
			{
				return GetProperty("LegalDescription", _legalDescription);
			}
			set
			{
				SetProperty("LegalDescription", ref _legalDescription, value);
			}
		}
		#endregion

		#region ICanReset
		bool ICanReset.CanReset(string property)
		{
			switch (property)
			{
				// IsForeign may reset only while it is true. With a SellerID, its text form "True"
				// must also differ from the ProFormIsForeign tag.
				case "IsForeign":
					if (_isForeign)
					{
						return _parentRecord.SellerID.HasValue ? GetIsUserEntered(_isForeign.ToString(), "ProFormIsForeign") : true;
					}
					return false;

				case "Zip":
					// A Zip that is null, empty or only dashes is never resettable. Otherwise,
					// with a SellerID, it must differ from the ProFormZip tag.
					if (_zip != null && !string.IsNullOrEmpty(_zip.Replace("-", "")))
					{
						return _parentRecord.SellerID.HasValue ? _zip != ((IRecord)_parentRecord).GetTag("ProFormZip") : true;
					}
					return false;

				case "Address":
					return _parentRecord.SellerID.HasValue ? GetIsUserEntered(_address, "ProFormAddress") : true;

				case "City":
					return _parentRecord.SellerID.HasValue ? GetIsUserEntered(_city, "ProFormCity") : true;

				case "State":
					return _parentRecord.SellerID.HasValue ? GetIsUserEntered(_state, "ProFormState") : true;

				case "ForeignAddress":
					return _parentRecord.SellerID.HasValue ? GetIsUserEntered(_foreignAddress, "ProFormForeignAddress") : true;

				// Properties without a case, such as LegalDescription, may reset only when there
				// is no SellerID.
				default:
					return !_parentRecord.SellerID.HasValue;
			}
		}

		void ICanReset.Reset(string property)
		{
			if (((ICanReset)this).CanReset(property))
			{
				using (DisableConstraints())
				{
				}
			}
		}

		/// <summary>
		/// Non-empty and different from the parent's tagged value. Empty values never count as
		/// user-entered.
		/// </summary>
		private bool GetIsUserEntered(string value, string tag)
		{
			return !string.IsNullOrEmpty(value) && value != ((IRecord)_parentRecord).GetTag(tag);
		}

		#endregion

		protected override IEnumerable<PropertyDescriptor> GetProperties()
		{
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
