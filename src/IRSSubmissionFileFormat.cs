/*
 * Domain object that holds a tax year and a file layout string under a generated ID. Reads go
 * through GetProperty with the property name and backing field. Writes to TaxYear and FileLayout
 * go through SetProperty by reference on the concurrency-aware base class, and ID has no setter.
 */
namespace GarroTix.ProceedsTracking.Client
{
    using System;
    using System.Runtime.Serialization;
    using GarroTix.ClientModel;

    class IRSSubmissionFileFormat : ConcurrentDomainObject, IIRSSubmissionFileFormat
    {
        public IRSSubmissionFileFormat(IServiceProvider site)
            : base(site)
        {
            // Each instance gets a new Guid. TaxYear defaults to the current local year, and
            // FileLayout starts as an empty string rather than null.
            this._id = Guid.NewGuid();
            this._taxYear = DateTime.Now.Year;
            this._fileLayout = String.Empty;
        }

        [DataMember(Name = "ID")]
        private Guid _id;

        public Guid ID
        {
            get { return this.GetProperty("ID", this._id); }
        }

        [DataMember(Name = "TaxYear")]
        private int _taxYear;
        
        public int TaxYear
        {
            get { return this.GetProperty("TaxYear", this._taxYear); }
            set { this.SetProperty("TaxYear", ref this._taxYear, value); }
        }

        [DataMember(Name = "FileLayout")]
        private string _fileLayout;
        
        public string FileLayout
        {
            get { return this.GetProperty("FileLayout", this._fileLayout); }
            set { this.SetProperty("FileLayout", ref this._fileLayout, value); }
        }
    }
}
