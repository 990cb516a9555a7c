namespace GarroTix.ProceedsTracking.Client
{
    using System;
    using System.ComponentModel;
    using ClientModel;
    using ClientModel.Validations;
    using Select.Client;
    using Select.Client.Enumerations;
    using Select.Client.Queries;
    using Select.Client.Security;
    using Select.Client.Profiles;

    /// <summary>
    /// Contains the searchable fields of the 1099-S records.
    /// </summary>
    [QuerySourceContract]
    public interface IPro1099RecordSearchFields
    {
        /// <summary>
        /// True if the seller is exempt from 1099 filing.
        /// </summary>
        [QuerySourceMember(Name = "Is Exempt")]
        bool? IsExempt
        {
            // The members here are nullable so that search results can leave a value unset.
            // Validation uses its own record type, which declares non-nullable flags.
            get;
        }

        /// <summary>
        /// True if the 1099-S has been furnished to the seller.
        /// </summary>
        [QuerySourceMember(Name = "Is 1099-S Furnished To Seller")]
        bool? HasCopyBeenGivenToSeller
        {
            get;
        }
        
        /// <summary>
        /// True if the tax ID solicitation has been signed.
        /// </summary>
        [QuerySourceMember(Name = "Is Tax ID Solicitation Signed")]
        bool? IsSolicitationSigned
        {
            get;
        }
        
        /// <summary>
        /// True if the address is foreign.
        /// </summary>
        [QuerySourceMember(Name = "Is Foreign Address")]
        bool? IsForeign
        {
            get;
        }
        
        /// <summary>
        /// True if property or services were received.
        /// </summary>
        [QuerySourceMember(Name = "Is Property or Services Received")]
        bool? PropertyOrServiceReceived
        {
            get;
        }
        
        /// <summary>
        /// The 1099 seller's order number
        /// </summary>
        [QuerySourceMember(Name = "Order Number")]
        string OrderNumber
        {
            get;
        }

        /// <summary>IRS name control of the payee</summary>
        [QuerySourceMember(Name = "IRS Name Control")]
        string IRSNameControl
        {
            get;
        }

        /// <summary>
        /// Gets the name of this payee.
        /// </summary>
        /// <value>The seller name.</value>
        [QuerySourceMember(Name = "Seller Name")]
        string SellerName
        {
            get;
        }
        
        /// <summary>
        /// Gets the continued portion of the name of this payee.
        /// </summary>
        /// <value>The seller name cont'd.</value>
        [QuerySourceMember(Name = "Seller Name continuation")]
        string SellerNameContinued
        {
            get;
        }

        /// <summary>
        /// Gets the payee tax ID (TIN).
        /// </summary>
        /// <value>The seller tax ID.</value>
        [QuerySourceMember(Name = "Tax ID")]
        string TaxID
        {
            get;
        }
        
        /// <summary>
        /// Contains the second tax ID for the record.
        /// </summary>
        [QuerySourceMember(Name = "Tax ID continuation")]
        string TaxID2
        {
            get;
        }
                
        /// <summary>
        /// Gets the address.
        /// </summary>
        [QuerySourceMember(Name = "Address")]
        string Address
        {
            get;
        }
        
        /// <summary>
        /// Gets the city.
        /// </summary>
        /// <value>The city.</value>
        [QuerySourceMember(Name = "City")]
        string City
        {
            get;
        }
                
        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>The state.</value>
        [QuerySourceMember, AllowedValues("provider://./{95AA5AA3-BC3E-4B5E-974C-AC8D64EC2672}", DisplayMembers = "Code, Description", DisplayMembersAs = "Code, Name", KeyMember = "Value")]
        IState State
        {
            // The state's allowed values come from a provider. The list shows Code and Description
            // under the headings Code and Name, and the Value member is stored as the key.
            get;
        }

        /// <summary>
        /// The zip code.
        /// </summary>
        /// <value>The zip.</value>
        [QuerySourceMember(Name = "Zip")]
        string Zip
        {
            get;
        }
        
        /// <summary>
        /// Gets the foreign address.
        /// </summary>
        /// <value>The foreign address.</value>
        [QuerySourceMember(Name = "Foreign Address")]
        string ForeignAddress
        {
            get;
        }

        /// <summary>
        /// Gets the legal description the payee is attached to. 
        /// </summary>
        [QuerySourceMember(Name = "Legal Description")]
        string LegalDescription
        {
            get;
        }

        /// <summary>
        /// Gets the special data entries.
        /// </summary>
        [QuerySourceMember(Name = "Special data entries")]
        string SpecialData
        {
            get;
        }

        /// <summary>
        /// Settlement/close date as entered in transaction
        /// </summary>
        [QuerySourceMember(Name = "Settlement Date")]
        Date? SettlementDate
        {
            // A null date on a non-exempt record produces the settlement date warning.
            get;
        }

        /// <summary>
        /// The gross proceeds (sale price) to the seller.
        /// </summary>
        [QuerySourceMember(Name = "Gross Proceeds")]
        decimal? SalePrice
        {
            // Null or zero gross proceeds raise a warning unless property or services were
            // received.
            get;
        }

        /// <summary>
        /// Gets the buyer's portion of real property tax paid for the seller
        /// </summary>
        /// <value>The buyers part of tax.</value>
        [QuerySourceMember(Name = "Buyer's Part Of R/E Tax")]
        decimal? BuyersPartOfTax
        {
            get;
        }

        /// <summary>
        /// Gets the closing agent.
        /// </summary>
        /// <value>The closing agent.</value>
        [QuerySourceMember(Name = "Escrow officer/closer"), Editor("GarroTix.Select.Controls.SecurityIdentifierEscrowOfficerTypeEditor, GarroTix.Select.Controls", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        SecurityIdentifier? ClosingAgent
        {
            // This field is edited with a type editor that is loaded by name. The type and
            // assembly names must stay resolvable at runtime.
            get;
        }

        /// <summary>
        /// Gets the type of the payee. 
        /// </summary>
        [QuerySourceMember(Name = "Tax ID type")]
        PayeeType? PayeeType
        {
            get;
        }

        /// <summary>
        /// Gets the organization type for this seller.
        /// </summary>
        [QuerySourceMember(Name = "Organization type")]
        OrganizationType? OrganizationType
        {
            get;
        }
        
        /// <summary>
        /// Gets the correction status of this seller.
        /// </summary>
        [QuerySourceMember(Name = "Correction Status")]
        CorrectionStatusType? CorrectionStatus
        {
            // NA is -1 and shows as a blank display name. Zero means the return is not a
            // correction. Values 1 and 2 mark the parts of a two-part correction.
            get;
        }

        /// <summary>
        /// Gets whether or not the 1099-S Seller is a foreign person
        /// </summary>
        [QuerySourceMember(Name = "Foreign Person")]
        bool? ForeignPerson
        {
            get;
        }

        /// <summary>
        /// Gets the profile ID of the underlying profile this record belongs to.
        /// </summary>
        [QuerySourceMember(Name = "Owning Profile")]
        ProfileIdentifier? ProfileID
        {
            get;
        }
    }
}
