/*
 * Declares the client-side contract for proceeds tracking: search column names, a progress
 * callback, the manager interface, the record shapes it hands out, and the enums those records and
 * tax-file runs use. Callers get query results as IRecordInfo from IProceedsManager.Records, open
 * or create an editable IRecord, and send changes back through ApplyChanges or Delete.
 * CreateIRSTaxFile takes a ReportProgressDelegate, writes the file into the MemoryStream passed by
 * reference, and reports the outcome as an IRSTaxFileCreationStatus. The column name strings on
 * IRecordInfo and the RecordSearchFields constants are the same literal text.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using GarroTix.Select.Client.Queries;
using GarroTix.Select.Client.Profiles;
using GarroTix.Select.Client.Notes;
using GarroTix.ClientModel;
using GarroTix.ClientModel.ComponentModel;
using GarroTix.ClientModel.Linq;
using GarroTix.Select.Client.Security;
using System.IO;
using System.Runtime.InteropServices;

namespace GarroTix.ProceedsTracking.Client
{
    /// <summary>
    /// Represents a set of name strings used in queries.
    /// </summary>
    /// <remarks>
    /// These constants are used to identify specific columns in the result set.
    /// </remarks>
    public static class RecordSearchFields
    {
        /// <summary>
        /// Several of these strings are character-for-character identical to QueryResultMember
        /// names on IRecordInfo, such as "Is Exempt" and "Order Number". Renaming one side without
        /// the other stops a lookup by this constant from matching that column.
        /// </summary>
        public const string IsExempt = "Is Exempt";
        public const string HasCopyBeenGivenToSeller = "Is 1099-S Furnished To Seller";
        public const string IsSolicitationSigned = "Is Tax ID Solicitation Signed";
        public const string IsForeign = "Is Foreign Address";
        public const string ForeignPerson = "Foreign Person";
        public const string PropertyOrServiceReceived = "Is Property or Services Received";

        public const string OrderNumber = "Order Number";
        public const string NameControl = "IRS Name Control";

        public const string Name = "Seller Name";
        public const string Name2 = "Seller Name continuation";
        public const string Tin = "Tax ID";
        public const string Tin2 = "Tax ID continuation";
        public const string Address = "Address";
        public const string City = "City";
        public const string State = "State";
        public const string Zip = "Zip";
        public const string ForeignAddress = "Foreign Address";
        public const string LegalDescription = "Legal Description";
        public const string SpecialData = "Special data entries";
        public const string SettlementDate = "Settlement Date";
        public const string SalePrice = "Gross Proceeds";
        public const string BuyersPartOfTax = "Buyer's Part Of R/E Tax";
        public const string PayeeType = "Tax ID type";
        public const string ClosingAgent = "Escrow officer/closer";
        public const string OrgType = "Organization type";
        public const string CorrectionStatus = "Correction Status";

        public const string OwningProfile = "Owning Profile";
    }

    /// <summary>
    /// CreateIRSTaxFile takes this as its progress argument and calls back with an integer count.
    /// </summary>
    public delegate void ReportProgressDelegate(int numSteps);

    /// <summary>
    /// GuidAttribute fixes the interface identity seen through COM interop, so changing this value
    /// breaks any COM client bound to the old one.
    /// </summary>
    [Guid( "6364E89F-D843-47E9-8FBB-3DD27819B03F" )]
    public interface IProceedsManager
    {
        IRecord NewRecord();

        /// <summary>
        /// Unlike the parameterless overload, this one takes the profile up front; the profile can
        /// also be set later through IRecord.Profile.
        /// </summary>
        IRecord NewRecord( IProfileInfo profile );

        /// <summary>
        /// With params, a call with no arguments passes an empty array, and a single call may carry
        /// many records.
        /// </summary>
        void ApplyChanges( params IRecord[] records );

        /// <summary>
        /// Takes IRecordInfo query results, not IRecord instances, so rows can be deleted without
        /// opening each record first.
        /// </summary>
        void Delete( params IRecordInfo[] records );

        IQueryable<IRecordInfo> Records { get; }

        IRecord GetRecord( Guid id );

        /// <summary>
        /// The predicate is an expression tree over IPro1099RecordSearchFields rather than a
        /// compiled delegate, so it stays inspectable as data.
        /// </summary>
        IPro1099SearchObject NewRecordSearch( System.Linq.Expressions.Expression<Func<IPro1099RecordSearchFields, bool>> expr );

        void ValidateTransmitterPayerData( string TCC, string taxID );

        /// <summary>
        /// The file comes back through the ref MemoryStream while the return value carries the
        /// status; the flags select test, replacement, corrected-only and zero-proceeds variants.
        /// </summary>
        IRSTaxFileCreationStatus CreateIRSTaxFile( ReportProgressDelegate progress, 
            string TCC, string taxID, int taxYear, 
            bool isTestFile, bool isReplacement, bool correctedReturnsOnly, bool includeZeroProceeds, ref MemoryStream file );

        string IRSTaxFileLayout { get; }
        string IRSRecordKeepingAgreement { get; }
        int MaxTaxYear { get; }
        string IRSTaxFileName { get; }
        string IRSWebsite { get; }

        /// <summary>
        /// Each event carries RecordEventArgs, with one event for each of add, change and delete.
        /// </summary>
        event EventHandler<RecordEventArgs> RecordAdded;
        event EventHandler<RecordEventArgs> RecordChanged;
        event EventHandler<RecordEventArgs> RecordDeleted;
    }

    /// <summary>
    /// Provides information about a Record.
    /// </summary>
    [QueryResultContract]
    [Guid( "E03AEC0B-C2A9-404D-9BBB-FC5BEC8E553D" )]
    public interface IRecordInfo :
        ISearchable<string>,
        ISearchable<IPro1099SearchObject>
    {
        Guid ID { get; }

        Guid? OrderID { get; }

        Guid? SellerID { get; }

        /// <summary>
        /// Order Number is pinned as the first default column (DefaultPosition 0) with width 75;
        /// the other default columns give no position.
        /// </summary>
        [QueryResultMember( Name = "Order Number", IsDefault = true, DefaultPosition = 0, DefaultWidth = 75 )]
        string OrderNumber { get; }

        Guid? PropertyID { get; }

        [QueryResultMember(Name = "Settlement Date", IsDefault = true)]
        Date? SettlementDate { get; }

        IPayee Payee { get; }

        [QueryResultMember(Name = "Seller Name", IsDefault = true)]
        string PayeeName { get; }

        [QueryResultMember( Name = "Seller Name continuation", IsDefault = true )]
        string PayeeName2 { get; }

        IProperty Property { get; }

        [QueryResultMember( Name = "Address", IsDefault = true )]
        string Address { get; }

        [QueryResultMember( Name = "City", IsDefault = true )]
        string City { get; }

        [QueryResultMember( Name = "State", IsDefault = true )]
        string State { get; }

        [QueryResultMember( Name = "Zip", IsDefault = true )]
        string Zip { get; }

        /// <summary>
        /// This column sets a width but no IsDefault flag, unlike Last Modified By just below it.
        /// </summary>
        [QueryResultMember( Name = "Last Modified On", DefaultWidth = 125 )]
        DateTime? LastModifiedOn { get; }

        [QueryResultMember( Name = "Last Modified By", IsDefault = true )]
        string LastModifiedBy { get; }

        /// <summary>
        /// Typed here as a nullable SecurityIdentifier value, while IRecord.ClosingAgent is an
        /// ISecurityIdentity.
        /// </summary>
        [QueryResultMember( Name = "Escrow officer/closer", IsDefault = true )]
        SecurityIdentifier? ClosingAgent { get; }

        [QueryResultMember( Name = "Foreign Person", IsDefault = true )]
        bool ForeignPerson { get; }

        /// <summary>
        /// Nullable in this query shape but non-nullable on IRecord.CorrectionStatus.
        /// </summary>
        [QueryResultMember( Name = "Correction Status" )]
        CorrectionStatusType? CorrectionStatus { get; }

        [QueryResultMember( Name = "Is Exempt" )]
        bool IsExempt { get; }

        [QueryResultMember( Name = "Is Foreign Address" )]
        bool IsForeign { get; }

        [QueryResultMember( Name = "Is Property or Services Received" )]
        bool PropertyOrServiceReceived { get; }

        [QueryResultMember( Name = "Is Tax ID Solicitation Signed" )]
        bool IsSolicitationSigned { get; }

        [QueryResultMember( Name = "Is 1099-S Furnished To Seller" )]
        bool HasCopyBeenGivenToSeller { get; }

        /// <summary>
        /// Nullable because OrganizationType has no member with value 0.
        /// </summary>
        [QueryResultMember( Name = "Organization type" )]
        OrganizationType? OrganizationType { get; }
    }

    /// <summary>
    /// Provides access to a record.
    /// </summary>
    [Guid( "8A2AF828-DDDE-43B1-9E97-302CD9EB5F90" )]
    public interface IRecord :
        INotesContainer,
        ISearchable<RecordSubmissionSearch>
    {
        Guid ID { get; }
        DateTime? LastModifiedOn { get; }
        string LastModifiedBy { get; }
        /// <summary>
        /// Settable, so a record made by the parameterless NewRecord can get its profile assigned
        /// afterward.
        /// </summary>
        IProfileInfo Profile { get; set; }
        IPayee Payee { get; }
        string PayerTaxID { get; }
        Guid? OrderID { get; set; }
        int? OrderRootID { get; set; }
        IProperty Address { get; }
        Guid? SellerID { get; set; }
        int? SellerContactID { get; set; }
        string OrderNumber { get; set; }
        ISecurityIdentity ClosingAgent { get; set; }
        Guid? PropertyID { get; set; }
        Date? SettlementDate { get; set; }
        /// <summary>
        /// Non-nullable, so a record always has some CorrectionStatusType value even where the
        /// IRecordInfo view shows null.
        /// </summary>
        CorrectionStatusType CorrectionStatus { get; set; }
        decimal? SalePrice { get; set; }
        decimal? BuyersPartOfTax { get; set; }
        bool PropertyOrServiceReceived { get; set; }
        bool ForeignPerson { get; set; }
        bool IsExempt { get; set; }
        bool HasCopyBeenGivenToSeller { get; set; }
        bool IsSolicitationSigned { get; set; }
        string SpecialData { get; set; }
        /// <summary>
        /// IsNew and IsDirty are read-only; ApplyChanges is the documented path for sending an
        /// edited record back to the manager.
        /// </summary>
        bool IsNew { get; }
        bool IsDirty { get; }

        /// <summary>
        /// Free-form name/value tags kept alongside the typed properties.
        /// </summary>
        string GetTag( string name );
        void SetTag( string name, string value );
    }

    /// <summary>
    /// Provides address and legal description information.
    /// </summary>
    public interface IProperty
    {
        /// <summary>
        /// Marks whether the address is foreign; ForeignAddress below holds the address text
        /// separately from the Address, City, State and Zip fields.
        /// </summary>
        bool IsForeign { get; set; }

        string Address { get; set; }
        
        string City { get; set; }

        string State { get; set; }

        string Zip { get; set; }

        string ForeignAddress { get; set; }

        string LegalDescription { get; set; }
    }

    /// <summary>
    /// The DataContract namespace, together with EnumMember, decides the wire names, so renaming a
    /// member or the namespace changes what serializers expect.
    /// </summary>
    [DataContract( Namespace = "http://schemas.elnelia.com/select/proceedstracking/2011/07" )]
    public enum TaxIdentifierType
    {
        /// <summary>
        /// Unknown takes value 0, so a default-initialized TaxIdentifierType reads as Unknown.
        /// </summary>
        [EnumMember]
        [FieldDisplayName( "" )]
        Unknown = 0,
        [EnumMember]
        [FieldDisplayName( "Tax Identification Number" )]
        TaxIdentifier = 1,
        [EnumMember]
        [FieldDisplayName( "Social Security Number" )]
        SocialSecurity = 2,
    }

    [DataContract( Namespace = "http://schemas.elnelia.com/select/proceedstracking/2011/07" )]
    public enum PayeeType
    {
        /// <summary>
        /// No member has value 0, so default(PayeeType) is an unnamed value.
        /// </summary>
        [EnumMember]
        [FieldDisplayName( "Individual" )]
        Individual = 1,
        [EnumMember]
        [FieldDisplayName( "Organization" )]
        Organization = 2,
    }

    [DataContract( Namespace = "http://schemas.elnelia.com/select/proceedstracking/2011/07" )]
    public enum OrganizationType
    {
        /// <summary>
        /// Values are explicit and not contiguous: 16, then 33 through 40. Casts from stored
        /// integers depend on these exact numbers.
        /// </summary>
        [EnumMember]
        [FieldDisplayName( "" )]
        Individual = 16,

        [EnumMember]
        [FieldDisplayName( "Corporation" )]
        Corporation = 33,

        [EnumMember]
        [FieldDisplayName( "Limited Liability Corp." )]
        LimitedLiabilityCorp = 34,

        [EnumMember]
        [FieldDisplayName( "Limited Liability Company" )]
        LimitedLiabilityCompany = 35,

        [EnumMember]
        [FieldDisplayName( "Partnership" )]
        Partnership = 36,

        [EnumMember]
        [FieldDisplayName( "Trust" )]
        Trust = 37,

        [EnumMember]
        [FieldDisplayName( "Estate" )]
        Estate = 38,

        [EnumMember]
        [FieldDisplayName( "Other" )]
        Other = 39,
        /// <summary>
        /// Attribute order does not matter; the two attributes here are the same pair the other
        /// members carry, only swapped.
        /// </summary>
        [FieldDisplayName( "Limited Partnership" )]
        [EnumMember]
        LimitedPartnership = 40,
    }

    [DataContract( Namespace = "http://schemas.elnelia.com/select/proceedstracking/2011/07" )]
    public enum IRSTaxFileCreationStatus
    {
        /// <summary>
        /// Values skip 3 (0, 1, 2, 4, 5). An integer 3 cast to this type yields an unnamed value.
        /// </summary>
        [EnumMember]
        [FieldDisplayName( "Success" )]
        Success = 0,
        [EnumMember]
        [FieldDisplayName( "RecordExceptionFound" )]
        RecordExceptionFound = 1,
        [EnumMember]
        [FieldDisplayName( "NoRecordsToReport" )]
        NoRecordsToReport = 2,
        [EnumMember]
        [FieldDisplayName( "InProgress" )]
        InProgress = 4,
        [EnumMember]
        [FieldDisplayName( "OperationTimedOut" )]
        OperationTimedOut = 5,
    }

    /// <summary>
    /// Its single method has the same signature as the service contract's ProcessRecords(Guid
    /// batchID).
    /// </summary>
    internal interface IRecordProcessingProvider
    {
        void ProcessRecords( Guid batchID );
    }
}
