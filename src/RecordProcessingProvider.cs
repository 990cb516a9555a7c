/*
 * Sends a request to process the records of a batch ID to the proceeds manager service, using a
 * proxy that is created and disposed for each call.
 */
using GarroTix.ClientModel.Proxies;
using GarroTix.Select.Client;
using GarroTix.Select.Client.Runtime;
using System;

namespace GarroTix.ProceedsTracking.Client
{
  internal sealed class RecordProcessingProvider : SelectServerObject, IRecordProcessingProvider
  {
    internal RecordProcessingProvider(IServiceProvider site)
      : base(site)
    {
      // The same contract-to-proxy binding that ProceedsManager.OnInitialize registers is
      // registered here, in the constructor.
      IClientProxyBindings proxyBindings = GetService<IClientProxyBindings>();
      proxyBindings.Bind<ProceedsManagerService, ProceedsManagerServiceClient>(Constants.ProceedsTrackingEntryGuid, Constants.ProceedsManagerEndpointGuid);
     }

    public void ProcessRecords(Guid batchID)
    {
      using (ProceedsManagerServiceClient proxy = GetClientProxy<ProceedsManagerServiceClient>())
      {
        proxy.ProcessRecords(batchID);
      }
    }
  }
}
