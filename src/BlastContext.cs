using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Galmevo.RMLibrary;

namespace Galmevo.CommonDesign
{
	/// <summary>
	/// The blast the design core works on: its resources, default values and design data.
	/// The host program sets Context when it opens a blast.
	/// </summary>
	public class BlastContext : IResourceOwner
	{
		public static BlastContext Context { get; set; }

		public BlastContext()
		{
			PickLists = new RMPickListMgr(Resources);
		}

		public RMSelectorMgr Resources { get; } = new RMSelectorMgr();
		public RMPickListMgr PickLists { get; }
		public BlastHeader BlastHeader { get; set; } = new BlastHeader();
		public DefaultValues SPDefaultValues { get; set; } = new DefaultValues();
		public DesignData SPDesignData { get; set; } = new DesignData();
		/// <summary>The names of the hole types, by hole type index.</summary>
		public List<string> HoleTypeNames { get; set; } = new List<string>();
	}

	/// <summary>The blast's default values.</summary>
	public class DefaultValues
	{
		/// <summary>The names of the material types, by material type index.</summary>
		public List<string> MaterialTypes { get; set; } = new List<string>();
		/// <summary>The names of the drilling (MWD) logs a hole may carry.</summary>
		public List<string> LogDataNames { get; set; } = new List<string>();
		/// <summary>The log in use, 1-based into LogDataNames.</summary>
		public int HoleLogDataSource { get; set; } = 1;
		/// <summary>True when the blast loads wet-sided holes by their own rules.</summary>
		public bool EnableWetSidesLoading { get; set; }
		/// <summary>The blast's own variable density settings, first taken from the user's preferences.</summary>
		public Classes.VariableDensitySettings VariableDensitySettings { get; set; } = new Classes.VariableDensitySettings();
		/// <summary>How the blast's loading charts colour explosives, first taken from the user's preferences.</summary>
		public Classes.LoadingVisualisationPrefs LoadingVisualisationPrefs { get; set; } = new Classes.LoadingVisualisationPrefs();
		/// <summary>The names of the intercepts, from the top: "A" to "L" unless the blast names them.</summary>
		public List<string> InterceptNames { get; set; } = Enumerable.Range(0, CDDefinitions.MAX_STRATA).Select(i => ((char)('A' + i)).ToString()).ToList();
		/// <summary>The colours the strata between the horizons are drawn in.</summary>
		public HorizonColours HorizonDefinedColours { get; set; } = new HorizonColours();
		public bool HolesAreVertical { get; set; } = true;
	}

	/// <summary>One colour for each stratum, the last for what lies below the last horizon.</summary>
	public class HorizonColours
	{
		public List<Color> Colors { get; set; } = Enumerable.Range(0, CDDefinitions.MAX_HORIZONS)
			.Select(i => Color.FromArgb(255, 200 - i * 10, 150 + i * 8, 120 + i * 10)).ToList();
	}

	/// <summary>The blast's header: where it is.</summary>
	public class BlastHeader
	{
		/// <summary>The blast's measurement site, or null for a blast with none.</summary>
		public CosmosSettings CosmosSettings { get; set; }
	}

	public class CosmosSettings
	{
		public Guid SiteID { get; set; }
	}

	/// <summary>The blast's design settings.</summary>
	public class DesignData
	{
		/// <summary>The shortest deck that drilling profile rules may leave.</summary>
		public double MinProfileDeckLength { get; set; }
		/// <summary>The shortest deck loading rules may leave; 0 for no limit.</summary>
		public double MinDeckLength { get; set; }
		/// <summary>The shortest deck the wet-sides split may leave, when MinDeckLength is 0.</summary>
		public double MinWetSidesDeckLength { get; set; }
		/// <summary>True when electronic delays may be given in fractions of a millisecond.</summary>
		public bool AllowSubMSTiming { get; set; }
	}
}
