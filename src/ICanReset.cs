namespace GarroTix.ProceedsTracking.Client
{
    /// <summary>
    /// Supports resetting property values.
    /// </summary>
    internal interface ICanReset
    {
        /// <summary>
        /// Should return true if the specified propertyName value can be reset.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>True if the property can be reset.</returns>
        bool CanReset(string propertyName);
        
        /// <summary>
        /// Resets the value of the specified propertyName.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        void Reset(string propertyName);
    }
}
