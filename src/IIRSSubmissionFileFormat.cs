namespace GarroTix.ProceedsTracking.Client
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Represents the file format to be used by a client when submitting a file to the IRS
    /// </summary>
    [Guid("0F8F01FD-D641-41A3-B788-8ED7E53A341C")]
    internal interface IIRSSubmissionFileFormat
    {
        /// <summary>
        /// Gets the unique identifier for the file format
        /// </summary>
        Guid ID { get; }

        /// <summary>
        /// Gets or sets the tax year for the file
        /// </summary>
        int TaxYear { get; set; }

        /// <summary>
        /// Gets or sets the file layout used for the file format
        /// </summary>
        string FileLayout { get; set; }
    }
}
