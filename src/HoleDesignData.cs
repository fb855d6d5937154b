/*
 * Holds one hole design template for blast layout: nominal geometry (length, burden, spacing,
 * angle, subdrill, stemming, bench height, TargetPF), a min/max band around several of these,
 * drilling and loading settings, row counts and a set of QA tolerances, most of them nullable. The
 * constructor and LoadDefaults fill the fields, and both derive the min/max bands from the nominal
 * values. LoadDefaults reads per-hole-type user preferences under a section chosen by HoleType +
 * 1, and SaveDefaults writes those keys back. ReadXml and WriteXml persist the object through the
 * extended XML reader and writer, and both must keep the same element order, including legacy
 * placeholder elements, a NewTolerances flag and then the nullable tolerances. Clone and
 * AssignData copy the object field by field for the undo machinery, keeping the HoleLoading as
 * this object's own instance in the Template loading type.
 */
using System;
using System.Collections.Generic;
using Calnoza.Utils.IO;
using Galmevo.CommonDesign.Interfaces;
using Galmevo.RMLibrary;
using Galmevo.Utils;
using System.Xml;
using System.Xml.Schema;
using Galmevo.WinForms;
using Galmevo.CommonDesign.Properties;
using UndoManager = Galmevo.Utils.UndoManager;

namespace Galmevo.CommonDesign
{
	/// <summary>
	/// Each public property is a plain pass-through to a private field except three: Name trims and
	/// shortens its value, Loading creates its object on demand, and UseBackfill is derived from
	/// BackfillTolerance.
	/// </summary>
	[XSerializable ()]
	public class HoleDesignData : System.Xml.Serialization.IXmlSerializable, ICloneable, Galmevo.Utils.IUndoDataObject, Galmevo.CommonDesign.Interfaces.IHoleDesignData
	{
		/// <summary>
		/// Builds a design from fixed built-in values and does not read the per-type preferences.
		/// Only the drill diameter consults user data, and always under the HoleTypeDefs1 section.
		/// Call LoadDefaults afterwards to apply the stored preferences for the chosen HoleType.
		/// </summary>
		public HoleDesignData ()
		{
			_HoleType = 1;
			_Name = "New hole";
			_Length = 21.2;
			_Burden = 6.0;
			_Stemming = 4.0;
			_Spacing = 7.0;
			_Angle = 0.0;
			_Subdrill = 1.2;
			_BenchHeight = 20.0;
			_TargetPF = 0.1;
			// The bands are derived from the nominal values assigned just above, so they must stay
			// after those assignments. With these defaults: MaxBurden = 6.0 + 0.6 = 6.6,
			// MaxSpacing = 7.7, MaxSubdrill = 1.2 + 0.5 = 1.7, MaxStemming = 4.4, and MaxTargetPF
			// = 0.1 + 0.01 + 0.0001 = 0.1101.
			_MaxBurden = _Burden + 0.1 * _Burden;
			_MaxSpacing = _Spacing + 0.1 * _Spacing;
			// The angle band uses a fixed additive margin of 0.08726646259971647 rather than a 10%
			// fraction, so it still has a width when the nominal angle is 0.
			_MaxAngle = _Angle + 0.08726646259971647;
			_MaxSubdrill = _Subdrill + 0.5;
			// _BenchHeight is a double?, so the sum is a lifted nullable expression, and the ?? 20
			// takes effect only when _BenchHeight is null. Here _BenchHeight is 20.0, which gives
			// 22.
			_MaxBenchHeight = (_BenchHeight + (0.1 * _BenchHeight)) ?? 20;
			_MaxTargetPF = _TargetPF + 0.1 * _TargetPF + 0.0001;
			_MaxStemming = _Stemming + 0.1 * _Stemming;
			_MaxSideAngle = 0.08726646259971647;

			// The lower bounds mirror the upper ones at minus 10%. With these defaults MinBurden
			// is 5.4, MinSpacing is 6.3, MinBenchHeight is 18 and MinStemming is 3.6.
			_MinBurden = _Burden - 0.1 * _Burden;
			_MinSpacing = _Spacing - 0.1 * _Spacing;
			// Clamped at zero. With Angle 0.0 the raw value would be -0.0873, so MinAngle becomes
			// 0.
			_MinAngle = Math.Max (0.0, _Angle - 0.08726646259971647);
			// MinSubdrill and MinTargetPF start at zero and are not derived from their nominal
			// values.
			_MinSubdrill = 0.0;
			_MinBenchHeight = (_BenchHeight - (0.1 * _BenchHeight)) ?? 20;
			_MinTargetPF = 0.0;
			_MinStemming = _Stemming - 0.1 * _Stemming;
			_MinSideAngle = 0.0;

			_Bearing = 0.0;
			_GradeRL = -20.0;
			_RL = 0;

			_Water = 0;
			_WetSides = 0;

			_Primary = false;
			_IsBDA = false;
			_MaintainTrack = true;
			_Staggered = true;

			_DrillDiameter = 0.0;
			_DrillSurface = 1;
			// A nonzero stored diameter wins. A value of 0.0 counts as not set and falls through
			// to looking up the preferred drill resource by name, which only happens while a
			// BlastContext exists.
			double preferenceDrillDiameter = PreferenceMgr.UserData.asDouble ("SPDesignData/HoleTypeDefs1/" + PREF_DEFDRILLDIAM, 0.0);
			if (preferenceDrillDiameter != 0.0)
				_DrillDiameter = preferenceDrillDiameter;
			else if (BlastContext.Context != null)
			{
				// When no drill name is stored, "" is passed to GetResource. If no DrillResource
				// comes back, the diameter stays 0.0, and ToString then shows it as not defined.
				var drill = (DrillResource)((RMResourceMgr)BlastContext.Context.Resources).GetResource (PreferenceMgr.UserData.asString ("SPDesignData/HoleTypeDefs1/" + PREF_DEFDRILL, ""));
				if (drill != null)
					_DrillDiameter = drill.Diameter;
			}
			_DrillMethod = DrillingMethodType.DrillToLength;
			_DrillFromBench = true;

			// The loading starts null. The Loading getter creates it on first access through
			// GetLoading.
			_Loading = null;
			_LoadingFactor = 1.0;
			_Backfill = 0;

			_IsWet = false;

			_NHoles = 20;
			_NRows = 3;

			_MaterialType = 0;

			_SquareOpts = RowSquareOffOptions.None;
			_BaselineWidth = false;

			_FillPolygon = false;
		}

