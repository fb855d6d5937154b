// Stand-in for the Galmevo.RMLibrary resource manager: the explosives (and other resources)
// a blast can use, each known by its RID, and the managers that hold them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Calnoza.Utils.IO;

namespace Galmevo.RMLibrary
{
	public abstract class BaseResource : IXmlSerializable
	{
		public string RID { get; set; } = Guid.NewGuid().ToString("N");
		public string Name { get; set; }
		public string Abbrev { get; set; }
		private int _refCount;

		/// <summary>Counts one more user of the resource; a null resource is passed over.</summary>
		public static void AddRef(BaseResource resource)
		{
			if (resource != null) {
				resource._refCount++;
			}
		}

		public string GetRID() => RID;

		/// <summary>The text an editor shows for the resource.</summary>
		public virtual string GetEditStr() => Name;

		public override string ToString() => GetEditStr();

		public XmlSchema GetSchema() => null;

		public virtual void ReadXml(XmlReader reader)
		{
			var xr = (XmlExtendedReader)reader;
			RID = xr.ReadString("RID", RID);
			Name = xr.ReadString("Name", Name);
			Abbrev = xr.ReadString("Abbrev", Abbrev);
		}

		public virtual void WriteXml(XmlWriter writer)
		{
			var xw = (XmlExtendedWriter)writer;
			xw.WriteValue("RID", RID);
			xw.WriteValue("Name", Name);
			xw.WriteValue("Abbrev", Abbrev);
		}
	}

	/// <summary>An explosive, stemming or other product that fills a deck; density in g/cc, pack weight in kg.</summary>
	[XSerializable]
	public class ExplResource : BaseResource
	{
		public const string RID_AIR = "AIR";

		/// <summary>A new explosive for trying out a loading: a bulk product of 0.85 g/cc.</summary>
		public static ExplResource DummyExpl() => new ExplResource { Name = "Dummy explosive", Abbrev = "DUMMY", Density = 0.85 };

		/// <summary>A new primer for trying out a loading: a 0.4 kg cast booster.</summary>
		public static ExplResource DummyPrimer() => new ExplResource { Name = "Dummy primer", Abbrev = "PRIMER", Density = 1.6, Packaged = true, PackWght = 0.4, PackName = "Booster 400g" };

		public double Density { get; set; }
		public bool Stemming { get; set; }
		public bool Packaged { get; set; }
		public bool Decoupled { get; set; }
		public double PackWght { get; set; }
		public string PackName { get; set; }
		/// <summary>The gassing data of a variable density product; null for other products.</summary>
		public DensityData CalculatedDensityData { get; set; }

		public override void ReadXml(XmlReader reader)
		{
			base.ReadXml(reader);
			var xr = (XmlExtendedReader)reader;
			Density = xr.ReadDouble("Density", Density);
			Stemming = xr.ReadBool("Stemming", Stemming);
			Packaged = xr.ReadBool("Packaged", Packaged);
			Decoupled = xr.ReadBool("Decoupled", Decoupled);
			PackWght = xr.ReadDouble("PackWght", PackWght);
			PackName = xr.ReadString("PackName", PackName);
		}

		public override void WriteXml(XmlWriter writer)
		{
			base.WriteXml(writer);
			var xw = (XmlExtendedWriter)writer;
			xw.WriteValue("Density", Density);
			xw.WriteValue("Stemming", Stemming);
			xw.WriteValue("Packaged", Packaged);
			xw.WriteValue("Decoupled", Decoupled);
			xw.WriteValue("PackWght", PackWght);
			xw.WriteValue("PackName", PackName);
		}
	}

	/// <summary>The critical density (g/cc) of a product in holes of a range of diameters (mm).</summary>
	public class CriticalDensity
	{
		public double MinDiameter { get; set; }
		public double MaxDiameter { get; set; }
		public double Density { get; set; }
	}

	/// <summary>How a gassed product behaves: densities in g/cc, yield stress in Pa.</summary>
	public class DensityData
	{
		public List<Galmevo.RMLibrary.CriticalDensity> CriticalDensities { get; } = new List<Galmevo.RMLibrary.CriticalDensity>();
		public double TargetCupDensity { get; set; }
		public double MaxDensity { get; set; }
		public double LoadedDensity { get; set; }
		public double YieldStress { get; set; }

		/// <summary>The critical density for a diameter: that of the range holding it, else of the nearest range; 0 with none.</summary>
		public double CriticalDensity(double diameter)
		{
			Galmevo.RMLibrary.CriticalDensity nearest = CriticalDensities
				.OrderBy(c => diameter < c.MinDiameter ? c.MinDiameter - diameter : diameter > c.MaxDiameter ? diameter - c.MaxDiameter : 0)
				.FirstOrDefault();
			return nearest?.Density ?? 0;
		}
	}

