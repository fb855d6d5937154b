/*
 * Tests the display text of loading-rule conditions, condition editing with XML round trip and
 * cloning on loading rules, and the profile and initiation rule records. Text builds a single
 * HoleLoadingRuleTest and reads its DisplayCondition. The display checks depend on two globals:
 * the blast context's material and hole-type lists, and UnitsMgr.IsMetric. For that reason the
 * context is cleared only after the checks that need it, and metric units are restored in a
 * finally block.
 */
using Galmevo.Utils;
using Xunit;

namespace Galmevo.CommonDesign.Tests
{
	public class RuleRecordsTests
	{
		private static string Text(RuleDataValue type, RuleCondition condition, string value)
		{
			return new HoleLoadingRuleTest(type, condition, value).DisplayCondition;
		}

		[Fact]
		public void ConditionTextNamesTheValueInDisplayUnits()
		{
			var context = TestContext.NewBlast();
			context.SPDefaultValues.MaterialTypes.AddRange(new[] { "Overburden", "Coal" });
			context.HoleTypeNames.AddRange(new[] { "Production", "Buffer" });

			// The wet test shows the same text whatever the condition and value.
			Assert.Equal("Is wet", Text(RuleDataValue.IsWet, RuleCondition.rcGreaterThan, "7"));
			Assert.Equal("Hole ID > A12", Text(RuleDataValue.HoleID, RuleCondition.rcGreaterThan, "A12"));
			// Material and hole type values are indexes into the context's lists, so "1" shows
			// Coal or Buffer, and less-than shows as "<=".
			Assert.Equal("Material type <= Coal", Text(RuleDataValue.MaterialType, RuleCondition.rcLessThan, "1"));
			Assert.Equal("Hole type > Buffer", Text(RuleDataValue.HoleType, RuleCondition.rcGreaterThan, "1"));
			// Intercept values map through a fixed table: 0 shows None, 12 shows L, and 13 shows
			// nothing after the operator.
			Assert.Equal("First intercept > None", Text(RuleDataValue.FirstIntercept, RuleCondition.rcGreaterThan, "0"));
			Assert.Equal("First intercept > L", Text(RuleDataValue.FirstIntercept, RuleCondition.rcGreaterThan, "12"));
			Assert.Equal("First intercept >", Text(RuleDataValue.FirstIntercept, RuleCondition.rcGreaterThan, "13"));
			Assert.Equal("Hole angle Inclined less than 20.0", Text(RuleDataValue.HoleAngle, RuleCondition.rcLessThan, "20"));
			Assert.Equal("Hole angle Inclined more than 5.0", Text(RuleDataValue.HoleAngle, RuleCondition.rcGreaterThan, "5"));
			Assert.Equal("Row number <= 3", Text(RuleDataValue.RowNumber, RuleCondition.rcLessThan, "3"));

			// With no context, a material type falls back to its index plus one, so "1" shows 2.
			BlastContext.Context = null;
			Assert.Equal("Material type <= 2", Text(RuleDataValue.MaterialType, RuleCondition.rcLessThan, "1"));

			// Values are stored in metric and shown converted: 100 °C as 212.0 °F, 101.6 mm as 4.0
			// in, 10 m as 32.8 ft and 1 m² as 10.8 ft².
			UnitsMgr.IsMetric = false;
			try {
				Assert.Equal("Temperature > 212.0", Text(RuleDataValue.Temperature, RuleCondition.rcGreaterThan, "100"));
				Assert.Equal("Hole diameter > 4.0", Text(RuleDataValue.HoleDiameter, RuleCondition.rcGreaterThan, "101.6"));
				Assert.Equal("Hole length > 32.8", Text(RuleDataValue.HoleLength, RuleCondition.rcGreaterThan, "10"));
				Assert.Equal("Hole area > 10.8", Text(RuleDataValue.HoleArea, RuleCondition.rcGreaterThan, "1"));
			} finally {
				UnitsMgr.IsMetric = true;
			}
		}

