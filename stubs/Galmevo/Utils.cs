// Stand-in for the Galmevo.Utils library: the preferences manager, the units manager, the
// undo interfaces and display names of enum values.
using System;
using System.Collections;
using System.Globalization;

namespace Galmevo.Utils
{
	public static class PreferenceMgr
	{
		public static Calnoza.WinForms.UserPreferences UserData => Calnoza.WinForms.AppUtils.UserData;
	}

	public enum UnitType { Length, Metres, Diameter, Mass, SmallMass, Area, Temperature, eTemperature, SpecificEnergy, Rad, KgPerMetre, Elevation }

	/// <summary>
	/// Values are kept in metric units inside the program (metres, millimetres, kilograms,
	/// degrees Celsius, MJ/kg, radians) and converted to the user's units for display.
	/// </summary>
	public static class UnitsMgr
	{
		public static bool IsMetric { get; set; } = true;

		private static double Factor(UnitType type)
		{
			switch (type) {
				case UnitType.Length:
				case UnitType.Metres:
				case UnitType.Elevation: return IsMetric ? 1.0 : 1 / 0.3048;
				case UnitType.Diameter: return IsMetric ? 1.0 : 1 / 25.4;
				case UnitType.Mass: return IsMetric ? 1.0 : 1 / 0.45359237;
				case UnitType.SmallMass: return IsMetric ? 1.0 : 1 / 0.028349523125;
				case UnitType.Area: return IsMetric ? 1.0 : 1 / (0.3048 * 0.3048);
				case UnitType.KgPerMetre: return IsMetric ? 1.0 : 0.3048 / 0.45359237;
				case UnitType.SpecificEnergy: return IsMetric ? 1.0 : 429.922614;
				case UnitType.Rad: return 180.0 / Math.PI;
				default: return 1.0;
			}
		}

		private static bool IsTemperature(UnitType type) => !IsMetric && (type == UnitType.Temperature || type == UnitType.eTemperature);

		/// <summary>From the program's units to the user's.</summary>
		public static double Convert(double value, UnitType type)
		{
			return IsTemperature(type) ? value * 9 / 5 + 32 : value * Factor(type);
		}

		/// <summary>From the user's units back to the program's.</summary>
		public static double ConvertExternal(double value, UnitType type)
		{
			return IsTemperature(type) ? (value - 32) * 5 / 9 : value / Factor(type);
		}

		public static string UnitStr(UnitType type)
		{
			switch (type) {
				case UnitType.Length:
				case UnitType.Metres:
				case UnitType.Elevation: return IsMetric ? "m" : "ft";
				case UnitType.Diameter: return IsMetric ? "mm" : "in";
				case UnitType.Mass: return IsMetric ? "kg" : "lb";
				case UnitType.SmallMass: return IsMetric ? "kg" : "oz";
				case UnitType.Area: return IsMetric ? "m²" : "ft²";
				case UnitType.Temperature:
				case UnitType.eTemperature: return IsMetric ? "°C" : "°F";
				case UnitType.SpecificEnergy: return IsMetric ? "MJ/kg" : "BTU/lb";
				case UnitType.Rad: return "°";
				case UnitType.KgPerMetre: return IsMetric ? "kg/m" : "lb/ft";
				default: return "";
			}
		}

		/// <summary>The value in the user's units, formatted with a .NET format such as "F2".</summary>
		public static string DisplayStr(double value, UnitType type, string format)
		{
			return Convert(value, type).ToString(format, CultureInfo.CurrentCulture);
		}

		public static string DisplayStrWithUnits(double value, UnitType type, string format)
		{
			return DisplayStr(value, type, format) + UnitStr(type);
		}
	}

	public class UndoOperation
	{
		public enum UndoOperationType { uoAdd, uoDelete, uoEdit }
	}

	/// <summary>An object the undo manager can copy, link into its collection and restore.</summary>
	public interface IUndoDataObject : ICloneable
	{
		IList Collection { get; }
		void AssignData(object anObj, UndoManager.AssignDataType assignType);
		void Link();
		void Unlink();
		void MarkEdit();
		void Invalidate(UndoOperation.UndoOperationType utype);
		int UndoSize();
	}

	public static class EnumExtensions
	{
		/// <summary>The text of the value's [Description], or else its name.</summary>
		public static string GetLocalizedName(this Enum value)
		{
			var field = value.GetType().GetField(value.ToString());
			var description = field == null ? null : (System.ComponentModel.DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(System.ComponentModel.DescriptionAttribute));
			return description?.Description ?? value.ToString();
		}
	}
}

namespace Galmevo.Utils.UndoManager
{
	public enum AssignDataType { NONE, DataSetData, atCopy, DeepCopy, CloneObject }
}
