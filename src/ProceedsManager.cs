/*
 * Implements the proceeds manager interface on the client by calling the proceeds tracking service
 * through proxies that are opened and disposed around each call. OnInitialize binds the service
 * contract to ProceedsManagerServiceClient and registers a handler for one fault type. Each
 * interface operation first acquires the product license. Saving and deleting records raise
 * RecordAdded, RecordChanged or RecordDeleted only after the service call returns. Tax file
 * creation is a sequence of begin, poll, download and end calls, all keyed by one task ID from the
 * server.
 */
using GarroTix.ClientModel;
using GarroTix.ClientModel.Exceptions;
using GarroTix.ClientModel.Linq;
using GarroTix.ClientModel.Proxies;
using GarroTix.OrderTracking.Client.Orders;
using GarroTix.Select.Client;
using GarroTix.Select.Client.Profiles;
using GarroTix.Select.Client.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.ServiceModel;
using System.Threading;

namespace GarroTix.ProceedsTracking.Client
{
    internal sealed class ProceedsManager : SelectServerObject, IProceedsManager
    {
        public ProceedsManager(IServiceProvider site)
            : base(site)
        {
        }

        /// <summary>
        /// The base initialization runs first. The binding registered here, under the entry and
        /// endpoint GUIDs, is the proxy type that every GetClientProxy call below asks for.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();

            IClientProxyBindings proxyBindings = GetService<IClientProxyBindings>();
            proxyBindings.Bind<ProceedsManagerService, ProceedsManagerServiceClient>(Constants.ProceedsTrackingEntryGuid, Constants.ProceedsManagerEndpointGuid);

            IExceptionHandlerManager exceptionManager = GetService<IExceptionHandlerManager>();
            // Faults carrying ProceedsTrackingValidateTransmitterPayerDataServiceFault are routed
            // through the exception handler manager to
            // ProceedsTrackingServiceFaultExceptionHandler.
            exceptionManager.Register<FaultException<ProceedsTrackingValidateTransmitterPayerDataServiceFault>>(new ProceedsTrackingServiceFaultExceptionHandler());
        }

        /// <summary>
        /// The record object is built locally and no service call is made. The overload that takes
        /// a profile passes it to the Record constructor.
        /// </summary>
        IRecord IProceedsManager.NewRecord()
        {
            AcquireLicense(LicensedProduct.EliminateRiskPowerPackGarroTix);
            return new Record(this);
        }

        IRecord IProceedsManager.NewRecord(IProfileInfo profile)
        {
            AcquireLicense(LicensedProduct.EliminateRiskPowerPackGarroTix);
            return new Record(this, profile);
        }

        IQueryable<IRecordInfo> IProceedsManager.Records
        {
            get
            {
                AcquireLicense(LicensedProduct.EliminateRiskPowerPackGarroTix);
                // Reading this property checks the license but contacts nothing. The lambda opens
                // its own proxy and sends the criteria to QueryRecords whenever the invoker runs
                // it.
                CriteriaQueryInvoker<IRecordInfo, ProceedsTrackingCriteria> invoker = new CriteriaQueryInvoker<IRecordInfo, ProceedsTrackingCriteria>((criteria) =>
                {
                    using (ProceedsManagerServiceClient proxy = GetClientProxy<ProceedsManagerServiceClient>())
                    {
                        return proxy.QueryRecords(criteria);
                    }
                });
                return new CriteriaQuery<IRecordInfo, ProceedsTrackingCriteria>(invoker);
            }
        }

        IRecord IProceedsManager.GetRecord(Guid id)
        {
            AcquireLicense(LicensedProduct.EliminateRiskPowerPackGarroTix);
            using (ProceedsManagerServiceClient proxy = GetClientProxy<ProceedsManagerServiceClient>())
            {
                return proxy.OpenRecord(id);
            }
        }

        void IProceedsManager.ApplyChanges(params IRecord[] records)
        {
            AcquireLicense(LicensedProduct.EliminateRiskPowerPackGarroTix);
            // Records that are not dirty are skipped and raise no event. Cast and ToList throw
            // InvalidCastException if a dirty item is not the concrete Record type.
            List<Record> entities = records.Where(i => i.IsDirty).Cast<Record>().ToList();
            // The split into new and existing records is taken before the save, so whether a
            // record raises added or changed reflects its state going in, whatever ApplyResults
            // does to it.
            List<Record> newEntities = entities.Where(i => i.IsNew).ToList();
            List<Record> modifiedEntities = entities.Where(i => !i.IsNew).ToList();
            // Validation runs before the proxy is opened and before anything is sent.
            entities.Validate();
            using (ProceedsManagerServiceClient proxy = GetClientProxy<ProceedsManagerServiceClient>())
            {
                List<RecordApplyChangesResult> results = proxy.ApplyRecordChanges(entities);
                // Service results are applied to the records that were sent before any event
                // fires, so handlers see the records after the save.
                entities.ApplyResults(results);
            }

            // Events fire after the proxy is disposed: new records first, then modified ones. An
            // empty or all-clean batch still calls the service but raises nothing.
            newEntities.ForEach(i => InvokeRecordAdded(i, i.Warnings));
            modifiedEntities.ForEach(i => InvokeRecordChanged(i, i.Warnings));
        }

