/*
 * These tests cover RecordValidationUtils, which reads sellers, orders and properties from
 * OrderItem key/value bags and returns RecordValidationWarning items. Each warning has a property
 * name, a message and the entity it points at. The helpers build these bags in the nesting the
 * validator reads. A seller has a ForwardingAddress item, which holds an Address item, and the
 * seller's Proceeds item holds the 1099 flags and amount. An order holds SettlementDate and an
 * IRS1099S item with the legal description.
 */
using System.Collections.Generic;
using System.Linq;
using GarroTix.ClientModel;
using GarroTix.OrderTracking.Client.Orders;
using GarroTix.ProceedsTracking.Client.Properties;
using GarroTix.Select.Client.Enumerations;
using Xunit;

namespace GarroTix.ProceedsTracking.Client.Tests
{
    public class SellerCheckTests
    {
        /// <summary>
        /// Returns the outer forwarding item, not the address itself, because sellers link to it
        /// through ForwardingAddress.
        /// </summary>
        private static OrderItem Address(string street, string city, IState state, string zip, bool foreign = false, string foreignAddress = null)
        {
            OrderItem address = new OrderItem();
            address["Address1Address2"] = street;
            address["City"] = city;
            address["State"] = state;
            address["Zip"] = zip;
            address["UseForeignAddress"] = foreign;
            address["ForeignAddress"] = foreignAddress;
            OrderItem forwarding = new OrderItem();
            forwarding["Address"] = address;
            return forwarding;
        }

        /// <summary>
        /// The defaults make a non-exempt seller with 1000 in proceeds whose 1099-S is provided and
        /// signed. Such a seller raises no proceeds or signature warning.
        /// </summary>
        private static OrderItem Proceeds(OrderItem item, bool exempt = false, decimal amount = 1000m, bool provided = true, bool signed = true)
        {
            item["Is1099Exempt"] = exempt;
            item["AmountOfProceeds"] = amount;
            item["IsPropertyServicesReceived"] = false;
            item["IsobraNorvided"] = provided;
            item["Is1099Signed"] = signed;
            return item;
        }

        /// <summary>
        /// The default buyerSellerType of 2 is the value used for the sellers that do not go
        /// through the individual checks.
        /// </summary>
        private static OrderItem Seller(string code, string name, string taxID, OrderItem forwarding, int buyerSellerType = 2)
        {
            OrderItem seller = new OrderItem();
            seller["Code"] = code;
            seller["Name"] = name;
            seller["TaxID"] = taxID;
            seller["BuyerSellerType"] = buyerSellerType;
            seller["ForwardingAddress"] = forwarding;
            return seller;
        }

        private static OrderItem Order(Date? settlementDate, string legalDescription)
        {
            OrderItem order = new OrderItem();
            order["SettlementDate"] = settlementDate;
            OrderItem irs1099 = new OrderItem();
            irs1099["LegalDescription"] = legalDescription;
            order["IRS1099S"] = irs1099;
            return order;
        }

        private static readonly IState Illinois = new State("IL", "Illinois", 14);

        [Fact]
        public void OrderSellersMissingFieldsProceedsDateAndLegalDescriptionAreReported()
        {
            // This seller lacks every field, has zero proceeds and is unsigned, so it hits both
            // the proceeds and the missing-information warnings.
            OrderItem empty = Seller("S1", null, null, Address(null, null, null, null));
            empty["Proceeds"] = Proceeds(new OrderItem(), amount: 0m, signed: false);
            OrderItem complete = Seller("S2", "Doe, John", "123-45-6789", Address("1 Main St", "Springfield", Illinois, "62701"));
            complete["Proceeds"] = Proceeds(new OrderItem());
            // This seller has no name, tax ID or address. Its exempt flag is enough for it to
            // produce no warnings.
            OrderItem exempt = Seller("S3", null, null, null);
            exempt["Proceeds"] = Proceeds(new OrderItem(), exempt: true);
            OrderItem order = Order(null, null);

            // The same seller appears twice. Its two warnings are expected twice, while the
            // order-level SettlementDate and LegalDescription warnings appear once, right after
            // the first seller's warnings. The complete and exempt sellers add nothing.
            List<RecordValidationWarning> warnings = RecordValidationUtils.Validate(order, new[] { empty, complete, exempt, empty });

            Assert.Equal(new[] { "AmountOfProceeds", "Name", "SettlementDate", "LegalDescription", "AmountOfProceeds", "Name" }, warnings.Select(w => w.PropertyName));
            // Zero is shown as $0.00, followed by two spaces and the shared resource text. The
            // warning points at the Proceeds item, not at the seller.
            Assert.Equal("Seller associated with Code S1 has $0.00 gross proceeds.  " + Resources.ProceedsValidationMessage, warnings[0].Message);
            Assert.Same(empty["Proceeds"], warnings[0].Entity);
            // Every missing field goes into one message under the Name property. The last entry
            // comes from signed being false.
            Assert.Equal("Seller associated with Code S1 is missing the following information required by the IRS for 1099 reporting purposes: seller Name, Tax ID/SSN, forwarding street address, forwarding city, forwarding state, forwarding zip code, 1099-S not provided and/or signed.", warnings[1].Message);
            Assert.Same(order, warnings[2].Entity);
            Assert.Same(order["IRS1099S"], warnings[3].Entity);
            // A null order with a null seller list gives an empty list rather than an exception.
            Assert.Empty(RecordValidationUtils.Validate(null, (IEnumerable<IOrderItem>)null));
        }

