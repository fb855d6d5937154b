/*
 * Defines one rock band for classifying readings. It holds a rock name, a threshold Value with a
 * comparison Condition, a coal flag, a display colour and a minimum section length. ConditionInt
 * exposes Condition as 0 or 1, and MinLengthX exposes MinLength converted through UnitsMgr.
 * RangeStr is a label set from outside this class. Clone copies every property through AssignData.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using Galmevo.Utils;
using Galmevo.Utils.UndoManager;
using Calnoza.Utils;
using Calnoza.Utils.IO;
using Galmevo.CommonDesign.Properties;
using System.Drawing;


namespace Galmevo.CommonDesign.Classes
{
	[XSerializable]
	public class RockStrataDefinition : IXmlSerializable, ICloneable
	{
		public string RockName { get; set; }
		public double Value { get; set; }
		public RuleCondition Condition { get; set; }

		/// <summary>
		/// Do not use this for logic, use the RuleCondition Condition property 
		/// in the functions like the strings here. 
		/// This property can suddenly mean whatever you want
		/// </summary>
		public int ConditionInt
		{
			// Returns 0 only for rcLessThan and 1 for any other condition.
			get => GetCondition();
			// Zero maps to rcLessThan; every other integer, including negatives, maps to
			// rcGreaterThan.
			set => SetCondition(value);
		}

		public bool IsCoal { get; set; }
		public Color Color { get; set; } = Color.Empty;
		/// <summary>
		/// Minimum section thickness, defaulting to 0.1, in the stored units that MinLengthX
		/// converts from.
		/// </summary>
		public double MinLength { get; set; } = 0.1;
		public String RangeStr { get; set; }

		public RockStrataDefinition()
		{
		}

		public override string ToString()
		{
			// Prints ConditionInt as 0 or 1, not the enum name.
			return $"RockName {RockName} Value {Value} Condition {ConditionInt} IsCoal {IsCoal} MinLength {MinLength}";
		}

		public string ConditionStr => GetConditionStr();

		public string ExplosiveName => GetRockName();

		public double MinLengthX
		{
			// Reading converts the stored MinLength with UnitsMgr.Convert, and writing stores the
			// ConvertExternal result, so the two directions stay consistent.
			get => UnitsMgr.Convert(MinLength, UnitType.Length);
			set => MinLength = UnitsMgr.ConvertExternal(value, UnitType.Length);
		}

		private string GetConditionStr()
		{
			if (Condition == RuleCondition.rcGreaterThan) {
				return StrResources.stGreaterThan;
			} else {
				return StrResources.stLessThanOrEqual;
			}
		}

		private string GetRockName()
		{
			return RockName ?? "";
		}

		private void SetCondition(int value)
		{
			if (value == 0) {
				Condition = RuleCondition.rcLessThan;
			} else {
				Condition = RuleCondition.rcGreaterThan;
			}
		}

		private int GetCondition()
		{
			if (Condition == RuleCondition.rcLessThan) {
				return 0;
			} else {
				return 1;
			}
		}
		#region IXmlSerializable Members
		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			XmlExtendedReader xmlReader = reader as XmlExtendedReader;

			RockName = xmlReader.ReadString("RockName", RockName);
			Value    = xmlReader.ReadDouble("Value", Value);
			// The other fields fall back to their current values when absent, but Condition is
			// read with no fallback.
			Condition    = (RuleCondition)xmlReader.ReadEnum("Condition", typeof(RuleCondition));
			IsCoal = xmlReader.ReadBool("IsCoal", IsCoal);
			// Color round-trips through its ARGB integer, so a named colour is read back as a
			// plain ARGB colour.
			Color = Color.FromArgb(xmlReader.ReadInt("Color", Color.ToArgb()));
			MinLength = xmlReader.ReadDouble("MinLength", MinLength);
		}

		public void WriteXml(XmlWriter writer)
		{
			XmlExtendedWriter xmlWriter = writer as XmlExtendedWriter;

			xmlWriter.WriteValue("RockName",       RockName);
			xmlWriter.WriteValue("Value",          Value);
			xmlWriter.WriteValue("Condition",      Condition);
			xmlWriter.WriteValue("IsCoal",         IsCoal);
			xmlWriter.WriteValue("Color", Color.ToArgb());
			xmlWriter.WriteValue("MinLength", MinLength);
		}
		#endregion

		public object Clone()
		{
			RockStrataDefinition clone = new RockStrataDefinition();
			clone.AssignData(this);
			return clone;
		}

		public void AssignData(object anObj)
		{
			AssignData(anObj, AssignDataType.DataSetData);
		}

		public void AssignData(object anObj, AssignDataType assignType)
		{
			RockStrataDefinition source = anObj as RockStrataDefinition;

			if (source == null) {
				throw new ArgumentException("Attempted AssignData from non RockStrataDefinition object");
			}

			RockName    = source.RockName;
			Value   = source.Value;
			Condition   = source.Condition;
			IsCoal    = source.IsCoal;
			Color    = source.Color;
			MinLength = source.MinLength;
			// RangeStr is copied here even though it is not written to XML.
			RangeStr   = source.RangeStr;
		}
	}
}
