namespace Galmevo.CommonDesign
{
	/// <summary>Where a loading chart shows a kind of text: not at all, or left or right of the hole.</summary>
	public enum LoadDiaShowPosition { DontShow, ShowOnLeft, ShowOnRight }

	/// <summary>What a loading chart shows, and its font sizes on screen and in print.</summary>
	public class LoadingChartPrefs
	{
		public const float DEF_FONTSIZE = 12f;

		public bool ShowDiameter { get; set; } = true;
		public bool ShowGrade { get; set; } = true;
		public bool ShowHoleId { get; set; } = true;
		public bool ShowPowderFactor { get; set; } = true;
		public bool ShowWater { get; set; } = true;
		public bool ShowInferredValues { get; set; }
		public LoadDiaShowPosition InitSys { get; set; } = LoadDiaShowPosition.ShowOnLeft;
		public LoadDiaShowPosition Explos { get; set; } = LoadDiaShowPosition.ShowOnRight;
		public LoadDiaShowPosition Intercepts { get; set; } = LoadDiaShowPosition.ShowOnLeft;
		public LoadDiaShowPosition RelLevel { get; set; }
		public float FontSize { get; set; } = DEF_FONTSIZE;
		public float PrintFontSize { get; set; } = DEF_FONTSIZE;
	}
}
