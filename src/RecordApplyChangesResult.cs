/*
 * Result of applying changes to a record. It extends the base result (version stamp and
 * last-modified user and time) with the notes and warnings produced, both stored as arrays for the
 * data contract.
 */
namespace GarroTix.ProceedsTracking.Client
{
    using System;
    using System.Runtime.Serialization;
    using GarroTix.ClientModel.Proxies;
    using GarroTix.Select.Client.Notes;

    [DataContract(Namespace = Constants.ProceedTrackingNamespaceV1)]
    class RecordApplyChangesResult : ApplyChangesResult
    {
        public RecordApplyChangesResult(int versionStamp, String lastModifiedBy, DateTime lastModifiedOn, System.Collections.Generic.List<Note> notes, System.Collections.Generic.List<string> warnings)
            : base(versionStamp, lastModifiedBy, lastModifiedOn)
        {
            // ToArray copies each list, so later changes to the lists do not affect the result. A
            // null notes or warnings list throws here.
            this.Notes = notes.ToArray();
            this.Warnings = warnings.ToArray();
        }

        [DataMember]
        public Note[] Notes { get; internal set; }

        [DataMember]
        public String[] Warnings { get; internal set; }
    }
}
