// Stand-in for the Calnoza.WinForms user preferences store (AppUtils.UserData). Values are
// kept as invariant text under keys such as "SPDesignData/HoleTypeDefs1/DefLength", in
// memory for the life of the program; Galmevo.Utils.PreferenceMgr.UserData is the same store.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Calnoza.WinForms
{
	public class UserPreferences
	{
		private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

		private bool TryGet(string key, out string value) => _values.TryGetValue(key, out value);

		public string asString(string key, string defValue) => TryGet(key, out string s) ? s : defValue;

		public bool asBool(string key, bool defValue) => TryGet(key, out string s) ? bool.Parse(s) : defValue;

		public double asDouble(string key, double defValue) => TryGet(key, out string s) ? double.Parse(s, CultureInfo.InvariantCulture) : defValue;

		public int asInteger(string key, int defValue) => TryGet(key, out string s) ? int.Parse(s, CultureInfo.InvariantCulture) : defValue;

		/// <summary>The stored name or number of an enum value.</summary>
		public object asEnum(string key, Type enumType, Enum defValue) => TryGet(key, out string s) ? Enum.Parse(enumType, s) : defValue;

		public void SetValue(string key, object value) => _values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);

		public void SetDouble(string key, double value) => SetValue(key, value.ToString("R", CultureInfo.InvariantCulture));

		public void SetInteger(string key, int value) => SetValue(key, value);
	}

	public static class AppUtils
	{
		public static UserPreferences UserData { get; } = new UserPreferences();
	}
}
