/*
 * Read-only summary of a proceeds tracking record, built from an IRecord or as an empty new
 * record. It holds a PayeeInfo and a PropertyInfo child, so payee and location data are copied as
 * well. Flat properties such as PayeeName, City and Zip read through those children and return
 * null when a child is absent. Every getter goes through GetProperty with a property name. The
 * payee-derived values use "Payee" and all address-derived values use "Address", so those lookups
 * share the child object's entry. The class is declared searchable by string and by
 * IPro1099SearchObject.
 */
using System;
using System.Runtime.Serialization;
using GarroTix.ClientModel;
using GarroTix.ClientModel.Linq;
using GarroTix.ClientModel.Validations;
using GarroTix.Select.Client.Security;

namespace GarroTix.ProceedsTracking.Client
{
    [DataContract(Namespace = Constants.ProceedTrackingNamespaceV1)]
    class RecordInfo : DomainObject, IRecordInfo, ISearchable<string>, ISearchable<IPro1099SearchObject>
    {
        /// <summary>
        /// Chains with a null record, which builds a new record with a fresh ID.
        /// </summary>
        public RecordInfo(IServiceProvider site)
            : this(site, null)
        {
        }

        public RecordInfo(IServiceProvider site, IRecord record)
            : base(site)
        {
            // New record: a new Guid and empty payee and property children, which get the caller's
            // site as their service provider.
            if (record == null)
            {
                this._payee = new PayeeInfo(site);
                this._address = new PropertyInfo(site);
                this._id = Guid.NewGuid();
                this._orderID = null;
                this._orderRootID = null;
                this._sellerID = null;
                this._sellerContactID = null;
                this._orderNumber = null;
                this._propertyID = null;
                this._settlementDate = null;
                this._lastModifiedBy = null;
                this._lastModifiedOn = null;
                this._closingAgent = null;
                // All flags start false, and the nullable fields and ClosingAgent start null.
                this._foreignPerson = false;
                this._correctionStatus = null;
                this._isExempt = false;
                this._propertyOrServiceReceived = false;
                this._isSolicitationSigned = false;
                this._hasCopyBeenGivenToSeller = false;
            }
            else
            {
                // When copying, the children get this RecordInfo as their service provider rather
                // than the caller's site, unlike the empty case above.
                this._payee = new PayeeInfo(this, record.Payee);
                this._address = new PropertyInfo(this, record.Address);
                this._id = record.ID;
                this._orderID = record.OrderID;
                this._orderRootID = record.OrderRootID;
                this._sellerID = record.SellerID;
                this._sellerContactID = record.SellerContactID;
                this._orderNumber = record.OrderNumber;
                this._propertyID = record.PropertyID;
                this._settlementDate = record.SettlementDate;
                this._lastModifiedBy = record.LastModifiedBy;
                this._lastModifiedOn = record.LastModifiedOn;
                this._foreignPerson = record.ForeignPerson;
                // A null ClosingAgent stays null; otherwise a new SecurityIdentifier is built from
                // its ID, Name and FullName.
                this._closingAgent = record.ClosingAgent == null ? null : new SecurityIdentifier(record.ClosingAgent.ID, record.ClosingAgent.Name, record.ClosingAgent.FullName);
                this._correctionStatus = record.CorrectionStatus;
                this._isExempt = record.IsExempt;
                this._propertyOrServiceReceived = record.PropertyOrServiceReceived;
                this._isSolicitationSigned = record.IsSolicitationSigned;
                this._hasCopyBeenGivenToSeller = record.HasCopyBeenGivenToSeller;
            }
        }

        #region IRecord Members

        [DataMember(Name = "ID")]
        private Guid _id;

        public Guid ID
        {
            get { return this.GetProperty("ID", this._id); }
        }

        [DataMember(Name = "OrderID")]
        private Guid? _orderID;

        public Guid? OrderID
        {
            get { return this.GetProperty("OrderID", this._orderID); }
        }

        [DataMember(Name = "OrderRootID")]
        private int? _orderRootID;

        public int? OrderRootID
        {
            get { return this.GetProperty("OrderRootID", this._orderRootID); }
        }

        [DataMember(Name = "SellerID")]
        private Guid? _sellerID;

        public Guid? SellerID
        {
            get { return this.GetProperty("SellerID", this._sellerID); }
        }

        [DataMember(Name = "SellerContactID")]
        private int? _sellerContactID;

        public int? SellerContactID
        {
            get { return this.GetProperty("SellerContactID", this._sellerContactID); }
        }

        [DataMember(Name = "OrderNumber")]
        private string _orderNumber;

        public string OrderNumber
        {
            get { return this.GetProperty("OrderNumber", this._orderNumber); }
        }

        [DataMember(Name = "PropertyID")]
        private Guid? _propertyID;

