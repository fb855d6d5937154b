/*
 * Settings page for variable density products that works in one of two modes chosen by
 * SetDataContainer. Given a DefaultValues, it edits that object's VariableDensitySettings.
 * Otherwise _Settings stays null and the page reads and writes program-wide user preferences under
 * the "VariableDensity/" keys, with the heading marked for new blasts. SetControlValues fills the
 * controls, GetControlValues writes them back on AcceptChanges, and UpdateEnableState disables
 * every input while the enable checkbox is cleared.
 */
using System;
using Calnoza.Utils.IO;
using Calnoza.WinForms;
using DevExpress.XtraEditors;
using Galmevo.CommonDesign.Classes;
using Galmevo.CommonDesign.Properties;
using Galmevo.Utils;
using Galmevo.WinForms;

namespace Galmevo.CommonDesign.Forms
{
    public partial class ucVariableDensityPrefs : XtraUserControl, IModuleAppSettingsPage, IucTranslationCheck
    {
        /// <summary>
        /// Null selects preference mode. It is assigned only in SetDataContainer.
        /// </summary>
        private VariableDensitySettings _Settings;

        public ucVariableDensityPrefs()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The heading reads _Settings at this point, so SetDataContainer has to run before the
        /// control loads for the heading to match the mode.
        /// </summary>
        private void ucVariableDensityPrefs_Load(object sender, EventArgs e)
        {
            UIEditControlsMgr.SetUIEditors(this);

            if (_Settings == null)
            {
                labelHeading.Text += " " + StrResources.stForNewBlasts;
            }

            // Both temperature spinners show the user's temperature unit. The pressure label keeps
            // its fixed designer text.
            labelUnitStr1.Text = UnitsMgr.UnitStr(UnitType.eTemperature);
            labelUnitStr2.Text = UnitsMgr.UnitStr(UnitType.eTemperature);

            UpdateEnableState();
        }

        /// <summary>
        /// If SetDataContainer is never called, the controls keep their designer values. The combo
        /// index is loaded straight from the stored integer, which relies on that integer following
        /// the item order "Charge weight", "Charge length".
        /// </summary>
        private void SetControlValues()
        {
            if (_Settings == null)
            {
                checkEnableVariableDensityProducts.Checked = PreferenceMgr.UserData.asBool("VariableDensity/EnableVariableDensity", VariableDensitySettings.DEF_EnableVariableDensity);
                // Pressure is never unit-converted.
                spinAtmosPressure.Value = Convert.ToDecimal(PreferenceMgr.UserData.asDouble("VariableDensity/AtmosPressure", VariableDensitySettings.DEF_ATMOS_PRESSURE));
                // Stored temperatures are converted into the display unit here and converted back
                // with ConvertExternal when saved.
                spinEmulsionTemp.Value = Convert.ToDecimal(UnitsMgr.Convert(PreferenceMgr.UserData.asDouble("VariableDensity/EmulsionTemp", VariableDensitySettings.DEF_EMULSION_TEMP), UnitType.eTemperature));
                spinFinalTemp.Value = Convert.ToDecimal(UnitsMgr.Convert(PreferenceMgr.UserData.asDouble("VariableDensity/FinalTemp", VariableDensitySettings.DEF_FINAL_TEMP), UnitType.eTemperature));
                comboLoadingRulesUse.SelectedIndex = PreferenceMgr.UserData.asInteger("VariableDensity/LoadingRulesUse", (int)VariableDensitySettings.DEF_LOADING_RULES_USE);
                return;
            }

            checkEnableVariableDensityProducts.Checked = _Settings.EnableVariableDensity;
            spinAtmosPressure.Value = Convert.ToDecimal(_Settings.AtmosPressure);
            spinEmulsionTemp.Value = Convert.ToDecimal(UnitsMgr.Convert(_Settings.EmulsionTemp, UnitType.eTemperature));
            spinFinalTemp.Value = Convert.ToDecimal(UnitsMgr.Convert(_Settings.FinalTemp, UnitType.eTemperature));
            comboLoadingRulesUse.SelectedIndex = (int)_Settings.LoadingRulesUse;
        }