        void IProceedsManager.Delete(params IRecordInfo[] records)
        {
            AcquireLicense(LicensedProduct.EliminateRiskPowerPackGarroTix);
            // All IDs go to the service in one DeleteRecords call. Afterwards one RecordDeleted
            // event is raised per input item, in input order, so duplicate entries raise duplicate
            // events.
            List<Guid> identifiers = records.Select(r => r.ID).ToList();
            using (ProceedsManagerServiceClient proxy = GetClientProxy<ProceedsManagerServiceClient>())
            {
                proxy.DeleteRecords(identifiers);
            }
            records.ToList().ForEach(i => InvokeRecordDeleted(i));
        }

        /// <summary>
        /// This property and the others below open a new proxy and query the service on every read;
        /// nothing is cached.
        /// </summary>
        string IProceedsManager.IRSTaxFileLayout
        {
            get
            {
                AcquireLicense(LicensedProduct.EliminateRiskPowerPackGarroTix);
                using (ProceedsManagerServiceClient proxy = GetClientProxy<ProceedsManagerServiceClient>())
                {
                    return proxy.GetIRSTaxFileLayout();
                }
            }
        }

        string IProceedsManager.IRSRecordKeepingAgreement
        {
            get
            {
                AcquireLicense(LicensedProduct.EliminateRiskPowerPackGarroTix);
                using (ProceedsManagerServiceClient proxy = GetClientProxy<ProceedsManagerServiceClient>())
                {
                    return proxy.GetIRSRecordKeepingAgreement();
                }
            }
        }

        int IProceedsManager.MaxTaxYear
        {
            get
            {
                AcquireLicense(LicensedProduct.EliminateRiskPowerPackGarroTix);
                using (ProceedsManagerServiceClient proxy = GetClientProxy<ProceedsManagerServiceClient>())
                {
                    return proxy.GetMaxTaxYear();
                }
            }
        }

        string IProceedsManager.IRSTaxFileName
        {
            get
            {
                AcquireLicense(LicensedProduct.EliminateRiskPowerPackGarroTix);
                using (ProceedsManagerServiceClient proxy = GetClientProxy<ProceedsManagerServiceClient>())
                {
                    return proxy.GetIRSTaxFileName();
                }
            }
        }

        string IProceedsManager.IRSWebsite
        {
            get
            {
                AcquireLicense(LicensedProduct.EliminateRiskPowerPackGarroTix);
                using (ProceedsManagerServiceClient proxy = GetClientProxy<ProceedsManagerServiceClient>())
                {
                    return proxy.GetIRSWebsite();
                }
            }
        }

        /// <summary>
        /// The method returns no value, so any problem surfaces only as an exception from the proxy
        /// call.
        /// </summary>
        void IProceedsManager.ValidateTransmitterPayerData(string TCC, string taxID)
        { 
            AcquireLicense(LicensedProduct.EliminateRiskPowerPackGarroTix);
            using (ProceedsManagerServiceClient proxy = GetClientProxy<ProceedsManagerServiceClient>())
            {
                proxy.ValidateTransmitterPayerData(TCC, taxID);
            }
        }

