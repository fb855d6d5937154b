namespace Galmevo.CommonDesign
{
    /// <summary>
    /// This provides access to charge loading of the hole
    /// </summary>
    public interface IHoleLoading
    {
        /// <summary>
        /// Get the hole post loading information. Does not return null
        /// </summary>
        HoleLoading Loading { get; }

        /// <summary>
        /// Returns null if the hole doesn't have actual results. 
        /// </summary>
        HoleLoading ActualLoading { get; }

        /// <summary>
        /// Returns true if the hole has some actual charging data attached. May also check for another user (optional)
        /// </summary>
        bool HasActualChargingData(string createdByUser = null);

        /// <summary>
        /// Returns true if the hole has some actual loading data attached. May also check for another user (optional)
        /// </summary>
        bool HasActualLoadingData(string createdByUser = null);
    }
}