		/// <summary>
		/// These value names are appended to the per-type section path "SPDesignData/HoleTypeDefs"
		/// + (HoleType + 1) + '/' in LoadDefaults and SaveDefaults. Changing a string makes values
		/// already stored under the old name unreachable.
		/// </summary>
		private const string PREF_DEFLENGTH = "DefLength";
		private const string PREF_DEFBURDEN = "DefBurden";
		private const string PREF_DEFSTEMMING = "DefStemming";
		private const string PREF_DEFSPACING = "DefSpacing";
		private const string PREF_DEFANGLE = "DefAngle";
		private const string PREF_DEFSUBDRILL = "DefSubDrill";
		private const string PREF_DEFBENCHHT = "DefBenchHt";
		private const string PREF_DEFTARGETPF = "DefTargetPF";
		private const string PREF_DEFRL = "DefRL";
		private const string PREF_DEFTOERL = "DefToeRL";
		private const string PREF_DEFLOADINGFACTOR = "DefLoadingFactor";
		private const string PREF_DEFSTAGGERED = "DefStaggered";
		private const string PREF_DEFUSEBACKFILL = "DefUseBackFill";
		private const string PREF_DEFDRILL = "DefDrill";
		private const string PREF_DEFDRILLDIAM = "DefDrillDiam";
		private const string PREF_DEFNHOLES = "DefNHoles";
		private const string PREF_DEFNROWS = "DefNRows";
		private const string PREF_DEFMATTYPE = "DefMatType";
		private const string PREF_DEFMAINTAINTRACK = "MaintainTrackNew"; // changed from DefMaintainTrack to new name to not mess up existing installations, which would have the old preference stored already
        private const string PREF_DEFUSERULES = "DefUseRules";

		private int _HoleType;

		private string _Name;

		private double _Length;

		private double _Burden;

		private double _Spacing;

		private double _Angle;

		private double _Subdrill;

		/// <summary>
		/// Nullable. WriteXml and SaveDefaults write 20 in place of null, and the derived
		/// bench-height bands fall back to 20 as well.
		/// </summary>
		private double? _BenchHeight;

		private double _TargetPF;

		/// <summary>
		/// The Max and Min fields hold the allowed band around each nominal value. They are stored
		/// separately, so setting a nominal property does not move its band. Only the constructor
		/// and LoadDefaults recompute the bands from the nominal values.
		/// </summary>
		private double _MaxBurden;

		private double _MaxSpacing;

		private double _MaxAngle;

		private double _MaxSubdrill;

		private double _MaxBenchHeight;

		private double _MaxTargetPF;

		private double _MaxStemming;

		private double _MaxSideAngle;

		private double _MinBurden;

		private double _MinSpacing;

		private double _MinAngle;

		private double _MinSubdrill;

		private double _MinBenchHeight;

		private double _MinTargetPF;

		private double _MinStemming;

		private double _MinSideAngle;

		private double _Bearing;

		private double _RL;

		/// <summary>
		/// Nullable. When it is null, it is written as -20 both to the XML element ToeRL and to the
		/// preference key.
		/// </summary>
		private double? _GradeRL;

		/// <summary>
		/// A null backfill tolerance means backfill is off, because UseBackfill is derived from
		/// this field. The collar, drill and redrill tolerances start at 0.2, while the weight and
		/// stemming tolerances start null.
		/// </summary>
		private double? _BackfillTolerance = 0.2;

		private double? _RedrillTolerance = 0.2;

		private double? _OverweightKgTolerance;

		private double? _UnderweightKgTolerance;

		private double? _OverweightPCTolerance;

		private double? _UnderweightPCTolerance;

		private double? _UnderstemmedTolerance;

		private double? _OverstemmedTolerance;

		private double _LoadingFactor;

		private double _Water;

		private double _WetSides;

		/// <summary>
		/// Not nullable, unlike the other tolerances, so it is always written and read as a plain
		/// double.
		/// </summary>
		private double _WetStateTolerance = 0.2;

		private double _Backfill;

		private bool _DrillFromBench;

		private bool _Staggered;

		private bool _MaintainTrack;

		/// <summary>
		/// A value of 0 means no diameter is set. ToString prints the not-defined text for it, and
		/// LoadDefaults treats a stored 0 as missing.
		/// </summary>
		private double _DrillDiameter;

		private DrillingMethodType _DrillMethod;

		private int _DrillSurface;

		/// <summary>
		/// This object owns the instance. The Loading setter and AssignData copy into it rather
		/// than replace it, ReadXml replaces the reference outright, and GetLoading creates it when
		/// it is null.
		/// </summary>
		private HoleLoading _Loading;

		private int _MaterialType;

		private bool _IsWet;

		private int _NRows;

		private int _NHoles;

		private RowSquareOffOptions _SquareOpts;

		private double? _CollarXYTolerance = 0.2;

		private double? _OverdrillTolerance = 0.2;

		private double? _UnderdrillTolerance = 0.2;

		private bool _BaselineWidth;

		private bool _FillPolygon;
		
		private bool _DesignAtGrade;

		private double _HoleOffset;

		private bool _RearBaseline;

		private double _Stemming;

		private bool _Primary;

		private double _RowOffset;
		
		private bool _IsBDA;

        private bool _UseRules;

		#region IHoleDesignData Implementation

		public string	Name
		{
			set
			{
				// Trims the value and keeps at most 24 characters. A null value stays null through
				// the null-conditional operators. Example: "  Production Row Primary Hole " trims
				// to 27 characters and is stored as "Production Row Primary H". ReadXml and
				// AssignData also go through this setter, so loaded and copied names are limited
				// the same way.
				string tmp = value?.Trim ();
				_Name = tmp?.Substring (0, Math.Min (24, tmp.Length));
			}
			get
			{
				return _Name;
			}
		}

		public double	Length
		{
			set
			{
				_Length = value;
			}
			get
			{
				return _Length;
			}
		}

		public double	Burden
		{
			set
			{
				_Burden = value;
			}
			get
			{
				return _Burden;
			}
		}

		public double	Spacing
		{
			set
			{
				_Spacing = value;
			}
			get
			{
				return _Spacing;
			}
		}

		public double	Angle
		{
			set
			{
				_Angle = value;
			}
			get
			{
				return _Angle;
			}
		}

		public double	Subdrill
		{
			set
			{
				_Subdrill = value;
			}
			get
			{
				return _Subdrill;
			}
		}

		/// <summary>
		/// Setting null is allowed. SaveDefaults and WriteXml then store 20, so reading the value
		/// back yields 20.
		/// </summary>
		public double? BenchHeight
		{
			set
			{
				_BenchHeight = value;
			}
			get
			{
				return _BenchHeight;
			}
		}

		public double	TargetPF
		{
			set
			{
				_TargetPF = value;
			}
			get
			{
				return _TargetPF;
			}
		}

		/// <summary>
		/// Setting a band value directly is not checked against its nominal value or its matching
		/// Min value.
		/// </summary>
		public double MaxBurden
		{
			set
			{
				_MaxBurden = value;
			}
			get
			{
				return _MaxBurden;
			}
		}

		public double MaxSpacing
		{
			set
			{
				_MaxSpacing = value;
			}
			get
			{
				return _MaxSpacing;
			}
		}

		public double MaxAngle
		{
			set
			{
				_MaxAngle = value;
			}
			get
			{
				return _MaxAngle;
			}
		}

		public double MaxSubdrill
		{
			set
			{
				_MaxSubdrill = value;
			}
			get
			{
				return _MaxSubdrill;
			}
		}

		public double MaxBenchHeight
		{
			set
			{
				_MaxBenchHeight = value;
			}
			get
			{
				return _MaxBenchHeight;
			}
		}

