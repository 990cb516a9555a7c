using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Text;
using System.Threading;
using GarroTix.ClientModel;
using GarroTix.ClientModel.Linq;
using GarroTix.Select.Client;

namespace GarroTix.ProceedsTracking.Client.Tests
{
    /// <summary>
    /// A test host whose server address is a free loopback port, where the SOAP endpoint serves
    /// the server stand-in.
    /// </summary>
    internal sealed class ServerHost : IDisposable
    {
        private readonly SoapEndpoint _endpoint;

        public ServerHost()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string address = string.Format("http://127.0.0.1:{0}/", ((IPEndPoint)probe.LocalEndpoint).Port);
            probe.Stop();

            Host = new TestHost(address);
            Service = new Server.ProceedsManagerService(Host.Server, new[] { 2023, 2024 }, "IRSTAX", "https://fire.irs.example/", "Keep copies of what you file for three years.");
            _endpoint = new SoapEndpoint(address, Host.Server);
            _endpoint.Serve(typeof(ProceedsManagerService), Service);
        }

        public TestHost Host { get; private set; }

        public Server.ProceedsManagerService Service { get; private set; }

        public ProceedsManagerServiceClient Proxy()
        {
            return Host.Manager.GetClientProxy<ProceedsManagerServiceClient>();
        }

        /// <summary>
        /// The steps of ApplyChanges: validate the dirty records, save them, accept the results.
        /// </summary>
        public void Save(params Record[] records)
        {
            List<Record> entities = records.Where(r => r.IsDirty).ToList();
            entities.Validate();
            using (ProceedsManagerServiceClient proxy = Proxy())
                entities.ApplyResults(proxy.ApplyRecordChanges(entities));
        }

        public Record Open(Guid id)
        {
            using (ProceedsManagerServiceClient proxy = Proxy())
                return proxy.OpenRecord(id);
        }

        /// <summary>
        /// The query that Records builds; fetched counts what each server call answered.
        /// </summary>
        public IQueryable<IRecordInfo> Records(List<int> fetched)
        {
            return new CriteriaQuery<IRecordInfo, ProceedsTrackingCriteria>(new CriteriaQueryInvoker<IRecordInfo, ProceedsTrackingCriteria>(criteria =>
            {
                using (ProceedsManagerServiceClient proxy = Proxy())
                {
                    List<RecordInfo> found = proxy.QueryRecords(criteria);
                    fetched.Add(found.Count);
                    return found;
                }
            }));
        }

        /// <summary>
        /// The sequence CreateIRSTaxFile runs: begin, poll, download in chunks, end.
        /// </summary>
        public IRSTaxFileCreationStatus CreateTaxFile(string taxID, int taxYear, bool correctedReturnsOnly, bool includeZeroProceeds, out string file, List<int> chunks = null)
        {
            using (ProceedsManagerServiceClient proxy = Proxy())
            {
                Guid taskID = proxy.BeginCreateIRSTaxFile("AB123", taxID, taxYear, true, false, correctedReturnsOnly, includeZeroProceeds);
                IRSTaxFileCreationStatus status;
                while ((status = proxy.QueryCreateIRSTaxFileCreationStatus(taskID)) == IRSTaxFileCreationStatus.InProgress)
                    Thread.Sleep(20);

                MemoryStream stream = new MemoryStream();
                if (status == IRSTaxFileCreationStatus.Success || status == IRSTaxFileCreationStatus.RecordExceptionFound)
                {
                    int startByte = 0;
                    byte[] bytes;
                    while ((bytes = proxy.GetIRSTaxFile(taskID, startByte)) != null)
                    {
                        if (chunks != null)
                            chunks.Add(bytes.Length);
                        stream.Write(bytes, 0, bytes.Length);
                        startByte += bytes.Length;
                    }
                }

                proxy.EndCreateIRSTaxFile(taskID);
                file = Encoding.UTF8.GetString(stream.ToArray());
                return status;
            }
        }

        public void Dispose()
        {
            _endpoint.Dispose();
        }
    }
}
