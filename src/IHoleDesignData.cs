namespace Galmevo.CommonDesign.Interfaces
{
    /// <summary>
    /// This interface provides access to design data attached to an unloaded hole
    /// </summary>
    public interface IHoleDesignData 
    {
        /// <summary>
        /// Reduced level of the hole's design data.
        /// </summary>
        double RL { get; }
    }
}