		public double MaxTargetPF
		{
			set
			{
				_MaxTargetPF = value;
			}
			get
			{
				return _MaxTargetPF;
			}
		}

		public double MaxStemming
		{
			set
			{
				_MaxStemming = value;
			}
			get
			{
				return _MaxStemming;
			}
		}

		public double MaxSideAngle
		{
			set
			{
				_MaxSideAngle = value;
			}
			get
			{
				return _MaxSideAngle;
			}
		}

		public double MinBurden
		{
			set
			{
				_MinBurden = value;
			}
			get
			{
				return _MinBurden;
			}
		}

		public double MinSpacing
		{
			set
			{
				_MinSpacing = value;
			}
			get
			{
				return _MinSpacing;
			}
		}

		public double MinAngle
		{
			set
			{
				_MinAngle = value;
			}
			get
			{
				return _MinAngle;
			}
		}

		public double MinSubdrill
		{
			set
			{
				_MinSubdrill = value;
			}
			get
			{
				return _MinSubdrill;
			}
		}

		public double MinBenchHeight
		{
			set
			{
				_MinBenchHeight = value;
			}
			get
			{
				return _MinBenchHeight;
			}
		}

		public double MinTargetPF
		{
			set
			{
				_MinTargetPF = value;
			}
			get
			{
				return _MinTargetPF;
			}
		}

		public double MinStemming
		{
			set
			{
				_MinStemming = value;
			}
			get
			{
				return _MinStemming;
			}
		}

		public double MinSideAngle
		{
			set
			{
				_MinSideAngle = value;
			}
			get
			{
				return _MinSideAngle;
			}
		}

		/// <summary>
		/// Setting this to null turns UseBackfill off. Any non-null value, including 0, turns it
		/// on.
		/// </summary>
		public double? BackfillTolerance
		{
			get
			{
				return _BackfillTolerance;
			}
			set
			{
				_BackfillTolerance = value;
			}
		}

		public double? RedrillTolerance
		{
			get
			{
				return _RedrillTolerance;
			}
			set
			{
				_RedrillTolerance = value;
			}
		}

		public double WetStateTolerance
		{
			get
			{
				return _WetStateTolerance;
			}
			set
			{
				_WetStateTolerance = value;
			}
		}

		public double? CollarXYTolerance
		{
			get
			{
				return _CollarXYTolerance;
			}
			set
			{
				_CollarXYTolerance = value;
			}
		}
		public double? OverdrillTolerance
		{
			get
			{
				return _OverdrillTolerance;
			}
			set
			{
				_OverdrillTolerance = value;
			}
		}
		public double? UnderdrillTolerance
		{
			get
			{
				return _UnderdrillTolerance;
			}
			set
			{
				_UnderdrillTolerance = value;
			}
		}

		public double? OverweightKgTolerance
		{
			get
			{
				return _OverweightKgTolerance;
			}
			set
			{
				_OverweightKgTolerance = value;
			}
		}
		public double? UnderweightKgTolerance
		{
			get
			{
				return _UnderweightKgTolerance;
			}
			set
			{
				_UnderweightKgTolerance = value;
			}
		}
		public double? OverweightPCTolerance
		{
			get
			{
				return _OverweightPCTolerance;
			}
			set
			{
				_OverweightPCTolerance = value;
			}
		}
		public double? UnderweightPCTolerance
		{
			get
			{
				return _UnderweightPCTolerance;
			}
			set
			{
				_UnderweightPCTolerance = value;
			}
		}
		public double? UnderstemmedTolerance
		{
			get
			{
				return _UnderstemmedTolerance;
			}
			set
			{
				_UnderstemmedTolerance = value;
			}
		}
		public double? OverstemmedTolerance
		{
			get
			{
				return _OverstemmedTolerance;
			}
			set
			{
				_OverstemmedTolerance = value;
			}
		}

		public double LoadingFactor
		{
			set
			{
				_LoadingFactor = value;
			}
			get
			{
				return _LoadingFactor;
			}
		}

		public bool Staggered
		{
			set
			{
				_Staggered = value;
			}
			get
			{
				return _Staggered;
			}
		}

		/// <summary>
		/// Read-only and derived: it is true exactly when BackfillTolerance has a value. It has no
		/// setter, so use BackfillTolerance to turn backfill on or off.
		/// </summary>
		public bool UseBackfill
		{
			get
			{
				return _BackfillTolerance != null;
			}
		}

		public bool IsWet
		{
			set
			{
				_IsWet = value;
			}
			get
			{
				return _IsWet;
			}
		}

		public bool MaintainTrack
		{
			set
			{
				_MaintainTrack = value;
			}
			get
			{
				return _MaintainTrack;
			}
		}

		public bool DesignAtGrade
		{
	        get { return _DesignAtGrade; }
	        set { _DesignAtGrade = value; }
		}

		public double DrillDiameter
		{
			set
			{
				_DrillDiameter = value;
			}
			get
			{
				return _DrillDiameter;
			}
		}

		public DrillingMethodType DrillMethod
		{
			set
			{
				_DrillMethod = value;
			}
			
			get
			{
				return _DrillMethod;
			}
		}

		public HoleLoading Loading
		{
			set
			{
				// The incoming loading is passed to AssignData on this object's own instance,
				// created first if needed, and is not stored itself. The loading type is then
				// forced to Template, whatever type the source had.
				GetLoading ().AssignData (value);
				_Loading.LoadingType = HoleLoadingType.Template;
			}
			get
			{
				return GetLoading ();
			}
		}
		#endregion

		public double	Stemming
		{
			set
			{
				_Stemming = value;
			}
			get
			{
				return _Stemming;
			}
		}

		public bool Primary
		{
			set
			{
				_Primary = value;
			}
			get
			{
				return _Primary;
			}
		}

		public bool IsBDA
		{
			set
			{
				_IsBDA = value;
			}
			get
			{
				return _IsBDA;
			}

		}

		public bool DrillFromBench
		{
			set
			{
				_DrillFromBench = value;
			}
			get
			{
				return _DrillFromBench;
			}
		}
		public double	Bearing
		{
			set
			{
				_Bearing = value;
			}
			get
			{
				return _Bearing;
			}
		}

		public double RL
		{
			set
			{
				_RL = value;
			}
			get
			{
				return _RL;
			}
		}

		/// <summary>
		/// Setting null is allowed. WriteXml and SaveDefaults then write -20, so reading the value
		/// back yields -20.
		/// </summary>
		public double? GradeRL
		{
			set
			{
				_GradeRL = value;
			}
			get
			{
				return _GradeRL;
			}
		}

		public double 	Backfill
		{
			set
			{
				_Backfill = value;
			}
			get
			{
				return _Backfill;
			}
		}

		public int	MaterialType
		{
			set
			{
				_MaterialType = value;
			}
			get
			{
				return _MaterialType;
			}
		}

		public double 	Water
		{
			set
			{
				_Water = value;
			}
			get
			{
				return _Water;
			}
		}

		public double 	WetSides
		{
			set
			{
				_WetSides = value;
			}
			get
			{
				return _WetSides;
			}
		}

