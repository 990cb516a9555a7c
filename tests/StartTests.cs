using System;
using System.ComponentModel;
using System.IO;
using System.ServiceModel;
using GarroTix.ClientModel.Exceptions;
using GarroTix.Select.Client.Profiles;
using Xunit;

namespace GarroTix.ProceedsTracking.Client.Tests
{
    public class StartTests
    {
        [Fact]
        public void LoadingTheModuleServesAndInitializesItsServices()
        {
            TestHost host = new TestHost();

            ProceedsManager manager = Assert.IsType<ProceedsManager>(host.Server.GetService(typeof(IProceedsManager)));
            Assert.IsType<RecordProcessingProvider>(host.Server.GetService(typeof(IRecordProcessingProvider)));
            using (ProceedsManagerServiceClient proxy = manager.GetClientProxy<ProceedsManagerServiceClient>())
                Assert.NotNull(proxy);

            Exception fault = new FaultException<ProceedsTrackingValidateTransmitterPayerDataServiceFault>(new ProceedsTrackingValidateTransmitterPayerDataServiceFault(), "The TCC is wrong.");
            IExceptionHandlerManager handlers = (IExceptionHandlerManager)host.Server.GetService(typeof(IExceptionHandlerManager));
            Assert.True(handlers.Process(ref fault));
            Assert.Equal("The TCC is wrong.", Assert.IsType<ProceedsTrackingValidateTransmitterPayerDataException>(fault).Message);
        }

        [Fact]
        public void EveryManagerMemberIsRefusedWithoutALicence()
        {
            IProceedsManager manager = new TestHost().Manager;
            IProfileInfo profile = new Profile(Guid.NewGuid());
            Action[] calls =
            {
                () => manager.NewRecord(),
                () => manager.NewRecord(profile),
                () => manager.ApplyChanges(),
                () => manager.Delete(),
                () => Assert.Null(manager.Records),
                () => manager.GetRecord(Guid.NewGuid()),
                () => manager.NewRecordSearch(r => r.OrderNumber == "1"),
                () => manager.ValidateTransmitterPayerData("12345", "12-3456789"),
                () => { MemoryStream file = new MemoryStream(); manager.CreateIRSTaxFile(null, "12345", "12-3456789", 2024, false, false, false, false, ref file); },
                () => Assert.Null(manager.IRSTaxFileLayout),
                () => Assert.Null(manager.IRSRecordKeepingAgreement),
                () => Assert.Equal(0, manager.MaxTaxYear),
                () => Assert.Null(manager.IRSTaxFileName),
                () => Assert.Null(manager.IRSWebsite),
            };

            // Nothing listens at the host's server address, so a call that got past the licence
            // would fail with a communication error instead.
            foreach (Action call in calls)
                Assert.Contains("EliminateRiskPowerPackGarroTix", Assert.Throws<LicenseException>(call).Message);
        }
    }
}
