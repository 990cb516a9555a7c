/*
 * Covers the rules enforced when record fields are written. Payee type drives organization type,
 * TIN type and exemption. Fields locked by an order link open only inside an
 * InternalIntegrationScope, and the record edit permission gates all writes. The file also covers
 * the foreign-address toggle, zip trimming and a data-contract round trip. Refused writes surface
 * as InvalidOperationException, and the tests check both the refusal and the values left behind.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using GarroTix.Select.Client.Security;
using Xunit;

namespace GarroTix.ProceedsTracking.Client.Tests
{
    public class RecordEditingTests
    {
        [Fact]
        public void PayeeTypeAndOrganizationTypeDeriveTheirFields()
        {
            IRecord record = new TestHost().NewRecord();

            // An individual payee cannot take an organization type.
            Assert.Throws<InvalidOperationException>(() => record.Payee.OrganizationType = OrganizationType.Trust);

            // Switching to Organization sets Corporation and a tax-identifier TIN type and makes
            // the record exempt, and that exemption cannot then be cleared.
            record.Payee.Type = PayeeType.Organization;
            Assert.Equal(OrganizationType.Corporation, record.Payee.OrganizationType);
            Assert.Equal(TaxIdentifierType.TaxIdentifier, record.Payee.TINType);
            Assert.True(record.IsExempt);
            Assert.Throws<InvalidOperationException>(() => record.IsExempt = false);

            // A trust is not exempt by default but may be marked exempt by hand.
            record.Payee.OrganizationType = OrganizationType.Trust;
            Assert.False(record.IsExempt);
            record.IsExempt = true;

            // Going back to Individual resets both types and clears the exemption set just above.
            record.Payee.Type = PayeeType.Individual;
            Assert.Equal(OrganizationType.Individual, record.Payee.OrganizationType);
            Assert.Equal(TaxIdentifierType.SocialSecurity, record.Payee.TINType);
            Assert.False(record.IsExempt);
            Assert.True(record.IsDirty);
        }

        [Fact]
        public void OrderLinkedRecordLocksItsOrderFieldsAndKeepsIsExempt()
        {
            Record record = new TestHost().NewRecord();
            // Setting OrderID locks order number, TIN and legal description, while payee name and
            // special data stay writable.
            record.OrderID = Guid.NewGuid();

            Assert.Throws<InvalidOperationException>(() => record.OrderNumber = "ORD-9");
            Assert.Throws<InvalidOperationException>(() => record.Payee.TIN = "123-45-6789");
            Assert.Throws<InvalidOperationException>(() => record.Address.LegalDescription = "Lot 1");
            record.Payee.Name = "Doe, John";
            record.SpecialData = "kept";

            // Inside the scope locked fields accept writes and the payee type change still derives
            // Corporation, but IsExempt stays false. The lock is back as soon as the scope is
            // disposed.
            using (new InternalIntegrationScope(record))
            {
                record.OrderNumber = "ORD-9";
                record.Payee.Type = PayeeType.Organization;
            }

            Assert.Equal("ORD-9", record.OrderNumber);
            Assert.Equal(OrganizationType.Corporation, record.Payee.OrganizationType);
            Assert.False(record.IsExempt);
            Assert.Throws<InvalidOperationException>(() => record.OrderNumber = "ORD-10");
        }

        [Fact]
        public void NothingIsWritableWithoutTheRecordEditPermission()
        {
            TestHost host = new TestHost();
            Record record = host.NewRecord();
            // With the edit permission revoked, record, payee and address writes all throw, and
            // the refused writes leave the record clean.
            host.Server.Security.Revoke(GarroTix.Select.Client.Constants.SystemDescriptor, Constants.Permissions.Record.Edit);

            Assert.Throws<InvalidOperationException>(() => record.SpecialData = "x");
            Assert.Throws<InvalidOperationException>(() => record.Payee.Name = "Doe, John");
            Assert.Throws<InvalidOperationException>(() => record.Address.Address = "1 Main St");
            Assert.False(record.IsDirty);
        }

        [Fact]
        public void ForeignToggleClearsTheOtherAddressForm()
        {
            IProperty property = new TestHost().NewCompleteRecord().Address;

            // Turning foreign on keeps the street line but empties City, State and Zip. Turning it
            // off empties ForeignAddress and still keeps the street.
            property.IsForeign = true;
            Assert.Equal(new[] { "1 Main St", "", "", "" }, new[] { property.Address, property.City, property.State, property.Zip });
            property.ForeignAddress = "10 Downing St, London";

            property.IsForeign = false;
            Assert.Equal("", property.ForeignAddress);
            Assert.Equal("1 Main St", property.Address);
        }

        [Fact]
        public void SixCharacterZipIsCutToFive()
        {
            IProperty property = new TestHost().NewRecord().Address;

            // A six-character zip ending in a dash is cut to its first five characters; the
            // ten-character form with a four-digit extension is kept.
            property.Zip = "12345-";
            Assert.Equal("12345", property.Zip);
            property.Zip = "12345-6789";
            Assert.Equal("12345-6789", property.Zip);
        }

        [Fact]
        public void ClosingAgentAndTagsSurviveSerialization()
        {
            TestHost host = new TestHost();
            SecurityIdentity closer = new SecurityIdentity(Guid.NewGuid(), "closer", "Carl Closer");
            host.Server.Security.Add(closer);
            IRecord record = host.NewRecord();
            record.ClosingAgent = closer;
            // Setting a tag twice keeps the last value. The Source value carries XML-special
            // characters to show they survive serialization.
            record.SetTag("ProFormName", "Doe, John");
            record.SetTag("ProFormName", "Doe, Jane");
            record.SetTag("Source", "order <&> \"1\"");

            // After the copy is read back it is re-sited on the host's manager. ClosingAgent then
            // resolves from the stored ID to the same identity object, the payee's parent link
            // points at the copy, and an unknown tag reads as an empty string.
            DataContractSerializer serializer = new DataContractSerializer(typeof(Record));
            MemoryStream stream = new MemoryStream();
            serializer.WriteObject(stream, record);
            stream.Position = 0;
            Record copy = (Record)serializer.ReadObject(stream);
            copy.SetSite(host.Manager);

            Assert.Equal(closer.ID, copy.ClosingAgentID);
            Assert.Same(closer, copy.ClosingAgent);
            Assert.Equal("Doe, Jane", ((IRecord)copy).GetTag("ProFormName"));
            Assert.Equal("order <&> \"1\"", ((IRecord)copy).GetTag("Source"));
            Assert.Equal(string.Empty, ((IRecord)copy).GetTag("Missing"));
            Assert.Same(copy, ((Payee)copy.Payee)._parentRecord);

            // Clearing the agent clears its stored ID too.
            record.ClosingAgent = null;
            Assert.Null(((Record)record).ClosingAgentID);
        }
    }
}
