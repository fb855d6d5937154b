using System;
using System.Drawing;
using Galmevo.RMLibrary;

namespace Galmevo.CommonDesign.Classes
{
	/// <summary>
	/// The colours loading charts draw products in: the program's own colour for a kind of
	/// product, a colour computed from the product itself, or the blast's custom colour.
	/// </summary>
	public static class LoadingColourLookup
	{
		/// <summary>
		/// The program's colour for the product's kind: air, stemming, and packaged or
		/// decoupled product; found is false for bulk explosives, which have none.
		/// </summary>
		public static Color GetDefaultShotplusColor(ExplResource explosive, out bool found)
		{
			found = true;
			if (explosive.RID == ExplResource.RID_AIR) {
				return Color.WhiteSmoke;
			}
			if (explosive.Stemming) {
				return Color.FromArgb(166, 140, 104);
			}
			if (explosive.Packaged || explosive.Decoupled) {
				return Color.FromArgb(214, 96, 77);
			}
			found = false;
			return Color.Empty;
		}

		/// <summary>
		/// A colour of the product's own: its hue from its RID (the same product always gets the
		/// same colour), darker for denser product.
		/// </summary>
		public static Color GetDefaultExplosiveColor(ExplResource explosive)
		{
			uint hash = 2166136261;
			foreach (char c in explosive.RID ?? "") {
				hash = (hash ^ c) * 16777619;
			}
			double hue = hash % 360;
			double lightness = Math.Max(0.3, Math.Min(0.7, 0.85 - explosive.Density * 0.25));
			return FromHsl(hue, 0.65, lightness);
		}

		/// <summary>
		/// The blast's custom colour for the deck's product when custom colours are on and it has
		/// one; otherwise the default of the colour source.
		/// </summary>
		public static Color GetDeckColor(HoleLoadingDeck deck)
		{
			ExplResource explosive = deck.Explosive;
			LoadingVisualisationPrefs prefs = BlastContext.Context?.SPDefaultValues.LoadingVisualisationPrefs;
			if (prefs != null && prefs.EnableCustomColours && prefs.CustomColours.TryGetValue(explosive.RID, out LoadingVisualisationRecord record)) {
				return record.DisplayColor;
			}
			if ((prefs?.ColourSource ?? LoadingVisualisationPrefs.DEF_ColourSource) == LoadingVisualisationPrefs.ColourSourceType.Shotplus) {
				Color colour = GetDefaultShotplusColor(explosive, out bool found);
				if (found) {
					return colour;
				}
			}
			return GetDefaultExplosiveColor(explosive);
		}

		private static Color FromHsl(double hue, double saturation, double lightness)
		{
			double c = (1 - Math.Abs(2 * lightness - 1)) * saturation;
			double x = c * (1 - Math.Abs(hue / 60 % 2 - 1));
			double m = lightness - c / 2;
			double r = 0, g = 0, b = 0;
			switch ((int)(hue / 60)) {
				case 0: r = c; g = x; break;
				case 1: r = x; g = c; break;
				case 2: g = c; b = x; break;
				case 3: g = x; b = c; break;
				case 4: r = x; b = c; break;
				default: r = c; b = x; break;
			}
			return Color.FromArgb((int)Math.Round((r + m) * 255), (int)Math.Round((g + m) * 255), (int)Math.Round((b + m) * 255));
		}
	}
}
