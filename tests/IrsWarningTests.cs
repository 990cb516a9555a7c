/*
 * Checks the warnings RecordValidationUtils.Validate attaches to records, plus the static
 * IsNameValid name check. Validate takes several records in one call and fills each one's
 * Warnings, which the tests compare as ordered lists of resource messages. A complete record
 * yields none, and each case changes a few fields on otherwise complete records to show which rule
 * fires.
 */
using GarroTix.ProceedsTracking.Client.Properties;
using Xunit;

namespace GarroTix.ProceedsTracking.Client.Tests
{
    public class IrsWarningTests
    {
        [Fact]
        public void EachIrsRuleWarnsOnAnEmptyRecordAndNoneOnACompleteOne()
        {
            TestHost host = new TestHost();
            Record complete = host.NewCompleteRecord();
            Record empty = host.NewRecord();
            Record exempt = host.NewRecord();
            exempt.IsExempt = true;

            // An exempt record stays free of warnings even when otherwise empty. An empty
            // non-exempt record gets exactly these seven messages, in this order.
            RecordValidationUtils.Validate(complete, empty, exempt);

            Assert.Empty(complete.Warnings);
            Assert.Empty(exempt.Warnings);
            Assert.Equal(new[]
            {
                Resources.SettlementDateValidationMessage,
                Resources.LegalDescriptionValidationMessage,
                Resources.SellerNameValidationMessage,
                Resources.SellerSSNValidationMessage,
                Resources.PropertyValidationMessage,
                Resources.ProvidedSignedValidationMessage,
                Resources.ProceedsValidationMessage,
            }, empty.Warnings);
            // Pins the resource text itself, so any change to the wording fails here.
            Assert.Equal("The Date is required (ex: close date).", Resources.SettlementDateValidationMessage);
        }

        [Fact]
        public void NameRulesApplyToIndividualsAndSecondSellers()
        {
            TestHost host = new TestHost();
            Record individual = host.NewCompleteRecord();
            // "Doe,John" lacks the space after the comma and the second name lacks a comma, so
            // each breaks the format rule and two identical warnings result.
            individual.Payee.Name = "Doe,John";
            individual.Payee.Name2 = "Roe Jane";
            Record secondTinOnly = host.NewCompleteRecord();
            // A second TIN with no second name raises the seller-name warning.
            secondTinOnly.Payee.TIN2 = "987-65-4321";
            Record organization = host.NewCompleteRecord();
            organization.Payee.Type = PayeeType.Organization;
            // Organization names are not held to the comma-and-space format.
            organization.Payee.Name = "Acme Land Trust";

            RecordValidationUtils.Validate(individual, secondTinOnly, organization);

            Assert.Equal(new[] { Resources.NameFormatValidationMessage, Resources.NameFormatValidationMessage }, individual.Warnings);
            Assert.Equal(new[] { Resources.SellerNameValidationMessage }, secondTinOnly.Warnings);
            Assert.Empty(organization.Warnings);
        }

        [Fact]
        public void ForeignAddressAndServicesReceivedRules()
        {
            TestHost host = new TestHost();
            Record foreign = host.NewCompleteRecord();
            // A foreign property with no foreign address warns. Filling ForeignAddress and
            // validating again clears the list, so warnings are rebuilt on each call.
            foreign.Address.IsForeign = true;
            Record servicesReceived = host.NewCompleteRecord();
            // A zero price does not warn when property or services were received.
            servicesReceived.SalePrice = 0m;
            servicesReceived.PropertyOrServiceReceived = true;

            RecordValidationUtils.Validate(foreign, servicesReceived);
            Assert.Equal(new[] { Resources.ForeignPropertyValidationMessage }, foreign.Warnings);
            Assert.Empty(servicesReceived.Warnings);

            foreign.Address.ForeignAddress = "10 Downing St, London";
            RecordValidationUtils.Validate(foreign);
            Assert.Empty(foreign.Warnings);
        }

        /// <summary>
        /// Only a comma followed by a space passes; no space, nothing after the comma, no comma and
        /// the empty string all fail.
        /// </summary>
        [Theory]
        [InlineData("Doe, John", true)]
        [InlineData("Doe,John", false)]
        [InlineData("Doe,", false)]
        [InlineData("John Doe", false)]
        [InlineData("", false)]
        public void IndividualNamesNeedACommaAndASpace(string name, bool valid)
        {
            Assert.Equal(valid, RecordValidationUtils.IsNameValid(name));
        }
    }
}
