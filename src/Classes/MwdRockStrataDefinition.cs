using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

using Galmevo.Utils.UndoManager;
using Calnoza.Utils;
using Calnoza.Utils.IO;
using Galmevo.RMLibrary;
using Galmevo.CommonDesign.Properties;
using System.Drawing;
using System.IO;
using System.Reflection;
using Galmevo.CommonDesign.Interfaces;


namespace Galmevo.CommonDesign.Classes
{
	/// <summary>
	/// Rock strata rules that divide a hole's profile log into classified sections, merging any
	/// that are thinner than their rule's minimum length.
	/// </summary>
	[XSerializable]
	public class MwdRockStrataDefinition : IXmlSerializable, ICloneable
	{
		private List<RockStrataDefinition> _StrataDefinitions = new List<RockStrataDefinition>();
		private double _TriggerDist = 1.0;

		public MwdRockStrataDefinition()
		{
		}

		/// <summary>
		/// A run of depth that has one section index, as returned by GetSection.
		/// </summary>
		public class MwdStrataSection
		{
			public double startpos { get; set; }
			public double endpos { get; set; }
			public int range { get; set; }
			public double thickness => endpos - startpos;
			public override string ToString()
			{
				return string.Format("Section {0:f2} to {1:f2} value {2}", startpos, endpos, range);
			}
		}


		public class MwdSection
		{
			public string _Name { get; internal set; }
			public double _Start { get; internal set; }
			public double _End { get; internal set; }
			public Color _Color { get; internal set; }

			public bool _IsCoal { get; internal set; }
		}


		public List<RockStrataDefinition> StrataDefinitions
		{
			get { return _StrataDefinitions; }
		}

		public double TriggerDist
		{
			get { return _TriggerDist; }
			set { _TriggerDist = value; }
		}

		public void Reorder()
		{
			// Sort in order of lowest value
			_StrataDefinitions.Sort(new DynamicComparer<RockStrataDefinition>("Value ASC"));

			// Set range strings
			for (int i = 0; i < _StrataDefinitions.Count; i++) {
				if (i < _StrataDefinitions.Count - 1) {
					_StrataDefinitions[i].RangeStr = String.Format(">={0:F1} - <{1:F1}",
						_StrataDefinitions[i].Value,
						_StrataDefinitions[i + 1].Value);
				} else {
					_StrataDefinitions[i].RangeStr = String.Format(">= {0:F1}",
						_StrataDefinitions[i].Value);
				}
			}
		}

		/// <summary>
		/// Returns how many sorted thresholds are at or below f, or -1 when f is below all of them.
		/// For example, thresholds {2,5} with f=3 give 1, and f=6 gives 2.
		/// </summary>
		private static int GetSection(List<double> values, double f)
		{
			if (f < values[0]) {
				return -1;
			}

			int index = 0;
			while (index < values.Count && f >= values[index]) {
				index++;
			}

			return index;
		}

		static double GetTestValue(List<double> checkValues, int irange) 
		{
			if (irange < checkValues[0])
				return -1.0;
			if (irange == 0)
				return checkValues[0] - 1;
			if (irange >= checkValues.Count)
				return checkValues[checkValues.Count-1] + 1;

			return (checkValues[irange-1] + checkValues[irange]) / 2.0;
		}

		private Color GetSectionColour(double value) 
		{   
			foreach (var definition in _StrataDefinitions) {
				// The first rule that matches wins, so the list order matters.
				if (definition.Condition == RuleCondition.rcLessThan && value <= definition.Value) {
					return definition.Color;
				} else if (definition.Condition == RuleCondition.rcGreaterThan && value > definition.Value) {
					return definition.Color;
				}
			}
			return Color.Empty;
		}

		private bool GetSectionIsCoal(double value) 
		{
			foreach (var definition in _StrataDefinitions) {
				if (definition.Condition == RuleCondition.rcLessThan && value <= definition.Value) {
					return definition.IsCoal;
				} else if (definition.Condition == RuleCondition.rcGreaterThan && value > definition.Value) {
					return definition.IsCoal;
				}
			}
			return false;
		}

		private string GetSectionName(double value) 
		{
			foreach (var definition in _StrataDefinitions) {
				if (definition.Condition == RuleCondition.rcLessThan && value <= definition.Value) {
					return definition.RockName;
				} else if (definition.Condition == RuleCondition.rcGreaterThan && value > definition.Value) {
					return definition.RockName;
				}
			}
			return null;
		}

        private double GetProfileValue(ILoadingRulesHoleData dataSource, string sourceName, double depth)
        {
            // Get index of PropertyValues entries
            int dataindex = BlastContext.Context.SPDefaultValues.LogDataNames.IndexOf(sourceName);

            // When the log name is unknown, the profile reads as 0.
            if (dataindex == -1)
            {
                return 0.0;
            }

            // Set the current hole's data source to be the same as the previous grade, then
            // put it back when we're finished. We don't want to actually change this hole's
            // preferences.
            int savesource = BlastContext.Context.SPDefaultValues.HoleLogDataSource;

            // The stored source is 1-based while the name list is 0-based.
            BlastContext.Context.SPDefaultValues.HoleLogDataSource = dataindex + 1;
            double value = dataSource.GetProfile(depth);

            BlastContext.Context.SPDefaultValues.HoleLogDataSource = savesource;

            return value;
        }