        /// <summary>
        /// The server task ID from the begin call keys every later call. Status is polled until it
        /// leaves InProgress or the sleep cap is hit, the file is then downloaded in chunks, and
        /// the task is always ended. The file parameter is written to but never replaced, so the
        /// caller must pass a non-null, writable stream.
        /// </summary>
        IRSTaxFileCreationStatus IProceedsManager.CreateIRSTaxFile(ReportProgressDelegate progress, string TCC, string taxID, int taxYear, bool isTestFile, bool isReplacement, bool correctedReturnsOnly, bool includeZeroProceeds, ref System.IO.MemoryStream file)
        { 
            AcquireLicense(LicensedProduct.EliminateRiskPowerPackGarroTix);
            var createStatus = IRSTaxFileCreationStatus.Success;
            using (ProceedsManagerServiceClient proxy = GetClientProxy<ProceedsManagerServiceClient>())
            {
                var taskID = proxy.BeginCreateIRSTaxFile(TCC, taxID, taxYear, isTestFile, isReplacement, correctedReturnsOnly, includeZeroProceeds);

                try
                {
                    // Report progress after tax file creation has started
                    if (progress != null) progress(1);

                    // counter counts status checks that returned InProgress; sleepcount sums the
                    // milliseconds slept and enforces the cap.
                    var counter = 0;
                    var sleepcount = 0;

                    // Generating files can take a long time so we have to keep checking
                    // until it is complete, or we run out of patience.
                    while ((createStatus = proxy.QueryCreateIRSTaxFileCreationStatus(taskID)) == IRSTaxFileCreationStatus.InProgress)
                    {
                        var sleepTime = 0;
                        counter++;

                        // On the first check sleep for 1 second, then for 5 seconds for 2 more
                        // checks, then sleep for 10 seconds for 4 checks, and after that sleep
                        // 20 seconds per check until 10 minutes have passed.
                        if (counter < 2)
                            Thread.Sleep(sleepTime = 1000);
                        else if (counter < 4)
                            Thread.Sleep(sleepTime = 5000);
                        else if (counter < 8)
                            Thread.Sleep(sleepTime = 10000);
                        else
                            Thread.Sleep(sleepTime = 20000);

                        // The progress callback receives 1 at the start, then the seconds just
                        // slept in each round, then -1 when done.
                        if (progress != null) progress(sleepTime/1000);

                        sleepcount += sleepTime;
                        // The cap is tested after sleeping. The first 7 rounds sleep 51 s in
                        // total, then 20 s each, so the 35th sleep brings the sum to 611000 ms and
                        // the loop stops with OperationTimedOut.
                        if (sleepcount > 600000) { createStatus = IRSTaxFileCreationStatus.OperationTimedOut; break; }
                    }

                    // Get the file chunks as long as we have one or more bytes
                    if ((createStatus == IRSTaxFileCreationStatus.Success) || (createStatus == IRSTaxFileCreationStatus.RecordExceptionFound))
                    {
                        var startByte = 0;
                        byte[] bytes = null;
                        // Each request asks for the chunk that starts at the number of bytes
                        // written so far. For example, chunks of 4096 and 1000 bytes lead to
                        // requests at offsets 0, 4096 and then 5096.
                        while ((bytes = proxy.GetIRSTaxFile(taskID, startByte)) != null)
                        {
                            file.Write(bytes, 0, bytes.Count());
                            startByte += bytes.Count();
                        }
                    }

                    // Done with generating.  This will clean up on the server side.
                    if (progress != null) progress(-1);
                }
                finally
                {
                    // This runs on every path through the using block, including timeouts, failure
                    // statuses and faults from polling or downloading, so the server releases the
                    // task's resources.
                    proxy.EndCreateIRSTaxFile(taskID);
                }
            }

            return createStatus;
        }

        /// <summary>
        /// Raised by ApplyChanges once for each record that was new before the save, carrying a
        /// RecordInfo for the record and the record's warnings.
        /// </summary>
        public event EventHandler<RecordEventArgs> RecordAdded;

        private void InvokeRecordAdded(IRecord record, List<string> warnings)
        {
            if (RecordAdded != null)
            {
                RecordAdded(this, new RecordEventArgs(new RecordInfo(this, record), warnings));
            }
        }

        /// <summary>
        /// Raised by ApplyChanges once for each dirty record that was not new before the save.
        /// </summary>
        public event EventHandler<RecordEventArgs> RecordChanged;

        private void InvokeRecordChanged(IRecord record, List<string> warnings)
        {
            if (RecordChanged != null)
            {
                RecordChanged(this, new RecordEventArgs(new RecordInfo(this, record), warnings));
            }
        }

        public event EventHandler<RecordEventArgs> RecordDeleted;

        private void InvokeRecordDeleted(IRecordInfo record)
        {
            if (RecordDeleted != null)
            {
                // Deletion events pass the caller's own IRecordInfo and null warnings.
                RecordDeleted(this, new RecordEventArgs(record, null));
            }
        }

        /// <summary>
        /// Only the license is checked here; the search object wraps the expression without
        /// contacting the service.
        /// </summary>
        IPro1099SearchObject IProceedsManager.NewRecordSearch(Expression<Func<IPro1099RecordSearchFields, bool>> expr)
        {
            AcquireLicense(LicensedProduct.EliminateRiskPowerPackGarroTix);
            return new Pro1099SearchObject(expr);
        }
    }
}
