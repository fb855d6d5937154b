using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using Calnoza.Utils;
using Calnoza.Utils.IO;
using Galmevo.CommonDesign.Classes;
using Galmevo.RMLibrary;

namespace Galmevo.CommonDesign
{
	/// <summary>
	/// A loading rule: the holes it applies to (diameter, temperature, hole and material type,
	/// water state, and for strata rules the intercepts crossed) and the schemes that load them.
	/// 999 in HoleType, MaterialType or WaterState (1 wet, 0 dry) matches any hole.
	/// </summary>
	[XSerializable]
	public class HoleLoadingRule2 : IXmlSerializable, ICloneable, IComparable<HoleLoadingRule2>
	{
		public const int ANY = 999;

		public string RuleName { get; set; }
		/// <summary>Scheme 0 loads holes longer than its MinHeight and up to its Height; strata rules have one scheme per layer.</summary>
		public List<LoadingScheme> Schemes { get; private set; } = new List<LoadingScheme>();
		/// <summary>The list the rule belongs to.</summary>
		public List<HoleLoadingRule2> Rules { get; set; }

		public double? MinDiameter { get; set; }
		public double? MaxDiameter { get; set; }
		public double? MinTemperature { get; set; }
		public double? MaxTemperature { get; set; }
		public int HoleType { get; set; } = ANY;
		public int MaterialType { get; set; } = ANY;
		public int WaterState { get; set; } = ANY;
		public int FirstIntercept { get; set; }
		public int LastIntercept { get; set; }

		public MwdProfileAlternative ProfileAlternative { get; set; }
		public bool UseWetSideLoading { get; set; }
		public double DryBufferDistance { get; set; }
		public ExplResource WetProduct { get; set; }

		private IEnumerable<HoleLoading> Templates => Schemes.SelectMany(s => s.Alternates).Select(a => a.Loading);

		/// <summary>Puts a product (or, for an initiating device, its selector) in place of the one with fromRID.</summary>
		public void SwapProducts(string fromRID, BaseResource resource, RMISSelector selector)
		{
			var expl = resource as ExplResource;
			foreach (HoleLoading loading in Templates) {
				foreach (HoleLoadingDeck deck in loading.Decks.Where(d => expl != null && d.Explosive.RID == fromRID)) {
					deck.Explosive = expl;
				}
				foreach (InitiationPoint pt in loading.InitPoints) {
					if (selector != null && pt.Selector?.RID == fromRID) {
						pt.Selector = selector;
					}
					if (expl != null && pt.Primer?.RID == fromRID) {
						pt.Primer = expl;
					}
				}
				loading.UpdateLoading();
			}
			if (expl != null && WetProduct?.RID == fromRID) {
				WetProduct = expl;
			}
		}

		/// <summary>Makes the last scheme reach the given depth.</summary>
		public void SetMaxDepth(double depth)
		{
			Schemes.LastOrDefault()?.SetMaxHeight(depth);
		}

		/// <summary>Points the products and selectors at those of another resource manager.</summary>
		public void SetNewManager(RMSelectorMgr mgr)
		{
			foreach (HoleLoading loading in Templates) {
				loading.SetNewManager(mgr);
			}
			if (WetProduct != null) {
				WetProduct = (ExplResource)mgr.GetResource(WetProduct) ?? WetProduct;
			}
			ProfileAlternative?.SetNewManager(mgr);
		}

		/// <summary>Strata rules by their intercepts, then rules by the height scheme 0 reaches, then by name.</summary>
		public int CompareTo(HoleLoadingRule2 other)
		{
			int result = FirstIntercept.CompareTo(other.FirstIntercept);
			if (result == 0) {
				result = LastIntercept.CompareTo(other.LastIntercept);
			}
			if (result == 0) {
				result = (Schemes.FirstOrDefault()?.Height ?? 0).CompareTo(other.Schemes.FirstOrDefault()?.Height ?? 0);
			}
			return result != 0 ? result : string.Compare(RuleName, other.RuleName, StringComparison.CurrentCulture);
		}

		#region IXmlSerializable Members
		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			var xr = (XmlExtendedReader)reader;
			RuleName = xr.ReadString("RuleName", null);
			xr.ReadList("Schemes", Schemes);
			MinDiameter = xr.ReadNullableDouble("MinDiameter");
			MaxDiameter = xr.ReadNullableDouble("MaxDiameter");
			MinTemperature = xr.ReadNullableDouble("MinTemperature");
			MaxTemperature = xr.ReadNullableDouble("MaxTemperature");
			HoleType = xr.ReadInt("HoleType", ANY);
			MaterialType = xr.ReadInt("MaterialType", ANY);
			WaterState = xr.ReadInt("WaterState", ANY);
			FirstIntercept = xr.ReadInt("FirstIntercept", 0);
			LastIntercept = xr.ReadInt("LastIntercept", 0);
			ProfileAlternative = (MwdProfileAlternative)xr.ReadObjectValue("ProfileAlternative");
			UseWetSideLoading = xr.ReadBool("UseWetSideLoading", false);
			DryBufferDistance = xr.ReadDouble("DryBufferDistance", 0);
			WetProduct = (ExplResource)xr.ReadObjectValue("WetProduct");
		}

		public void WriteXml(XmlWriter writer)
		{
			var xw = (XmlExtendedWriter)writer;
			xw.WriteValue("RuleName", RuleName);
			xw.WriteList("Schemes", Schemes);
			xw.WriteValue("MinDiameter", MinDiameter);
			xw.WriteValue("MaxDiameter", MaxDiameter);
			xw.WriteValue("MinTemperature", MinTemperature);
			xw.WriteValue("MaxTemperature", MaxTemperature);
			xw.WriteValue("HoleType", HoleType);
			xw.WriteValue("MaterialType", MaterialType);
			xw.WriteValue("WaterState", WaterState);
			xw.WriteValue("FirstIntercept", FirstIntercept);
			xw.WriteValue("LastIntercept", LastIntercept);
			xw.WriteValue("ProfileAlternative", ProfileAlternative);
			xw.WriteValue("UseWetSideLoading", UseWetSideLoading);
			xw.WriteValue("DryBufferDistance", DryBufferDistance);
			xw.WriteObjectRef("WetProduct", WetProduct);
		}
		#endregion

		/// <summary>A deep copy: its own schemes and profile rule; the list it belongs to is set by that list.</summary>
		public object Clone()
		{
			var clone = (HoleLoadingRule2)MemberwiseClone();
			clone.Schemes = Schemes.DeepCloneList();
			clone.ProfileAlternative = (MwdProfileAlternative)ProfileAlternative?.Clone();
			return clone;
		}
	}
}