        private double GetProfileMaxLength(ILoadingRulesHoleData dataSource, string sourceName)
        {
            // Get index of PropertyValues entries
            int dataindex = BlastContext.Context.SPDefaultValues.LogDataNames.IndexOf(sourceName);

            if (dataindex == -1)
            {
                return dataSource.Length;
            }

            // Set the current hole's data source to be the same as the previous grade, then
            // put it back when we're finished. We don't want to actually change this hole's
            // preferences.
            int savesource = BlastContext.Context.SPDefaultValues.HoleLogDataSource;

            BlastContext.Context.SPDefaultValues.HoleLogDataSource = dataindex + 1;
            double value = dataSource.MaxProfileDepth();

            BlastContext.Context.SPDefaultValues.HoleLogDataSource = savesource;

            return value;
        }

		/// <summary>
		/// Samples the profile every 0.01 of depth and starts a new section wherever the section
		/// index changes.
		/// </summary>
		public List<MwdSection> GetMWDSections(ILoadingRulesHoleData dataSource, string sourceName)
		{
			if (_StrataDefinitions == null || _StrataDefinitions.Count == 0)
			{
				// With no rules there is nothing to classify, so the result is empty and no
				// profile is sampled.
				return new List<MwdSection>();
			}
			double step = 0.01;

			// Get a list of the section values
			List<double> sectionValues = new List<double>();

			foreach (var definition in _StrataDefinitions) {
				// Rules that share a value share one threshold, so the section indices count
				// distinct values.
				if (!sectionValues.Contains(definition.Value)) {
					sectionValues.Add(definition.Value);
				}
			}
			sectionValues.Sort();
			// The rule behind each threshold, in threshold order: section n is sectionRules[n-1].
			List<RockStrataDefinition> sectionRules = sectionValues.Select(v => _StrataDefinitions.First(d => d.Value == v)).ToList();

			// use GetProfileMaxLength() specific to MWD profile source,
			// otherwise the last section becomes shorter (truncated) than the deck length.		
			var maximumDepth = GetProfileMaxLength(dataSource, sourceName);
			double depth = step;
			var section1 = new MwdStrataSection() {
				startpos =  0,
				endpos = maximumDepth,
				range = GetSection(sectionValues, GetProfileValue(dataSource, sourceName, depth))
			};
			var sections = new List<MwdStrataSection> { 
				section1 
			};

			while (depth < maximumDepth) {
				int range = GetSection(sectionValues, GetProfileValue(dataSource, sourceName, depth));
				if (range != section1.range) {
					MwdStrataSection section2 = new MwdStrataSection() {
						startpos = depth,
						endpos = section1.endpos,
						range = range
					};
					// The new section takes over the old end, and the open section is cut off at
					// the current depth.
					section1.endpos = depth;
					section1 = section2;
					sections.Add(section2);
				}
				depth += step;
			}

			// trim thin sections to honour minimum lengths.
			TrimThinSections(sections, sectionRules);

			var result = new List<MwdSection>();
			foreach (MwdStrataSection strata in sections) {
				MwdSection section = new MwdSection() {
					_Start = strata.startpos,
					_End = strata.endpos,
				};
				// A section whose index is 0 or -1 is left with no name, colour or coal flag. An
				// index of n looks up the rule of the n-th threshold.
				if (strata.range > 0) {
					section._Name = sectionRules[strata.range - 1].RockName;
					section._Color = sectionRules[strata.range - 1].Color;
					section._IsCoal = sectionRules[strata.range - 1].IsCoal;
				}
				result.Add(section);
			}
			return result;
		}

