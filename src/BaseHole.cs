using System.Collections.Generic;
using System.Linq;

namespace Galmevo.CommonDesign
{
	/// <summary>The base of everything placed in a blast's plan.</summary>
	public abstract class BaseNode
	{
	}

	/// <summary>
	/// A blast hole: its geometry and site data, its intercepts with the strata, its drilling
	/// (MWD) logs and its loading. Depths are in metres from the collar; an intercept not set
	/// lies at 1000.
	/// </summary>
	public class BaseHole : BaseNode, IBlastHoleData, ILoadingRulesHoleData
	{
		public const double NO_INTERCEPT = 1000.0;

		private readonly double[] _Intercepts = Enumerable.Repeat(NO_INTERCEPT, CDDefinitions.MAX_INTERCEPTS).ToArray();
		private HoleLoading _Loading;
		private HoleDesignData _DesignData;
		private double _Length;
		private double _Diameter;

		public HoleStateType HoleState { get; set; }
		public string HoleID { get; set; }
		/// <summary>The hole's length; a loading the hole already has follows it.</summary>
		public double Length
		{
			get { return _Length; }
			set {
				_Length = value;
				if (_Loading != null) {
					_Loading.Length = value;
				}
			}
		}
		public double? DesignLength { get; set; }
		/// <summary>The length measured after drilling, or null when it was not measured.</summary>
		public double? MeasuredLength { get; set; }
		/// <summary>The diameter in mm; a loading the hole already has follows it.</summary>
		public double Diameter
		{
			get { return _Diameter; }
			set {
				_Diameter = value;
				if (_Loading != null) {
					_Loading.Diameter = value;
				}
			}
		}
		/// <summary>The angle from vertical, in radians.</summary>
		public double Angle { get; set; }
		public double Bearing { get; set; }
		public double Burden { get; set; }
		public double Spacing { get; set; }
		public double HoleArea => Burden * Spacing;
		public double Grade { get; set; }
		public double? AmtWater { get; set; }
		public double? WetSides { get; set; }
		/// <summary>True when the water or the wet sides are above the hole type's wet state tolerance.</summary>
		public bool IsWet => System.Math.Max(AmtWater ?? 0, WetSides ?? 0) > GetDesignData().WetStateTolerance;
		public double Backfill { get; set; }
		public double CollarRL { get; set; }
		public double Temperature { get; set; }
		public double? SpecificEnergy { get; set; }
		public int RowNum { get; set; }
		public int RevRowNum { get; set; }
		public int HoleType { get; set; }
		public int MaterialType { get; set; }
		public IEnumerable<bool> CosmosIntercepts { get; set; }
		public bool IsPotentialMisfire { get; set; }
		public HoleLoading ActualLoading { get; set; }
		/// <summary>True once loading rules have built the hole's loading.</summary>
		public bool LoadedByRules { get; private set; }

		/// <summary>The drilling logs by name (see DefaultValues.LogDataNames): depth X, value Y, by depth.</summary>
		public Dictionary<string, List<XYPoint>> ProfileLogs { get; } = new Dictionary<string, List<XYPoint>>();

		/// <summary>The hole's loading; a hole not yet loaded gets an empty one over its length.</summary>
		public HoleLoading Loading
		{
			get {
				if (_Loading == null) {
					_Loading = new HoleLoading { LoadingType = HoleLoadingType.Design, Diameter = Diameter };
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

		/// <summary>The first intercept (1-based) below the collar, 0 when there is none.</summary>
		public int GetFirstInterceptBelowCollar()
		{
			int index = System.Array.FindIndex(_Intercepts, i => i > 0);
			return index + 1;
		}

		/// <summary>The area the hole breaks at a depth: its burden by its spacing.</summary>
		public double HorizonArea(double depth)
		{
			return HoleArea;
		}

		/// <summary>The design data of the hole's type: its defaults as the user saved them.</summary>
		public HoleDesignData GetDesignData()
		{
			if (_DesignData == null) {
				_DesignData = new HoleDesignData { HoleType = HoleType };
				_DesignData.LoadDefaults();
			}
			return _DesignData;
		}

		public void RuleApplied()
		{
			LoadedByRules = true;
		}

		public bool HasActualChargingData(string createdByUser = null)
		{
			return ActualLoading != null;
		}

		public bool HasActualLoadingData(string createdByUser = null)
		{
			return ActualLoading != null;
		}

		/// <summary>The log chosen by the blast's HoleLogDataSource, or an empty one.</summary>
		private List<XYPoint> CurrentLog()
		{
			DefaultValues defaults = BlastContext.Context?.SPDefaultValues;
			int index = defaults == null ? -1 : defaults.HoleLogDataSource - 1;
			if (index >= 0 && index < defaults.LogDataNames.Count && ProfileLogs.TryGetValue(defaults.LogDataNames[index], out List<XYPoint> log)) {
				return log;
			}
			return new List<XYPoint>();
		}

		public bool ProfileAvailable => CurrentLog().Count > 0;

		/// <summary>The log value at a depth, between its readings linearly; past either end, the end reading.</summary>
		public double GetProfile(double depth)
		{
			List<XYPoint> log = CurrentLog();
			if (log.Count == 0) {
				return 0;
			}
			if (depth <= log[0].X) {
				return log[0].Y;
			}
			for (int i = 1; i < log.Count; i++) {
				if (depth <= log[i].X) {
					XYPoint a = log[i - 1], b = log[i];
					return a.Y + (b.Y - a.Y) * (depth - a.X) / (b.X - a.X);
				}
			}
			return log[log.Count - 1].Y;
		}

		public double MaxProfileDepth()
		{
			List<XYPoint> log = CurrentLog();
			return log.Count == 0 ? 0 : log[log.Count - 1].X;
		}

		public void GetProfileStats(out double max, out double min, out double average)
		{
			List<XYPoint> log = CurrentLog();
			max = log.Count == 0 ? 0 : log.Max(p => p.Y);
			min = log.Count == 0 ? 0 : log.Min(p => p.Y);
			average = log.Count == 0 ? 0 : log.Average(p => p.Y);
		}

		/// <summary>The log in use, with its smallest and largest values as the limits.</summary>
		public void GetProfileData(ProfileDataType aType, out List<XYPoint> series, out double minLimit, out double maxLimit)
		{
			series = new List<XYPoint>(CurrentLog());
			GetProfileStats(out maxLimit, out minLimit, out double average);
		}
	}
}
