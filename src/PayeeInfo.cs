/*
 * Snapshot of a payee's identity and tax identifier data. The constructor either copies every
 * field from a given IPayee or, when none is given, sets defaults: an individual payee of
 * individual organization type, a social security identifier type, and null names and TINs. Every
 * setter throws NotSupportedException, so values come only from the constructor or from a
 * serializer filling the DataMember fields directly. Getters pass the property name and backing
 * field to GetProperty. The DataMember names equal those property names, which keeps the
 * serialized shape and the property lookups aligned.
 */
namespace GarroTix.ProceedsTracking.Client
{
    using System;
    using System.Runtime.Serialization;
    using GarroTix.ClientModel;
    using GarroTix.ClientModel.Validations;

    [DataContract(Namespace = Constants.ProceedTrackingNamespaceV1)]
    class PayeeInfo : DomainObject, IPayee
    {
        /// <summary>
        /// Chains with a null payee, which selects the defaults.
        /// </summary>
        public PayeeInfo(IServiceProvider site)
            : this(site, null)
        {
        }

        public PayeeInfo(IServiceProvider site, IPayee payee)
            : base(site)
        {
            // Null means a new, empty payee; names and TINs stay null rather than empty strings.
            if (payee == null)
            {
                this._type = PayeeType.Individual;
                this._organizationType = OrganizationType.Individual;
                this._name = null;
                this._name2 = null;
                this._nameControl = null;
                this._tin = null;
                this._tin2 = null;
                this._tintype = TaxIdentifierType.SocialSecurity;
            }
            else
            {
                // Values are copied, so later changes to the source payee do not appear in this
                // object.
                this._type = payee.Type;
                this._organizationType = payee.OrganizationType;
                this._name = payee.Name;
                this._name2 = payee.Name2;
                this._nameControl = payee.NameControl;
                this._tin = payee.TIN;
                this._tin2 = payee.TIN2;
                this._tintype = payee.TINType;
            }
        }

        [DataMember(Name = "Type")]
        private PayeeType _type;

        public PayeeType Type
        {
            get { return this.GetProperty("Type", this._type); }
            // Assigning Type, or any other property here, throws; create a new PayeeInfo to change
            // values.
            set { throw new NotSupportedException(); }
        }

        [DataMember(Name = "OrganizationType")]
        private OrganizationType _organizationType;

        public OrganizationType OrganizationType
        {
            get { return this.GetProperty("OrganizationType", this._organizationType); }
            set { throw new NotSupportedException(); }
        }

        [DataMember(Name = "Name")]
        private string _name;

        public string Name
        {
            get { return this.GetProperty("Name", this._name); }
            set { throw new NotSupportedException(); }
        }

        [DataMember(Name = "Name2")]
        private string _name2;

        public string Name2
        {
            get { return this.GetProperty("Name2", this._name2); }
            set { throw new NotSupportedException(); }
        }

        [DataMember(Name = "NameControl")]
        private string _nameControl;
       
        public string NameControl
        {
            get { return this.GetProperty("NameControl", this._nameControl); }
            set { throw new NotSupportedException(); }
        }

        [DataMember(Name = "TIN")]
        private string _tin;
        
        public string TIN
        {
            get { return this.GetProperty("TIN", this._tin); }
            set { throw new NotSupportedException(); }
        }

        [DataMember(Name = "TIN2")]
        private string _tin2;

        public string TIN2
        {
            get { return this.GetProperty("TIN2", this._tin2); }
            set { throw new NotSupportedException(); }
        }

        [DataMember(Name = "TINType")]
        private TaxIdentifierType _tintype;

        public TaxIdentifierType TINType
        {
            get { return this.GetProperty("TINType", this._tintype); }
            set { throw new NotSupportedException(); }
        }

    }
}
