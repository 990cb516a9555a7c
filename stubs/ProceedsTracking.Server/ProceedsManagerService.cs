// Stand-in for the server side of ProceedsManagerService, which is not available here. It keeps
// the records in memory, shares the host's notes store, and is reached only through the SOAP
// endpoint. It is not the product's server.
namespace GarroTix.ProceedsTracking.Server
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using GarroTix.ClientModel.Exceptions;
    using GarroTix.ProceedsTracking.Client;
    using GarroTix.Select.Client;
    using GarroTix.Select.Client.Notes;

    internal sealed partial class ProceedsManagerService : Client.ProceedsManagerService
    {
        private readonly object _lock = new object();
        private readonly SelectServer _host;
        private readonly Dictionary<Guid, Record> _records = new Dictionary<Guid, Record>();
        private readonly List<Guid> _processedBatches = new List<Guid>();

        /// <param name="host">The host whose users, profiles and notes store the server shares.</param>
        /// <param name="taxYears">The tax years the server has an IRS file format for.</param>
        /// <param name="taxFileName">The IRSTaxFileName setting.</param>
        /// <param name="website">The IRSWebsite setting.</param>
        /// <param name="recordKeepingAgreement">The IRSRecordKeepingAgreement setting.</param>
        public ProceedsManagerService(SelectServer host, IEnumerable<int> taxYears, string taxFileName, string website, string recordKeepingAgreement)
        {
            _host = host;
            _fileFormats = taxYears.Select(year => new IRSSubmissionFileFormat(host) { TaxYear = year, FileLayout = string.Format(FileLayout, year) }).ToList();
            _taxFileName = taxFileName;
            _website = website;
            _recordKeepingAgreement = recordKeepingAgreement;
        }

        /// <summary>
        /// The batches processed so far, in order.
        /// </summary>
        public IReadOnlyList<Guid> ProcessedBatches
        {
            get { lock (_lock) return _processedBatches.ToList(); }
        }

        public List<RecordInfo> QueryRecords(ProceedsTrackingCriteria criteria)
        {
            lock (_lock)
                return _records.Values.Select(r => new RecordInfo(_host, r)).Where(i => criteria == null || criteria.Matches<IRecordInfo>(i)).ToList();
        }

        /// <summary>
        /// Inserts new records and updates stored ones that come with the stored version; applies
        /// their note changes, stamps the save, sets their warnings and answers each one's result.
        /// </summary>
        public List<RecordApplyChangesResult> ApplyRecordChanges(List<Record> records)
        {
            lock (_lock)
            {
                foreach (Record record in records)
                {
                    Record stored;
                    if (_records.TryGetValue(record.ID, out stored) && stored.VersionStamp != record.VersionStamp)
                        throw new FaultException<OptimisticLockViolationFault>(new OptimisticLockViolationFault(), string.Format("Record {0} was changed by {1} after it was read.", record.OrderNumber, stored.LastModifiedBy));
                }

                string user = _host.Security.CurrentUser == null ? null : _host.Security.CurrentUser.Name;
                DateTime now = DateTime.Now;
                List<RecordApplyChangesResult> results = new List<RecordApplyChangesResult>();
                foreach (Record record in records)
                {
                    foreach (Note note in record.RemovedNotes)
                        _host.Notes.Remove(note.ID);
                    foreach (Note note in record.ChangedNotes)
                        _host.Notes.Save(note);
                    record.StampSave(user, now);
                    RecordValidationUtils.Validate(record);
                    RecordApplyChangesResult result = (RecordApplyChangesResult)record.BuildResult();
                    record.AcceptResult(result);
                    _records[record.ID] = record;
                    results.Add(result);
                }

                return results;
            }
        }

        public void DeleteRecords(List<Guid> records)
        {
            lock (_lock)
            {
                foreach (Guid id in records)
                {
                    _records.Remove(id);
                    _host.Notes.RemoveOwner(new ObjectIdentifier(typeof(IRecord).GUID, id));
                }
            }
        }

        public Record OpenRecord(Guid id)
        {
            lock (_lock)
            {
                Record record;
                if (!_records.TryGetValue(id, out record))
                    throw new FaultException<ServiceFault>(new ServiceFault(), string.Format("No record has the ID {0}.", id));
                return record;
            }
        }

        public void ProcessRecords(Guid batchID)
        {
            lock (_lock)
                _processedBatches.Add(batchID);
        }
    }
}
