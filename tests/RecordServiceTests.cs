/*
 * Tests the round trip of records between client and service: saving, optimistic locking,
 * querying, opening, deleting and batch processing. The assertions show that server.Save validates
 * every record before anything reaches the service. It then copies back the server's version
 * stamp, modifier, timestamp and warnings, leaving the records neither new nor dirty. server.Open
 * and server.Records read records back as full objects and as snapshots. Deletion and batch
 * processing go through the proxy and the host's service providers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.ServiceModel;
using GarroTix.ClientModel;
using GarroTix.ClientModel.Exceptions;
using GarroTix.ProceedsTracking.Client.Properties;
using GarroTix.Select.Client;
using GarroTix.Select.Client.Notes;
using GarroTix.Select.Client.Security;
using Xunit;

namespace GarroTix.ProceedsTracking.Client.Tests
{
    public class RecordServiceTests
    {
        [Fact]
        public void SavedRecordsAreStoredAndTakeTheServersStampsAndWarnings()
        {
            using (ServerHost server = new ServerHost())
            {
                Record complete = server.Host.NewCompleteRecord();
                Record undated = server.Host.NewCompleteRecord("ORD-2");
                // A missing settlement date does not block the save; it returns as a warning.
                undated.SettlementDate = null;

                server.Save(complete, undated);

                foreach (Record record in new[] { complete, undated })
                {
                    // Every record in a shared save gets version 1 and the service's user as
                    // modifier, and leaves the new and dirty states.
                    Assert.Equal(1, record.VersionStamp);
                    Assert.Equal("jdoe", ((IRecord)record).LastModifiedBy);
                    Assert.NotNull(((IRecord)record).LastModifiedOn);
                    Assert.False(record.IsNew);
                    Assert.False(record.IsDirty);
                }
                Assert.Empty(complete.Warnings);
                Assert.Equal(new[] { Resources.SettlementDateValidationMessage }, undated.Warnings);
                Assert.Equal("ORD-2", server.Open(undated.ID).OrderNumber);

                // Saving a changed record again raises its stamp from 1 to 2.
                complete.SpecialData = "changed";
                server.Save(complete);
                Assert.Equal(2, complete.VersionStamp);
            }
        }

        [Fact]
        public void InvalidRecordStopsBeforeTheServer()
        {
            using (ServerHost server = new ServerHost())
            {
                Record valid = server.Host.NewCompleteRecord();
                // A null order number fails validation, and the whole batch is refused: nothing is
                // stored and even the valid record stays new.
                Record invalid = server.Host.NewCompleteRecord(null);

                Assert.Throws<ValidationException>(() => server.Save(valid, invalid));

                Assert.Empty(server.Service.QueryRecords(null));
                Assert.True(valid.IsNew);
            }
        }

        [Fact]
        public void StaleVersionIsRefused()
        {
            using (ServerHost server = new ServerHost())
            {
                Record record = server.Host.NewCompleteRecord();
                server.Save(record);
                // Both copies are opened at the same version. Saving the first raises the stamp,
                // so the second is refused with a message naming who changed it, and the stored
                // value stays "first".
                Record first = server.Open(record.ID);
                Record second = server.Open(record.ID);
                first.SpecialData = "first";
                second.SpecialData = "second";

                server.Save(first);
                FaultException<OptimisticLockViolationFault> refused = Assert.Throws<FaultException<OptimisticLockViolationFault>>(() => server.Save(second));

                Assert.Contains("changed by jdoe", refused.Message);
                Assert.Equal("first", server.Open(record.ID).SpecialData);
            }
        }

        [Fact]
        public void QueryReturnsTheMatchingSnapshotsFilteredOnTheServer()
        {
            using (ServerHost server = new ServerHost())
            {
                Record older = server.Host.NewCompleteRecord("ORD-1", 2023);
                Record match = server.Host.NewCompleteRecord("ORD-2", 2024);
                match.Payee.Name = "Roe, Rita";
                Record foreign = server.Host.NewCompleteRecord("ORD-3", 2024);
                foreign.Address.IsForeign = true;
                foreign.Address.ForeignAddress = "10 Downing St, London";
                server.Save(older, match, foreign);
                // The test expects fetched to end with three entries, each 1, one for each of the
                // three queries below.
                List<int> fetched = new List<int>();
                Date from = new Date(2024, 1, 1);

                // Date supports <= and <, and the filter keeps only the 2024 domestic record. It
                // drops the 2023 one and the foreign one, whose City is null.
                IRecordInfo found = server.Records(fetched).Where(r => from <= r.SettlementDate && r.City == "Springfield").Single();
                Assert.IsType<RecordInfo>(found);
                Assert.Equal(new[] { "ORD-2", "Roe, Rita", "1 Main St", "Springfield", "62701", "Lot 1 Block 2" }, new[] { found.OrderNumber, found.PayeeName, found.Address, found.City, found.Zip, found.Property.LegalDescription });
                Assert.Equal(new Date(2024, 3, 15), found.SettlementDate);
                Assert.Equal("123-45-6789", found.Payee.TIN);
                // A foreign record's snapshot carries no City.
                Assert.Null(server.Records(fetched).Where(r => r.OrderNumber == "ORD-3").Single().City);
                // Only the 2023 record both has the matching payee-name prefix and falls before
                // the start of 2024.
                Assert.Equal(new[] { "ORD-1" }, server.Records(fetched).Where(r => r.PayeeName.StartsWith("Doe") && r.SettlementDate < from).Select(r => r.OrderNumber));
                Assert.Equal(new[] { 1, 1, 1 }, fetched);
            }
        }

        [Fact]
        public void OpenedRecordComesBackWithItsValuesTagsAndLinksSitedAndEditable()
        {
            using (ServerHost server = new ServerHost())
            {
                SecurityIdentity closer = new SecurityIdentity(Guid.NewGuid(), "closer", "Carl Closer");
                // The closer must be known to the server's security list for the opened record to
                // resolve ClosingAgent to that same object.
                server.Host.Server.Security.Add(closer);
                Record record = server.Host.NewCompleteRecord();
                record.ClosingAgent = closer;
                record.Payee.Type = PayeeType.Organization;
                ((IRecord)record).SetTag("ProFormName", "Doe, John");
                server.Save(record);

                Record opened = server.Open(record.ID);

                // Opening re-sites the record and its payee on the host's manager and points payee
                // and address back at the opened record.
                Assert.Same(server.Host.Manager, opened.Site);
                Assert.Same(server.Host.Manager, ((Payee)opened.Payee).Site);
                Assert.Same(opened, ((Payee)opened.Payee)._parentRecord);
                Assert.Same(opened, ((Property)opened.Address)._parentRecord);
                Assert.Same(closer, opened.ClosingAgent);
                Assert.Equal("Doe, John", ((IRecord)opened).GetTag("ProFormName"));
                // The Organization type set before saving comes back with Corporation and
                // exemption. Changing to a trust afterwards still derives IsExempt and marks the
                // record dirty.
                Assert.Equal(OrganizationType.Corporation, opened.Payee.OrganizationType);
                Assert.True(opened.IsExempt);
                Assert.Equal(250000m, opened.SalePrice);
                Assert.Equal("12-3456789", opened.PayerTaxID);
                Assert.False(opened.IsNew || opened.IsDirty);

                opened.Payee.OrganizationType = OrganizationType.Trust;
                Assert.False(opened.IsExempt);
                Assert.True(opened.IsDirty);
            }
        }

        [Fact]
        public void UnknownRecordIsAServiceFault()
        {
            // An ID the service does not know surfaces as a ServiceFault.
            using (ServerHost server = new ServerHost())
                Assert.Throws<FaultException<ServiceFault>>(() => server.Open(Guid.NewGuid()));
        }

        [Fact]
        public void DeletedRecordsAreGoneFromTheServer()
        {
            using (ServerHost server = new ServerHost())
            {
                Record gone = server.Host.NewCompleteRecord("ORD-1");
                Record kept = server.Host.NewCompleteRecord("ORD-2");
                server.Save(gone, kept);
                ObjectIdentifier owner = new ObjectIdentifier(typeof(IRecord).GUID, gone.ID);
                // A note on the deleted record is expected to be removed along with it.
                server.Host.Server.Notes.Save(new Note(null, owner) { Content = "Gone too" });

                using (ProceedsManagerServiceClient proxy = server.Proxy())
                    proxy.DeleteRecords(new List<Guid> { gone.ID });

                Assert.Equal(new[] { "ORD-2" }, server.Records(new List<int>()).Select(r => r.OrderNumber));
                Assert.Throws<FaultException<ServiceFault>>(() => server.Open(gone.ID));
                Assert.Empty(((INotesProvider)server.Host.Server.GetService(typeof(INotesProvider))).GetNotes(owner));
            }
        }

        [Fact]
        public void ProcessedBatchIsRecordedByTheServer()
        {
            using (ServerHost server = new ServerHost())
            {
                // The host's processing provider hands the batch ID to the service, which lists it
                // in ProcessedBatches.
                Guid batch = Guid.NewGuid();

                ((IRecordProcessingProvider)server.Host.Server.GetService(typeof(IRecordProcessingProvider))).ProcessRecords(batch);

                Assert.Equal(new[] { batch }, server.Service.ProcessedBatches);
            }
        }
    }
}
