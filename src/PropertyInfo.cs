/*
 * Snapshot of a property's location, either a foreign address or a domestic address, city, state
 * and zip, plus a legal description and a foreign flag. The constructor copies from a given
 * IProperty, or leaves every text field null and the flag false when none is given. When copying,
 * only the address form matching IsForeign is taken, and the legal description is always taken.
 * Every setter throws NotSupportedException, so values come only from the constructor or from a
 * serializer filling the DataMember fields. Getters pass the property name and backing field to
 * GetProperty.
 */
namespace GarroTix.ProceedsTracking.Client
{
    using System;
    using System.Runtime.Serialization;
    using GarroTix.ClientModel;
    using GarroTix.ClientModel.Validations;

    [DataContract(Namespace = Constants.ProceedTrackingNamespaceV1)]
    class PropertyInfo : DomainObject, IProperty
    {
        /// <summary>
        /// Chains with a null property, giving a domestic, empty location.
        /// </summary>
        public PropertyInfo(IServiceProvider site)
            : this(site, null)
        {
        }

        public PropertyInfo(IServiceProvider site, IProperty property)
            : base(site)
        {
            if (property == null)
            {
                this._isForeign = false;
                this._address = null;
                this._city = null;
                this._state = null;
                this._zip = null;
                this._foreignAddress = null;
                this._legalDescription = null;
            }
            else
            {
                this._isForeign = property.IsForeign;
                // Only one address form is copied and the other stays null. Example: a source with
                // IsForeign true, a ForeignAddress and a City yields a City of null here.
                if (this._isForeign)
                {
                    this._foreignAddress = property.ForeignAddress;
                }
                else
                {
                    this._address = property.Address;
                    this._city = property.City;
                    this._state = property.State;
                    this._zip = property.Zip;
                }

                // Copied whichever address form applies.
                this._legalDescription = property.LegalDescription;
            }
        }

        [DataMember(Name = "IsForeign")]
        private bool _isForeign;

        public bool IsForeign
        {
            get { return this.GetProperty("IsForeign", this._isForeign); }
            set { throw new NotSupportedException(); }
        }

        [DataMember(Name = "Address")]
        private string _address;

        public string Address
        {
            get { return this.GetProperty("Address", this._address); }
            set { throw new NotSupportedException(); }
        }

        [DataMember(Name = "City")]
        private string _city;

        public string City
        {
            get { return this.GetProperty("City", this._city); }
            set { throw new NotSupportedException(); }
        }

        [DataMember(Name = "State")]
        private string _state;

        public string State
        {
            get { return this.GetProperty("State", this._state); }
            set { throw new NotSupportedException(); }
        }

        [DataMember(Name = "Zip")]
        private string _zip;

        /// <summary>
        /// Format mask metadata on Zip only; this getter itself does not apply the mask.
        /// </summary>
        [Format(default(FormatterKind), "00000-9999")]
        public string Zip
        {
            get { return this.GetProperty("Zip", this._zip); }
            set { throw new NotSupportedException(); }
        }

        [DataMember(Name = "ForeignAddress")]
        private string _foreignAddress;

        public string ForeignAddress
        {
            get { return this.GetProperty("ForeignAddress", this._foreignAddress); }
            set { throw new NotSupportedException(); }
        }

        [DataMember(Name = "LegalDescription")]
        private string _legalDescription;
        
        public string LegalDescription
        {
            get { return this.GetProperty("LegalDescription", this._legalDescription); }
            set { throw new NotSupportedException(); }
        }
    }
}