		[Fact]
		public void LoadingRuleConditionsXmlAndClone()
		{
			TestContext.NewBlast();
			var rule = new HoleLoadingRule("Wet holes");
			rule.AddCondition(RuleDataValue.IsWet, RuleCondition.rcGreaterThan, "");
			rule.AddCondition(RuleDataValue.HoleLength, RuleCondition.rcGreaterThan, "12");
			rule.AddCondition(RuleDataValue.IsWet, RuleCondition.rcLessThan, "");
			rule.Loading.Length = 12;

			// Index 3 is past the three conditions, so nothing is removed.
			Assert.False(rule.DeleteCondition(3));
			// Removing by type takes out both wet conditions at once and leaves the length
			// condition; a second call finds none and returns false.
			Assert.True(rule.DeleteConditionType(RuleDataValue.IsWet));
			Assert.Single(rule.Conditions);
			Assert.False(rule.DeleteConditionType(RuleDataValue.IsWet));

			var read = TestXml.RoundTrip(rule);
			// ToString gives the type, the rule name and the condition count.
			Assert.Equal("HoleLoadingRule Wet holes 1 conditions", read.ToString());
			Assert.Equal("Hole length > 12.0", read.Conditions[0].DisplayCondition);
			Assert.Equal(12.0, read.Loading.Length);

			// The clone's conditions and loading are separate objects, so editing or deleting them
			// leaves the original unchanged.
			var clone = (HoleLoadingRule)rule.Clone();
			clone.Conditions[0].Value = "20";
			clone.Loading.Length = 5;
			Assert.Equal("12", rule.Conditions[0].Value);
			Assert.Equal(12.0, rule.Loading.Length);
			Assert.True(clone.DeleteCondition(0));
			Assert.Single(rule.Conditions);
		}

		[Fact]
		public void ProfileRuleReadsItsExplosiveOrAirAndInitiationRuleKeepsItsConditions()
		{
			var context = TestContext.NewBlast();
			var profile = new HoleProfileRule { Description = "Soft", Extension = 0.5, Threshold = 3, Explosive = context.AddExplosive("ANFO", 0.8) };
			profile.AddCondition(RuleDataValue.HoleDiameter, RuleCondition.rcGreaterThan, "100");
			var read = TestXml.RoundTrip(profile);
			Assert.Equal("ANFO", read.Explosive.Name);
			Assert.Equal(3.0, read.Threshold);
			Assert.Single(read.Conditions);

			profile.Explosive = null;
			// A rule with no explosive comes back from XML as the air resource.
			Assert.Equal(Galmevo.RMLibrary.ExplResource.RID_AIR, TestXml.RoundTrip(profile).Explosive.RID);

			var init = new HoleInitiationRule { Description = "Bottom" };
			init.AddCondition(RuleDataValue.HoleLength, RuleCondition.rcLessThan, "8");
			init.AddCondition(RuleDataValue.RowNumber, RuleCondition.rcLessThan, "1");
			// Index 1 is the row-number condition, which leaves only the length condition to
			// round-trip.
			Assert.True(init.DeleteCondition(1));
			var readInit = TestXml.RoundTrip(init);
			Assert.Equal("HoleInitiationRule Bottom 1 conditions", readInit.ToString());
			var primer = context.AddExplosive("BOOSTER", 1.6);
			init.Primer = primer;
			init.DepthOffset = 0.5;
			init.Position = InitPointPosition.Middle;
			var cloneInit = (HoleInitiationRule)init.Clone();
			// The clone shares the same primer object but keeps its own condition list, as the
			// added condition shows.
			Assert.Same(primer, cloneInit.Primer);
			Assert.Equal(0.5, cloneInit.DepthOffset);
			Assert.Equal(InitPointPosition.Middle, cloneInit.Position);
			cloneInit.AddCondition(RuleDataValue.RowNumber, RuleCondition.rcLessThan, "2");
			Assert.Single(init.Conditions);
		}
	}
}
