using GarroTix.ClientModel.Proxies;
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace GarroTix.ProceedsTracking.Client
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0"), DebuggerStepThrough]
    internal class ProceedsManagerServiceClient : ClientProxy<ProceedsManagerService>, ProceedsManagerService
    {   
        private ProceedsManagerServiceClient(IServiceProvider site, ChannelFactory<ProceedsManagerService> factory) 
            : base(site, factory) 
        { 
        }

        public List<RecordInfo> QueryRecords(ProceedsTrackingCriteria criteria)
        {
            List<RecordInfo> retVal = null;
            try
            {
                retVal = Channel.QueryRecords(criteria);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                Abort();
                HandleFaultException(ex);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                Abort();
                HandleCommunicationException(ex);
            }
            catch (System.TimeoutException ex)
            {
                Abort();
                HandleTimeoutException(ex);
            }
            return retVal;
        }

        public List<RecordApplyChangesResult> ApplyRecordChanges(List<Record> records)
        {
            List<RecordApplyChangesResult> retVal = null;
            try
            {
                retVal = Channel.ApplyRecordChanges(records);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                Abort();
                HandleFaultException(ex);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                Abort();
                HandleCommunicationException(ex);
            }
            catch (System.TimeoutException ex)
            {
                Abort();
                HandleTimeoutException(ex);
            }
            return retVal;
        }

        public void DeleteRecords(List<Guid> records)
        {
            try
            {
                Channel.DeleteRecords(records);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                Abort();
                HandleFaultException(ex);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                Abort();
                HandleCommunicationException(ex);
            }
            catch (System.TimeoutException ex)
            {
                Abort();
                HandleTimeoutException(ex);
            }
        }

        public Record OpenRecord(Guid id)
        {
            Record retVal = null;
            try
            {
                retVal = Channel.OpenRecord(id);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                Abort();
                HandleFaultException(ex);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                Abort();
                HandleCommunicationException(ex);
            }
            catch (System.TimeoutException ex)
            {
                Abort();
                HandleTimeoutException(ex);
            }
            return retVal;
        }

        public string GetIRSTaxFileLayout()
        {
            string retVal = null;
            try
            {
                retVal = Channel.GetIRSTaxFileLayout();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                Abort();
                HandleFaultException(ex);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                Abort();
                HandleCommunicationException(ex);
            }
            catch (System.TimeoutException ex)
            {
                Abort();
                HandleTimeoutException(ex);
            }
            return retVal;
        }

        public string GetIRSRecordKeepingAgreement()
        {
            string retVal = null;
            try
            {
                retVal = Channel.GetIRSRecordKeepingAgreement();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                Abort();
                HandleFaultException(ex);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                Abort();
                HandleCommunicationException(ex);
            }
            catch (System.TimeoutException ex)
            {
                Abort();
                HandleTimeoutException(ex);
            }
            return retVal;
        }

        public int GetMaxTaxYear()
        {
            int retVal = 0;
            try
            {
                retVal = Channel.GetMaxTaxYear();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                Abort();
                HandleFaultException(ex);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                Abort();
                HandleCommunicationException(ex);
            }
            catch (System.TimeoutException ex)
            {
                Abort();
                HandleTimeoutException(ex);
            }
            return retVal;
        }

        public string GetIRSTaxFileName()
        {
            string retVal = null;
            try
            {
                retVal = Channel.GetIRSTaxFileName();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                Abort();
                HandleFaultException(ex);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                Abort();
                HandleCommunicationException(ex);
            }
            catch (System.TimeoutException ex)
            {
                Abort();
                HandleTimeoutException(ex);
            }
            return retVal;
        }

        public string GetIRSWebsite()
        {
            string retVal = null;
            try
            {
                retVal = Channel.GetIRSWebsite();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                Abort();
                HandleFaultException(ex);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                Abort();
                HandleCommunicationException(ex);
            }
            catch (System.TimeoutException ex)
            {
                Abort();
                HandleTimeoutException(ex);
            }
            return retVal;
        }

        public void ValidateTransmitterPayerData(string TCC, string taxID)
        {
            try
            {
                Channel.ValidateTransmitterPayerData(TCC, taxID);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                Abort();
                HandleFaultException(ex);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                Abort();
                HandleCommunicationException(ex);
            }
            catch (System.TimeoutException ex)
            {
                Abort();
                HandleTimeoutException(ex);
            }
        }

        public Guid BeginCreateIRSTaxFile(string TCC, string taxID, int taxYear, bool isTestFile, bool isReplacement, bool correctedReturnsOnly, bool includeZeroProceeds)
        {
            Guid retVal = new Guid();
            try
            {
                retVal = Channel.BeginCreateIRSTaxFile(TCC, taxID, taxYear, isTestFile, isReplacement, correctedReturnsOnly, includeZeroProceeds);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                Abort();
                HandleFaultException(ex);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                Abort();
                HandleCommunicationException(ex);
            }
            catch (System.TimeoutException ex)
            {
                Abort();
                HandleTimeoutException(ex);
            }
            return retVal;
        }

        public IRSTaxFileCreationStatus QueryCreateIRSTaxFileCreationStatus(Guid taskID)
        {
            IRSTaxFileCreationStatus retVal = IRSTaxFileCreationStatus.Success;
            try
            {
                retVal = Channel.QueryCreateIRSTaxFileCreationStatus(taskID);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                Abort();
                HandleFaultException(ex);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                Abort();
                HandleCommunicationException(ex);
            }
            catch (System.TimeoutException ex)
            {
                Abort();
                HandleTimeoutException(ex);
            }
            return retVal;
        }

        public byte[] GetIRSTaxFile(Guid taskID, int startByte)
        {
            byte[] retVal = null;
            try
            {
                retVal = Channel.GetIRSTaxFile(taskID, startByte);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                Abort();
                HandleFaultException(ex);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                Abort();
                HandleCommunicationException(ex);
            }
            catch (System.TimeoutException ex)
            {
                Abort();
                HandleTimeoutException(ex);
            }
            return retVal;
        }

        public void EndCreateIRSTaxFile(Guid taskID)
        {
            try
            {
                Channel.EndCreateIRSTaxFile(taskID);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                Abort();
                HandleFaultException(ex);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                Abort();
                HandleCommunicationException(ex);
            }
            catch (System.TimeoutException ex)
            {
                Abort();
                HandleTimeoutException(ex);
            }
        }

        public void ProcessRecords(Guid batchID)
        {
            try
            {
                Channel.ProcessRecords(batchID);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                Abort();
                HandleFaultException(ex);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                Abort();
                HandleCommunicationException(ex);
            }
            catch (System.TimeoutException ex)
            {
                Abort();
                HandleTimeoutException(ex);
            }
        }
    }
}
