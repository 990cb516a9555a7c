/*
 * These tests run save validation on a list of records and check the ValidationException it
 * throws. Each one starts from TestHost.NewCompleteRecord, which passes every check, and breaks
 * only chosen fields, so any message comes from those fields. The Validate helper turns the
 * exception into a return value. A theory can then expect null for input that passes, or a message
 * for input that fails.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using GarroTix.ClientModel;
using Xunit;

namespace GarroTix.ProceedsTracking.Client.Tests
{
    public class SaveValidationTests
    {
        /// <summary>
        /// Returns null when validation passes and the caught exception when it fails. Any other
        /// exception type is not caught and fails the test.
        /// </summary>
        private static ValidationException Validate(Record record)
        {
            try
            {
                // Validation is called on a list, so the single record is wrapped in a one-item
                // list.
                new List<Record> { record }.Validate();
                return null;
            }
            catch (ValidationException error)
            {
                return error;
            }
        }

        [Fact]
        public void ValidateListsTheMessagesOfTheRecordItsPayeeAndItsProperty()
        {
            TestHost host = new TestHost();
            Record invalid = host.NewCompleteRecord();
            invalid.OrderNumber = null;
            // 1.234 has three decimal places, one more than the two that are allowed.
            invalid.SalePrice = 1.234m;
            // 41 characters is one more than the 40-character limit on the seller name.
            invalid.Payee.Name = new string('N', 41);
            invalid.Payee.TIN = "111-11-1111";
            invalid.Payee.TIN2 = "12345";
            invalid.Payee.NameControl = "AB-1";
            invalid.Address.Zip = "1234";
            // 40 characters is one more than the 39-character limit on the legal description.
            invalid.Address.LegalDescription = new string('L', 40);

            // A valid record comes first, so messages from a record later in the list must still
            // be collected. Contains is used because neither the order nor the separators of the
            // combined messages are asserted.
            string message = Assert.Throws<ValidationException>(() => new List<Record> { host.NewCompleteRecord(), invalid }.Validate()).Message;

            Assert.Contains("An order number is required to save the Pro1099 record.", message);
            Assert.Contains("SalePrice can have at most 12 digits before the decimal point and 2 after it.", message);
            Assert.Contains("The seller name can only be 40 characters.", message);
            Assert.Contains("SSN values must not contain all the same digits.", message);
            Assert.Contains("The second TaxID must in the format of an SSN (999-99-9999) or TIN (99-9999999)", message);
            Assert.Contains("The name should contain only alphanumeric characters.", message);
            Assert.Contains("Invalid Format. Zip code should contain 5 or 9 digits.", message);
            Assert.Contains("The legal description can only be 39 characters.", message);
        }

        /// <summary>
        /// An empty TIN passes. Nine digits without dashes fails the format check. 22-2222222 is in
        /// TIN form but still fails the same-digit rule, whose message names SSN values. Twelve
        /// characters fails the length check first.
        /// </summary>
        [Theory]
        [InlineData("12-3456789", null)]
        [InlineData("", null)]
        [InlineData("123456789", "The TaxID must in the format of an SSN (999-99-9999) or TIN (99-9999999)")]
        [InlineData("22-2222222", "SSN values must not contain all the same digits.")]
        [InlineData("123-45-67890", "TIN can only be 11 characters.")]
        public void TaxIdRules(string tin, string expected)
        {
            Record record = new TestHost().NewCompleteRecord();
            record.Payee.TIN = tin;

            ValidationException error = Validate(record);

            if (expected == null)
                Assert.Null(error);
            else
                Assert.Contains(expected, error.Message);
        }

        /// <summary>
        /// 999999999999.99 has 12 digits before the point and 2 after it, the largest value that
        /// passes. -5 shows that negative amounts pass. 1000000000000 has 13 integer digits and
        /// fails.
        /// </summary>
        [Theory]
        [InlineData("999999999999.99", null)]
        [InlineData("-5", null)]
        [InlineData("1000000000000", "BuyersPartOfTax can have at most 12 digits before the decimal point and 2 after it.")]
        public void DecimalPrecisionRule(string amount, string expected)
        {
            Record record = new TestHost().NewCompleteRecord();
            record.BuyersPartOfTax = decimal.Parse(amount, System.Globalization.CultureInfo.InvariantCulture);

            ValidationException error = Validate(record);

            // Equal on the whole message shows that a single broken rule yields exactly its own
            // message.
            Assert.Equal(expected, error == null ? null : error.Message);
        }

        [Fact]
        public void OrderNumberIsAtMostTwentyCharacters()
        {
            // 21 characters is one more than the 20-character limit on the order number.
            Record record = new TestHost().NewCompleteRecord(new string('1', 21));

            Assert.Equal("The order number can only be 20 characters.", Validate(record).Message);
        }
    }
}
