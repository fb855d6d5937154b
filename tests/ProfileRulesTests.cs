/*
 * Tests how named logs along a hole become strata sections, how thin sections are absorbed into
 * their neighbours, how a strata definition survives a file save, how a profile rule splits a deck
 * where the chosen product changes, and how the scaled-depth stemming solve behaves. HoleWithLogs
 * and Strata build the shared fixtures: a 12 m hole with a flat penetration log and a stepped
 * hardness log, and two rock rules put in order by Reorder. HoleLogDataSource lives on the global
 * BlastContext.Context, so a test that switches it changes what GetProfile reads for every later
 * call on that context.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Galmevo.CommonDesign.Classes;
using Galmevo.RMLibrary;
using Xunit;
using Section = Galmevo.CommonDesign.Classes.MwdRockStrataDefinition.MwdStrataSection;

namespace Galmevo.CommonDesign.Tests
{
	using ProfileAlternate = Galmevo.CommonDesign.Classes.ProfileAlternate;

	public class ProfileRulesTests
	{
		/// <summary>
		/// Pairs a flat list into (depth, value) points, so Log(0, 9, 12, 9) gives (0, 9) and (12,
		/// 9); the integer division drops an odd trailing value.
		/// </summary>
		private static XYPoint[] Log(params double[] depthValue)
		{
			return Enumerable.Range(0, depthValue.Length / 2).Select(i => new XYPoint(depthValue[2 * i], depthValue[2 * i + 1])).ToArray();
		}

		private static BaseHole HoleWithLogs()
		{
			var context = TestContext.NewBlast();
			// With these names, source 1 reads penetration and source 2 reads hardness, as the
			// first test's GetProfile checks show.
			context.SPDefaultValues.LogDataNames.AddRange(new[] { "Penetration", "Hardness" });
			context.SPDefaultValues.HoleLogDataSource = 1;
			var hole = new BaseHole { HoleID = "H1", Length = 12, Diameter = 200 };
			hole.ProfileLogs["Penetration"] = Log(0, 9, 12, 9).ToList();
			// Hardness steps 1 → 3 → 6 near 4 m and 8 m over ramps only 0.01 m wide, so the step
			// depths stay sharp.
			hole.ProfileLogs["Hardness"] = Log(0, 1, 3.995, 1, 4.005, 3, 7.995, 3, 8.005, 6, 12, 6).ToList();
			return hole;
		}

		private static MwdRockStrataDefinition Strata()
		{
			// Hard is added before Coal; the file test expects them to come back as Coal then Hard
			// after Reorder.
			var strata = new MwdRockStrataDefinition { TriggerDist = 0.7 };
			strata.StrataDefinitions.Add(new RockStrataDefinition { RockName = "Hard", Value = 5, Color = Color.Red, Condition = RuleCondition.rcGreaterThan });
			strata.StrataDefinitions.Add(new RockStrataDefinition { RockName = "Coal", Value = 2, Color = Color.Black, IsCoal = true });
			strata.Reorder();
			return strata;
		}

		[Fact]
		public void SectionsFollowTheNamedLogAndLeaveTheHolesChoice()
		{
			BaseHole hole = HoleWithLogs();
			// The log name is passed in, so sections come from hardness even though the hole's
			// source still selects penetration.
			var sections = Strata().GetMWDSections(hole, "Hardness");

			// Building sections must not change the data source, and source 1 still reads the flat
			// penetration value 9.
			Assert.Equal(1, BlastContext.Context.SPDefaultValues.HoleLogDataSource);
			Assert.Equal(9.0, hole.GetProfile(5));
			BlastContext.Context.SPDefaultValues.HoleLogDataSource = 2;
			// 4.0 m is midway on the 3.995 to 4.005 ramp from 1 to 3, so interpolation gives 2.
			Assert.Equal(2.0, hole.GetProfile(4.0), 6);
			hole.GetProfileStats(out double max, out double min, out double average);
			// The average is over the six log points (1 + 1 + 3 + 3 + 6 + 6) / 6 = 20/6, not
			// weighted by depth.
			Assert.Equal(new[] { 6.0, 1.0, 20.0 / 6 }, new[] { max, min, average });
			// Restored here so later tests on this context start from penetration.
			BlastContext.Context.SPDefaultValues.HoleLogDataSource = 1;
			// Below 2 no rule applies and the section has no name; coal covers the 3 band from
			// about 4 m, and hard rock covers from about 8 m to the hole's 12 m.
			Assert.Equal(3, sections.Count);
			Assert.Null(sections[0]._Name);
			Assert.Equal(4.0, sections[1]._Start, 1);
			Assert.Equal("Coal", sections[1]._Name);
			Assert.True(sections[1]._IsCoal);
			Assert.Equal(Color.Black.ToArgb(), sections[1]._Color.ToArgb());
			Assert.Equal(8.0, sections[2]._Start, 1);
			Assert.Equal("Hard", sections[2]._Name);
			Assert.Equal(12.0, sections[2]._End, 6);

			// A rule that shares the coal's threshold leaves each section with its threshold's rule.
			var shared = Strata();
			shared.StrataDefinitions.Insert(1, new RockStrataDefinition { RockName = "Soft", Value = 2 });
			Assert.Equal(new[] { null, "Coal", "Hard" }, shared.GetMWDSections(hole, "Hardness").Select(s => s._Name));

			// A log name the hole lacks gives one unnamed section for the whole 12 m.
			var unknown = Strata().GetMWDSections(hole, "Torque");
			var only = Assert.Single(unknown);
			Assert.Null(only._Name);
			Assert.Equal(12.0, only._End);
		}

		[Fact]
		public void ThinSectionsMergeAtTopBottomAndMiddle()
		{
			var rules = Strata().StrataDefinitions;
			var top = new List<Section> { new Section { startpos = 0, endpos = 0.05, range = 1 }, new Section { startpos = 0.05, endpos = 5, range = 2 } };
			// The range values index the reordered rules from 1, so 1 is Coal, 2 is Hard and 0 is
			// no rule.
			MwdRockStrataDefinition.TrimThinSections(top, rules);
			// A 0.05 m section at the top is taken into the section below it.
			Assert.Equal(2, Assert.Single(top).range);

			var bottom = new List<Section> { new Section { startpos = 0, endpos = 5, range = 1 }, new Section { startpos = 5, endpos = 5.05, range = 2 } };
			MwdRockStrataDefinition.TrimThinSections(bottom, rules);
			// A thin last section is taken into the one above, whose end grows to 5.05.
			Assert.Equal(5.05, Assert.Single(bottom).endpos);

			var middle = new List<Section> {
				new Section { startpos = 0, endpos = 3, range = 0 },
				new Section { startpos = 3, endpos = 3.06, range = 1 },
				new Section { startpos = 3.06, endpos = 6, range = 2 } };
			MwdRockStrataDefinition.TrimThinSections(middle, rules);
			Assert.Equal(2, middle.Count);
			// A thin middle section is split at its midpoint, 3 + 0.06 / 2 = 3.03, between the
			// sections on either side.
			Assert.Equal(3.03, middle[0].endpos, 9);
			Assert.Equal(2, middle[1].range);

			// A section keeps to its own rule's minimum: the coal's 0.1, not the hard rock's 1.
			rules[1].MinLength = 1;
			var seam = new List<Section> {
				new Section { startpos = 0, endpos = 3, range = 2 },
				new Section { startpos = 3, endpos = 3.5, range = 1 },
				new Section { startpos = 3.5, endpos = 6, range = 2 } };
			MwdRockStrataDefinition.TrimThinSections(seam, rules);
			// The 0.5 m coal seam is longer than coal's 0.1 minimum, so it stays between the hard
			// rock sections.
			Assert.Equal(3, seam.Count);
		}

		[Fact]
		public void StrataFileRoundTrips()
		{
			// The finally block deletes the temporary file even when an assertion fails.
			string file = Path.GetTempFileName();
			try {
				Strata().SaveToFile(file);
				var read = MwdRockStrataDefinition.LoadFromFile(file);
				Assert.Equal(0.7, read.TriggerDist);
				Assert.Equal(new[] { "Coal", "Hard" }, read.StrataDefinitions.Select(s => s.RockName));
				// Coal's range text takes its lower bound from its own value of 2 and its upper
				// bound from the next rule's value of 5.
				Assert.Equal(">=2.0 - <5.0", read.StrataDefinitions[0].RangeStr);
				Assert.Equal(RuleCondition.rcGreaterThan, read.StrataDefinitions[1].Condition);
			} finally {
				File.Delete(file);
			}
		}

		[Fact]
		public void ProfileRulesSplitADeckWhereThePickChanges()
		{
			BaseHole hole = HoleWithLogs();
			// This test leaves the source at hardness.
			BlastContext.Context.SPDefaultValues.HoleLogDataSource = 2;
			// Hardness is 1 down to 6 m, then 6, with a 0.2 m dip to 3 just below 8 m.
			hole.ProfileLogs["Hardness"] = Log(0, 1, 5.995, 1, 6.005, 6, 7.995, 6, 8.005, 3, 8.2, 3, 8.21, 6, 12, 6).ToList();
			var anfo = BlastContext.Context.AddExplosive("ANFO", 0.8);
			var heavy = BlastContext.Context.AddExplosive("HEAVY", 1.2);
			var loading = hole.Loading;
			loading.Decks[0].Explosive = anfo;
			// The air deck is inserted at index 0, so the ANFO column becomes Decks[1], the deck
			// passed to the rule below.
			loading.AddDeck(0, HoleDeckType.Standard).Length = 3;
			loading.AddInitPt(new InitiationPoint(null, InitPointPosition.Bottom), 1);

			var rule = new MwdProfileAlternative { Name = "Hard rock", TriggerDist = 0.5, MinDeckLength = 1 };
			rule.AlternateRuleLoadings.Add(new ProfileAlternate(anfo) { ProfileValue = 2, Condition = RuleCondition.rcGreaterThan });
			rule.AlternateRuleLoadings.Add(new ProfileAlternate(heavy) { ProfileValue = 5 });
			// The expected decks show one split at 6 m, where hardness passes 5; the 0.2 m dip
			// near 8 m is shorter than the 0.5 trigger distance and makes no split.
			loading.ApplyMWDRules(rule, hole, loading.Decks[1], 0.5);

			Assert.Equal(new[] { "AIR", "ANFO", "HEAVY" }, loading.Decks.Select(d => d.Explosive.RID));
			Assert.Equal(6.0, loading.Decks[2].DeckStart, 1);
			Assert.Equal(12.0, loading.Length, 9);
			// The bottom initiation point follows the bottom deck to its new index 2.
			Assert.Equal(2, loading.InitPoints[0].DeckInx);

			loading.Decks[2].Explosive = null;
			loading.ApplyMWDRules(rule, hole, loading.Decks[2], 0.5);
			// With its product cleared, the last deck is expected to read as air after the rule
			// runs again.
			Assert.Equal(new[] { "AIR", "ANFO", "AIR" }, loading.Decks.Select(d => d.Explosive.RID));
		}

		[Fact]
		public void ScaledDepthGivesTheStemmingForTheTarget()
		{
			// 10 diameters of 250 mm at 0.85 g/cc weigh 104.3 kg.
			Assert.True(HoleLoading.SolveScaledDepth(6, 1.0, 250, 0.85, out double stemTop));
			// The expected value puts the centre of a 10-diameter (2.5 m) charge at the cube root
			// of its 104.3 kg mass, about 4.71, times the 1.0 factor, and takes off half the
			// charge, 1.25, leaving a stemming top near 3.46.
			Assert.Equal(Math.Pow(Math.PI * 0.0625 / 4 * 2.5 * 850, 1 / 3.0) - 1.25, stemTop, 9);
			// A 0.1 factor puts the centre at about 0.47, less than the 1.25 half charge, so there
			// is no solution; the stemming and charge together reach about 5.96, and with 2 in
			// place of 6 the solve fails as well.
			Assert.False(HoleLoading.SolveScaledDepth(6, 0.1, 250, 0.85, out stemTop));
			Assert.False(HoleLoading.SolveScaledDepth(2, 1.0, 250, 0.85, out stemTop));
		}
	}
}
