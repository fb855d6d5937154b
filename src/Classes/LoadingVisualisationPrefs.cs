/*
 * Holds the loading-chart colour settings. These are which colour source to use, whether custom
 * colours are on, and a table of per-explosive colour records keyed by each record's RID. The
 * constructor seeds the two scalar settings from stored user preferences. XML reading and
 * AssignData replace all three fields. Clone goes through AssignData, which clones each record, so
 * the copy shares no records with the source.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Calnoza.Utils.IO;
using Galmevo.Utils;
using Galmevo.Utils.UndoManager;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace Galmevo.CommonDesign.Classes
{
	[XSerializable]
	public class LoadingVisualisationPrefs : IXmlSerializable, ICloneable
	{
		public static String OPTION_PAGE_SETTINGS="LoadingVisualisationPrefs";
		/// <summary>
		/// Preference paths are built as PREF_NODENAME plus "/" plus a setting name, e.g.
		/// "LoadingChartVisualisation/ColourSource".
		/// </summary>
		public static String PREF_NODENAME = "LoadingChartVisualisation";

		public enum ColourSourceType { Shotplus, BlastIQ };

		public static ColourSourceType DEF_ColourSource = ColourSourceType.Shotplus;
		public static bool DEF_EnableCustomColours = false;

		public static String PREF_ColourSource     = "ColourSource";
		public static String PREF_EnableCustomColours = "EnableCustomColours";
		public static String PREF_CustomColours    = "CustomColours";

		private ColourSourceType _ColourSource = DEF_ColourSource;
		private bool _EnableCustomColours = DEF_EnableCustomColours;
		/// <summary>
		/// Keyed by LoadingVisualisationRecord.RID; ReadXml and AssignData clear and refill this
		/// same dictionary rather than replacing it.
		/// </summary>
		private Dictionary<String, LoadingVisualisationRecord> _CustomColours = new Dictionary<String, LoadingVisualisationRecord>();

		public LoadingVisualisationPrefs()
		{
			// Only ColourSource and EnableCustomColours come from preferences; CustomColours
			// starts empty.
			SetFromPreferences();
		}

		public ColourSourceType ColourSource {
			get { return _ColourSource; }
			set { _ColourSource = value; }
		}

		public bool EnableCustomColours {
			get { return _EnableCustomColours; }
			set { _EnableCustomColours = value; }
		}

		public Dictionary<String, LoadingVisualisationRecord> CustomColours {
			get { return _CustomColours; }
			set { _CustomColours = value; }
		}


		private void SetDefaults()
		{
			_ColourSource  = DEF_ColourSource;
			_EnableCustomColours = DEF_EnableCustomColours;
			_CustomColours.Clear();
		}

		private void SetFromPreferences()
		{
			_ColourSource  = (ColourSourceType)Calnoza.WinForms.AppUtils.UserData.asEnum(PREF_NODENAME + "/" + PREF_ColourSource, typeof(ColourSourceType), DEF_ColourSource);
			_EnableCustomColours  = Calnoza.WinForms.AppUtils.UserData.asBool(PREF_NODENAME + "/" + PREF_EnableCustomColours, DEF_EnableCustomColours);
		}

		#region IXmlSerializable Members
		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			XmlExtendedReader xmlReader = reader as XmlExtendedReader;

			// ReadEnum is passed no default here, unlike EnableCustomColours, which falls back to
			// its current value when absent.
			_ColourSource = (ColourSourceType)xmlReader.ReadEnum("ColourSource", typeof(ColourSourceType));
			_EnableCustomColours = xmlReader.ReadBool("EnableCustomColours", _EnableCustomColours);

			List<LoadingVisualisationRecord> lvrs = new List<LoadingVisualisationRecord>();

			xmlReader.ReadList("CustomColours", lvrs);

			// Records are re-keyed by RID. Two records with the same RID make Dictionary.Add throw
			// ArgumentException, and a null RID throws ArgumentNullException.
			_CustomColours.Clear();
			foreach (LoadingVisualisationRecord lvr in lvrs) {
				_CustomColours.Add(lvr.RID, lvr);
			}
		}

		public void WriteXml(XmlWriter writer)
		{
			XmlExtendedWriter xmlWriter = writer as XmlExtendedWriter;

			xmlWriter.WriteValue("ColourSource", _ColourSource);
			xmlWriter.WriteValue("EnableCustomColours", _EnableCustomColours);

			// Only the values are written; the keys are rebuilt from each record's RID when read
			// back.
			xmlWriter.WriteList("CustomColours", _CustomColours.Values.ToList() );
		}
		#endregion

		public object Clone()
		{
			// The constructor reads preferences, but AssignData then overwrites every field, so
			// the clone ends up matching this instance.
			LoadingVisualisationPrefs clone = new LoadingVisualisationPrefs();
			clone.AssignData(this, AssignDataType.DataSetData);
			return clone;
		}

		public void AssignData(object anObj, AssignDataType assignType)
		{
			LoadingVisualisationPrefs source = anObj as LoadingVisualisationPrefs;
			if (source == null) {
				throw new ArgumentException("LoadingVisualisationPrefs.AssignData() argument is not a LoadingVisualisationPrefs object");
			}

			_ColourSource = source._ColourSource;
			_EnableCustomColours  = source._EnableCustomColours;
			// Cloning each record lets the copy's colours be edited without touching the source.
			_CustomColours.Clear();
			foreach (var entry in source._CustomColours) {
				_CustomColours.Add(entry.Key, (LoadingVisualisationRecord)entry.Value.Clone() );
			}
		}
	}
}
