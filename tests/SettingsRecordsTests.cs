/*
 * Tests settings records: loading-visualisation preferences, which are read from user preferences
 * when constructed, round-tripped through XML by RID and deep-cloned; rock strata definitions,
 * covering condition mapping, imperial minimum length, XML and clone; and the gasser density
 * tables.
 */
using System.Drawing;
using Calnoza.WinForms;
using Galmevo.CommonDesign.Classes;
using Galmevo.RMLibrary;
using Galmevo.Utils;
using Xunit;

namespace Galmevo.CommonDesign.Tests
{
	public class SettingsRecordsTests
	{
		[Fact]
		public void VisualisationPrefsStartFromPreferencesAndRoundTripByRid()
		{
			AppUtils.UserData.SetValue("LoadingChartVisualisation/ColourSource", (int)LoadingVisualisationPrefs.ColourSourceType.BlastIQ);
			AppUtils.UserData.SetValue("LoadingChartVisualisation/EnableCustomColours", true);
			var prefs = new LoadingVisualisationPrefs();
			// The preferences are reset after construction to show the object keeps the values it
			// read then.
			AppUtils.UserData.SetValue("LoadingChartVisualisation/ColourSource", 0);
			AppUtils.UserData.SetValue("LoadingChartVisualisation/EnableCustomColours", false);
			Assert.Equal(LoadingVisualisationPrefs.ColourSourceType.BlastIQ, prefs.ColourSource);
			Assert.True(prefs.EnableCustomColours);

			prefs.CustomColours.Add("R1", new LoadingVisualisationRecord { RID = "R1", Explosive = "ANFO", DisplayColor = Color.Blue });
			// R2 is given no colour and is expected to come back from XML as red.
			prefs.CustomColours.Add("R2", new LoadingVisualisationRecord { RID = "R2", Explosive = "Emulsion" });

			var read = TestXml.RoundTrip(prefs);
			Assert.Equal(LoadingVisualisationPrefs.ColourSourceType.BlastIQ, read.ColourSource);
			Assert.True(read.EnableCustomColours);
			Assert.Equal(Color.Blue.ToArgb(), read.CustomColours["R1"].DisplayColor.ToArgb());
			Assert.Equal("ANFO", read.CustomColours["R1"].Explosive);
			Assert.Equal(Color.Red.ToArgb(), read.CustomColours["R2"].DisplayColor.ToArgb());

			var clone = (LoadingVisualisationPrefs)prefs.Clone();
			clone.CustomColours["R1"].DisplayColor = Color.Green;
			// Changing the clone's record leaves the original's record blue, so Clone copies the
			// records.
			Assert.Equal(Color.Blue, prefs.CustomColours["R1"].DisplayColor);
			Assert.True(clone.EnableCustomColours);
		}

		[Fact]
		public void RockStrataDefinitionMapsConditionsUnitsXmlAndClone()
		{
			var rock = new RockStrataDefinition { RockName = "Coal", Value = 2.5, IsCoal = true, Color = Color.Black, MinLength = 0.6096 };
			// Any nonzero ConditionInt, here 7, maps to greater-than, and 0 maps to less-than
			// shown as "<=".
			rock.ConditionInt = 7;
			Assert.Equal(RuleCondition.rcGreaterThan, rock.Condition);
			Assert.Equal(">", rock.ConditionStr);
			rock.ConditionInt = 0;
			Assert.Equal(RuleCondition.rcLessThan, rock.Condition);
			Assert.Equal("<=", rock.ConditionStr);

			UnitsMgr.IsMetric = false;
			try {
				// 0.6096 m shows as 2.0 ft in imperial units, and setting 1.0 ft stores 0.3048 m.
				Assert.Equal(2.0, rock.MinLengthX, 6);
				rock.MinLengthX = 1.0;
				Assert.Equal(0.3048, rock.MinLength, 6);
			} finally {
				UnitsMgr.IsMetric = true;
			}

			var read = TestXml.RoundTrip(rock);
			Assert.Equal(rock.ToString(), read.ToString());
			Assert.Equal(Color.Black.ToArgb(), read.Color.ToArgb());

			// A range text set directly is kept as it is by Clone.
			rock.RangeStr = ">= 2.5";
			var clone = (RockStrataDefinition)rock.Clone();
			Assert.Equal(rock.ToString(), clone.ToString());
			Assert.Equal(">= 2.5", clone.RangeStr);
		}

		[Fact]
		public void GasserTablesGiveNominalAndCupDensities()
		{
			var calc = new VariableDensityCalculation();
			// Each gasser type has its own fixed nominal, minimum, target and maximum in-hole
			// densities.
			Assert.Equal(0.8, calc.NominalInholeDensity(VariableDensityCalculation.GasserType.UGS410));
			Assert.Equal(0.88, calc.MinimumInholeDensity(VariableDensityCalculation.GasserType.UGS404));
			Assert.Equal(0.93, calc.TargetInholeDensity(VariableDensityCalculation.GasserType.UGS404));
			Assert.Equal(1.03, calc.MaximumInholeDensity(VariableDensityCalculation.GasserType.UGS404));
		}
	}
}
