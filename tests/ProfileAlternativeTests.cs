/*
 * Checks an MwdProfileAlternative set. Reorder sorts its alternatives by profile value and writes
 * their range text, IsValid returns the first problem as a message or null, and an XML round trip
 * keeps its settings and explosives. After the round trip, SetNewManager swaps each explosive for
 * the manager's object with the same RID.
 */
using Galmevo.CommonDesign.Classes;
using Galmevo.RMLibrary;
using Xunit;

namespace Galmevo.CommonDesign.Tests
{
	using ProfileAlternate = Galmevo.CommonDesign.Classes.ProfileAlternate;

	public class ProfileAlternativeTests
	{
		private static ExplResource Expl(string rid, string name) => new ExplResource { RID = rid, Name = name, Density = 0.8 };

		[Fact]
		public void ReorderSortsByValueAndWritesRanges()
		{
			var set = new MwdProfileAlternative { Name = "Hard" };
			set.AlternateRuleLoadings.Add(new ProfileAlternate(Expl("E1", "Emulsion")) { ProfileValue = 5 });
			set.AlternateRuleLoadings.Add(new ProfileAlternate(Expl("A1", "ANFO")) { ProfileValue = 2 });
			// Sorted, ANFO (2) comes before emulsion (5); each range runs from its own value up to
			// the next, and the last is open-ended.
			set.Reorder();
			Assert.Equal(">=2.0 - <5.0", set.AlternateRuleLoadings[0].RangeStr);
			Assert.Equal("ANFO", set.AlternateRuleLoadings[0].ExplosiveName);
			Assert.Equal(">= 5.0", set.AlternateRuleLoadings[1].RangeStr);
			Assert.Equal("<=", set.AlternateRuleLoadings[1].ConditionStr);
		}

		[Fact]
		public void IsValidNamesBlankNameOrMissingExplosive()
		{
			var set = new MwdProfileAlternative { Name = " " };
			set.AlternateRuleLoadings.Add(new ProfileAlternate(null));
			// A name of a single space counts as blank, and the name is checked before the
			// explosives.
			Assert.Equal("The name must not be blank.", set.IsValid());
			set.Name = "Soft";
			Assert.Equal("Every alternative must have an explosive.", set.IsValid());
			set.AlternateRuleLoadings[0].Explosive = Expl("A1", "ANFO");
			Assert.Null(set.IsValid());
		}

		[Fact]
		public void XmlRoundTripKeepsExplosivesAndSetNewManagerRepointsThem()
		{
			var set = new MwdProfileAlternative { Name = "Hard", TriggerDist = 0.5, MinDeckLength = 2, SetStemmingFromSdob = true, SdobTarget = 1.2 };
			set.AlternateRuleLoadings.Add(new ProfileAlternate(Expl("E1", "Emulsion")) { ProfileValue = 4, Condition = RuleCondition.rcGreaterThan });

			var read = TestXml.RoundTrip(set);
			Assert.Equal("Hard", read.Name);
			Assert.Equal(0.5, read.TriggerDist);
			Assert.Equal(2, read.MinDeckLength);
			Assert.True(read.SetStemmingFromSdob);
			Assert.Equal(1.2, read.SdobTarget);
			Assert.False(read.IsDefault);
			var alt = Assert.Single(read.AlternateRuleLoadings);
			Assert.Equal(RuleCondition.rcGreaterThan, alt.Condition);
			Assert.Equal(">= 4.0", alt.RangeStr);
			Assert.Equal("Emulsion", alt.Explosive.Name);
			Assert.Equal(0.8, alt.Explosive.Density);

			var mgr = new RMSelectorMgr();
			var own = Expl("E1", "Emulsion (site)");
			mgr.Add(own);
			read.SetNewManager(mgr);
			// The alternative now holds the manager's object, matched by the RID E1 despite its
			// different name.
			Assert.Same(own, read.AlternateRuleLoadings[0].Explosive);
		}
	}
}
