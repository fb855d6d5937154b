/*
 * Every property goes back to AppUtils.UserData each time it is read, so a preference changed
 * elsewhere shows at the next access. Nothing is cached except one LoadingChartPrefs, whose values
 * serve as fallbacks.
 */
using System;
using Calnoza.WinForms;

namespace Galmevo.CommonDesign.Forms
{
	/// <summary>
	/// The user's loading chart preferences for report images, read from the preferences under
	/// "LoadingChart/", with the defaults of LoadingChartPrefs.
	/// </summary>
	public static class ucLoadingChartPrefs
	{
		public const string PREF_NODENAME = "LoadingChart";

		/// <summary>
		/// Created once and only read, to supply the fallback values passed to the store.
		/// </summary>
		private static readonly LoadingChartPrefs Defaults = new LoadingChartPrefs();

		/// <summary>
		/// Prefixes the node name, so "ShowWater" is looked up as "LoadingChart/ShowWater".
		/// </summary>
		private static bool Flag(string name, bool defValue) => AppUtils.UserData.asBool(PREF_NODENAME + "/" + name, defValue);

		/// <summary>
		/// asEnum is given the enum's Type, and its result still has to be cast to
		/// LoadDiaShowPosition.
		/// </summary>
		private static LoadDiaShowPosition Position(string name, LoadDiaShowPosition defValue) =>
			(LoadDiaShowPosition)AppUtils.UserData.asEnum(PREF_NODENAME + "/" + name, typeof(LoadDiaShowPosition), defValue);

		public static bool ShowInferredValues => Flag("ShowInferredValues", Defaults.ShowInferredValues);
		public static bool ShowActual => Flag("ShowActual", false);
		public static bool ShowDiameter => Flag("ShowDiameter", Defaults.ShowDiameter);
		public static bool ShowGrade => Flag("ShowGrade", Defaults.ShowGrade);
		public static bool ShowHoleId => Flag("ShowHoleId", Defaults.ShowHoleId);
		public static bool ShowPowderFactor => Flag("ShowPowderFactor", Defaults.ShowPowderFactor);
		public static bool ShowWater => Flag("ShowWater", Defaults.ShowWater);
		public static LoadDiaShowPosition ISDataPosition => Position("ISDataPosition", Defaults.InitSys);
		public static LoadDiaShowPosition ExplDataPosition => Position("ExplDataPosition", Defaults.Explos);
		public static LoadDiaShowPosition InterceptsPosition => Position("InterceptsPosition", Defaults.Intercepts);
		public static LoadDiaShowPosition RelLevelPosition => Position("RelLevelPosition", Defaults.RelLevel);
		/// <summary>
		/// Read as a double and narrowed to float, so a stored 8.5 comes back as 8.5f.
		/// </summary>
		public static float PrintFontSize => (float)AppUtils.UserData.asDouble(PREF_NODENAME + "/PrintFontSize", Defaults.PrintFontSize);
	}
}
