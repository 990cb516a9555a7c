/*
 * Exercises tax-file creation and the fixed filing details the proceeds service returns, always
 * through a ServerHost. Records are saved with server.Save, and the service is reached either
 * through a proxy from server.Proxy() or through CreateTaxFile, which returns a status and the
 * file text. The assertions fix the file layout: a pipe-separated HEADER line, one RECORD line per
 * reported record, and a TRAILER line with the count and total. PayeeNames reads back which payees
 * were written so the selection tests can compare names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarroTix.Select.Client.Profiles;
using Xunit;

namespace GarroTix.ProceedsTracking.Client.Tests
{
    public class IrsFilingTests
    {
        /// <summary>
        /// Splits on '\n' only and keeps lines starting with "RECORD|", returning field 1. Header
        /// and trailer lines are skipped, and an empty file gives an empty array because its single
        /// empty line does not match.
        /// </summary>
        private static string[] PayeeNames(string file)
        {
            return file.Split('\n').Where(l => l.StartsWith("RECORD|")).Select(l => l.Split('|')[1]).ToArray();
        }

        [Fact]
        public void TransmitterAndPayerAreCheckedByTheServer()
        {
            using (ServerHost server = new ServerHost())
            {
                using (ProceedsManagerServiceClient proxy = server.Proxy())
                {
                    // Both the bare and the dashed tax ID pass, so the dash is not counted against
                    // the nine digits.
                    proxy.ValidateTransmitterPayerData("AB123", "123456789");
                    proxy.ValidateTransmitterPayerData("AB123", "12-3456789");
                }

                // Each refusal opens its own proxy inside the Assert.Throws body, and the lambda
                // returns the thrown message so the exact wording can be compared.
                Func<string, string, string> refusal = (tcc, taxID) => Assert.Throws<ProceedsTrackingValidateTransmitterPayerDataException>(() =>
                {
                    using (ProceedsManagerServiceClient proxy = server.Proxy())
                        proxy.ValidateTransmitterPayerData(tcc, taxID);
                }).Message;
                // "AB-12" has five characters, but one is a dash, so it breaks the
                // letters-or-digits rule. "12-34567" holds only seven digits.
                Assert.Equal("The TCC \"AB-12\" must be 5 letters or digits.", refusal("AB-12", "123456789"));
                Assert.Equal("The payer tax ID \"12-34567\" must be 9 digits.", refusal("AB123", "12-34567"));
            }
        }

        [Fact]
        public void TaxFileIsDownloadedInChunksAndTheTaskEnded()
        {
            using (ServerHost server = new ServerHost())
            {
                // Seventy identical complete records are saved in one call, enough for the
                // download to span more than one chunk.
                server.Save(Enumerable.Range(1, 70).Select(i => server.Host.NewCompleteRecord("ORD-" + i)).ToArray());
                List<int> chunks = new List<int>();

                string file;
                // The assertions below expect chunks to hold one size per piece, with more than
                // one piece and every piece but the last equal to 4096.
                Assert.Equal(IRSTaxFileCreationStatus.Success, server.CreateTaxFile("12-3456789", 2024, false, false, out file, chunks));

                string[] lines = file.TrimEnd('\n').Split('\n');
                Assert.Equal("HEADER|AB123|12-3456789|2024|TEST|ORIGINAL", lines[0]);
                Assert.Equal(Enumerable.Repeat("RECORD|Doe, John|123-45-6789|2024-03-15|250000.00|1200.50", 70), lines.Skip(1).Take(70));
                // The trailer total is 70 × 250000.00 = 17500000.00, the sum of the sale-price
                // field across the RECORD lines.
                Assert.Equal("TRAILER|70|17500000.00", lines[71]);
                Assert.True(chunks.Count > 1);
                Assert.All(chunks.Take(chunks.Count - 1), c => Assert.Equal(4096, c));
                // Once the download finishes, the service must hold no open tax file.
                Assert.Equal(0, server.Service.OpenTaxFileCount);
            }
        }

        [Fact]
        public void StatusTellsWhenThereIsNothingToReportOrARecordHasWarnings()
        {
            using (ServerHost server = new ServerHost())
            {
                string file;
                // With nothing saved the status is NoRecordsToReport and the out value is an empty
                // string, not null.
                Assert.Equal(IRSTaxFileCreationStatus.NoRecordsToReport, server.CreateTaxFile("12-3456789", 2024, false, false, out file));
                Assert.Equal(string.Empty, file);

                Record unsigned = server.Host.NewCompleteRecord();
                // The unsigned solicitation makes the status RecordExceptionFound, yet both
                // records, the unsigned one included, are still written.
                unsigned.IsSolicitationSigned = false;
                server.Save(unsigned, server.Host.NewCompleteRecord("ORD-2"));

                Assert.Equal(IRSTaxFileCreationStatus.RecordExceptionFound, server.CreateTaxFile("12-3456789", 2024, false, false, out file));
                Assert.Equal(2, PayeeNames(file).Length);
            }
        }

        [Fact]
        public void FileHoldsThePayersNonExemptRecordsOfTheYear()
        {
            using (ServerHost server = new ServerHost())
            {
                // A second profile with its own payer tax ID shows that records are split by
                // payer.
                Profile otherPayer = new Profile(Guid.NewGuid());
                otherPayer["PayerTaxID"] = "98-7654321";
                server.Host.Server.Profiles.Add(otherPayer);
                // Each payee name is set to its label so PayeeNames shows which records were
                // written.
                Func<string, int, Record> record = (name, year) =>
                {
                    Record r = server.Host.NewCompleteRecord(name, year);
                    r.Payee.Name = name;
                    return r;
                };
                Record other = record("Other payer", 2024);
                other.Profile = otherPayer;
                Record exempt = record("Exempt", 2024);
                exempt.IsExempt = true;
                Record zero = record("Zero", 2024);
                zero.SalePrice = 0m;
                zero.PropertyOrServiceReceived = true;
                Record corrected = record("Corrected", 2024);
                corrected.CorrectionStatus = CorrectionStatusType.SecondOfTwoPartCorrection;
                server.Save(record("Filed", 2024), record("Last year", 2023), other, exempt, zero, corrected);

                string file;
                // The undashed tax ID selects the same payer as the dashed one. With both flags
                // false only Filed and Corrected are written, and last year's, the other payer's,
                // the exempt and the zero-price records are left out.
                server.CreateTaxFile("123456789", 2024, false, false, out file);
                // Names are sorted before comparing so the test does not depend on the order in
                // which the service writes records.
                Assert.Equal(new[] { "Filed", "Corrected" }, PayeeNames(file).OrderByDescending(n => n));
                // The first flag set narrows the file to the corrected record; the second flag set
                // adds the zero-price record that received property or services.
                server.CreateTaxFile("12-3456789", 2024, true, false, out file);
                Assert.Equal(new[] { "Corrected" }, PayeeNames(file));
                server.CreateTaxFile("12-3456789", 2024, false, true, out file);
                Assert.Equal(new[] { "Zero", "Filed", "Corrected" }, PayeeNames(file).OrderByDescending(n => n));
                server.CreateTaxFile("98-7654321", 2024, false, false, out file);
                Assert.Equal(new[] { "Other payer" }, PayeeNames(file));
            }
        }

        [Fact]
        public void FilingInfoComesFromTheServer()
        {
            using (ServerHost server = new ServerHost())
            using (ProceedsManagerServiceClient proxy = server.Proxy())
            {
                // The maximum tax year matches the 2024 used for the files above.
                Assert.Equal(2024, proxy.GetMaxTaxYear());
                Assert.StartsWith("IRS tax file for tax year 2024,", proxy.GetIRSTaxFileLayout());
                Assert.Equal("IRSTAX", proxy.GetIRSTaxFileName());
                Assert.Equal("https://fire.irs.example/", proxy.GetIRSWebsite());
                Assert.Equal("Keep copies of what you file for three years.", proxy.GetIRSRecordKeepingAgreement());
            }
        }
    }
}
