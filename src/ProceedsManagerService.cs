namespace GarroTix.ProceedsTracking.Client {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://schemas.elnelia.com/select/proceedstracking/2011/07", ConfigurationName="GarroTix.ProceedsTracking.Client.ProceedsManagerService")]
    internal interface ProceedsManagerService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/QueryRecords", ReplyAction="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/QueryRecordsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GarroTix.ClientModel.Exceptions.ServiceFault), Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/QueryRecordsServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.elnelia.com/select/exceptions/2011/09")]
        System.Collections.Generic.List<GarroTix.ProceedsTracking.Client.RecordInfo> QueryRecords(GarroTix.ProceedsTracking.Client.ProceedsTrackingCriteria criteria);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/ApplyRecordChanges", ReplyAction="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/ApplyRecordChangesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GarroTix.ClientModel.Exceptions.ServiceFault), Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/ApplyRecordChangesServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.elnelia.com/select/exceptions/2011/09")]
        [System.ServiceModel.FaultContractAttribute(typeof(GarroTix.ClientModel.Exceptions.OptimisticLockViolationFault), Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/ApplyRecordChangesOptimisticLockViolationFaultFault", Name="OptimisticLockViolationFault", Namespace="http://schemas.elnelia.com/select/exceptions/2011/09")]
        System.Collections.Generic.List<GarroTix.ProceedsTracking.Client.RecordApplyChangesResult> ApplyRecordChanges(System.Collections.Generic.List<GarroTix.ProceedsTracking.Client.Record> records);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/DeleteRecords", ReplyAction="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/DeleteRecordsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GarroTix.ClientModel.Exceptions.ServiceFault), Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/DeleteRecordsServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.elnelia.com/select/exceptions/2011/09")]
        void DeleteRecords(System.Collections.Generic.List<System.Guid> records);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/OpenRecord", ReplyAction="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/OpenRecordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GarroTix.ClientModel.Exceptions.ServiceFault), Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/OpenRecordServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.elnelia.com/select/exceptions/2011/09")]
        GarroTix.ProceedsTracking.Client.Record OpenRecord(System.Guid id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/GetIRSTaxFileLayout", ReplyAction="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/GetIRSTaxFileLayoutResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GarroTix.ClientModel.Exceptions.ServiceFault), Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/GetIRSTaxFileLayoutServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.elnelia.com/select/exceptions/2011/09")]
        string GetIRSTaxFileLayout();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/GetIRSRecordKeepingAgreement", ReplyAction="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/GetIRSRecordKeepingAgreementResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GarroTix.ClientModel.Exceptions.ServiceFault), Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/GetIRSRecordKeepingAgreementServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.elnelia.com/select/exceptions/2011/09")]
        string GetIRSRecordKeepingAgreement();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/GetMaxTaxYear", ReplyAction="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/GetMaxTaxYearResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GarroTix.ClientModel.Exceptions.ServiceFault), Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/GetMaxTaxYearServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.elnelia.com/select/exceptions/2011/09")]
        int GetMaxTaxYear();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/GetIRSTaxFileName", ReplyAction="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/GetIRSTaxFileNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GarroTix.ClientModel.Exceptions.ServiceFault), Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/GetIRSTaxFileNameServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.elnelia.com/select/exceptions/2011/09")]
        string GetIRSTaxFileName();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/GetIRSWebsite", ReplyAction="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/GetIRSWebsiteResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GarroTix.ClientModel.Exceptions.ServiceFault), Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/GetIRSWebsiteServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.elnelia.com/select/exceptions/2011/09")]
        string GetIRSWebsite();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/ValidateTransmitterPayerData", ReplyAction="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/ValidateTransmitterPayerDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GarroTix.ClientModel.Exceptions.ServiceFault), Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/ValidateTransmitterPayerDataServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.elnelia.com/select/exceptions/2011/09")]
        [System.ServiceModel.FaultContractAttribute(typeof(GarroTix.ProceedsTracking.Client.ProceedsTrackingValidateTransmitterPayerDataServiceFault), Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/ValidateTransmitterPayerDataProceedsTrackingValidateTransmitterPayerDataService" +
            "FaultFault", Name="ProceedsTrackingValidateTransmitterPayerDataServiceFault")]
        void ValidateTransmitterPayerData(string TCC, string taxID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/BeginCreateIRSTaxFile", ReplyAction="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/BeginCreateIRSTaxFileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GarroTix.ClientModel.Exceptions.ServiceFault), Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/BeginCreateIRSTaxFileServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.elnelia.com/select/exceptions/2011/09")]
        System.Guid BeginCreateIRSTaxFile(string TCC, string taxID, int taxYear, bool isTestFile, bool isReplacement, bool correctedReturnsOnly, bool includeZeroProceeds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/QueryCreateIRSTaxFileCreationStatus", ReplyAction="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/QueryCreateIRSTaxFileCreationStatusResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GarroTix.ClientModel.Exceptions.ServiceFault), Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/QueryCreateIRSTaxFileCreationStatusServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.elnelia.com/select/exceptions/2011/09")]
        GarroTix.ProceedsTracking.Client.IRSTaxFileCreationStatus QueryCreateIRSTaxFileCreationStatus(System.Guid taskID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/GetIRSTaxFile", ReplyAction="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/GetIRSTaxFileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GarroTix.ClientModel.Exceptions.ServiceFault), Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/GetIRSTaxFileServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.elnelia.com/select/exceptions/2011/09")]
        byte[] GetIRSTaxFile(System.Guid taskID, int startByte);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/EndCreateIRSTaxFile", ReplyAction="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/EndCreateIRSTaxFileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GarroTix.ClientModel.Exceptions.ServiceFault), Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/EndCreateIRSTaxFileServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.elnelia.com/select/exceptions/2011/09")]
        void EndCreateIRSTaxFile(System.Guid taskID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/ProcessRecords", ReplyAction="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/ProcessRecordsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(GarroTix.ClientModel.Exceptions.ServiceFault), Action="http://schemas.elnelia.com/select/proceedstracking/2011/07/ProceedsManagerService" +
            "/ProcessRecordsServiceFaultFault", Name="ServiceFault", Namespace="http://schemas.elnelia.com/select/exceptions/2011/09")]
        void ProcessRecords(System.Guid batchID);
    }
}
