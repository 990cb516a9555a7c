using GarroTix.Select.Client;
using GarroTix.ProceedsTracking.Client;

// The services this module offers its host; the host reads these when it loads the module.
[assembly: SelectService(typeof(IProceedsManager), typeof(ProceedsManager))]
[assembly: SelectService(typeof(IRecordProcessingProvider), typeof(RecordProcessingProvider))]
