/*
 * Tests VariableDensitySettings and its options page in both roles. With a null container the page
 * edits the program preferences; with a DefaultValues it edits a blast's settings. SetPreferences
 * writes the five program preferences, and settings objects take the values present at the moment
 * they are built, which lets the tests change preferences afterwards to show what was captured.
 * WithPage hosts the page on a shown form before handing its control and interface to the check.
 * Preferences are global, so the last test resets them at its end.
 */
using System.Windows.Forms;
using Calnoza.WinForms;
using DevExpress.XtraEditors;
using Galmevo.CommonDesign.Classes;
using Galmevo.Utils;
using Xunit;

namespace Galmevo.CommonDesign.Tests
{
	public class VariableDensityPageTests
	{
		private static void SetPreferences(bool enable, double pressure, double emulsionTemp, double finalTemp, int rulesUse)
		{
			PreferenceMgr.UserData.SetValue("VariableDensity/EnableVariableDensity", enable);
			PreferenceMgr.UserData.SetValue("VariableDensity/AtmosPressure", pressure);
			PreferenceMgr.UserData.SetValue("VariableDensity/EmulsionTemp", emulsionTemp);
			PreferenceMgr.UserData.SetValue("VariableDensity/FinalTemp", finalTemp);
			PreferenceMgr.UserData.SetValue("VariableDensity/LoadingRulesUse", rulesUse);
		}

		/// <summary>Opens the page as the host's options dialog does, for the given container.</summary>
		private static T WithPage<T>(object container, System.Func<Control, IModuleAppSettingsPage, T> use)
		{
			// Only this page name produces a page, as the null result for "Other" shows.
			IModuleAppSettingsPage page = new VariableDensitySettings().CreateSettingsPage(VariableDensitySettings.OPTION_PAGE_VARIABLEDENSITY);
			using (var form = new Form()) {
				var control = (Control)page;
				form.Controls.Add(control);
				// The container is set after the control is on the form and before the form is
				// shown.
				page.SetDataContainer(container);
				form.Show();
				// Pending window messages from showing the form are processed before the test
				// reads the controls.
				Application.DoEvents();
				return use(control, page);
			}
		}

		[Fact]
		public void SettingsStartFromPreferencesAndRoundTrip()
		{
			SetPreferences(true, 90000, 45, 25, 1);
			var settings = new VariableDensitySettings();
			// Changing preferences after construction shows that settings keep the values read
			// when they were built.
			SetPreferences(false, 101325, 40, 20, 0);
			Assert.True(settings.EnableVariableDensity);
			Assert.Equal(90000, settings.AtmosPressure);
			Assert.Equal(45, settings.EmulsionTemp);
			// The stored 1 maps to ChargeLength.
			Assert.Equal(VariableDensitySettings.LoadingRulesUseType.ChargeLength, settings.LoadingRulesUse);

			var read = TestXml.RoundTrip(settings);
			Assert.Equal(25, read.FinalTemp);
			Assert.Equal(VariableDensitySettings.LoadingRulesUseType.ChargeLength, read.LoadingRulesUse);
			var clone = (VariableDensitySettings)settings.Clone();
			Assert.True(clone.EnableVariableDensity);
			Assert.Null(settings.CreateSettingsPage("Other"));
			// The settings list one page whose data container is the settings object itself.
			Assert.Same(settings, Assert.Single(settings.GetSettingPageNames()).DataContainer);
		}

		[Fact]
		public void ProgramPageShowsAndAcceptsPreferencesInDisplayUnits()
		{
			SetPreferences(false, 95000, 40, 20, 1);
			UnitsMgr.IsMetric = false;
			try {
				WithPage<object>(null, (control, page) => {
					// With a null container the page is the program page, and its heading says it
					// applies to new blasts.
					Assert.EndsWith("These settings apply to new blasts only.", Ui.Field<LabelControl>(control, "labelHeading").Text);
					Assert.Equal("°F", Ui.Field<LabelControl>(control, "labelUnitStr1").Text);
					// 40 °C is shown as 104 °F, and the edits stay disabled while variable density
					// is off.
					Assert.Equal(104m, Ui.Field<SpinEdit>(control, "spinEmulsionTemp").Value);
					Assert.False(Ui.Field<SpinEdit>(control, "spinEmulsionTemp").Enabled);

					Ui.Field<CheckEdit>(control, "checkEnableVariableDensityProducts").Checked = true;
					Assert.True(Ui.Field<SpinEdit>(control, "spinEmulsionTemp").Enabled);
					Assert.True(Ui.Field<ComboBoxEdit>(control, "comboLoadingRulesUse").Enabled);
					// 50 °F is entered here and saved as 10 °C, as checked after the page closes.
					Ui.Field<SpinEdit>(control, "spinFinalTemp").Value = 50;
					bool restart = false;
					Assert.True(page.AcceptChanges(ref restart));
					return null;
				});
			} finally {
				UnitsMgr.IsMetric = true;
			}
			Assert.True(PreferenceMgr.UserData.asBool("VariableDensity/EnableVariableDensity", false));
			Assert.Equal(10.0, PreferenceMgr.UserData.asDouble("VariableDensity/FinalTemp", 0), 6);
			Assert.Equal(1, PreferenceMgr.UserData.asInteger("VariableDensity/LoadingRulesUse", 0));
		}

		[Fact]
		public void BlastPageEditsTheBlastsSettingsAndCopiesFromTheProgram()
		{
			SetPreferences(false, 101325, 40, 20, 0);
			var defaults = new DefaultValues();
			// The blast's settings are built while the program emulsion temperature is 40, then
			// set to 55 so they differ from both preference sets.
			defaults.VariableDensitySettings.EmulsionTemp = 55;
			SetPreferences(true, 99000, 35, 15, 1);
			WithPage<object>(defaults, (control, page) => {
				Assert.Equal("Variable density products options", Ui.Field<LabelControl>(control, "labelHeading").Text);
				// The blast page shows the blast's 55, not the program's 35.
				Assert.Equal(55m, Ui.Field<SpinEdit>(control, "spinEmulsionTemp").Value);
				Ui.Field<SpinEdit>(control, "spinAtmosPressure").Value = 98000;
				bool restart = false;
				page.AcceptChanges(ref restart);
				Assert.Equal(98000, defaults.VariableDensitySettings.AtmosPressure);
				// Accepting writes to the blast's settings and leaves the program preferences as
				// they were.
				Assert.Equal(35, PreferenceMgr.UserData.asDouble("VariableDensity/EmulsionTemp", 0));

				page.CopyFromProgramSettings();
				Assert.Equal(35m, Ui.Field<SpinEdit>(control, "spinEmulsionTemp").Value);
				Assert.True(Ui.Field<CheckEdit>(control, "checkEnableVariableDensityProducts").Checked);
				// Copying fills the controls from the program (35, enabled), but the blast's own
				// value stays 55 until changes are accepted.
				Assert.Equal(55, defaults.VariableDensitySettings.EmulsionTemp);
				return null;
			});
			// Resets the preferences that this test changed, so other tests do not see them.
			SetPreferences(false, 101325, 40, 20, 0);
		}
	}
}
