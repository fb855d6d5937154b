using System.Collections.Generic;
using System.Linq;

namespace Galmevo.CommonDesign
{
	/// <summary>The base of everything placed in a blast's plan.</summary>
	public abstract class BaseNode
	{
	}

	/// <summary>
	/// A blast hole: its geometry and site data, its intercepts with the strata and its
	/// loading. Depths are in metres from the collar; an intercept not set lies at 1000.
	/// </summary>
	public class BaseHole : BaseNode, IBlastHoleData
	{
		public const double NO_INTERCEPT = 1000.0;

		private readonly double[] _Intercepts = Enumerable.Repeat(NO_INTERCEPT, CDDefinitions.MAX_INTERCEPTS).ToArray();
		private HoleLoading _Loading;

		public HoleStateType HoleState { get; set; }
		public string HoleID { get; set; }
		public double Length { get; set; }
		/// <summary>The angle from vertical, in radians.</summary>
		public double Angle { get; set; }
		public double Bearing { get; set; }
		public double Grade { get; set; }
		public double? AmtWater { get; set; }
		public double? WetSides { get; set; }
		public double CollarRL { get; set; }
		public double Temperature { get; set; }
		public IEnumerable<bool> CosmosIntercepts { get; set; }
		public bool IsPotentialMisfire { get; set; }
		public HoleLoading ActualLoading { get; set; }

		/// <summary>The hole's loading; a hole not yet loaded gets an empty one over its length.</summary>
		public HoleLoading Loading
		{
			get {
				if (_Loading == null) {
					_Loading = new HoleLoading { LoadingType = HoleLoadingType.Design };
					_Loading.Length = Length;
				}
				return _Loading;
			}
			set { _Loading = value; }
		}

		public int NumIntercepts => _Intercepts.Count(i => i < NO_INTERCEPT);

		/// <summary>The depth of intercept 1 to MAX_INTERCEPTS.</summary>
		public double GetIntercept(int intercept)
		{
			return intercept >= 1 && intercept <= _Intercepts.Length ? _Intercepts[intercept - 1] : NO_INTERCEPT;
		}

		public void SetIntercept(int intercept, double depth)
		{
			_Intercepts[intercept - 1] = depth;
		}

		public bool HasActualChargingData(string createdByUser = null)
		{
			return ActualLoading != null;
		}

		public bool HasActualLoadingData(string createdByUser = null)
		{
			return ActualLoading != null;
		}

		public virtual void GetProfileData(ProfileDataType aType, out List<XYPoint> series, out double minLimit, out double maxLimit)
		{
			series = new List<XYPoint>();
			minLimit = 0;
			maxLimit = 0;
		}
	}
}
