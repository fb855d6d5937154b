/*
 * Builds loading rules from small schemes and applies them to a 12 m, 200 mm, dry, 30° hole,
 * checking the deck string each application produces. The tests cover rule choice by diameter,
 * temperature, material and intercepts, backfill, wet-sides loading, strata layers, saving and
 * reloading against another resource manager, and edits such as deleting rules, swapping products
 * and resetting heights. Scheme builds a one-alternative scheme whose template is refilled deck by
 * deck, and Rule wraps schemes under a name. Decks prints each deck as RID:length/strata, so one
 * string checks products, lengths and layer numbers together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Galmevo.CommonDesign.Classes;
using Galmevo.RMLibrary;
using Galmevo.Utils;
using Xunit;

namespace Galmevo.CommonDesign.Tests
{
	public class LoadingRulesTests
	{
		private readonly BlastContext _context = TestContext.NewBlast();
		private readonly ExplResource _stem, _anfo, _emulsion, _gravel;

		public LoadingRulesTests()
		{
			_stem = _context.AddExplosive("STEM", 1.8, stemming: true);
			_anfo = _context.AddExplosive("ANFO", 0.8);
			_emulsion = _context.AddExplosive("EMUL", 1.2);
			_gravel = _context.AddExplosive("GRAVEL", 1.8, stemming: true);
		}

		/// <summary>A scheme whose one alternative holds the given decks (product, length, variable).</summary>
		internal static LoadingScheme Scheme(double height, params (ExplResource expl, double length, bool variable)[] decks)
		{
			var scheme = new LoadingScheme(LoadingSchemeType.Standard, 0, height, 0, 0);
			HoleLoading template = scheme.Alternates[0].Loading;
			// Clear empties the template the constructor made, so only the listed decks remain,
			// appended in order.
			template.Clear();
			foreach (var (expl, length, variable) in decks) {
				HoleLoadingDeck deck = template.AddDeck(template.NumDecks, HoleDeckType.Standard);
				deck.Explosive = expl;
				// LengthSetter keeps each given length without rebalancing a neighbour as the
				// Length setter does; UpdateLoading then restacks the decks.
				deck.LengthSetter = length;
				deck.Variable = variable;
			}
			template.UpdateLoading();
			return scheme;
		}

		internal static HoleLoadingRule2 Rule(string name, params LoadingScheme[] schemes)
		{
			var rule = new HoleLoadingRule2 { RuleName = name };
			rule.Schemes.AddRange(schemes);
			return rule;
		}

		private static BaseHole Hole() => new BaseHole { HoleID = "A1", Length = 12, Diameter = 200, Temperature = 30, MaterialType = 1, AmtWater = 0, WetSides = 0 };

		private static string Decks(HoleLoading loading) => string.Join(" ", loading.Decks.Select(d => $"{d.Explosive.RID}:{d.Length:0.0}/{d.Strata}"));

		private LoadingRules OrdinaryRules()
		{
			var rules = new LoadingRules();
			// The variable deck is the one stretched or shrunk to fit the hole, as the results
			// below show (the 6 m ANFO becomes 7 or 8 m).
			var big = Rule("Big holes", Scheme(15, (_stem, 4, false), (_anfo, 6, true)));
			big.MinDiameter = 180;
			big.MaxDiameter = 250;
			big.MaxTemperature = 50;
			var small = Rule("Small holes", Scheme(12.5, (_stem, 3, false), (_emulsion, 6, true)));
			small.MaxDiameter = 150;
			var short_ = Rule("Short holes", Scheme(11.9, (_stem, 2, false), (_anfo, 6, true)));
			rules.AddRule(big);
			rules.AddRule(small);
			rules.AddRule(short_);
			return rules;
		}

		[Fact]
		public void OrdinaryRuleIsChosenByItsFiltersAndFitsTheHole()
		{
			var rules = OrdinaryRules();
			// AddRule does not keep insertion order: added as Big, Small, Short, the rules come
			// back as Short, Small, Big.
			Assert.Equal(new[] { "Short holes", "Small holes", "Big holes" }, rules.Rules.Select(r => r.RuleName));
			BaseHole hole = Hole();
			hole.Backfill = 1;
			hole.DesignLength = 12;
			HoleLoading loading = hole.Loading;
			// 229 mm is over Small's 150 mm cap and inside Big's 180–250, and 30 is under Big's
			// temperature limit of 50.
			hole.Diameter = 229;

			// The string names the backfill product: 1 m of GRAVEL goes last, and the variable
			// ANFO grows to 7 so that 4 + 7 + 1 fills the 12 m.
			Assert.True(rules.ApplyLoadingRules(hole, loading, "GRAVEL", null));
			Assert.Equal("STEM:4.0/0 ANFO:7.0/0 GRAVEL:1.0/0", Decks(hole.Loading));
			Assert.Equal(Math.PI * 229 * 229 * 0.8 / 4000 * 7, loading.Decks[1].Weight, 6);
			Assert.Equal("Big holes", hole.Loading.TemplateName);
			Assert.Equal(HoleLoadingType.Design, hole.Loading.LoadingType);
			Assert.True(hole.Loading.NonCosmosRuleApplied);
			Assert.True(hole.LoadedByRules);

			hole = Hole();
			hole.MaterialType = 2;
			// Material 2 against Big's material 1 leaves no rule that matches; the call returns
			// false and the hole keeps one 12 m AIR deck.
			rules.Rules.Last().MaterialType = 1;
			Assert.False(rules.ApplyLoadingRules(hole, hole.Loading, "GRAVEL", null));
			Assert.Equal("AIR:12.0/0", Decks(hole.Loading));

			hole.Backfill = 2;
			// Backfill alone still counts as applied: 2 m of gravel at the bottom and air above,
			// for the 35 m hole as well.
			Assert.True(rules.ApplyLoadingRules(hole, hole.Loading, "GRAVEL", null));
			Assert.Equal("AIR:10.0/0 GRAVEL:2.0/0", Decks(hole.Loading));

			hole.Length = 35;
			Assert.True(rules.ApplyLoadingRules(hole, hole.Loading, "GRAVEL", null));
			Assert.Equal("AIR:33.0/0 GRAVEL:2.0/0", Decks(hole.Loading));
		}

		[Fact]
		public void WetSidesRuleGivesTheWetProductBelowTheWetSides()
		{
			var rules = new LoadingRules();
			LoadingScheme scheme = Scheme(20, (_stem, 4, false), (_anfo, 8, true));
			scheme.Alternates[0].Loading.AddInitPt(new InitiationPoint(null, InitPointPosition.Bottom), 1);
			var rule = Rule("Wet sides", scheme);
			rule.WaterState = 1;
			rule.UseWetSideLoading = true;
			rule.DryBufferDistance = 0.5;
			rule.WetProduct = _emulsion;
			rules.AddRule(rule);
			BaseHole hole = Hole();
			// The wet product fills the 3 m of wet sides plus the 0.5 m dry buffer, 3.5 m of
			// emulsion at the bottom, and the ANFO shrinks from 8 to 4.5 m.
			hole.WetSides = 3;

			Assert.True(rules.ApplyLoadingRules(hole, hole.Loading, "GRAVEL", null));
			Assert.Equal("STEM:4.0/0 ANFO:4.5/0 EMUL:3.5/0", Decks(hole.Loading));
			// The one bottom initiation point moves to the hole's 12 m toe, not the scheme's 20 m
			// height.
			Assert.Equal(12.0, Assert.Single(hole.Loading.InitPoints).Depth, 9);
			Assert.Equal("Wet sides(wet sides)", hole.Loading.TemplateName);
			// HasWaterCondition is false for this set even though its rule has WaterState 1;
			// compare WaterState 0 at the end of the edits test.
			Assert.False(rules.HasWaterCondition());

			// Water under the tolerance the user saved for the hole's type leaves the hole dry.
			PreferenceMgr.UserData.SetDouble("SPDesignData/HoleTypeDefs3/WetstateTolerance", 0.35);
			hole = Hole();
			hole.HoleType = 2;
			hole.AmtWater = 0.3;
			Assert.True(rules.ApplyLoadingRules(hole, hole.Loading, "GRAVEL", null));
			Assert.Equal("STEM:4.0/0 ANFO:8.0/0", Decks(hole.Loading));
		}

		[Fact]
		public void StrataRuleLoadsEachCrossedLayerWithItsScheme()
		{
			var rules = new LoadingRules();
			// The first scheme loads above the first intercept, the second the layer between
			// intercepts 1 and 2, the third the part below the last.
			var rule = Rule("Coal seam",
				Scheme(20, (_stem, 3, false), (_anfo, 1, true)),
				Scheme(20, (_stem, 1, true)),
				Scheme(20, (_emulsion, 1, true)));
			rule.FirstIntercept = 1;
			rule.LastIntercept = 2;
			rules.AddStrataRule(rule);
			rules.AddRule(Rule("Fallback", Scheme(20, (_anfo, 1, true))));
			BaseHole hole = Hole();
			// Intercepts at 5 and 9 m split the hole into 0–5, 5–9 and 9–12: stemming 3 plus ANFO
			// 2 in layer 0, 4 m of stemming in layer 1 and 3 m of emulsion in layer 2, each
			// variable deck stretched to fill its layer.
			hole.SetIntercept(1, 5);
			hole.SetIntercept(2, 9);

			Assert.True(rules.ApplyLoadingRules(hole, hole.Loading, "GRAVEL", null));
			Assert.Equal("STEM:3.0/0 ANFO:2.0/0 STEM:4.0/1 EMUL:3.0/2", Decks(hole.Loading));
			Assert.Equal("Coal seam", hole.Loading.TemplateName);
			Assert.Equal(1, hole.Loading.FirstIntercept);

			// The hole has no third intercept, so the strata rule no longer applies and the
			// ordinary Fallback rule loads it instead.
			rule.LastIntercept = 3;
			Assert.True(rules.ApplyLoadingRules(hole, hole.Loading, "GRAVEL", null));
			Assert.Equal("Fallback", hole.Loading.TemplateName);
		}

		[Fact]
		public void RulesFileLoadsIntoAnotherManagerAndAppliesTheSame()
		{
			var rules = OrdinaryRules();
			var strata = Rule("Seam", Scheme(20, (_anfo, 1, true)));
			strata.FirstIntercept = 2;
			rules.AddStrataRule(strata);
			string file = Path.GetTempFileName();
			try {
				// Saved with the context's resources, then loaded against a manager that holds
				// only a differently named ANFO.
				rules.SaveToFile(file, _context.Resources);

				var site = new RMSelectorMgr();
				var siteAnfo = new ExplResource { RID = "ANFO", Name = "Site ANFO", Density = 0.8 };
				site.Add(siteAnfo);
				var loaded = new LoadingRules();
				loaded.LoadFromFile(file, site);

				Assert.Equal(new[] { "Short holes", "Small holes", "Big holes" }, loaded.Rules.Select(r => r.RuleName));
				// Each loaded rule points back to the list it belongs to.
				Assert.Same(loaded.Rules, loaded.Rules[0].Rules);
				// Explosives are matched by RID, so loaded decks hold the site's ANFO object in
				// both ordinary and strata rules.
				Assert.Same(siteAnfo, loaded.Rules[2].Schemes[0].Alternates[0].Loading.Decks[1].Explosive);
				Assert.Same(siteAnfo, loaded.StrataRules[0].Schemes[0].Alternates[0].Loading.Decks[0].Explosive);
				Assert.Equal(180, loaded.Rules[2].MinDiameter);

				BaseHole hole = Hole();
				Assert.True(loaded.ApplyLoadingRules(hole, hole.Loading, "GRAVEL", null));
				// The reloaded Big holes rule gives 4 m of stemming and 8 m of ANFO, with no
				// backfill set.
				Assert.Equal("STEM:4.0/0 ANFO:8.0/0", Decks(hole.Loading));
			} finally {
				File.Delete(file);
			}
		}

		[Fact]
		public void RulesAreEditedSwappedAndExtended()
		{
			var rules = OrdinaryRules();
			// A rule already in the list is refused, as is deleting index 3 of three; deleting
			// index 0 removes Short holes.
			Assert.False(rules.AddRule(rules.Rules[0]));
			Assert.False(rules.DeleteRule(3));
			Assert.True(rules.DeleteRule(0));
			Assert.Equal(2, rules.Rules.Count);

			// With index -1 and false, ANFO becomes emulsion in Big holes, which is now Rules[1].
			rules.SwapProducts("ANFO", "EMUL", -1, false);
			Assert.Same(_emulsion, rules.Rules[1].Schemes[0].Alternates[0].Loading.Decks[1].Explosive);

			rules.AddRule(Rule("Toe charge", Scheme(24, (_stem, 5, false), (_anfo, 15, true), (_emulsion, 2, false))));
			// Heights end at the last value given, 30, so lowering a height works as well as
			// raising it.
			rules.SetMaxDepth(40);
			rules.SetMaxDepth(30);
			Assert.All(rules.Rules, r => Assert.Equal(30, r.Schemes[0].Height));
			BaseHole hole = Hole();
			// A 24 m, 160 mm hole misses Small's 150 mm cap and Big's 180 mm minimum, so Toe
			// charge applies and its variable ANFO grows from 15 to 17 to fill 24 m.
			hole.Length = 24;
			hole.Diameter = 160;
			Assert.True(rules.ApplyLoadingRules(hole, hole.Loading, "GRAVEL", null));
			Assert.Equal("STEM:5.0/0 ANFO:17.0/0 EMUL:2.0/0", Decks(hole.Loading));

			rules.AddStrataRule(Rule("Seam", Scheme(20, (_stem, 1, true))));
			// With true the index picks a strata rule: index 2 changes nothing checked here, index
			// 0 turns the strata stemming into gravel, and Rules[2] keeps its stemming.
			rules.SwapProducts("STEM", "GRAVEL", 2, true);
			rules.SwapProducts("STEM", "GRAVEL", 0, true);
			Assert.Same(_gravel, rules.StrataRules[0].Schemes[0].Alternates[0].Loading.Decks[0].Explosive);
			Assert.Same(_stem, rules.Rules[2].Schemes[0].Alternates[0].Loading.Decks[0].Explosive);

			// Setting WaterState 0 on one rule is enough to make HasWaterCondition true.
			rules.Rules[0].WaterState = 0;
			Assert.True(rules.HasWaterCondition());
		}

		[Fact]
		public void SchemeHeightsCarryToAlternatesAndVerifyAndXmlKeepParents()
		{
			LoadingScheme scheme = Scheme(10, (_anfo, 10, true));
			// A second alternative named Shallow, with MinAbove 2, is created with the scheme as
			// its parent.
			scheme.Alternates.Add(new SchemeAlternative(LoadingSchemeType.Standard, 0, 10, scheme, 2.0, null) { AlternateName = "Shallow" });
			// A minimum of 12 on a 10 m scheme is stored as 9.9, just under the height, on the
			// scheme and on every alternative.
			scheme.SetMinHeight(12);
			Assert.Equal(9.9, scheme.MinHeight, 9);
			Assert.All(scheme.Alternates, a => Assert.Equal(9.9, a.MinHeight, 9));
			scheme.SetMaxHeight(14);
			Assert.All(scheme.Alternates, a => Assert.Equal(14, a.Height));

			var messages = new List<string>();
			Assert.True(scheme.Verify(messages));
			scheme.Height = 1200;
			// Verify adds a message for each failure and returns false: 1200 fails the height
			// check and no longer matches the alternates' 14.
			Assert.False(scheme.Verify(messages));
			Assert.Contains("LoadingScheme invalid height 1200", messages);
			Assert.Contains("LoadingScheme alternate height doesnt match scheme height 1200", messages);

			scheme.Height = 14;
			scheme.Horizon = 2;
			scheme.FirstIntercept = 3;
			// The XML round trip relinks each alternative to the scheme it was read into.
			LoadingScheme read = TestXml.RoundTrip(scheme);
			Assert.Equal(2, read.Horizon);
			Assert.Equal(3, read.FirstIntercept);
			Assert.Equal(2, read.Alternates.Count);
			Assert.All(read.Alternates, a => Assert.Same(read, a.Scheme));
			Assert.Equal(2.0, read.Alternates[1].MinAbove);
			Assert.Equal(9.9, read.MinHeight, 9);
		}
	}
}
