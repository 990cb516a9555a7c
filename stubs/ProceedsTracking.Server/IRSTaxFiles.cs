// Stand-in for the server side of ProceedsManagerService (continued): transmitter and payer
// checks, the IRS tax file built from the stored records, and the filing settings. It is not the
// product's server, and its file is a plain-text stand-in for the IRS format.
namespace GarroTix.ProceedsTracking.Server
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.ServiceModel;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using GarroTix.ClientModel.Exceptions;
    using GarroTix.ProceedsTracking.Client;

    internal sealed partial class ProceedsManagerService
    {
        /// <summary>
        /// BeginCreateIRSTaxFile registers an InProgress TaxFile under a new ID and builds it on a
        /// background task. Under the shared lock it selects the non-exempt records whose payer tax
        /// ID matches with hyphens ignored and whose settlement year is the tax year, optionally
        /// keeping only corrected returns and dropping zero proceeds. It then writes a HEADER, one
        /// RECORD for each record and a TRAILER with the count and total. The status ends as
        /// NoRecordsToReport, as RecordExceptionFound when any record has warnings, or as Success.
        /// Callers poll that status, read the UTF-8 bytes 4096 at a time by offset (null before
        /// they are built or past their end), and end the task to remove it.
        /// </summary>
        private const int ChunkSize = 4096;

        private const string FileLayout =
            "IRS tax file for tax year {0}, plain text, one line each, fields separated by '|':\n" +
            "HEADER|TCC|payer tax ID|tax year|TEST or PRODUCTION|REPLACEMENT or ORIGINAL\n" +
            "RECORD|payee name|payee TIN|settlement date (yyyy-MM-dd)|gross proceeds|buyer's part of tax\n" +
            "TRAILER|number of records|total gross proceeds";

        private readonly List<IRSSubmissionFileFormat> _fileFormats;
        private readonly string _taxFileName;
        private readonly string _website;
        private readonly string _recordKeepingAgreement;
        private readonly Dictionary<Guid, TaxFile> _taxFiles = new Dictionary<Guid, TaxFile>();

        public string GetIRSTaxFileLayout()
        {
            return _fileFormats.OrderByDescending(f => f.TaxYear).First().FileLayout;
        }

        public string GetIRSRecordKeepingAgreement()
        {
            return _recordKeepingAgreement;
        }

        public int GetMaxTaxYear()
        {
            return _fileFormats.Max(f => f.TaxYear);
        }

        public string GetIRSTaxFileName()
        {
            return _taxFileName;
        }

        public string GetIRSWebsite()
        {
            return _website;
        }

        /// <summary>
        /// The TCC is 5 letters or digits and the payer tax ID 9 digits (99-9999999 allowed).
        /// </summary>
        public void ValidateTransmitterPayerData(string TCC, string taxID)
        {
            string message = null;
            if (!Regex.IsMatch(TCC ?? string.Empty, "^[A-Za-z0-9]{5}$"))
                message = string.Format("The TCC \"{0}\" must be 5 letters or digits.", TCC);
            else if (!Regex.IsMatch(taxID ?? string.Empty, @"^(\d{9}|\d{2}-\d{7})$"))
                message = string.Format("The payer tax ID \"{0}\" must be 9 digits.", taxID);
            if (message != null)
                throw new FaultException<ProceedsTrackingValidateTransmitterPayerDataServiceFault>(new ProceedsTrackingValidateTransmitterPayerDataServiceFault(), message);
        }

        /// <summary>
        /// Starts building the file of the payer's non-exempt records settled in the tax year.
        /// </summary>
        public Guid BeginCreateIRSTaxFile(string TCC, string taxID, int taxYear, bool isTestFile, bool isReplacement, bool correctedReturnsOnly, bool includeZeroProceeds)
        {
            TaxFile taxFile = new TaxFile();
            Guid taskID = Guid.NewGuid();
            lock (_lock)
                _taxFiles[taskID] = taxFile;

            Task.Run(() =>
            {
                List<Record> records;
                lock (_lock)
                {
                    records = _records.Values.Where(r => !r.IsExempt
                        && Digits(r.PayerTaxID) == Digits(taxID)
                        && r.SettlementDate.HasValue && r.SettlementDate.Value.Year == taxYear
                        && (!correctedReturnsOnly || r.CorrectionStatus > CorrectionStatusType.NotACorrectedReturn)
                        && (includeZeroProceeds || r.SalePrice.GetValueOrDefault() != 0m)).ToList();
                }

                StringBuilder file = new StringBuilder();
                file.AppendFormat("HEADER|{0}|{1}|{2}|{3}|{4}\n", TCC, taxID, taxYear, isTestFile ? "TEST" : "PRODUCTION", isReplacement ? "REPLACEMENT" : "ORIGINAL");
                foreach (Record record in records)
                {
                    file.AppendFormat(CultureInfo.InvariantCulture, "RECORD|{0}|{1}|{2}|{3:0.00}|{4:0.00}\n", record.Payee.Name, record.Payee.TIN, record.SettlementDate, record.SalePrice.GetValueOrDefault(), record.BuyersPartOfTax.GetValueOrDefault());
                }
                file.AppendFormat(CultureInfo.InvariantCulture, "TRAILER|{0}|{1:0.00}\n", records.Count, records.Sum(r => r.SalePrice.GetValueOrDefault()));

                lock (_lock)
                {
                    taxFile.Bytes = Encoding.UTF8.GetBytes(file.ToString());
                    taxFile.Status = records.Count == 0 ? IRSTaxFileCreationStatus.NoRecordsToReport
                        : records.Any(r => r.Warnings != null && r.Warnings.Count > 0) ? IRSTaxFileCreationStatus.RecordExceptionFound
                        : IRSTaxFileCreationStatus.Success;
                }
            });

            return taskID;
        }

        public IRSTaxFileCreationStatus QueryCreateIRSTaxFileCreationStatus(Guid taskID)
        {
            lock (_lock)
                return FindTaxFile(taskID).Status;
        }

        /// <summary>
        /// Up to 4096 bytes of the file from startByte; null past its end.
        /// </summary>
        public byte[] GetIRSTaxFile(Guid taskID, int startByte)
        {
            lock (_lock)
            {
                byte[] bytes = FindTaxFile(taskID).Bytes;
                if (bytes == null || startByte >= bytes.Length)
                    return null;
                return bytes.Skip(startByte).Take(ChunkSize).ToArray();
            }
        }

        public void EndCreateIRSTaxFile(Guid taskID)
        {
            lock (_lock)
                _taxFiles.Remove(taskID);
        }

        /// <summary>
        /// The tax files being built or built and not yet ended.
        /// </summary>
        public int OpenTaxFileCount
        {
            get { lock (_lock) return _taxFiles.Count; }
        }

        private TaxFile FindTaxFile(Guid taskID)
        {
            TaxFile taxFile;
            if (!_taxFiles.TryGetValue(taskID, out taxFile))
                throw new FaultException<ServiceFault>(new ServiceFault(), string.Format("No tax file task has the ID {0}.", taskID));
            return taxFile;
        }

        private static string Digits(string value)
        {
            return (value ?? string.Empty).Replace("-", string.Empty);
        }

        private sealed class TaxFile
        {
            public TaxFile()
            {
                Status = IRSTaxFileCreationStatus.InProgress;
            }

            public IRSTaxFileCreationStatus Status { get; set; }

            public byte[] Bytes { get; set; }
        }
    }
}
