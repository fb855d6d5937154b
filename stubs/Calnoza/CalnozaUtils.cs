// Stand-in for the Calnoza.Utils helpers the design core calls: deep cloning of lists,
// Australian-style number parsing and a comparer that sorts by a named property.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Calnoza.Utils
{
	public static class CalnozaUtils
	{
		/// <summary>A new list holding a clone of each item.</summary>
		public static List<T> DeepCloneList<T>(this List<T> source) where T : ICloneable
		{
			return source.Select(item => (T)item.Clone()).ToList();
		}

		/// <summary>Parses a number written with a '.' decimal point, as in Australia, whatever the machine's culture.</summary>
		public static bool TryParseDoubleAU(string text, ref double value)
		{
			if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.GetCultureInfo("en-AU"), out double parsed)) {
				value = parsed;
				return true;
			}
			return false;
		}
	}

	/// <summary>Compares two objects by a property, as in "Value ASC" or "Name DESC".</summary>
	public class DynamicComparer<T> : IComparer<T>
	{
		private readonly PropertyInfo _property;
		private readonly int _direction;

		public DynamicComparer(string orderBy)
		{
			string[] parts = orderBy.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			_property = typeof(T).GetProperty(parts[0]) ?? throw new ArgumentException($"{typeof(T).Name} has no property {parts[0]}");
			_direction = parts.Length > 1 && parts[1].Equals("DESC", StringComparison.OrdinalIgnoreCase) ? -1 : 1;
		}

		public int Compare(T x, T y)
		{
			return _direction * Comparer<object>.Default.Compare(_property.GetValue(x), _property.GetValue(y));
		}
	}
}