		/// <summary>
		/// Selects the preference section used by LoadDefaults and SaveDefaults: a value of n maps
		/// to "HoleTypeDefs" + (n + 1). Set it before calling either method.
		/// </summary>
		public int HoleType
		{
			get
			{
				return _HoleType;
			}
			set
			{
				_HoleType = value;
			}
		}

		public int NHoles
		{
			set
			{
				_NHoles = value;
			}
			get
			{
				return _NHoles;
			}
		}

		public int NRows
		{
			set
			{
				_NRows = value;
			}
			get
			{
				return _NRows;
			}
		}
		public RowSquareOffOptions	SquareOpts
		{
			set
			{
				_SquareOpts = value;
			}
			get
			{
				return _SquareOpts;
			}
		}

		public bool	BaselineWidth
		{
			get
			{
				return _BaselineWidth;
			}
			set
			{
				_BaselineWidth = value;
			}
		}

		public bool	FillPolygon
		{
			set
			{
				_FillPolygon = value;
			}
			get
			{
				return _FillPolygon;
			}
		}

		public double HoleOffset
		{
			get
			{
				return _HoleOffset;
			}
			set
			{
				_HoleOffset = value;
			}
		}

		public bool RearBaseline
		{
			set
			{
				_RearBaseline = value;
			}
			get
			{
				return _RearBaseline;
			}
		}

		public double RowOffset
		{
			set
			{
				_RowOffset = value;
			}
			get
			{
				return _RowOffset;
			}
		}

		public int DrillSurface
		{
			set
			{
				_DrillSurface = value;
			}
			get
			{
				return _DrillSurface;
			}
		}

        public bool UseRules
        {
            get { return _UseRules; }
            set { _UseRules = value; }
        }

		public override string ToString ()
		{
			// Produces "Name, Drill: X". X is the diameter formatted by UIEditControlsMgr with the
			// DIAMETER format and the Diameter unit, or StrResources.stNotDefined when the
			// diameter is exactly 0.
			return string.Format ("{0}, Drill: {1}", _Name, _DrillDiameter == 0 ? StrResources.stNotDefined : UIEditControlsMgr.DecimalFormatStr ("DIAMETER", _DrillDiameter, UnitType.Diameter));
		}

		/// <summary>
		/// Creates the loading the first time it is needed, with length 21.2 (matching the default
		/// hole length) and the Template type. Later calls return that same instance.
		/// </summary>
		private HoleLoading GetLoading ()
		{
			if (_Loading == null)
			{
				_Loading = new HoleLoading ();
				_Loading.Length = 21.2;
				_Loading.LoadingType = HoleLoadingType.Template;
			}
			return _Loading;
		}

