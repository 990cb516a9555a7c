namespace GarroTix.ProceedsTracking.Client
{
    /// <summary>
    /// Contains the basic properties of the seller that are used for tax filing
    /// </summary>
    public interface IPayee
    {
        /// <summary>
        /// Gets or sets the tax ID type of the payee.
        /// </summary>
        PayeeType Type
        {
            // This is the tax ID type. It controls whether OrganizationType can be edited, which
            // is locked for Individual.
            get; set;
        }

        /// <summary>
        /// Gets or sets the organization type of the payee.
        /// </summary>
        OrganizationType OrganizationType
        {
            // Corporation locks the record's IsExempt flag. Individual makes the name-format check
            // apply to Name and Name2.
            get; set;
        }

        /// <summary>
        /// Gets or sets the first name line of this payee. The <see cref="Name2" /> property contains the second name line.
        /// </summary>
        /// <value>The name line 1.</value>
        string Name
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "1")]
            get;
            // For individuals, the name must contain a comma followed by a space to pass
            // validation. For example, "Doe, John".
            set;
        }

        /// <summary>
        /// Gets or sets the second name line of this payee.
        /// </summary>
        /// <value>The name line 2.</value>
        string Name2
        {
            // When this is empty, TIN2 must also be empty, or validation reports a missing name.
            get; set;
        }

        /// <summary>
        /// Gets or sets the IRS name control of this payee.
        /// </summary>
        /// <value>The name control.</value>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Control")]
        string NameControl
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the taxpayer identification number.
        /// </summary>
        /// <value>TIN.</value>
        string TIN
        {
            // An empty value on a non-exempt record raises the missing Tax ID/SSN warning.
            get; set;
        }

        /// <summary>
        /// Gets or sets the second taxpayer identification number.
        /// </summary>
        /// <value>TIN2.</value>
        string TIN2
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the type of the Tax ID for the <see cref="TIN" /> property.
        /// </summary>
        TaxIdentifierType TINType
        {
            get; set;
        }
    }
}
