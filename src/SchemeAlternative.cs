using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using Calnoza.Utils.IO;
using Galmevo.CommonDesign.Classes;
using Galmevo.Utils;

namespace Galmevo.CommonDesign
{
	public enum LoadingSchemeType { Standard }

	/// <summary>
	/// One way to load a scheme's section of a hole: a template loading whose variable decks
	/// stretch or shrink to fit, and the limits (depth of the section's top, height left below
	/// it) within which it is chosen.
	/// </summary>
	[XSerializable]
	public class SchemeAlternative : IXmlSerializable, ICloneable
	{
		private SchemeAlternative()
		{
		}

		public SchemeAlternative(LoadingSchemeType type, double minHeight, double height, LoadingScheme scheme, double? minAbove, double? minBelow)
		{
			SchemeType = type;
			MinHeight = minHeight;
			Height = height;
			Scheme = scheme;
			MinAbove = minAbove;
			MinBelow = minBelow;
			Loading.Length = height;
		}

		public string AlternateName { get; set; }
		public double MinHeight { get; private set; }
		public double Height { get; private set; }
		public LoadingSchemeType SchemeType { get; set; }
		public LoadingScheme Scheme { get; set; }
		/// <summary>Chosen only when the section starts no deeper than this; null for any.</summary>
		public double? MinAbove { get; set; }
		/// <summary>Chosen only when no more than this is left below the section; null for any.</summary>
		public double? MinBelow { get; set; }
		/// <summary>The template decks, over the scheme's height.</summary>
		public HoleLoading Loading { get; private set; } = new HoleLoading { LoadingType = HoleLoadingType.Template };

		public void SetMinHeight(double depth)
		{
			MinHeight = depth;
		}

		/// <summary>Sets the height alone: the template's decks keep their lengths and are fitted when it loads a hole.</summary>
		public void SetMaxHeight(double depth)
		{
			Height = depth;
		}

		/// <summary>A height rounded to 0.1 of the user's length unit.</summary>
		public static double Round(double value, bool metric)
		{
			if (metric) {
				return Math.Round(value, 1);
			}
			return UnitsMgr.ConvertExternal(Math.Round(UnitsMgr.Convert(value, UnitType.Length), 1), UnitType.Length);
		}

		public bool Verify(List<string> messages)
		{
			bool ok = true;
			if (Height < 0 || Height > 1000) {
				messages.Add(string.Format("SchemeAlternative {0} invalid height {1}", AlternateName, Height));
				ok = false;
			}
			if (MinHeight > Height) {
				messages.Add(string.Format("SchemeAlternative {0} minimum height {1} above height {2}", AlternateName, MinHeight, Height));
				ok = false;
			}
			return ok;
		}

		/// <summary>Loads a whole hole: the template fitted to the hole less its backfill, then the backfill.</summary>
		public void SetLoading(HoleLoading loading, double holeLength, double backfill, string backfillRID)
		{
			loading.Clear();
			AppendDecks(loading, holeLength - backfill, null);
			loading.AddBackfill(backfill, backfillRID);
			loading.UpdateLoading();
		}

		/// <summary>Loads one segment, from start to end, below what the loading holds, for a stratum.</summary>
		public void SetLoading(HoleLoading loading, double start, double end, int strata)
		{
			AppendDecks(loading, end - start, strata);
		}

		/// <summary>
		/// Appends the template decks fitted to a length: the variable decks (or, with none, the
		/// last explosive deck) share what the fixed decks leave; what is still too long is cut
		/// from the bottom.
		/// </summary>
		private void AppendDecks(HoleLoading loading, double length, int? strata)
		{
			int first = loading.NumDecks;
			List<HoleLoadingDeck> template = Loading.Decks;
			List<HoleLoadingDeck> variable = template.Where(d => d.Variable).ToList();
			if (variable.Count == 0) {
				variable.Add(template.LastOrDefault(d => !d.IsNonExplosive) ?? template.Last());
			}
			double extra = length - template.Sum(d => d.Length);
			double variableLength = variable.Sum(d => d.Length);

			double room = length;
			foreach (HoleLoadingDeck source in template) {
				HoleLoadingDeck deck = source.Copy(loading);
				double size = source.Length;
				if (variable.Contains(source)) {
					size += variableLength > 0 ? extra * source.Length / variableLength : extra / variable.Count;
				}
				deck.LengthValue = Math.Min(Math.Max(0, size), Math.Max(0, room));
				room -= deck.LengthValue;
				if (strata.HasValue) {
					deck.Strata = strata.Value;
				}
				loading.Decks.Add(deck);
			}
			foreach (InitiationPoint pt in Loading.InitPoints) {
				InitiationPoint copy = pt.Copy(loading);
				copy.DeckInx += first;
				loading.InitPoints.Add(copy);
			}
			loading.UpdateLoading();
		}

		#region IXmlSerializable Members
		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			var xr = (XmlExtendedReader)reader;
			AlternateName = xr.ReadString("AlternateName", null);
			Height = xr.ReadDouble("Height", 0);
			MinHeight = xr.ReadDouble("MinHeight", 0);
			SchemeType = (LoadingSchemeType)xr.ReadEnum("SchemeType", typeof(LoadingSchemeType));
			MinAbove = xr.ReadNullableDouble("MinAbove");
			MinBelow = xr.ReadNullableDouble("MinBelow");
			Loading = (HoleLoading)xr.ReadObjectValue("Loading") ?? Loading;
		}

		public void WriteXml(XmlWriter writer)
		{
			var xw = (XmlExtendedWriter)writer;
			xw.WriteValue("AlternateName", AlternateName);
			xw.WriteValue("Height", Height);
			xw.WriteValue("MinHeight", MinHeight);
			xw.WriteValue("SchemeType", SchemeType);
			xw.WriteValue("MinAbove", MinAbove);
			xw.WriteValue("MinBelow", MinBelow);
			xw.WriteValue("Loading", Loading);
		}
		#endregion

		/// <summary>A copy with its own template loading; the scheme sets itself as parent.</summary>
		public object Clone()
		{
			var clone = (SchemeAlternative)MemberwiseClone();
			clone.Loading = (HoleLoading)Loading.Clone();
			return clone;
		}
	}

	/// <summary>The height range of a loading scheme, whose end can be moved.</summary>
	public class LoadingSchemeRange
	{
		public LoadingSchemeRange(LoadingScheme scheme)
		{
			Scheme = scheme;
		}

		public LoadingScheme Scheme { get; }

		public void MoveEndPoint(double depth)
		{
			Scheme.SetMaxHeight(depth);
		}
	}
}
