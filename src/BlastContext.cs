using System.Collections.Generic;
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

		public RMSelectorMgr Resources { get; set; } = new RMSelectorMgr();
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
	}

	/// <summary>The blast's design settings.</summary>
	public class DesignData
	{
		/// <summary>The shortest deck that drilling profile rules may leave.</summary>
		public double MinProfileDeckLength { get; set; }
	}
}
