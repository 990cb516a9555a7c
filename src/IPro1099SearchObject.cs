namespace GarroTix.ProceedsTracking.Client
{
    using System.Diagnostics.CodeAnalysis;
    using ClientModel;

    /// <summary>
    /// 1099 search object
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Simply adding special rules to base contracts.")]
    public interface IPro1099SearchObject : ISearchObject
    {
        /// <summary>
        /// Gets or sets the TCC profile filter.
        /// </summary>
        /// <value>The TCC profile filter.</value>
        string TCCProfileFilter { get; set; }
        
        /// <summary>
        /// Gets or sets the payer tax ID profile filter.
        /// </summary>
        /// <value>The payer tax ID profile filter.</value>
        string PayerTaxIDProfileFilter { get; set; }
    }
}
