/*
 * Search criteria for proceeds records, held in plain auto-properties whose attributes carry
 * formatting, validation and allowed-value paths. Most ranges come as From/To pairs. State choices
 * are supplied by the caller through StateAllowedValues. Closing-agent choices are built on first
 * request from the service provider and then cached for the instance's lifetime.
 */
#region using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using GarroTix.Select.Client;
using GarroTix.Select.Client.Enumerations;
using GarroTix.Select.Client.Positions;
using GarroTix.Select.Client.Profiles;
using GarroTix.Select.Client.Security;
using GarroTix.Select.Client.Validations;

using GarroTix.ClientModel;
using GarroTix.ClientModel.Validations;

using AllowedValuesAttribute = GarroTix.ClientModel.Validations.AllowedValuesAttribute;

#endregion

namespace GarroTix.ProceedsTracking.Client
{
	class RecordSearch
	{
		/// <summary>
		/// The provider is kept for the closing-agent lookup. Defaults are no profiles, Individual
		/// organization type and CorrectionStatusType.NA.
		/// </summary>
		public RecordSearch(IServiceProvider sp)
		{
			_serviceProvider = sp;

			Profiles = null;
			OrganizationType = OrganizationType.Individual;

			CorrectionStatus = CorrectionStatusType.NA;
		}

		IServiceProvider _serviceProvider;

		public IProfileInfo[] Profiles { get; set; }
		public string TCC { get; set; }

		public string PayerTaxID { get; set; }

		[DefaultValue(false)]
		public bool HasCopyBeenGivenToSeller { get; set; }
		[DefaultValue(false)]
		public bool IsSolicitationSigned { get; set; }
		[DefaultValue(false)]
		public bool IsExempt { get; set; }

		public CorrectionStatusType CorrectionStatus { get; set; }

		public string OrderNumber { get; set; }
		public string NameControl { get; set; }
		/// <summary>
		/// Nullable, so a search can leave payee type unset, unlike OrganizationType, which always
		/// holds a value.
		/// </summary>
		public PayeeType? PayeeType { get; set; }
		public OrganizationType OrganizationType { get; set; }
		public string Name { get; set; }
		public string Name2 { get; set; }
		[TaxIDValidation(Message = "The TaxID must in the format of an SSN (999-99-9999) or TIN (99-9999999)")]
		public string TIN { get; set; }
		[TaxIDValidation(Message = "The TaxID must in the format of an SSN (999-99-9999) or TIN (99-9999999)")]
		public string TIN2 { get; set; }

		[DefaultValue(false)]
		public bool IsForeign { get; set; }
		public string Address { get; set; }
		public string City { get; set; }
		[AllowedValues("path://./GetStateAllowedValues", DisplayMembersAs = "Code, Name", DisplayMembers = "Code, Description")]
		public IState State { get; set; }
        /// <summary>
        /// Set by the caller. GetStateAllowedValues returns it as it stands, so it is null until
        /// assigned.
        /// </summary>
        public List <IState> StateAllowedValues { get; set; }
        private List<IState> GetStateAllowedValues()
        {
            return StateAllowedValues;
        }

        [Format(FormatterKind.Mask, "00000-9999", Message = "Zip code should contain 5 or 9 digits.")]
        [PatternMatch("^[0-9]{5}$|^[0-9]{5}[-][0-9]{4}$", Message = "Invalid Format. Zip code should contain 5 or 9 digits.")]
        public string Zip { get; set; }
		public string ForeignAddress { get; set; }

		[DefaultValue(false)]
		public bool ForeignPerson { get; set; }

		public string LegalDescription { get; set; }

		public Date? SettlementDateFrom { get; set; }
		public Date? SettlementDateTo { get; set; }

		/// <summary>
		/// Currency amounts are limited to 14 digits with 2 decimals and must be non-negative.
		/// </summary>
		[Format(FormatterKind.Currency, "Symbol=$;GroupSize=3;GroupSeparator=,;DecimalSize=2;DecimalSeparator=.;DisplayZeroAs=;AllowNegatives=false")]//no negative for sale price
		[DecimalPrecision(14, 2, Range.NonNegative)]
		public decimal? SalePriceFrom { get; set; }

		[Format(FormatterKind.Currency, "Symbol=$;GroupSize=3;GroupSeparator=,;DecimalSize=2;DecimalSeparator=.;NegativePattern=();DisplayZeroAs=;AllowNegatives=false")]//no negative for sale price
		[DecimalPrecision(14, 2, Range.NonNegative)]
		public decimal? SalePriceTo { get; set; }

		[DefaultValue(false)]
		public bool ExcludeZeroProceeds { get; set; }

		[DefaultValue(false)]
		public bool PropertyOrServiceReceived { get; set; }

		[Format(FormatterKind.Currency, "Symbol=$;GroupSize=3;GroupSeparator=,;DecimalSize=2;DecimalSeparator=.;NegativePattern=();DisplayZeroAs=;AllowNegatives=false")]//no negative for proceeds and buyers part of tax
		[DecimalPrecision(14, 2, Range.NonNegative)]
		public decimal? BuyersPartOfTaxFrom { get; set; }

		[Format(FormatterKind.Currency, "Symbol=$;GroupSize=3;GroupSeparator=,;DecimalSize=2;DecimalSeparator=.;NegativePattern=();DisplayZeroAs=;AllowNegatives=false")]//no negative for proceeds and buyers part of tax
		[DecimalPrecision(14, 2, Range.NonNegative)]
		public decimal? BuyersPartOfTaxTo { get; set; }

		public string SpecialData { get; set; }

		[DefaultValue(false)]
		public bool ExceptionsOnly { get; set; }

		[AllowedValues("path://./ClosingAgentAllowedValues", DisplayMembersAs = "Full Name, User Name", DisplayMembers = "FullName,Name")]
		public ISecurityIdentity ClosingAgent { get; set; }

		List<ISecurityIdentity> _closingAgents;

		/// <summary>
		/// Returns null when no provider was given. Otherwise the list is built once and cached, so
		/// later changes to users or positions are not seen by this instance.
		/// </summary>
		private List<ISecurityIdentity> ClosingAgentAllowedValues()
		{
			if (_serviceProvider != null && _closingAgents == null)
			{
				SelectServer selectsvr = _serviceProvider.GetService<SelectServer>();
				ISecurityManager security = selectsvr.GetService<ISecurityManager>();

				IPositionManager posmgr = selectsvr.GetService<IPositionManager>();
				// Finds the position whose ID equals EscrowOfficerCloserPositionID. If none
				// exists, the list is empty apart from the null entry.
				var closingAgentPosition = posmgr.Positions.Where(p => p.ID == Constants.EscrowOfficerCloserPositionID).FirstOrDefault();

				if (closingAgentPosition != null)
				{
					// Keeps identities that are not groups, not deleted, enabled and not system
					// accounts, and that hold that position, ordered by Name.
					_closingAgents = security.Identities.Where(si => !si.IsGroup && !si.Deleted && si.Enabled && !si.IsSystem).HavingPosition(closingAgentPosition).OrderBy(si => si.Name).ToList();
				}
				else
				{
					_closingAgents = new List<ISecurityIdentity>();
				}

				// A null entry is appended last, so the cached list always holds at least one item
				// and null follows the named agents.
				_closingAgents.Add(null);
			}

			return _closingAgents;
		}
	}
}