        /// <summary>
        /// Disabled fields are written as well, so values entered before the checkbox was cleared
        /// are still saved.
        /// </summary>
        private void GetControlValues()
        {
            if (_Settings == null)
            {
                PreferenceMgr.UserData.SetValue("VariableDensity/EnableVariableDensity", checkEnableVariableDensityProducts.Checked);
                PreferenceMgr.UserData.SetValue("VariableDensity/AtmosPressure", Convert.ToDouble(spinAtmosPressure.Value));
                PreferenceMgr.UserData.SetValue("VariableDensity/EmulsionTemp", UnitsMgr.ConvertExternal(Convert.ToDouble(spinEmulsionTemp.Value), UnitType.eTemperature));
                PreferenceMgr.UserData.SetValue("VariableDensity/FinalTemp", UnitsMgr.ConvertExternal(Convert.ToDouble(spinFinalTemp.Value), UnitType.eTemperature));
                PreferenceMgr.UserData.SetValue("VariableDensity/LoadingRulesUse", comboLoadingRulesUse.SelectedIndex);
                return;
            }

            _Settings.EnableVariableDensity = checkEnableVariableDensityProducts.Checked;
            _Settings.AtmosPressure = Convert.ToDouble(spinAtmosPressure.Value);
            _Settings.EmulsionTemp = UnitsMgr.ConvertExternal(Convert.ToDouble(spinEmulsionTemp.Value), UnitType.eTemperature);
            _Settings.FinalTemp = UnitsMgr.ConvertExternal(Convert.ToDouble(spinFinalTemp.Value), UnitType.eTemperature);
            // The combo index maps back to the enum through the same item order used when loading.
            _Settings.LoadingRulesUse = (VariableDensitySettings.LoadingRulesUseType)comboLoadingRulesUse.SelectedIndex;
        }

        /// <summary>
        /// Every input and label except the checkbox and heading follows the checkbox. This runs on
        /// load and on each toggle.
        /// </summary>
        private void UpdateEnableState()
        {
            labelControl1.Enabled = checkEnableVariableDensityProducts.Checked;
            labelControl2.Enabled = checkEnableVariableDensityProducts.Checked;
            labelControl3.Enabled = checkEnableVariableDensityProducts.Checked;
            spinFinalTemp.Enabled = checkEnableVariableDensityProducts.Checked;
            spinAtmosPressure.Enabled = checkEnableVariableDensityProducts.Checked;
            labelUnitStr2.Enabled = checkEnableVariableDensityProducts.Checked;
            spinEmulsionTemp.Enabled = checkEnableVariableDensityProducts.Checked;
            labelControl5.Enabled = checkEnableVariableDensityProducts.Checked;
            labelUnitStr1.Enabled = checkEnableVariableDensityProducts.Checked;
            labelControl6.Enabled = checkEnableVariableDensityProducts.Checked;
            comboLoadingRulesUse.Enabled = checkEnableVariableDensityProducts.Checked;
        }

        public string GetSettingsCaption()
        {
            return StrResources.stVariableDensity;
        }

        /// <summary>
        /// Always accepts the changes and leaves restartRequired as it was passed in.
        /// </summary>
        public bool AcceptChanges(ref bool restartRequired)
        {
            GetControlValues();
            return true;
        }

        /// <summary>
        /// A null container or any object that is not DefaultValues puts the page in preference
        /// mode.
        /// </summary>
        public void SetDataContainer(object dataContainer)
        {
            _Settings = (dataContainer as DefaultValues)?.VariableDensitySettings;
            SetControlValues();
        }

        public bool ProgramOnly()
        {
            return false;
        }

        /// <summary>
        /// Loads the program-wide preferences into the controls without touching _Settings. They
        /// reach the settings object only when AcceptChanges runs GetControlValues.
        /// </summary>
        public void CopyFromProgramSettings()
        {
            checkEnableVariableDensityProducts.Checked = PreferenceMgr.UserData.asBool("VariableDensity/EnableVariableDensity", VariableDensitySettings.DEF_EnableVariableDensity);
            spinAtmosPressure.Value = Convert.ToDecimal(PreferenceMgr.UserData.asDouble("VariableDensity/AtmosPressure", VariableDensitySettings.DEF_ATMOS_PRESSURE));
            spinEmulsionTemp.Value = Convert.ToDecimal(UnitsMgr.Convert(PreferenceMgr.UserData.asDouble("VariableDensity/EmulsionTemp", VariableDensitySettings.DEF_EMULSION_TEMP), UnitType.eTemperature));
            spinFinalTemp.Value = Convert.ToDecimal(UnitsMgr.Convert(PreferenceMgr.UserData.asDouble("VariableDensity/FinalTemp", VariableDensitySettings.DEF_FINAL_TEMP), UnitType.eTemperature));
            comboLoadingRulesUse.SelectedIndex = PreferenceMgr.UserData.asInteger("VariableDensity/LoadingRulesUse", (int)VariableDensitySettings.DEF_LOADING_RULES_USE);
        }

        public int GetNumTranslationViews()
        {
            return 1;
        }

        public void ShowTranslationView(int view)
        {
        }

        /// <summary>
        /// Runs on every toggle so the dependent inputs enable and disable at once.
        /// </summary>
        private void checkEnableVariableDensityProducts_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnableState();
        }
    }
}
