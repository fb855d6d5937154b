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
		public int RefCount { get; private set; }

		/// <summary>Counts one more user of the resource; a null resource is passed over.</summary>
		public static void AddRef(BaseResource resource)
		{
			if (resource != null) {
				resource.RefCount++;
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

		public double Density { get; set; }
		public bool Stemming { get; set; }
		public bool Packaged { get; set; }
		public bool Decoupled { get; set; }
		public double PackWght { get; set; }
		public string PackName { get; set; }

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

	/// <summary>Holds the resources of a blast, found by RID.</summary>
	[XSerializable]
	public class RMResourceMgr : IXmlSerializable
	{
		private readonly List<BaseResource> _resources = new List<BaseResource>();

		public IList<BaseResource> Resources => _resources;

		public void Add(BaseResource resource) => _resources.Add(resource);

		public BaseResource GetResource(string rid) => _resources.FirstOrDefault(r => r.RID == rid);

		/// <summary>This manager's resource with the same RID as the given one (from another manager or a file).</summary>
		public BaseResource GetResource(BaseResource resource) => resource == null ? null : GetResource(resource.RID);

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
	}
}
