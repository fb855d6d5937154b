using System;
using System.ComponentModel;

namespace Galmevo.CommonDesign
{
	/// <summary>Limits of the design model.</summary>
	public static class CDDefinitions
	{
		public const int MAX_INTERCEPTS = 12;
		public const int MAX_STRATA = MAX_INTERCEPTS;
		/// <summary>Each stratum has a horizon above it, and the last one a horizon below.</summary>
		public const int MAX_HORIZONS = MAX_STRATA + 1;
	}

	/// <summary>What a loading describes: a rule's template (the default), a hole's design, or what was actually loaded.</summary>
	public enum HoleLoadingType { Template, Design, Actual }

	public enum HoleDeckType { Standard }

	/// <summary>Where an initiation point sits in its deck.</summary>
	public enum InitPointPosition { Top, Middle, Bottom }

	/// <summary>The deck properties whose actual values were entered, not inferred.</summary>
	[Flags]
	public enum DeckProperties { None = 0, NameExpl = 1, Weight = 2, Horizon = 4 }

	public enum HoleStateType { Designed, Drilled, Loaded }

	/// <summary>A series of values along a hole.</summary>
	public enum ProfileDataType { HoleLog }

	public enum WetStateType { Dry, Wet }

	public enum DeckTransType { Added, Changed, Removed }

	public enum IntersectTransType { Added, Changed, Removed }

	public enum DrillingMethodType { DrillToLength, DrillToRL }

	public enum RowSquareOffOptions { None }

	/// <summary>The hole value a loading rule condition tests.</summary>
	public enum RuleDataValue
	{
		[Description("Hole length")] HoleLength,
		[Description("Hole diameter")] HoleDiameter,
		[Description("Hole angle")] HoleAngle,
		[Description("Hole area")] HoleArea,
		[Description("Hole ID")] HoleID,
		[Description("Hole type")] HoleType,
		[Description("Material type")] MaterialType,
		[Description("Row number")] RowNumber,
		[Description("Reverse row number")] RevRowNumber,
		[Description("First intercept")] FirstIntercept,
		[Description("Temperature")] Temperature,
		[Description("Specific energy")] SpecificEnergy,
		[Description("Is dry")] IsDry,
		[Description("Is wet")] IsWet
	}

	/// <summary>A point of a series along a hole: X the depth, Y the value.</summary>
	public struct XYPoint
	{
		public XYPoint(double x, double y)
		{
			X = x;
			Y = y;
		}

		public double X { get; set; }
		public double Y { get; set; }
	}
}
