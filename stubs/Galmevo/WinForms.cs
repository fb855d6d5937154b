// Stand-in for the Galmevo.WinForms library: the number formats of the program's editor
// classes ("DIAMETER", "HOLE_LENGTH", ...), in the user's units, and their use on a screen's editors.
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Galmevo.Utils;

namespace Galmevo.WinForms
{
	public class UINumberEditSettings
	{
		public int NumDecimal { get; set; } = 2;
		public int NumDecimalImperial { get; set; } = 2;
	}

	public static class UIEditControlsMgr
	{
		private static readonly Dictionary<string, UINumberEditSettings> _settings = new Dictionary<string, UINumberEditSettings>();

		/// <summary>The settings of an editor class; a class not yet seen gets the default settings.</summary>
		public static UINumberEditSettings GetUIClassSettings(string className)
		{
			if (!_settings.TryGetValue(className, out UINumberEditSettings settings)) {
				_settings[className] = settings = new UINumberEditSettings();
			}
			return settings;
		}

		/// <summary>Gives each number editor whose Tag names an editor class that class's decimals.</summary>
		public static void SetUIEditors(Control parent)
		{
			foreach (Control control in parent.Controls) {
				if (control is SpinEdit spin && spin.Tag is string className) {
					UINumberEditSettings settings = GetUIClassSettings(className);
					spin.DecimalPlaces = UnitsMgr.IsMetric ? settings.NumDecimal : settings.NumDecimalImperial;
				}
				SetUIEditors(control);
			}
		}

		/// <summary>The .NET number format of the class in the current units, e.g. "F2".</summary>
		public static string UINumberFormat(string className)
		{
			UINumberEditSettings settings = GetUIClassSettings(className);
			return "F" + (UnitsMgr.IsMetric ? settings.NumDecimal : settings.NumDecimalImperial);
		}

		/// <summary>The value in the user's units with the class's decimals and the unit.</summary>
		public static string DecimalFormatStr(string className, double value, UnitType type)
		{
			return UnitsMgr.DisplayStrWithUnits(value, type, UINumberFormat(className));
		}
	}
}

namespace Galmevo.WinForms
{
	/// <summary>Puts an enhanced metafile on the clipboard for the window that owns it.</summary>
	public static class ClipboardMetafileHelper
	{
		public static bool PutEnhMetafileOnClipboard(System.IntPtr hWnd, System.Drawing.Imaging.Metafile metafile)
		{
			Clipboard.SetData(DataFormats.EnhancedMetafile, metafile);
			return true;
		}
	}
}
