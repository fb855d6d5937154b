/*
 * Describes one named alternative loading profile. It holds a list of explosive loadings, each
 * tied to a threshold ProfileValue, plus trigger distance, minimum deck length and
 * stemming-from-SDOB settings. The loadings are kept sorted by threshold, and Reorder relabels
 * each loading's RangeStr with the band it covers. AssignData and ReadXml both end by calling
 * Reorder, and Clone goes through AssignData, which deep-copies the loadings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Galmevo.Utils.UndoManager;
using Calnoza.Utils;
using Calnoza.Utils.IO;
using Galmevo.RMLibrary;
using Galmevo.CommonDesign.Properties;


namespace Galmevo.CommonDesign.Classes
{
	[XSerializable]
	public class MwdProfileAlternative : IXmlSerializable, ICloneable
	{
		private List<ProfileAlternate> _AlternateRuleLoadings = new List<ProfileAlternate>();
		private double _TriggerDist = 1.0;
		private double _MinDeckLength = 1.0;
		private bool _SetStemmingFromSdob = false;
		private double _SdobTarget = 1.0;
		private string _Name;
		private bool _IsDefault = false;

		public MwdProfileAlternative()
		{
		}

		/// <summary>
		/// Returns the live list. Callers that add, remove or edit thresholds must call Reorder
		/// afterwards, or the RangeStr labels go stale.
		/// </summary>
		public List<ProfileAlternate> AlternateRuleLoadings
		{
			get { return _AlternateRuleLoadings; }
		}

		public double TriggerDist
		{
			get { return _TriggerDist; }
			set { _TriggerDist = value; }
		}


		public double MinDeckLength
		{
			get { return _MinDeckLength; }
			set { _MinDeckLength = value; }
		}

		public bool SetStemmingFromSdob
		{
			get { return _SetStemmingFromSdob; }
			set { _SetStemmingFromSdob = value; }
		}

		public double SdobTarget
		{
			get { return _SdobTarget; }
			set { _SdobTarget = value; }
		}

		public String Name
		{
			get { return _Name; }
			set { _Name = value; }
		}

		public bool IsDefault
		{
			get { return _IsDefault; }
			set { _IsDefault = value; }
		}

		/// <summary>
		/// An alternative with no loadings counts as not in use, whatever its other settings.
		/// </summary>
		public bool InUse
		{
			get { return _AlternateRuleLoadings.Count != 0; }
		}

		public object Clone()
		{
			MwdProfileAlternative clone = new MwdProfileAlternative();
			clone.AssignData(this);
			return clone;
		}

		public void AssignData(object anObj)
		{
			AssignData(anObj, AssignDataType.DataSetData);
		}

		public void AssignData(object anObj, AssignDataType assignType)
		{
			MwdProfileAlternative source = anObj as MwdProfileAlternative;
			if (source == null) {
				throw new ArgumentException("Attempted AssignData from non MwdProfileAlternative object");
			}

			// The loadings list is replaced with a deep copy rather than shared, then re-sorted
			// below.
			_AlternateRuleLoadings = CalnozaUtils.DeepCloneList(source._AlternateRuleLoadings);
			_TriggerDist = source._TriggerDist;
			_MinDeckLength = source._MinDeckLength;
			_SetStemmingFromSdob = source._SetStemmingFromSdob;
			_SdobTarget = source._SdobTarget;
			_Name = source._Name;
			_IsDefault = source._IsDefault;

			Reorder();
		}

		// Fixes up new resource manager in all loadings
		public void SetNewManager(RMSelectorMgr mgr)
		{
			foreach (var pa in AlternateRuleLoadings) {
				// GetResource is handed the current explosive and its result, cast to
				// ExplResource, replaces it. After this call every loading points at mgr's
				// resource.
				pa.Explosive = (ExplResource)mgr.GetResource(pa.Explosive);
			}
		}

		#region IXmlSerializable Members
		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(System.Xml.XmlReader reader)
		{
            XmlExtendedReader xmlReader = reader as XmlExtendedReader;

            xmlReader.ReadList("ProfileLoading", _AlternateRuleLoadings);
            _TriggerDist = xmlReader.ReadDouble("TriggerDist", _TriggerDist);
            // The XML element name is "MinDeckLen", not the property name, so files must keep that
            // spelling.
            _MinDeckLength = xmlReader.ReadDouble("MinDeckLen", _MinDeckLength);
            _SetStemmingFromSdob = xmlReader.ReadBool("SetStemmingFromSdob", _SetStemmingFromSdob);
            _SdobTarget = xmlReader.ReadDouble("SdobTarget", _SdobTarget);
            _Name = xmlReader.ReadString("Name", "");
            // A file without a Default element yields IsDefault true, while a missing Name yields
            // an empty string.
            _IsDefault = xmlReader.ReadBool("Default", true);
            Reorder();
		}

		public void WriteXml(System.Xml.XmlWriter writer)
		{
           XmlExtendedWriter xmlWriter = writer as XmlExtendedWriter;

            xmlWriter.WriteList("ProfileLoading", _AlternateRuleLoadings);
            xmlWriter.WriteValue("TriggerDist", _TriggerDist);
            xmlWriter.WriteValue("MinDeckLen", _MinDeckLength);
            xmlWriter.WriteValue("SetStemmingFromSdob", _SetStemmingFromSdob);
            xmlWriter.WriteValue("SdobTarget", _SdobTarget);
            xmlWriter.WriteValue("Name", _Name);
            xmlWriter.WriteValue("Default", _IsDefault);
		}

		#endregion

		// Sort and update range strings
		public void Reorder()
		{
			// Sort in order of lowest value
			_AlternateRuleLoadings.Sort(new DynamicComparer<ProfileAlternate>("ProfileValue ASC"));

			// Set range strings
			for (int i = 0; i < _AlternateRuleLoadings.Count; i++) {
				// Every loading except the last is labelled with the band up to the next
				// threshold, shown to one decimal place. For values 2.0, 5.0 and 8.0 the labels
				// are ">=2.0 - <5.0", ">=5.0 - <8.0" and ">= 8.0".
				if (i < _AlternateRuleLoadings.Count - 1) {
					_AlternateRuleLoadings[i].RangeStr = String.Format(">={0:F1} - <{1:F1}",
						_AlternateRuleLoadings[i].ProfileValue,
						_AlternateRuleLoadings[i + 1].ProfileValue);
				} else {
					_AlternateRuleLoadings[i].RangeStr = String.Format(">= {0:F1}",
						_AlternateRuleLoadings[i].ProfileValue);
				}
			}
		}

		/// <summary>
		/// Returns null when valid, otherwise the message for the first failed check. A blank or
		/// whitespace-only name is checked before any loading with no explosive.
		/// </summary>
		public string IsValid()
		{
			if (String.IsNullOrWhiteSpace(Name)) {
				return StrResources.stInvalidName;
			}

			foreach (var pa in AlternateRuleLoadings)         {
				if (pa.Explosive is null) {
					return StrResources.stMustPickExpl;
				}
			}

			return null;
		}
	}
}
