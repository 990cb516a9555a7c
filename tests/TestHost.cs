using System;
using GarroTix.ClientModel;
using GarroTix.Select.Client;
using GarroTix.Select.Client.Profiles;
using GarroTix.Select.Client.Security;

namespace GarroTix.ProceedsTracking.Client.Tests
{
    /// <summary>
    /// A stand-in host with the module loaded, a current user holding the record edit
    /// permission, and an active profile that creates orders and has a payer tax ID.
    /// </summary>
    internal sealed class TestHost
    {
        public TestHost(string serverAddress = "http://127.0.0.1:9/")
        {
            Server = new SelectServer(serverAddress);
            User = new SecurityIdentity(Guid.NewGuid(), "jdoe", "Jane Doe");
            Server.Security.Add(User);
            Server.Security.CurrentUser = User;
            Server.Security.Grant(GarroTix.Select.Client.Constants.SystemDescriptor, Constants.Permissions.Record.Edit);

            ActiveProfile = new Profile(Guid.NewGuid());
            ActiveProfile["OrdersCreatedAs"] = "Escrow";
            ActiveProfile["PayerTaxID"] = "12-3456789";
            Server.Profiles.Add(ActiveProfile);
            Server.Profiles.ActiveProfile = ActiveProfile;

            Server.LoadModule(typeof(IProceedsManager).Assembly);
        }

        public SelectServer Server { get; private set; }

        public SecurityIdentity User { get; private set; }

        public Profile ActiveProfile { get; private set; }

        public ProceedsManager Manager
        {
            get { return (ProceedsManager)Server.GetService(typeof(IProceedsManager)); }
        }

        /// <summary>
        /// A record as NewRecord would make it, behind the licence check.
        /// </summary>
        public Record NewRecord()
        {
            return new Record(Manager);
        }

        /// <summary>
        /// A new record that passes every check and raises no IRS warning.
        /// </summary>
        public Record NewCompleteRecord(string orderNumber = "ORD-1", int year = 2024)
        {
            Record record = NewRecord();
            record.OrderNumber = orderNumber;
            record.SettlementDate = new Date(year, 3, 15);
            record.SalePrice = 250000m;
            record.BuyersPartOfTax = 1200.50m;
            record.HasCopyBeenGivenToSeller = true;
            record.IsSolicitationSigned = true;
            record.Payee.Name = "Doe, John";
            record.Payee.TIN = "123-45-6789";
            record.Address.Address = "1 Main St";
            record.Address.City = "Springfield";
            record.Address.State = "IL";
            record.Address.Zip = "62701";
            record.Address.LegalDescription = "Lot 1 Block 2";
            return record;
        }
    }
}