		/// <summary>
		/// Each pass sorts the sections by thickness and handles the thinnest section that breaks
		/// its minimum. It repeats until every section passes or only one is left.
		/// </summary>
		public static void TrimThinSections(List<MwdStrataSection> sections, List<RockStrataDefinition> strataDefinitions)
		{
			// honour minimum thickness per rock strata; merge sections as required.

			// first calculate the number of required section merges to honour minimum lengths.
			// if a section is too thin:
			//   then merge with previous or next section, whichever results in closest average thickness.
			//     redo thickness analysis;
			//   repeat until no thin sections detected. 

			bool continueMerging = false;
			do {
				int[] sorted = Enumerable.Range(0, sections.Count)
									.ToArray();
				Array.Sort(sorted, (a, b) => sections[a].thickness.CompareTo(sections[b].thickness));
				continueMerging = false;
				for (int i = 0; i < sorted.Length; i++) {
					var index = sorted[i];
					MwdStrataSection section = sections[index]; // ordered by thickness, thinnest first.
					// Section n looks up rule n-1, clamped into the rule list so it can be used to
					// look up MinLength, including for -1.
					var irange = Math.Max(Math.Min(section.range - 1, strataDefinitions.Count-1), 0);
					var minLength = strataDefinitions[irange].MinLength;
					if (section.endpos - section.startpos < minLength && sections.Count > 1) {
						if (index == 0) {
							// top thin section merged with next section
							sections[index].range = sections[index + 1].range;
						} else if (index == sorted.Length - 1) {
							// bottom section merged with above section
							sections[index].range = sections[index - 1].range;
						} else {
							// middle thin section halved & merged both above and below
							double midposition = (sections[index].endpos + sections[index].startpos) / 2;
							sections[index].range = sections[index - 1].range;
							// The inserted half reads sections[index + 1] before the insert takes
							// place, so it copies the index of the old next section.
							sections.Insert(index + 1, new MwdStrataSection() {
								range = sections[index + 1].range,
								startpos = midposition,
								endpos = sections[index].endpos
							});
							sections[index].endpos = midposition;
						}
						MergeSimilarSections();  // because the range on either side of this one may have been merged.
						continueMerging = true;
						// The list has changed, so the sorted indices are stale and the pass
						// starts again.
						break;
					}
				}
			} while (sections.Count > 1 & continueMerging);

			// Working up from the bottom, this joins neighbouring sections that share an index
			// into one section that runs to the lower one's end.
			void MergeSimilarSections()
			{
				// resort and merge remaining sections.
				int lastrange = sections[sections.Count - 1].range;
				Int32 iTop = sections.Count - 1;
				for (int iBottom = sections.Count - 2; iBottom >= 0; iBottom--) {
					if (sections[iBottom].range == lastrange) {
						sections[iBottom].endpos = sections[iTop].endpos;
						for (int iDel = iTop; iDel > iBottom; iDel--) {
							sections.RemoveAt(iDel);
						}
					}
					lastrange = sections[iBottom].range;
					iTop = iBottom;
				}
			}
		}

		public object Clone()
		{
			MwdRockStrataDefinition clone = new MwdRockStrataDefinition();
			clone.AssignData(this);
			return clone;
		}

		public void AssignData(object anObj)
		{
			AssignData(anObj, AssignDataType.DataSetData);
		}

		public void AssignData(object anObj, AssignDataType assignType)
		{
			MwdRockStrataDefinition source = anObj as MwdRockStrataDefinition;
			if (source == null) {
				throw new ArgumentException("Attempted AssignData from non MwdProfileAlternative object");
			}

			// The strata rules are deep-cloned so the copy can be edited on its own.
			_StrataDefinitions = CalnozaUtils.DeepCloneList(source._StrataDefinitions);
			_TriggerDist = source._TriggerDist;
		}

		#region IXmlSerializable Members
		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(System.Xml.XmlReader reader)
		{
			XmlExtendedReader xmlReader = reader as XmlExtendedReader;

			// Uses the element name "ProfileLoading", the same as the profile alternatives. Read
			// entries are added to the existing list.
			xmlReader.ReadList("ProfileLoading", _StrataDefinitions);
			_TriggerDist = xmlReader.ReadDouble("TriggerDist", _TriggerDist);
			Reorder();
		}

		public void WriteXml(System.Xml.XmlWriter writer)
		{
			XmlExtendedWriter xmlWriter = writer as XmlExtendedWriter;

			xmlWriter.WriteList("ProfileLoading", _StrataDefinitions);
			xmlWriter.WriteValue("TriggerDist", _TriggerDist);
		}

		#endregion

		/// <summary>
		/// Only assemblies whose name contains one of these words are registered as default classes
		/// when loading.
		/// </summary>
		public static bool CheckAssemblyForLoad(System.Reflection.Assembly asm)
		{
			string[] parts = asm.FullName.Split(',');
			string asmname = parts[0].ToLower();
			return asmname.Contains("calnoza") || asmname.Contains("galmevo") || asmname.Contains("commondesign");

		}

		/// <summary>
		/// FileMode.Create overwrites any existing file.
		/// </summary>
		public void SaveToFile(string filename)
		{
			using (Stream writeStream = new FileStream(filename, FileMode.Create))
			{
				XmlExtendedWriter writer = new XmlExtendedWriter(writeStream, Encoding.UTF8);
				writer.WriteRoot(this);

				writeStream.Close();
			}
		}

		public static MwdRockStrataDefinition LoadFromFile(string filename)
		{
			MwdRockStrataDefinition defs;

			using (Stream readStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
			{
				XmlExtendedReader reader = new XmlExtendedReader(readStream);
				reader.AddDefaultClasses(CheckAssemblyForLoad);

				defs = (MwdRockStrataDefinition)reader.ReadRoot();

				readStream.Close();
			}

			return defs;
		}
	}
}