        public Guid? PropertyID
        {
            get { return this.GetProperty("PropertyID", this._propertyID); }
        }

        [DataMember(Name = "SettlementDate")]
        private Date? _settlementDate;

        public Date? SettlementDate
        {
            get { return this.GetProperty("SettlementDate", this._settlementDate); }
        }

        /// <summary>
        /// Stored as the concrete PayeeInfo and exposed as IPayee.
        /// </summary>
        [DataMember(Name = "Payee")]
        private PayeeInfo _payee;

        public IPayee Payee
        {
            get { return this.GetProperty("Payee", this._payee); }
        }

        [DataMember(Name = "LastModifiedBy")]
        private string _lastModifiedBy;

        public string LastModifiedBy
        {
            get { return this.GetProperty("LastModifiedBy", this._lastModifiedBy); }
        }

        [DataMember(Name = "LastModifiedOn")]
        private DateTime? _lastModifiedOn;

        public DateTime? LastModifiedOn
        {
            get { return this.GetProperty("LastModifiedOn", this._lastModifiedOn); }
        }

        [DataMember(Name = "ClosingAgent")]
        private SecurityIdentifier? _closingAgent;

        public SecurityIdentifier? ClosingAgent
        {
            get { return this.GetProperty("ClosingAgent", this._closingAgent); }
        }
        
        /// <summary>
        /// The null check covers a _payee field left null. The constructors never leave it null,
        /// but deserialization does not run them.
        /// </summary>
        public string PayeeName
        {
            get { return this._payee != null ? this.GetProperty("Payee", this._payee).Name : null; }
        }

        public string PayeeName2
        {
            get { return this._payee != null ? this.GetProperty("Payee", this._payee).Name2 : null; }
        }

        [DataMember(Name = "Address")]
        private PropertyInfo _address;

        /// <summary>
        /// Property and Address both return the same _address child under the name "Address".
        /// </summary>
        public IProperty Property
        {
            get { return this.GetProperty("Address", this._address); }
        }

        /// <summary>
        /// Explicit IRecordInfo member returning the street text; the public Address property
        /// returns the whole IProperty instead, so the result depends on the type the caller holds.
        /// </summary>
        string IRecordInfo.Address
        {
            get { return this._address != null ? this.GetProperty("Address", this._address).Address : null; }
        }

        public string City
        {
            get { return this._address != null ? this.GetProperty("Address", this._address).City : null; }
        }

        public string State
        {
            get { return this._address != null ? this.GetProperty("Address", this._address).State : null; }
        }

        public string Zip
        {
            get { return this._address != null ? this.GetProperty("Address", this._address).Zip : null; }
        }

        public IProperty Address
        {
            get { return this.GetProperty("Address", this._address); }
        }

        [DataMember(Name = "ForeignPerson")]
        private bool _foreignPerson;

        public bool ForeignPerson
        {
            get { return this.GetProperty("ForeignPerson", this._foreignPerson); }
        }

        [DataMember(Name = "CorrectionStatus")]
        private CorrectionStatusType? _correctionStatus;

        public CorrectionStatusType? CorrectionStatus
        {
            get { return this.GetProperty("CorrectionStatus", this._correctionStatus); }
        }

        [DataMember(Name = "IsExempt")]
        private bool _isExempt;

        public bool IsExempt
        {
            get { return this.GetProperty("IsExempt", this._isExempt); }
        }

        /// <summary>
        /// False when there is no address child; otherwise the child's IsForeign flag.
        /// </summary>
        public bool IsForeign
        {
            get { return this._address != null && this.GetProperty("Address", this._address).IsForeign; }
        }

        [DataMember(Name = "PropertyOrServiceReceived")]
        private bool _propertyOrServiceReceived;

        public bool PropertyOrServiceReceived
        {
            get { return this.GetProperty("PropertyOrServiceReceived", this._propertyOrServiceReceived); }
        }

        [DataMember(Name = "IsSolicitationSigned")]
        private bool _isSolicitationSigned;

        public bool IsSolicitationSigned
        {
            get { return this.GetProperty("IsSolicitationSigned", this._isSolicitationSigned); }
        }

        [DataMember(Name = "HasCopyBeenGivenToSeller")]
        private bool _hasCopyBeenGivenToSeller;

        public bool HasCopyBeenGivenToSeller
        {
            get { return this.GetProperty("HasCopyBeenGivenToSeller", this._hasCopyBeenGivenToSeller); }
        }

        /// <summary>
        /// The cast gives both branches the nullable type, so a missing payee yields null instead
        /// of a default enum value.
        /// </summary>
        public OrganizationType? OrganizationType
        {
            get { return this._payee != null ? this.GetProperty("Payee", this._payee).OrganizationType : (OrganizationType?)null; }
        }

        #endregion
    }
}