        [Fact]
        public void IndividualsAndForeignAddressesHaveTheirOwnChecks()
        {
            OrderItem first = new OrderItem();
            first["SSN"] = null;
            OrderItem second = new OrderItem();
            second["SSN"] = "987-65-4321";
            // The foreign-address flag is set with no foreign address. The expected message names
            // only the foreign address among the address fields, not the street, city, state or
            // zip. The individual items give the first person a null SSN.
            OrderItem couple = Seller("S1", "Doe, John and Jane", null, Address("1 Rue", null, null, null, true, null), 16 | 1);
            couple["Individual1"] = first;
            couple["Individual2"] = second;
            couple["Proceeds"] = Proceeds(new OrderItem());

            // The order has a settlement date and a legal description, so the seller's warning is
            // the only one expected.
            List<RecordValidationWarning> warnings = RecordValidationUtils.Validate(Order(new Date(2024, 1, 2), "Lot 1"), new[] { couple });

            Assert.Equal("Seller associated with Code S1 is missing the following information required by the IRS for 1099 reporting purposes: seller Tax ID/SSN, Name, foreign address.", warnings.Single().Message);
        }

        [Fact]
        public void PropertySellersWarnOfBlankProceedsOnlyWhenTheContractHasAPrice()
        {
            OrderItem contact = Seller("S1", "Doe, John", "123-45-6789", Address("1 Main St", "Springfield", Illinois, "62701"));
            OrderItem seller = Proceeds(new OrderItem(), amount: 0m);
            seller["Contact"] = contact;
            OrderItem query = new OrderItem();
            // ValidatePropertySellers reads the sellers from the SellersPropertyProceeds list
            // inside the property's CSS1099S item. The name in the message comes from each
            // seller's Contact item.
            query["SellersPropertyProceeds"] = new List<OrderItem> { seller };
            OrderItem property = new OrderItem();
            property["CSS1099S"] = query;
            property["SalesPrice"] = 0m;
            property["Position"] = 1;
            OrderItem order = Order(new Date(2024, 1, 2), "Lot 1");
            OrderItem contract = new OrderItem();
            contract["SalesPrice"] = 300000m;
            order["SalesContract"] = contract;
            OrderItem exclusion = new OrderItem();
            exclusion["IsExcluded"] = false;
            order["IRS1099s"] = exclusion;

            // The property's own SalesPrice is 0, but the contract price is 300000. The zero
            // proceeds is still reported as blank. The legal description warning points at the
            // CSS1099S item, even though the order's IRS1099S item has one.
            List<RecordValidationWarning> warnings = RecordValidationUtils.ValidatePropertySellers(order, new[] { property });
            Assert.Equal(new[] { "AmountOfProceeds", "LegalDescription" }, warnings.Select(w => w.PropertyName));
            // Property 1 in the message comes from the property's Position value.
            Assert.Equal("1099-S Proceeds for Doe, John for Property 1 is blank.  " + Resources.ProceedsValidationMessage, warnings[0].Message);
            Assert.Same(query, warnings[1].Entity);

            // Both changes are made before the one check, so the test shows only that together
            // they clear both warnings.
            exclusion["IsExcluded"] = true;
            query["LegalDescription"] = "Lot 1";
            Assert.Empty(RecordValidationUtils.ValidatePropertySellers(order, new[] { property }));
        }
    }
}
