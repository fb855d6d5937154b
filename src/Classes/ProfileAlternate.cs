/*
 * One loading rule inside an alternative profile, pairing an explosive with a threshold value and
 * a comparison condition. RangeStr is a display label filled by the owning profile's Reorder and
 * is not written to XML.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using Galmevo.RMLibrary;
using Calnoza.Utils.IO;
using Galmevo.Utils.UndoManager;
using Calnoza.Utils;
using Galmevo.CommonDesign.Properties;

namespace Galmevo.CommonDesign.Classes
{
	[XSerializable]
	public class ProfileAlternate : IXmlSerializable, ICloneable
	{
		public Galmevo.RMLibrary.ExplResource Explosive { get; set; }
		public double ProfileValue { get; set; }
		public RuleCondition Condition { get; set; }
		public String RangeStr { get; set; }

		public ProfileAlternate()
		{
		}

		/// <summary>
		/// Any condition other than rcGreaterThan is shown as less-than-or-equal.
		/// </summary>
		public string ConditionStr => GetConditionStr();

		public string ExplosiveName => GetExplosiveName();

		private string GetConditionStr()
		{
			if (Condition == RuleCondition.rcGreaterThan) {
				return StrResources.stGreaterThan;
			} else {
				return StrResources.stLessThanOrEqual;
			}
		}

		private string GetExplosiveName()
		{
			// Yields an empty string when no explosive is set.
			return Explosive?.GetEditStr() ?? "";
		}

		public ProfileAlternate(ExplResource expl)
		{
			Explosive = expl;
			// New rules start at threshold 5.0 with rcLessThan; the parameterless constructor
			// leaves 0.0 and the enum's default value.
			ProfileValue = 5.0;
			Condition = RuleCondition.rcLessThan;
		}

		#region IXmlSerializable Members
		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			XmlExtendedReader xmlReader = reader as XmlExtendedReader;

			Explosive         = (ExplResource) xmlReader.ReadObjectValue("Expl");
			BaseResource.AddRef(Explosive);
			// Falls back to the current ProfileValue when the element is absent.
			ProfileValue      = xmlReader.ReadDouble("Value", ProfileValue);
			Condition         = (RuleCondition) xmlReader.ReadEnum("Condition", typeof(RuleCondition));
		}

		public void WriteXml(XmlWriter writer)
		{
			XmlExtendedWriter xmlWriter = writer as XmlExtendedWriter;

			xmlWriter.WriteValue("Expl",       Explosive);
			xmlWriter.WriteValue("Value",      ProfileValue);
			xmlWriter.WriteValue("Condition",  Condition);
		}
		#endregion

		public object Clone()
		{
			// MemberwiseClone is shallow, so the copy shares the same ExplResource object.
			ProfileAlternate clone = (ProfileAlternate)MemberwiseClone();
			return clone;
		}
	}
}