		/// <summary>
		/// Overwrites the design with the values in the preference section for the current
		/// HoleType, using each call's second argument as the fallback. For HoleType 0 the keys
		/// look like "SPDesignData/HoleTypeDefs1/DefLength". The nominal values are loaded first
		/// because the band calculation below depends on them.
		/// </summary>
		public void LoadDefaults ()
		{
			_Length = PreferenceMgr.UserData.asDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFLENGTH, 21.2);
			_Burden = PreferenceMgr.UserData.asDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFBURDEN, 6.0);
			_Stemming = PreferenceMgr.UserData.asDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFSTEMMING, 4.0);
			_Spacing = PreferenceMgr.UserData.asDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFSPACING, 7.0);
			_Angle = PreferenceMgr.UserData.asDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFANGLE, 0.0);
			_Subdrill = PreferenceMgr.UserData.asDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFSUBDRILL, 1.2);
			// asDouble returns a plain double, so after this method _BenchHeight and _GradeRL
			// always hold a value.
			_BenchHeight = PreferenceMgr.UserData.asDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFBENCHHT, 20.0);
			_TargetPF = PreferenceMgr.UserData.asDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFTARGETPF, 0.1);

			_MaintainTrack = PreferenceMgr.UserData.asBool ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFMAINTAINTRACK, true);

			//calculate defaults from properties
			_MaxBurden = _Burden + 0.1 * _Burden;
			// As in the constructor, the bands are re-derived from the nominal values just loaded,
			// and any band values set earlier are replaced. With a stored Burden of 5.0, MaxBurden
			// becomes 5.5 and MinBurden becomes 4.5.
			_MaxSpacing = _Spacing + 0.1 * _Spacing;
			_MaxAngle = _Angle + 0.08726646259971647;
			_MaxSubdrill = _Subdrill + 0.5;
			_MaxBenchHeight = (_BenchHeight + (0.1 * _BenchHeight)) ?? 20;
			_MaxTargetPF = _TargetPF + 0.1 * _TargetPF + 0.0001;
			_MaxStemming = _Stemming + 0.1 * _Stemming;
			_MaxSideAngle = 0.08726646259971647;

			_MinBurden = _Burden - 0.1 * _Burden;
			_MinSpacing = _Spacing - 0.1 * _Spacing;
			// Math.Max(0, ...) keeps the minimum angle from going negative when the nominal angle
			// is smaller than the margin.
			_MinAngle = Math.Max (0, _Angle - 0.08726646259971647);
			_MinBenchHeight = (_BenchHeight - (0.1 * _BenchHeight)) ?? 20;
			_MinStemming = _Stemming - 0.1 * _Stemming;

			_GradeRL = PreferenceMgr.UserData.asDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFTOERL, -20.0);
			_RL = PreferenceMgr.UserData.asDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFRL, 0.0);
			// Nullable tolerances go through GetNullableDouble, so a missing or empty preference
			// gives null rather than a numeric default. WetstateTolerance is read as a plain
			// double with 0 as its fallback.
			_BackfillTolerance = GetNullableDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "BackfillTolerance");
			_RedrillTolerance = GetNullableDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "RedrillTolerance");
			_WetStateTolerance = PreferenceMgr.UserData.asDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "WetstateTolerance", 0);
			// The key is spelled "CollaryXYTolerance". SaveDefaults uses the same spelling, and
			// the two must stay identical for the value to survive a save and load.
			_CollarXYTolerance = GetNullableDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "CollaryXYTolerance");
			_OverdrillTolerance = GetNullableDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "OverdrillTolerance");
			_UnderdrillTolerance = GetNullableDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "UnderdrillTolerance");
			_OverweightKgTolerance = GetNullableDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "OverweightKgTolerance");
			_UnderweightKgTolerance = GetNullableDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "UnderweightKgTolerance");
			_OverweightPCTolerance = GetNullableDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "OverweightPcTolerance");
			_UnderweightPCTolerance = GetNullableDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "UnderweightPcTolerance");
			_UnderstemmedTolerance = GetNullableDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "UnderstemmedTolerance");
			_OverstemmedTolerance = GetNullableDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "OverstemmedTolerance");

			_Staggered = PreferenceMgr.UserData.asBool ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFSTAGGERED, true);
			_NHoles = PreferenceMgr.UserData.asInteger ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFNHOLES, 20);
			_NRows = PreferenceMgr.UserData.asInteger ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFNROWS, 3);
			_MaterialType = PreferenceMgr.UserData.asInteger ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFMATTYPE, 0);
            _UseRules = PreferenceMgr.UserData.asBool("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFUSERULES, false);

			// The drill diameter is resolved only while a BlastContext exists; otherwise the
			// current value is kept. Four sources are tried in order, and the first nonzero value
			// or found resource wins: the per-type diameter, the global DefaultDrillDiameter
			// written by SaveAsDefaultDrill, the per-type drill name, and the global DefaultDrill
			// name. Each early return sits at the end of the method, so no later step is skipped.
			if (BlastContext.Context != null)
			{
				double prefDrillDiam = PreferenceMgr.UserData.asDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFDRILLDIAM, 0);
				if (prefDrillDiam != 0)
				{
					_DrillDiameter = prefDrillDiam;
					return;
				}
				double prefDrillDiam2 = PreferenceMgr.UserData.asDouble ("SPDesignData/DefaultDrillDiameter", 0);
				if (prefDrillDiam2 != 0)
				{
					_DrillDiameter = prefDrillDiam2;
					return;
				}
				string prefDrill = PreferenceMgr.UserData.asString ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFDRILL, "");
				// A missing per-type name passes "" to GetResource. A null result moves on to the
				// global drill name.
				var drill = (DrillResource)((RMResourceMgr)BlastContext.Context.Resources).GetResource (prefDrill);
				if (drill != null)
				{
					_DrillDiameter = drill.Diameter;
					return;
				}
				string prefDrill2 = PreferenceMgr.UserData.asString ("SPDesignData/DefaultDrill", "");
				drill = (DrillResource)((RMResourceMgr)BlastContext.Context.Resources).GetResource (prefDrill2);
				if (drill != null)
				{
					_DrillDiameter = drill.Diameter;
					return;
				}
			}
		}

		private double? GetNullableDouble(string nodeName)
		{
			var pref = PreferenceMgr.UserData.asString(nodeName, "");
			if (!string.IsNullOrEmpty(pref))
				return XmlConvert.ToDouble(pref);
			return null;
		}

		/// <summary>
		/// Stores the current diameter under the global key. LoadDefaults consults this key second,
		/// and ReadXml uses it when the data carries no drill object.
		/// </summary>
		public void SaveAsDefaultDrill()
		{
			PreferenceMgr.UserData.SetValue("SPDesignData/DefaultDrillDiameter", DrillDiameter);
		}
		/// <summary>
		/// Writes the per-type keys that LoadDefaults reads back, under the section for the current
		/// HoleType. A null bench height is written as 20 and a null grade RL as -20, the same
		/// substitutes WriteXml uses.
		/// </summary>
		public void SaveDefaults ()
		{
			// user preferences
			PreferenceMgr.UserData.SetDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFLENGTH, _Length);
			PreferenceMgr.UserData.SetDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFBURDEN, _Burden);
			PreferenceMgr.UserData.SetDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFSTEMMING, _Stemming);
			PreferenceMgr.UserData.SetDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFSPACING, _Spacing);
			PreferenceMgr.UserData.SetDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFANGLE, _Angle);
			PreferenceMgr.UserData.SetDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFSUBDRILL, _Subdrill);
			PreferenceMgr.UserData.SetDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFBENCHHT, _BenchHeight ?? 20);
			PreferenceMgr.UserData.SetDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFTARGETPF, _TargetPF);
			PreferenceMgr.UserData.SetDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFTOERL, _GradeRL ?? -20);
			PreferenceMgr.UserData.SetDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFRL, _RL);
			// Each nullable tolerance is either written as a double or cleared with
			// SetValue(null). This pairs with GetNullableDouble, which turns an empty value into
			// null.
			if (_BackfillTolerance != null)
				PreferenceMgr.UserData.SetDouble ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "BackfillTolerance", _BackfillTolerance.Value);
			else
				PreferenceMgr.UserData.SetValue("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "BackfillTolerance", null);
			if (_RedrillTolerance != null)
				PreferenceMgr.UserData.SetDouble("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "RedrillTolerance", _RedrillTolerance.Value);
			else
				PreferenceMgr.UserData.SetValue("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "RedrillTolerance", null);
			if (_CollarXYTolerance != null)
				PreferenceMgr.UserData.SetDouble("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "CollaryXYTolerance", _CollarXYTolerance.Value);
			else
				PreferenceMgr.UserData.SetValue("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "CollaryXYTolerance", null);
			if (_OverdrillTolerance != null)
				PreferenceMgr.UserData.SetDouble("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "OverdrillTolerance", _OverdrillTolerance.Value);
			else
				PreferenceMgr.UserData.SetValue("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "OverdrillTolerance", null);
			if (_UnderdrillTolerance != null)
				PreferenceMgr.UserData.SetDouble("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "UnderdrillTolerance", _UnderdrillTolerance.Value);
			else
				PreferenceMgr.UserData.SetValue("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "UnderdrillTolerance", null);
			// Written unconditionally as a double, because this tolerance is not nullable.
			PreferenceMgr.UserData.SetDouble("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "WetstateTolerance", _WetStateTolerance);

			if (_OverweightKgTolerance != null)
				PreferenceMgr.UserData.SetDouble("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "OverweightKgTolerance", _OverweightKgTolerance.Value);
			else
				PreferenceMgr.UserData.SetValue("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "OverweightKgTolerance", null);
			if (_UnderweightKgTolerance != null)
				PreferenceMgr.UserData.SetDouble("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "UnderweightKgTolerance", _UnderweightKgTolerance.Value);
			else
				PreferenceMgr.UserData.SetValue("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "UnderweightKgTolerance", null);
			if (_OverweightPCTolerance != null)
				PreferenceMgr.UserData.SetDouble("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "OverweightPcTolerance", _OverweightPCTolerance.Value);
			else
				PreferenceMgr.UserData.SetValue("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "OverweightPcTolerance", null);
			if (_UnderweightPCTolerance != null)
				PreferenceMgr.UserData.SetDouble("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "UnderweightPcTolerance", _UnderweightPCTolerance.Value);
			else
				PreferenceMgr.UserData.SetValue("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "UnderweightPcTolerance", null);
			if (_UnderstemmedTolerance != null)
				PreferenceMgr.UserData.SetDouble("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "UnderstemmedTolerance", _UnderstemmedTolerance.Value);
			else
				PreferenceMgr.UserData.SetValue("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "UnderstemmedTolerance", null);
			if (_OverstemmedTolerance != null)
				PreferenceMgr.UserData.SetDouble("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "OverstemmedTolerance", _OverstemmedTolerance.Value);
			else
				PreferenceMgr.UserData.SetValue("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + "OverstemmedTolerance", null);

			// Booleans go through SetValue and counts through SetInteger. LoadDefaults reads the
			// same keys with asBool and asInteger.
			PreferenceMgr.UserData.SetValue ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFSTAGGERED, _Staggered);

			PreferenceMgr.UserData.SetValue ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFMAINTAINTRACK, _MaintainTrack);

			// Stores the diameter under the per-type key that LoadDefaults tries first. The
			// constructor reads this key for section 1.
			PreferenceMgr.UserData.SetValue ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFDRILLDIAM, _DrillDiameter);

			PreferenceMgr.UserData.SetInteger ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFNHOLES, _NHoles);
			PreferenceMgr.UserData.SetInteger ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFNROWS, _NRows);
			PreferenceMgr.UserData.SetInteger ("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFMATTYPE, _MaterialType);
            PreferenceMgr.UserData.SetValue("SPDesignData/HoleTypeDefs" + (_HoleType + 1) + '/' + PREF_DEFUSERULES, _UseRules);
		}

		public void SetNewManager (RMSelectorMgr mgr)
		{
			// Passes the selector manager on to the loading only if a loading already exists. It
			// does not create one through GetLoading.
			if (_Loading != null)
				_Loading.SetNewManager (mgr);
		}
		#region Implementation of IXmlSerializable

		/// <summary>
		///  XmlSchema GetSchema() is reserved and should return null.
		///  To define custom schemas, apply the <see cref="T:System.Xml.Serialization.XmlSchemaProviderAttribute"></see> to the class.
		/// </summary>
		/// <returns>
		///  An <see cref="T:System.Xml.Schema.XmlSchema"></see> that describes the XML representation of the object that is produced by the <see cref="M:System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter)"></see> method and consumed by the <see cref="M:System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader)"></see> method.
		/// </returns>
		public XmlSchema GetSchema ()
		{
			return null;
		}

		/// <summary>
		///  Generates an object from its XML representation.
		/// </summary>
		/// <param name="reader">The <see cref="T:System.Xml.XmlReader"></see> stream from which the object is deserialized. </param>
		public void ReadXml (XmlReader reader)
		{
			// The reader is cast to XmlExtendedReader, whose named reads take a fallback value.
			// The reads run in exactly the order in which WriteXml emits the elements, including
			// the names that appear twice, so any new element must be added at the same position
			// in both methods.
			var myReader = reader as XmlExtendedReader;
			// Goes through the Name setter, so the trim and the 24-character limit apply.
			Name = myReader.ReadString ("Name", "New hole");
			_Length = myReader.ReadDouble ("Length", 21.2);
			_Burden = myReader.ReadDouble ("Burden", 6.0);
			_Spacing = myReader.ReadDouble ("Spacing", 7.0);
			_Angle = myReader.ReadDouble ("Angle", 0.0);
			_Subdrill = myReader.ReadDouble ("Subdrill", 1.5);
			_BenchHeight = myReader.ReadDouble ("BenchHeight", 20.0);
			_TargetPF = myReader.ReadDouble ("TargetPF", 0.1);

			// The fallbacks for the bands are fixed numbers and are not derived from the nominal
			// values just read.
			_MaxBurden = myReader.ReadDouble ("MaxBurden", 6.6);
			_MaxSpacing = myReader.ReadDouble ("MaxSpacing", 7.7);
			_MaxAngle = myReader.ReadDouble ("MaxAngle", 0.08726646259971647);
			_MaxSubdrill = myReader.ReadDouble ("MaxSubdrill", 2.0);
			_MaxBenchHeight = myReader.ReadDouble ("MaxBenchHeight", 22);
			_MaxTargetPF = myReader.ReadDouble ("MaxTargetPF", 0.2);
			_MaxStemming = myReader.ReadDouble ("MaxStemming", 3);
			_MaxSideAngle = myReader.ReadDouble ("MaxSideAngle", 0.08726646259971647);

			_MinBurden = myReader.ReadDouble ("MinBurden", 5.4);
			_MinSpacing = myReader.ReadDouble ("MinSpacing", 6.3);
			_MinAngle = myReader.ReadDouble ("MinAngle", -0.08726646259971647);
			_MinSubdrill = myReader.ReadDouble ("MinSubdrill", 1.0);
			_MinBenchHeight = myReader.ReadDouble ("MinBenchHeight", 18);
			_MinTargetPF = myReader.ReadDouble ("MinTargetPF", 0.05);
			_MinStemming = myReader.ReadDouble ("MinStemming", 2);
			_MinSideAngle = myReader.ReadDouble ("MinSideAngle", 0);

			_Bearing = myReader.ReadDouble ("Bearing", 0.0);
			_GradeRL = myReader.ReadDouble ("ToeRL", -20.0);

			// These legacy doubles are always read, to stay in step with the element order.
			// WriteXml writes -1 at these positions. The values are used only when NewTolerances
			// is missing or false.
			double tempBackfillTolerance = myReader.ReadDouble ("BackfillTolerance", 0.2); // backwards compatibilty
			double tempRedrillTolerance = myReader.ReadDouble("RedrillTolerance", 0.2);

			_LoadingFactor = myReader.ReadDouble ("LoadingFactor", 1.0);
			_Staggered = myReader.ReadBool ("Staggered", true);
			// Used only on the legacy path below, where false clears BackfillTolerance.
			var useBackfill = myReader.ReadBool("UseBackfill", false);

			// WriteXml always writes null under "Drill", so this yields a DrillResource only for
			// data that holds a drill object. Its diameter then seeds _DrillDiameter.
			var readDrill = (DrillResource)myReader.ReadObjectValue ("Drill");
			if (readDrill != null)
				_DrillDiameter = readDrill.Diameter;
			_DrillMethod = (DrillingMethodType) myReader.ReadEnum ("DrillMethod", typeof (DrillingMethodType));
			// Replaces the loading reference with the deserialized object, whereas AssignData and
			// the Loading setter copy into the existing instance. If the result is null,
			// GetLoading creates a new loading on next access.
			_Loading = (HoleLoading) myReader.ReadObjectValue ("Loading");
			_IsWet = myReader.ReadBool ("IsWet", false);

			_NHoles = myReader.ReadInt ("NHoles", 20);
			_NRows = myReader.ReadInt ("NRows", 3);

			_SquareOpts = (RowSquareOffOptions) myReader.ReadEnum ("SquareOff", typeof (RowSquareOffOptions));
			_BaselineWidth = myReader.ReadBool ("BaselineWidth", false);

			// These reads fall back to the field's current value, so a missing element keeps the
			// value set by the constructor or an earlier assignment.
			_HoleOffset = myReader.ReadDouble ("HoleOffset", _HoleOffset);
			_Stemming = myReader.ReadDouble ("Stemming", _Stemming);
			_Primary = myReader.ReadBool ("Primary", _Primary);
			_IsBDA = myReader.ReadBool ("BDA", _IsBDA);

			// drill and wet hole properties 
			_DrillFromBench = myReader.ReadBool("DrillFromBench", _DrillFromBench);	
			_MaintainTrack = myReader.ReadBool("MaintainTrack", _MaintainTrack);
			_WetStateTolerance = myReader.ReadDouble("WetstateTolerance", 0.2);

            _UseRules = myReader.ReadBool("UseRules", _UseRules);

			// Order matters. The global DefaultDrillDiameter preference applies only when no drill
			// object was read, and the DrillDiameter element read next overrides both, falling
			// back to whatever was set so far.
			if (readDrill == null && PreferenceMgr.UserData.asDouble ("SPDesignData/DefaultDrillDiameter", 0) != 0)
				_DrillDiameter = PreferenceMgr.UserData.asDouble ("SPDesignData/DefaultDrillDiameter", 0);
			_DrillDiameter = myReader.ReadDouble ("DrillDiameter", _DrillDiameter);

			// These are the second reads of the collar and drill tolerance names. WriteXml writes
			// -1 here as placeholders and writes the real nullable values after NewTolerances.
			double tempCollarXYTolerance = myReader.ReadDouble("CollarXYTolerance", 0.2);
			double tempOverdrillTolerance = myReader.ReadDouble("OverdrillTolerance", 0.2);
			double tempUnderdrillTolerance = myReader.ReadDouble("UnderdrillTolerance", 0.2);

			// WriteXml always writes true here. When it is true, the same five names are read
			// again as nullable values, so null tolerances keep their null. When it is false, the
			// temp doubles are used (0.2 each if their elements are missing), and backfill is
			// cleared unless UseBackfill was true.
			var newTolerances = myReader.ReadBool("NewTolerances", false);
			if (newTolerances)
			{
				_CollarXYTolerance = myReader.ReadNullableDouble("CollarXYTolerance");
				_OverdrillTolerance = myReader.ReadNullableDouble("OverdrillTolerance");
				_UnderdrillTolerance = myReader.ReadNullableDouble("UnderdrillTolerance");
				_BackfillTolerance = myReader.ReadNullableDouble("BackfillTolerance");
				_RedrillTolerance = myReader.ReadNullableDouble("RedrillTolerance");
			}
			else
			{
				_CollarXYTolerance = tempCollarXYTolerance;
				_OverdrillTolerance = tempOverdrillTolerance;
				_UnderdrillTolerance = tempUnderdrillTolerance;
				_BackfillTolerance = tempBackfillTolerance;
				_RedrillTolerance = tempRedrillTolerance;
				if (!useBackfill)
					_BackfillTolerance = null;
			}

			// The weight and stemming tolerances exist only in nullable form, so they are read on
			// both paths.
			_OverweightKgTolerance = myReader.ReadNullableDouble("OverweightKgTolerance");
			_UnderweightKgTolerance = myReader.ReadNullableDouble("UnderweightKgTolerance");
			_OverweightPCTolerance = myReader.ReadNullableDouble("OverweightPCTolerance");
			_UnderweightPCTolerance = myReader.ReadNullableDouble("UnderweightPCTolerance");
			_UnderstemmedTolerance = myReader.ReadNullableDouble("UnderstemmedTolerance");
			_OverstemmedTolerance = myReader.ReadNullableDouble("OverstemmedTolerance");
		}

		/// <summary>
		///  Converts an object into its XML representation.
		/// </summary>
		/// <param name="writer">The <see cref="T:System.Xml.XmlWriter"></see> stream to which the object is serialized. </param>
		public void WriteXml (XmlWriter writer)
		{
			// Requires an XmlExtendedWriter, matching the cast in ReadXml. A null bench height is
			// written as 20 and a null grade RL as -20 (under ToeRL), so reading the data back
			// yields those numbers instead of null.
			var myWriter = writer as XmlExtendedWriter;
			myWriter.WriteValue ("Name", _Name);
			myWriter.WriteValue ("Length", _Length);
			myWriter.WriteValue ("Burden", _Burden);
			myWriter.WriteValue ("Spacing", _Spacing);
			myWriter.WriteValue ("Angle", _Angle);
			myWriter.WriteValue ("Subdrill", _Subdrill);
			myWriter.WriteValue ("BenchHeight", _BenchHeight ?? 20);
			myWriter.WriteValue ("TargetPF", _TargetPF);

			myWriter.WriteValue ("MaxBurden", _MaxBurden);
			myWriter.WriteValue ("MaxSpacing", _MaxSpacing);
			myWriter.WriteValue ("MaxAngle", _MaxAngle);
			myWriter.WriteValue ("MaxSubdrill", _MaxSubdrill);
			myWriter.WriteValue ("MaxBenchHeight", _MaxBenchHeight);
			myWriter.WriteValue ("MaxTargetPF", _MaxTargetPF);
			myWriter.WriteValue ("MaxStemming", _MaxStemming);
			myWriter.WriteValue ("MaxSideAngle", _MaxSideAngle);

			myWriter.WriteValue ("MinBurden", _MinBurden);
			myWriter.WriteValue ("MinSpacing", _MinSpacing);
			myWriter.WriteValue ("MinAngle", _MinAngle);
			myWriter.WriteValue ("MinSubdrill", _MinSubdrill);
			myWriter.WriteValue ("MinBenchHeight", _MinBenchHeight);
			myWriter.WriteValue ("MinTargetPF", _MinTargetPF);
			myWriter.WriteValue ("MinStemming", _MinStemming);
			myWriter.WriteValue ("MinSideAngle", _MinSideAngle);

			myWriter.WriteValue ("Bearing", _Bearing);
			myWriter.WriteValue ("ToeRL", _GradeRL ?? -20);

			// The -1 placeholders fill the legacy positions that ReadXml reads into its temp
			// variables. The real values are written after NewTolerances.
			myWriter.WriteValue ("BackfillTolerance", -1); // backwards compatibilty
			myWriter.WriteValue ("RedrillTolerance", -1);

			myWriter.WriteValue ("LoadingFactor", _LoadingFactor);
			myWriter.WriteValue ("Staggered", _Staggered);
			// Written from the derived property, so ReadXml's legacy path can tell whether to keep
			// or clear a backfill tolerance.
			myWriter.WriteValue ("UseBackfill", UseBackfill);

			// Always null, so ReadXml takes the diameter from the DrillDiameter element instead.
			myWriter.WriteValue("Drill", null);
			myWriter.WriteValue ("DrillMethod", _DrillMethod);
			// Writes the stored reference, which may be null. GetLoading is not called here, so no
			// loading is created.
			myWriter.WriteValue ("Loading", _Loading);

			myWriter.WriteValue ("IsWet", _IsWet);

			myWriter.WriteValue ("NHoles", _NHoles);
			myWriter.WriteValue ("NRows", _NRows);

			myWriter.WriteValue ("SquareOff", _SquareOpts);
			myWriter.WriteValue ("BaselineWidth", _BaselineWidth);

			myWriter.WriteValue ("HoleOffset", _HoleOffset);
			myWriter.WriteValue ("Stemming", _Stemming);
			myWriter.WriteValue ("Primary", _Primary);
			myWriter.WriteValue ("BDA", _IsBDA);

			// drill and wet hole properties 
			myWriter.WriteValue ("DrillFromBench", _DrillFromBench);
			myWriter.WriteValue ("MaintainTrack", _MaintainTrack);
			myWriter.WriteValue ("WetstateTolerance", _WetStateTolerance);

			myWriter.WriteValue ("UseRules", _UseRules);

			// ReadXml reads this element after its preference fallback, so the written value takes
			// priority on reading.
			myWriter.WriteValue ("DrillDiameter", _DrillDiameter);

			myWriter.WriteValue ("CollarXYTolerance", -1);
			myWriter.WriteValue ("OverdrillTolerance", -1);
			myWriter.WriteValue ("UnderdrillTolerance", -1);
			
			// Marks the data as carrying nullable tolerances. ReadXml then reads the five names
			// below instead of the -1 placeholders.
			myWriter.WriteValue("NewTolerances", true);

			myWriter.WriteValue("CollarXYTolerance", _CollarXYTolerance);
			myWriter.WriteValue("OverdrillTolerance", _OverdrillTolerance);
			myWriter.WriteValue("UnderdrillTolerance", _UnderdrillTolerance);
			myWriter.WriteValue("BackfillTolerance", _BackfillTolerance);
			myWriter.WriteValue("RedrillTolerance", _RedrillTolerance);
			myWriter.WriteValue("OverweightKgTolerance", _OverweightKgTolerance);
			myWriter.WriteValue("UnderweightKgTolerance", _UnderweightKgTolerance);
			myWriter.WriteValue("OverweightPCTolerance", _OverweightPCTolerance);
			myWriter.WriteValue("UnderweightPCTolerance", _UnderweightPCTolerance);
			myWriter.WriteValue("UnderstemmedTolerance", _UnderstemmedTolerance);
			myWriter.WriteValue("OverstemmedTolerance", _OverstemmedTolerance);
		}
		#endregion

		#region IUndoDataObject

		/// <summary>
		/// Performs a deep-copy of the <see cref="T:System.ICloneable" /> object.
		/// </summary>
		/// <returns>
		/// The cloned object of the <see cref="T:System.ICloneable" /> object.
		/// </returns>
		public object Clone ()
		{
			// The constructor still runs its preference and resource lookups, and AssignData then
			// overwrites every field. The copy carries this object's values but its own
			// HoleLoading instance.
			var newObj = new HoleDesignData ();
			newObj.AssignData (this, UndoManager.AssignDataType.NONE);
			return newObj;
		}

		/// <summary>
		/// Returns null: the object exposes no child list to the undo manager.
		/// </summary>
		public System.Collections.IList Collection
		{
			get
			{
				return null;
			}
		}

		public void AssignData (object anObj, UndoManager.AssignDataType assignType)
		{
			// Any argument that is not a HoleDesignData, including null, fails the is test and
			// throws ArgumentException.
			if (!(anObj is HoleDesignData))
				throw new System.ArgumentException ("HoleDefaults.AssignData() argument is not a HoleDefaults object");

			HoleDesignData otherObj = anObj as HoleDesignData;

			// Every field is copied. The name goes through its setter, so the 24-character limit
			// applies again.
			Name = otherObj._Name;
			_Length = otherObj._Length;
			_Burden = otherObj._Burden;
			_Stemming = otherObj._Stemming;
			_Spacing = otherObj._Spacing;
			_Angle = otherObj._Angle;
			_Subdrill = otherObj._Subdrill;
			_BenchHeight = otherObj._BenchHeight;
			_TargetPF = otherObj._TargetPF;

			_MaxBurden = otherObj._MaxBurden;
			_MaxSpacing = otherObj._MaxSpacing;
			_MaxAngle = otherObj._MaxAngle;
			_MaxSubdrill = otherObj._MaxSubdrill;
			_MaxBenchHeight = otherObj._MaxBenchHeight;
			_MaxTargetPF = otherObj._MaxTargetPF;
			_MaxStemming = otherObj._MaxStemming;
			_MaxSideAngle = otherObj._MaxSideAngle;

			_MinBurden = otherObj._MinBurden;
			_MinSpacing = otherObj._MinSpacing;
			_MinAngle = otherObj._MinAngle;
			_MinSubdrill = otherObj._MinSubdrill;
			_MinBenchHeight = otherObj._MinBenchHeight;
			_MinTargetPF = otherObj._MinTargetPF;
			_MinStemming = otherObj._MinStemming;
			_MinSideAngle = otherObj._MinSideAngle;

			_GradeRL = otherObj._GradeRL;
			_RL = otherObj._RL;
			_Bearing = otherObj._Bearing;

			// drill and wet hole properties
			_BackfillTolerance = otherObj._BackfillTolerance;
			_RedrillTolerance = otherObj._RedrillTolerance;
			_WetStateTolerance = otherObj._WetStateTolerance;
			_CollarXYTolerance = otherObj._CollarXYTolerance;
			_OverdrillTolerance = otherObj._OverdrillTolerance;
			_UnderdrillTolerance = otherObj._UnderdrillTolerance;

			_OverweightKgTolerance = otherObj._OverweightKgTolerance;
			_UnderweightKgTolerance = otherObj._UnderweightKgTolerance;
			_OverweightPCTolerance = otherObj._OverweightPCTolerance;
			_UnderweightPCTolerance = otherObj._UnderweightPCTolerance;
			_UnderstemmedTolerance = otherObj._UnderstemmedTolerance;
			_OverstemmedTolerance = otherObj._OverstemmedTolerance;

			_Backfill = otherObj._Backfill;
			_Staggered = otherObj._Staggered;
			_MaintainTrack = otherObj._MaintainTrack;
			_IsWet = otherObj._IsWet;
			_DrillFromBench = otherObj._DrillFromBench;

			_DrillDiameter = otherObj._DrillDiameter;
			_DrillMethod = otherObj._DrillMethod;
			// A null source loading clears this one. Otherwise the data is copied into this
			// object's own instance, created when missing, and the type is forced to Template, as
			// in the Loading setter.
			if (otherObj._Loading == null)
			{
				_Loading = null;
			}
			else
			{
				if (_Loading == null)
					_Loading = new HoleLoading ();
				_Loading.AssignData (otherObj._Loading);
				_Loading.LoadingType = HoleLoadingType.Template;
			}

			_LoadingFactor = otherObj._LoadingFactor;
			_HoleType = otherObj._HoleType;
			
			_NHoles = otherObj._NHoles;
			_NRows = otherObj._NRows;

			_SquareOpts = otherObj._SquareOpts;
			_BaselineWidth = otherObj._BaselineWidth;

			_HoleOffset = otherObj._HoleOffset;
			_RowOffset = otherObj._RowOffset;
			_Water = otherObj._Water;
			_WetSides = otherObj._WetSides;
			_MaterialType = otherObj._MaterialType;
			_FillPolygon = otherObj._FillPolygon;
			_RearBaseline = otherObj._RearBaseline;
			_Primary = otherObj._Primary;
			_IsBDA = otherObj._IsBDA;
			_DesignAtGrade = otherObj._DesignAtGrade;
			 _DrillSurface = otherObj._DrillSurface;

			 _UseRules = otherObj._UseRules;
		}

		/// <summary>
		/// Link, Unlink, MarkEdit and Invalidate have empty bodies, so calling them changes nothing
		/// on this object.
		/// </summary>
		public void Link ()
		{
		}

		public void Unlink ()
		{
		}

		public void MarkEdit ()
		{
		}

		public void Invalidate (UndoOperation.UndoOperationType utype)
		{
		}

		public int UndoSize ()
		{
			// Reports a fixed size of 1, whatever the object holds.
			return 1;
		}
		#endregion
	}
}