	/// <summary>A drill; its bit diameter in mm.</summary>
	[XSerializable]
	public class DrillResource : BaseResource
	{
		public double Diameter { get; set; }

		public override void ReadXml(XmlReader reader)
		{
			base.ReadXml(reader);
			Diameter = ((XmlExtendedReader)reader).ReadDouble("Diameter", Diameter);
		}

		public override void WriteXml(XmlWriter writer)
		{
			base.WriteXml(writer);
			((XmlExtendedWriter)writer).WriteValue("Diameter", Diameter);
		}
	}

	/// <summary>An initiating device: a detonator or cord, with its nominal delays in ms.</summary>
	[XSerializable]
	public class ISResource : BaseResource
	{
		/// <summary>The program time of an electronic detonator not yet programmed.</summary>
		public const double EBS_UNDEF_TIME = -1;

		public double Nom1 { get; set; }
		public double Nom2 { get; set; }
		/// <summary>The device kind, e.g. "EBS" (electronic), "GOLD", "NONEL", "CORD".</summary>
		public string Kind { get; set; }

		public override void ReadXml(XmlReader reader)
		{
			base.ReadXml(reader);
			var xr = (XmlExtendedReader)reader;
			Nom1 = xr.ReadDouble("Nom1", Nom1);
			Nom2 = xr.ReadDouble("Nom2", Nom2);
			Kind = xr.ReadString("Kind", Kind);
		}

		public override void WriteXml(XmlWriter writer)
		{
			base.WriteXml(writer);
			var xw = (XmlExtendedWriter)writer;
			xw.WriteValue("Nom1", Nom1);
			xw.WriteValue("Nom2", Nom2);
			xw.WriteValue("Kind", Kind);
		}
	}

	public enum SelectorType { SELT_DET, SELT_CORD }

	/// <summary>
	/// An initiating system choice, known by a RID such as "IS,AUS,EBS,1,*" (kind, region,
	/// device kind, number, length): its device and the lead lengths it comes in.
	/// </summary>
	[XSerializable]
	public class RMISSelector : IXmlSerializable
	{
		public string RID { get; set; }
		public ISResource DeviceResource { get; set; }
		public SelectorType ItemType => DeviceResource.Kind == "CORD" ? SelectorType.SELT_CORD : SelectorType.SELT_DET;
		public List<double> Lengths { get; } = new List<double>();

		public bool IsEBS() => DeviceResource.Kind == "EBS";
		public bool IsGoldDet() => DeviceResource.Kind == "GOLD";
		public bool HasDelay() => DeviceResource.Nom1 > 0;
		public bool HasLengths() => Lengths.Count > 0;
		/// <summary>The lead length at the index; an index outside the list gives 0.</summary>
		public double GetLengthUsed(int index) => index >= 0 && index < Lengths.Count ? Lengths[index] : 0;

		public XmlSchema GetSchema() => null;

		public void ReadXml(XmlReader reader)
		{
			var xr = (XmlExtendedReader)reader;
			RID = xr.ReadString("RID", RID);
			DeviceResource = (ISResource)xr.ReadObjectValue("Device");
			var lengths = new List<object>();
			xr.ReadList("Lengths", lengths);
			Lengths.AddRange(lengths.Select(l => double.Parse((string)l, System.Globalization.CultureInfo.InvariantCulture)));
		}

		public void WriteXml(XmlWriter writer)
		{
			var xw = (XmlExtendedWriter)writer;
			xw.WriteValue("RID", RID);
			xw.WriteObjectRef("Device", DeviceResource);
			xw.WriteList("Lengths", Lengths);
		}
	}

	/// <summary>The RIDs of the resources a site does not use.</summary>
	public class ResourceExclusions : HashSet<string>
	{
		public bool Check(string rid, string siteName) => Contains(rid);
	}

	public class PickListItem
	{
		public string XRID { get; set; }
		public string Name { get; set; }
	}

	public class PickList
	{
		public List<PickListItem> Items { get; } = new List<PickListItem>();
	}

	/// <summary>Builds the lists of resources the user picks from.</summary>
	public class RMPickListMgr
	{
		/// <summary>The list of the explosive products (not air).</summary>
		public const string GetExplosives = "Explosives";

		private readonly RMResourceMgr _resources;

