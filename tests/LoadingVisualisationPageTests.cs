/*
 * Exercises the colour preferences page in two modes: with no container it edits the colours kept
 * in stored user data under Prefix, and with the blast's default values it edits that blast's
 * records. WithPage shows the page on a form; tests reach its grid and controls through Ui.Field,
 * edit rows, call AcceptChanges and then check what was stored. The last test checks
 * LoadingColourLookup, which takes a deck's colour from the custom list when that list is enabled
 * and otherwise from the selected colour source.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Calnoza.WinForms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using Galmevo.CommonDesign.Classes;
using Galmevo.CommonDesign.Forms;
using Galmevo.RMLibrary;
using Xunit;

namespace Galmevo.CommonDesign.Tests
{
	public class LoadingVisualisationPageTests
	{
		private const string Prefix = "LoadingChartVisualisation/";
		private readonly BlastContext _context = TestContext.NewBlast();

		public LoadingVisualisationPageTests()
		{
			_context.AddExplosive("ANFO", 0.8);
			_context.AddExplosive("EMUL", 1.2);
			_context.AddExplosive("STEM", 1.8, stemming: true);
			// Stored values are reset for each instance, so every test starts from colour source
			// 0, custom colours off and an empty list.
			AppUtils.UserData.SetValue(Prefix + "ColourSource", 0);
			AppUtils.UserData.SetValue(Prefix + "EnableCustomColours", false);
			AppUtils.UserData.SetValue(Prefix + "CustomColours", "");
		}

		/// <summary>Shows the page in a form; containerFirst hands it its container before it loads.</summary>
		private static void WithPage(object container, bool containerFirst, Action<ucLoadingVisualisationPrefs, IModuleAppSettingsPage> use)
		{
			var page = new ucLoadingVisualisationPrefs();
			using (var form = new Form { ClientSize = new Size(440, 360) }) {
				form.Controls.Add(page);
				if (containerFirst) {
					page.SetDataContainer(container);
				}
				form.Show();
				Application.DoEvents();
				if (!containerFirst) {
					page.SetDataContainer(container);
				}
				// The page is passed both as a control and as its settings interface, so a test
				// can edit rows and then accept them.
				use(page, page);
			}
		}

		private static List<LoadingVisualisationRecord> Rows(Control page) => (List<LoadingVisualisationRecord>)Ui.Field<GridControl>(page, "gridColours").DataSource;

		private static DataGridView Grid(Control page) => Ui.Field<GridControl>(page, "gridColours").Controls.OfType<DataGridView>().Single();

		[Fact]
		public void ProgramPageReadsAndWritesTheStoredColours()
		{
			AppUtils.UserData.SetValue(Prefix + "CustomColours", "EMUL^FF0000FF|GONE^FF00FF00|ANFO^FFFF0000");
			AppUtils.UserData.SetValue(Prefix + "EnableCustomColours", true);
			WithPage(null, true, (page, settings) => {
				// Stored order is kept, GONE (the context has no resource with that RID) is not
				// listed, and STEM, which has no stored colour, is added last with its default.
				Assert.Equal(new[] { "EMUL", "ANFO", "STEM" }, Rows(page).Select(r => r.RID));
				Assert.Equal(Color.Blue.ToArgb(), Rows(page)[0].DisplayColor.ToArgb());
				Assert.Equal(LoadingColourLookup.GetDefaultShotplusColor((ExplResource)_context.Resources.GetResource("STEM"), out bool found), Rows(page)[2].DisplayColor);
				Assert.True(Ui.Field<GridControl>(page, "gridColours").Enabled);
				Assert.EndsWith("These settings apply to new blasts only.", Ui.Field<LabelControl>(page, "labelHeading").Text);

				Rows(page)[1].DisplayColor = Color.FromArgb(255, 0, 128, 0);
				bool restart = false;
				// AcceptChanges writes the rows back in page order with ANFO's new colour, leaving
				// the enable flag and the source as they were loaded.
				settings.AcceptChanges(ref restart);
			});
			Assert.StartsWith("EMUL^FF0000FF|ANFO^FF008000|STEM^", AppUtils.UserData.asString(Prefix + "CustomColours", null));
			Assert.True(AppUtils.UserData.asBool(Prefix + "EnableCustomColours", false));
			Assert.Equal(0, AppUtils.UserData.asInteger(Prefix + "ColourSource", -1));
		}

		[Fact]
		public void BlastPageListsThePickListAndReplacesTheBlastsRecords()
		{
			var defaults = _context.SPDefaultValues;
			defaults.LoadingVisualisationPrefs.EnableCustomColours = true;
			defaults.LoadingVisualisationPrefs.CustomColours.Add("STEM", new LoadingVisualisationRecord { RID = "STEM", Explosive = "STEM", DisplayColor = Color.Black });
			_context.Resources.Exclusions.Add("EMUL");
			// Changing a row without AcceptChanges leaves the blast's record black, so the page
			// works on its own rows until they are accepted.
			WithPage(defaults, true, (page, settings) => Rows(page)[0].DisplayColor = Color.White);
			Assert.Equal(Color.Black, defaults.LoadingVisualisationPrefs.CustomColours["STEM"].DisplayColor);
			WithPage(defaults, true, (page, settings) => {
				// The custom STEM entry comes first, ANFO follows with its default colour, and the
				// excluded EMUL is not listed.
				Assert.Equal(new[] { "STEM", "ANFO" }, Rows(page).Select(r => r.RID));
				Assert.Equal(2, Grid(page).Rows.Count);
				Assert.Equal("ANFO", Grid(page).Rows[1].Cells[0].FormattedValue);
				Assert.Equal(LoadingColourLookup.GetDefaultExplosiveColor((ExplResource)_context.Resources.GetResource("ANFO")), Rows(page)[1].DisplayColor);

				// Reset returns stemming to its GetDefaultShotplusColor value.
				Ui.Field<SimpleButton>(page, "btnResetToDefaults").PerformClick();
				Assert.Equal(LoadingColourLookup.GetDefaultShotplusColor((ExplResource)_context.Resources.GetResource("STEM"), out bool found), Rows(page)[0].DisplayColor);
				bool restart = false;
				settings.AcceptChanges(ref restart);
			});
			// After accepting, the blast holds both rows and STEM is no longer black.
			Assert.Equal(new[] { "STEM", "ANFO" }, defaults.LoadingVisualisationPrefs.CustomColours.Keys);
			Assert.NotEqual(Color.Black, defaults.LoadingVisualisationPrefs.CustomColours["STEM"].DisplayColor);
		}

		[Fact]
		public void SiteColoursNeedAMeasurementSiteAndTheBoxEnablesTheGrid()
		{
			WithPage(_context.SPDefaultValues, true, (page, settings) => {
				var source = Ui.Field<RadioGroup>(page, "rgColourSource");
				// With no site ID on the blast header the second source is disabled and source 0
				// is selected; the grid stays disabled until the custom colours box is checked.
				Assert.False(source.Properties.Items[1].Enabled);
				Assert.Equal(0, source.SelectedIndex);
				Assert.False(Ui.Field<GridControl>(page, "gridColours").Enabled);
				Ui.Field<CheckEdit>(page, "checkEnableCustomColours").Checked = true;
				Assert.True(Ui.Field<GridControl>(page, "gridColours").Enabled);
				Assert.True(Ui.Field<SimpleButton>(page, "btnResetToDefaults").Enabled);
			});

			// A site ID enables the second source, and the stored BlastIQ choice selects it.
			_context.BlastHeader.CosmosSettings = new CosmosSettings { SiteID = Guid.NewGuid() };
			_context.SPDefaultValues.LoadingVisualisationPrefs.ColourSource = LoadingVisualisationPrefs.ColourSourceType.BlastIQ;
			WithPage(_context.SPDefaultValues, true, (page, settings) => {
				var source = Ui.Field<RadioGroup>(page, "rgColourSource");
				Assert.True(source.Properties.Items[1].Enabled);
				Assert.Equal(1, source.SelectedIndex);
			});
		}

		[Fact]
		public void DeckColourIsTheCustomOneOrTheSourcesDefault()
		{
			var anfo = (ExplResource)_context.Resources.GetResource("ANFO");
			var loading = new HoleLoading();
			loading.Length = 5;
			loading.Decks[0].Explosive = anfo;
			Color computed = LoadingColourLookup.GetDefaultExplosiveColor(anfo);
			// The default matches for a new object with only the same RID and density, and differs
			// for emulsion.
			Assert.Equal(computed, LoadingColourLookup.GetDefaultExplosiveColor(new ExplResource { RID = "ANFO", Density = 0.8 }));
			Assert.NotEqual(computed, LoadingColourLookup.GetDefaultExplosiveColor(_context.Resources.GetResource("EMUL") as ExplResource));
			Assert.Equal(computed, LoadingColourLookup.GetDeckColor(loading.Decks[0]));

			var prefs = _context.SPDefaultValues.LoadingVisualisationPrefs;
			prefs.CustomColours.Add("ANFO", new LoadingVisualisationRecord { RID = "ANFO", DisplayColor = Color.Orange });
			// The ANFO custom colour is ignored while custom colours are disabled.
			Assert.Equal(computed, LoadingColourLookup.GetDeckColor(loading.Decks[0]));
			prefs.EnableCustomColours = true;
			Assert.Equal(Color.Orange, LoadingColourLookup.GetDeckColor(loading.Decks[0]));

			loading.Decks[0].Explosive = (ExplResource)_context.Resources.GetResource("STEM");
			// Custom colours stay enabled but hold no STEM entry, so the source decides: source 0
			// gives the GetDefaultShotplusColor value found for STEM, and BlastIQ gives the
			// explosive default.
			Color stemming = LoadingColourLookup.GetDefaultShotplusColor(loading.Decks[0].Explosive, out bool found);
			Assert.True(found);
			Assert.Equal(stemming, LoadingColourLookup.GetDeckColor(loading.Decks[0]));
			prefs.ColourSource = LoadingVisualisationPrefs.ColourSourceType.BlastIQ;
			Assert.Equal(LoadingColourLookup.GetDefaultExplosiveColor(loading.Decks[0].Explosive), LoadingColourLookup.GetDeckColor(loading.Decks[0]));
		}
	}
}
