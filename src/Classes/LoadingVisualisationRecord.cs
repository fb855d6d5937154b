/*
 * Stores one custom colour entry: an RID key, an explosive name and a display colour. The colour
 * is written and read as its 32-bit ARGB integer. Clone builds a fresh record filled through
 * AssignData.
 */
using System;

using Calnoza.Utils.IO;
using Galmevo.Utils;
using Galmevo.Utils.UndoManager;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Drawing;

namespace Galmevo.CommonDesign.Classes
{
	[XSerializable]
	public class LoadingVisualisationRecord : IXmlSerializable, ICloneable
	{
		private string _RID;
		private string _Explosive;
		/// <summary>
		/// Defaults to red until set or read from XML.
		/// </summary>
		private System.Drawing.Color _DisplayColor = System.Drawing.Color.Red;

		public LoadingVisualisationRecord()
		{
		}

		public string RID
		{
			get { return _RID; }
			set { _RID = value; }
		}

		public string Explosive
		{
			get { return _Explosive; }
			set { _Explosive = value; }
		}

		public System.Drawing.Color DisplayColor
		{
			get { return _DisplayColor; }
			set { _DisplayColor = value; }
		}

		#region IXmlSerializable Members
		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			XmlExtendedReader xmlReader = reader as XmlExtendedReader;

			// Each field falls back to its current value when its element is absent.
			_RID = xmlReader.ReadString("RID", _RID);
			_Explosive = xmlReader.ReadString("Explosive", _Explosive);
			// Color.FromArgb rebuilds the colour from the integer, so a named colour comes back as
			// a plain ARGB colour with the same channels.
			_DisplayColor = Color.FromArgb(xmlReader.ReadInt("DisplayColor", _DisplayColor.ToArgb()));
		}

		public void WriteXml(XmlWriter writer)
		{
			XmlExtendedWriter xmlWriter = writer as XmlExtendedWriter;

			xmlWriter.WriteValue("RID", _RID);
			xmlWriter.WriteValue("Explosive", _Explosive);
			xmlWriter.WriteValue("DisplayColor", _DisplayColor.ToArgb());
		}
		#endregion

		public object Clone()
		{
			LoadingVisualisationRecord clone = new LoadingVisualisationRecord();
			clone.AssignData(this, AssignDataType.DataSetData);
			return clone;
		}

		public void AssignData(object anObj, AssignDataType assignType)
		{
			LoadingVisualisationRecord source = anObj as LoadingVisualisationRecord;
			if (source == null) {
				throw new ArgumentException("LoadingVisualisationRecord.AssignData() argument is not a LoadingVisualisationRecord object");
			}

			// Strings are immutable and Color is a value type, so copying the field values gives
			// an independent record.
			_RID = source._RID;
			_Explosive = source._Explosive;
			_DisplayColor = source._DisplayColor;
		}
	}
}