		public RMPickListMgr(RMResourceMgr resources)
		{
			_resources = resources;
		}

		/// <summary>The named list, by name (its one caller wants no empty first item, and the site's exclusions kept in).</summary>
		public PickList GetPickList(string listName, bool includeNone, bool excluded)
		{
			var list = new PickList();
			if (listName == GetExplosives) {
				list.Items.AddRange(_resources.Resources.OfType<ExplResource>()
					.Where(r => r.RID != ExplResource.RID_AIR)
					.OrderBy(r => r.Name)
					.Select(r => new PickListItem { XRID = r.RID, Name = r.Name }));
			}
			return list;
		}
	}

	/// <summary>Holds the resources of a blast, found by RID.</summary>
	[XSerializable]
	public class RMResourceMgr : IXmlSerializable
	{
		private readonly List<BaseResource> _resources = new List<BaseResource>();

		public ResourceExclusions Exclusions { get; } = new ResourceExclusions();

		public IList<BaseResource> Resources => _resources;

		public void Add(BaseResource resource) => _resources.Add(resource);

		public BaseResource GetResource(string rid) => _resources.FirstOrDefault(r => r.RID == rid);

		/// <summary>This manager's resource with the same RID as the given one (from another manager or a file).</summary>
		public BaseResource GetResource(BaseResource resource) => resource == null ? null : GetResource(resource.RID);

		/// <summary>The air product that fills an empty deck, added on first use.</summary>
		public ExplResource GetAirResource()
		{
			if (!(GetResource(ExplResource.RID_AIR) is ExplResource air)) {
				air = new ExplResource { RID = ExplResource.RID_AIR, Name = "Air", Abbrev = "Air" };
				Add(air);
			}
			return air;
		}

		public XmlSchema GetSchema() => null;

		public virtual void ReadXml(XmlReader reader)
		{
			var list = new List<BaseResource>();
			((XmlExtendedReader)reader).ReadList("Resources", list);
			_resources.AddRange(list);
		}

		public virtual void WriteXml(XmlWriter writer)
		{
			((XmlExtendedWriter)writer).WriteList("Resources", _resources);
		}
	}

	/// <summary>The resource manager together with the selectors (initiating systems) of a blast.</summary>
	[XSerializable]
	public class RMSelectorMgr : RMResourceMgr
	{
		private readonly List<RMISSelector> _selectors = new List<RMISSelector>();

		/// <summary>
		/// The selector with that RID; with create, a missing one is made for the device of the
		/// same RID, or for a new device of the kind the RID names.
		/// </summary>
		public RMISSelector GetSelector(string rid, bool create)
		{
			RMISSelector selector = _selectors.FirstOrDefault(s => s.RID == rid);
			if (selector == null && create) {
				string[] fields = rid.Split(',');
				var device = GetResource(rid) as ISResource;
				if (device == null) {
					device = new ISResource { RID = rid, Kind = fields.Length > 2 ? fields[2] : "", Abbrev = fields.Length > 2 ? fields[2] : rid };
					Add(device);
				}
				selector = new RMISSelector { RID = rid, DeviceResource = device };
				_selectors.Add(selector);
			}
			return selector;
		}

		/// <summary>Drops the resources and selectors whose RID came before.</summary>
		public void Pack()
		{
			var resources = Resources.GroupBy(r => r.RID).Select(g => g.First()).ToList();
			Resources.Clear();
			resources.ForEach(Add);
			var selectors = _selectors.GroupBy(s => s.RID).Select(g => g.First()).ToList();
			_selectors.Clear();
			_selectors.AddRange(selectors);
		}

		/// <summary>Adds the other manager's resources and selectors whose RID this one lacks.</summary>
		public void MergeSelectorsAndResources(RMSelectorMgr other)
		{
			foreach (BaseResource resource in other.Resources.Where(r => GetResource(r.RID) == null)) {
				Add(resource);
			}
			foreach (RMISSelector selector in other._selectors.Where(s => GetSelector(s.RID, false) == null)) {
				selector.DeviceResource = (ISResource)GetResource(selector.DeviceResource) ?? selector.DeviceResource;
				_selectors.Add(selector);
			}
		}

		public override void ReadXml(XmlReader reader)
		{
			base.ReadXml(reader);
			var list = new List<RMISSelector>();
			((XmlExtendedReader)reader).ReadList("Selectors", list);
			_selectors.AddRange(list);
		}

		public override void WriteXml(XmlWriter writer)
		{
			base.WriteXml(writer);
			((XmlExtendedWriter)writer).WriteList("Selectors", _selectors);
		}
	}
}
