/*
 * Checks how a record is set up when created: its default field values, the order of its IDs,
 * which profile it takes, and the payer tax ID read from that profile. Records come either from
 * TestHost.NewRecord or from the Record constructor given an explicit profile.
 */
using System;
using GarroTix.Select.Client.Profiles;
using Xunit;

namespace GarroTix.ProceedsTracking.Client.Tests
{
    public class NewRecordTests
    {
        [Fact]
        public void NewRecordHasDefaultsASequentialIdAndTheActiveProfile()
        {
            TestHost host = new TestHost();

            IRecord first = host.NewRecord();
            IRecord second = host.NewRecord();

            // IDs from successive calls compare in creation order, so the second sorts after the
            // first.
            Assert.True(first.ID.CompareTo(second.ID) < 0);
            Assert.True(first.IsNew);
            Assert.False(first.IsDirty);
            Assert.Equal(CorrectionStatusType.NotACorrectedReturn, first.CorrectionStatus);
            Assert.Equal(PayeeType.Individual, first.Payee.Type);
            Assert.Equal(OrganizationType.Individual, first.Payee.OrganizationType);
            Assert.Equal(TaxIdentifierType.SocialSecurity, first.Payee.TINType);
            Assert.False(first.IsExempt);
            Assert.Null(first.OrderNumber);
            Assert.Equal(host.ActiveProfile.ID, first.Profile.ID);
            // The payer tax ID comes from the active profile the record took.
            Assert.Equal("12-3456789", first.PayerTaxID);
        }

        [Fact]
        public void GivenProfileWinsOverTheActiveOne()
        {
            TestHost host = new TestHost();
            Profile other = new Profile(Guid.NewGuid());
            other["PayerTaxID"] = "98-7654321";
            host.Server.Profiles.Add(other);

            // A profile passed to the constructor is used even though a different one is active.
            IRecord record = new Record(host.Manager, other);

            Assert.Same(other, record.Profile);
            Assert.Equal("98-7654321", record.PayerTaxID);
        }

        [Fact]
        public void ActiveProfileWithoutOrdersCreatedAsLeavesTheRecordWithoutProfile()
        {
            TestHost host = new TestHost();
            // An active profile with no settings is not taken: the record gets an empty profile
            // ID, a null profile and an empty payer tax ID.
            host.Server.Profiles.ActiveProfile = new Profile(Guid.NewGuid());

            Record record = host.NewRecord();

            Assert.Equal(Guid.Empty, record.ProfileID);
            Assert.Null(record.Profile);
            Assert.Equal(string.Empty, record.PayerTaxID);
        }
    }
}
