/*
 * Checks the editing metadata that records and their parts expose through the component-model type
 * descriptor. It covers which properties report a resettable value, which become unreadable or
 * unwritable as the foreign flag changes, and which pick-list values an AllowedValuesAttribute
 * yields for a given component. The two private helpers look a property up by name and read its
 * single allowed-values attribute. Each test then calls into the returned descriptors with the
 * same component the descriptor was looked up on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GarroTix.ClientModel.ComponentModel;
using GarroTix.ClientModel.Validations;
using GarroTix.Select.Client.Enumerations;
using GarroTix.Select.Client.Positions;
using GarroTix.Select.Client.Security;
using Xunit;

namespace GarroTix.ProceedsTracking.Client.Tests
{
    public class EditorSupportTests
    {
        /// <summary>
        /// Goes through the component's own descriptor set rather than plain reflection, so wrapper
        /// descriptors such as CanResetPropertyDescriptor come back; an unknown name yields null
        /// and the caller's next member access fails.
        /// </summary>
        private static PropertyDescriptor Descriptor(object component, string name)
        {
            return TypeDescriptor.GetProperties(component)[name];
        }

        /// <summary>
        /// Single() fails the test unless the property carries exactly one AllowedValuesAttribute.
        /// The values are computed for the component passed in, which is why the same property on a
        /// record and on a search gives different lists below.
        /// </summary>
        private static object[] AllowedValues(object component, string name)
        {
            return Descriptor(component, name).Attributes.OfType<AllowedValuesAttribute>().Single().GetAllowedValues(component).Cast<object>().ToArray();
        }

        [Fact]
        public void CanResetAnswersThroughTheDescriptorWrappers()
        {
            Record record = new TestHost().NewRecord();
            PropertyDescriptor foreignPerson = Descriptor(record, "ForeignPerson");

            Assert.IsType<CanResetPropertyDescriptor>(foreignPerson);
            // A fresh record with ForeignPerson unset has nothing to reset; once it is set to true
            // it does.
            Assert.False(foreignPerson.CanResetValue(record));
            record.ForeignPerson = true;
            Assert.True(foreignPerson.CanResetValue(record));
            // The payee's Type already has a value on a fresh record, yet it reports no reset.
            Assert.False(Descriptor(record.Payee, "Type").CanResetValue(record.Payee));

            // Giving the record a SellerID withdraws the ForeignPerson reset that was available a
            // line earlier, while SpecialData stays resettable.
            record.SellerID = Guid.NewGuid();
            Assert.False(foreignPerson.CanResetValue(record));
            Assert.True(Descriptor(record, "SpecialData").CanResetValue(record));
            ((IRecord)record).SetTag("ProFormName", "Doe, John");
            // With the pro-forma tag holding the same text, a matching payee name has nothing to
            // reset; moving the name away from the tag makes it resettable.
            record.Payee.Name = "Doe, John";
            Assert.False(Descriptor(record.Payee, "Name").CanResetValue(record.Payee));
            record.Payee.Name = "Doe, Jane";
            Assert.True(Descriptor(record.Payee, "Name").CanResetValue(record.Payee));
            ((IRecord)record).SetTag("ProFormZip", "62701");
            // Zip is compared against its own pro-forma tag in the same way.
            record.Address.Zip = "62701";
            Assert.False(Descriptor(record.Address, "Zip").CanResetValue(record.Address));
        }

        [Fact]
        public void ForeignPropertyClosesCityStateAndZip()
        {
            IProperty property = new TestHost().NewRecord().Address;
            IPropertyDescriptorEx city = (IPropertyDescriptorEx)Descriptor(property, "City");
            IPropertyDescriptorEx foreignAddress = (IPropertyDescriptorEx)Descriptor(property, "ForeignAddress");

            // The casts need descriptors that implement IPropertyDescriptorEx, which adds
            // per-instance CanGetValue and CanSetValue. A domestic property exposes City and hides
            // ForeignAddress, and writing the hidden one on the object itself throws.
            Assert.True(city.CanGetValue(property) && city.CanSetValue(property));
            Assert.False(foreignAddress.CanGetValue(property) || foreignAddress.CanSetValue(property));
            Assert.Throws<InvalidOperationException>(() => property.ForeignAddress = "London");

            // Turning IsForeign on swaps the two sets: City, State and Zip close for reading and
            // writing, ForeignAddress opens, and a direct City write now throws.
            property.IsForeign = true;
            foreach (string name in new[] { "City", "State", "Zip" })
            {
                IPropertyDescriptorEx descriptor = (IPropertyDescriptorEx)Descriptor(property, name);
                Assert.False(descriptor.CanGetValue(property) || descriptor.CanSetValue(property));
            }
            Assert.True(foreignAddress.CanSetValue(property));
            Assert.Throws<InvalidOperationException>(() => property.City = "Springfield");
        }

        [Fact]
        public void PickListsComeFromTheHost()
        {
            TestHost host = new TestHost();
            SecurityIdentity zoe = new SecurityIdentity(Guid.NewGuid(), "zoe", "Zoe Closer");
            SecurityIdentity adam = new SecurityIdentity(Guid.NewGuid(), "adam", "Adam Closer");
            SecurityIdentity disabled = new SecurityIdentity(Guid.NewGuid(), "bob", "Bob Gone") { Enabled = false };
            SecurityIdentity group = new SecurityIdentity(Guid.NewGuid(), "closers", "Closers") { IsGroup = true };
            SecurityIdentity clerk = new SecurityIdentity(Guid.NewGuid(), "carl", "Carl Clerk");
            foreach (SecurityIdentity identity in new[] { zoe, adam, disabled, group, clerk })
                host.Server.Security.Add(identity);
            // The position lists four identities, but only the enabled non-group ones are expected
            // back. adam comes ahead of zoe although zoe was listed first, and clerk, who is not
            // in the position, is absent.
            host.Server.Positions.Add(new Position(Constants.EscrowOfficerCloserPositionID, zoe.ID, adam.ID, disabled.ID, group.ID));
            State illinois = new State("IL", "Illinois", 14);
            host.Server.Enums.Register<IState>(illinois);
            Record record = host.NewRecord();
            record.Payee.Type = PayeeType.Organization;

            Assert.Equal(new object[] { adam, zoe }, AllowedValues(record, "ClosingAgent"));
            Assert.Equal(new object[] { illinois }, AllowedValues(record.Address, "State"));
            // With the payee set to Organization the organization-type list holds 8 entries and
            // leaves out Individual.
            object[] organizationTypes = AllowedValues(record.Payee, "OrganizationType");
            Assert.Equal(8, organizationTypes.Length);
            Assert.DoesNotContain(OrganizationType.Individual, organizationTypes.Cast<OrganizationType>());

            // For the search form the closing-agent list has a trailing null after the same two
            // agents, and its State list is the one assigned to StateAllowedValues here.
            RecordSearch search = new RecordSearch(host.Manager) { StateAllowedValues = new List<IState> { illinois } };
            Assert.Equal(new object[] { adam, zoe, null }, AllowedValues(search, "ClosingAgent"));
            Assert.Equal(new object[] { illinois }, AllowedValues(search, "State"));
        }
    }
}
