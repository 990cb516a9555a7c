namespace GarroTix.ProceedsTracking.Example
{
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using GarroTix.ProceedsTracking.Client;
    using GarroTix.Select.Client;

    /// <summary>
    /// The host's part: starts the stand-in host, loads the module, asks for the proceeds manager
    /// and prints what a new record gives back.
    /// </summary>
    internal static class Program
    {
        private static int Main()
        {
            string serverAddress = Environment.GetEnvironmentVariable("SELECT_SERVER_URL") ?? "http://localhost:8731/";
            SelectServer host = new SelectServer(serverAddress);
            host.LoadModule(Assembly.Load("GarroTix.ProceedsTracking.Client"));

            IProceedsManager manager = (IProceedsManager)host.GetService(typeof(IProceedsManager));
            try
            {
                IRecord record = manager.NewRecord();
                Console.WriteLine("New record {0}", record.ID);
                return 0;
            }
            catch (LicenseException ex)
            {
                Console.WriteLine("Refused: {0}", ex.Message);
                return 1;
            }
        }
    }
}
