/*
 * Checks HoleDesignData in four ways: its defaults and limits with no blast context, per-hole-type
 * defaults saved to and loaded from the user preferences, an XML round trip and a Clone that both
 * keep the loading's decks, and an older XML file read through XmlExtendedReader.
 */
using System.IO;
using System.Text;
using Calnoza.Utils.IO;
using Galmevo.RMLibrary;
using Galmevo.Utils;
using Xunit;

namespace Galmevo.CommonDesign.Tests
{
	public class HoleDesignDataTests
	{
		[Fact]
		public void NewHoleHasDefaultsAndLimits()
		{
			// The context is static, so this clears any blast that an earlier test left in it.
			BlastContext.Context = null;
			var data = new HoleDesignData();
			// The expected limits sit 10% either side of 6 for burden and of 20 for bench height.
			Assert.Equal(6.6, data.MaxBurden, 9);
			Assert.Equal(5.4, data.MinBurden, 9);
			Assert.Equal(0.0, data.MinAngle);
			Assert.Equal(22.0, data.MaxBenchHeight, 9);
			Assert.Equal(18.0, data.MinBenchHeight, 9);
			Assert.Equal("New hole, Drill: Not defined", data.ToString());
			Assert.Equal(21.2, data.Loading.Length, 9);
			Assert.Equal(HoleLoadingType.Template, data.Loading.LoadingType);
		}

		[Fact]
		public void DefaultsAreSavedAndLoadedPerHoleTypeWithTheDrillInOrder()
		{
			var context = TestContext.NewBlast();
			context.Resources.Add(new DrillResource { RID = "D115", Diameter = 115 });
			var data = new HoleDesignData { HoleType = 4, Length = 15, Burden = 4, BenchHeight = 10 };
			data.BackfillTolerance = null;
			data.CollarXYTolerance = 0.3;
			data.SaveDefaults();

			var loaded = new HoleDesignData { HoleType = 4 };
			loaded.LoadDefaults();
			Assert.Equal(15.0, loaded.Length);
			// With Burden 4 and BenchHeight 10 saved, the loaded limits should be 4.4 for burden,
			// and 11 and 9 for bench height.
			Assert.Equal(4.4, loaded.MaxBurden, 9);
			Assert.Equal(11.0, loaded.MaxBenchHeight, 9);
			Assert.Equal(9.0, loaded.MinBenchHeight, 9);
			Assert.Null(loaded.BackfillTolerance);
			Assert.Equal(0.3, loaded.CollarXYTolerance);

			// The hole type is 4, yet its drill is expected to come from the key ending
			// HoleTypeDefs5. D115 is the drill resource added above, with diameter 115.
			PreferenceMgr.UserData.SetValue("SPDesignData/HoleTypeDefs5/DefDrill", "D115");
			loaded.LoadDefaults();
			Assert.Equal(115.0, loaded.DrillDiameter);
			Assert.Equal("New hole, Drill: 115.00mm", loaded.ToString());

			loaded.DrillDiameter = 89;
			loaded.SaveAsDefaultDrill();
			var other = new HoleDesignData { HoleType = 4 };
			other.LoadDefaults();
			PreferenceMgr.UserData.SetValue("SPDesignData/DefaultDrillDiameter", 0);
			Assert.Equal(89.0, other.DrillDiameter);
		}

		[Fact]
		public void XmlRoundTripKeepsValuesAndTheLoading()
		{
			TestContext.NewBlast();
			var data = new HoleDesignData { Name = "Production", Burden = 5 };
			data.OverweightKgTolerance = 12;
			data.BackfillTolerance = null;
			data.Loading.Length = 12;
			// A deck of 4 at index 0 in a loading of 12 should leave two decks, 4 and 8 (12 − 4).
			data.Loading.AddDeck(0, HoleDeckType.Standard).Length = 4;

			var read = TestXml.RoundTrip(data);
			Assert.Equal("Production", read.Name);
			Assert.Equal(5.0, read.Burden);
			Assert.Equal(12.0, read.OverweightKgTolerance);
			Assert.Null(read.BackfillTolerance);
			Assert.Equal(new[] { 4.0, 8.0 }, read.Loading.Decks.ConvertAll(d => d.Length));

			data.RowOffset = 2.5;
			// Changing the clone's first deck must leave the original's at 4, so the test expects
			// Clone not to share the loading.
			var clone = (HoleDesignData)data.Clone();
			Assert.Equal(2.5, clone.RowOffset);
			clone.Loading.Decks[0].Length = 1;
			Assert.Equal(4.0, data.Loading.Decks[0].Length);
			Assert.Equal("Production", clone.Name);
		}

		[Fact]
		public void OldFilesGiveTheirTolerancesAndUseBackfillFalseSwitchesBackfillOff()
		{
			BlastContext.Context = null;
			// The root is named Root to match the reader's default XmlRootName. The class
			// attribute must name a type that AddDefaultClasses registered, or Build throws.
			string xml = "<Root><Value class=\"Galmevo.CommonDesign.HoleDesignData\" id=\"1\">" +
				"<Name>Old</Name><BackfillTolerance>0.4</BackfillTolerance><RedrillTolerance>0.3</RedrillTolerance>" +
				"<UseBackfill>false</UseBackfill><CollarXYTolerance>0.5</CollarXYTolerance></Value></Root>";
			var reader = new XmlExtendedReader(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
			reader.AddDefaultClasses(typeof(HoleDesignData).Assembly);
			// BeginDoc checks the root and pushes it as the level in which ReadObjectValue looks
			// for Value.
			reader.BeginDoc();
			var data = (HoleDesignData)reader.ReadObjectValue("Value");
			Assert.Equal("Old", data.Name);
			// The file has a BackfillTolerance of 0.4, but UseBackfill false should leave it null.
			// OverweightKgTolerance and Subdrill are absent and should read as null and 1.5.
			Assert.Null(data.BackfillTolerance);
			Assert.Equal(0.3, data.RedrillTolerance);
			Assert.Equal(0.5, data.CollarXYTolerance);
			Assert.Null(data.OverweightKgTolerance);
			Assert.Equal(1.5, data.Subdrill);
		}
	}
}
