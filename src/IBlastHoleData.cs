using System.Collections.Generic;

using Galmevo.Utils;

namespace Galmevo.CommonDesign
{
    /// <summary>
    /// Read-only geometry and site data for a single hole, added to its charge loading.
    /// </summary>
    public interface IBlastHoleData : IHoleLoading
    {
        HoleStateType HoleState { get; }
        string HoleID { get; }
        double Length { get; }
        double Angle { get; }
        double Bearing { get; }
        double Grade { get; }
        double? AmtWater { get; }
        double? WetSides { get; }
        double CollarRL { get; }
        /// <summary>
        /// The argument is an intercept index, expected to lie below NumIntercepts.
        /// </summary>
        double GetIntercept(int intercept);
        double Temperature { get; }
        int NumIntercepts { get; }
        /// <summary>
        /// One flag per stratum: true where the intercept was measured by Cosmos.
        /// </summary>
        IEnumerable<bool> CosmosIntercepts { get; }
        bool IsPotentialMisfire { get; }

        /// <summary>
        /// Get a series of values along the hole. 
        /// </summary>
        void GetProfileData(ProfileDataType aType, out List<XYPoint> series, out double minLimit, out double maxLimit);
    }
}
