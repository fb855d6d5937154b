/*
 * Edits the loading visualisation preferences: which colour source to use, whether custom colours
 * are on, and a colour for each explosive. The values live either in the program's user data store
 * or in a LoadingVisualisationPrefs object taken from a DefaultValues container. SetDataContainer
 * picks the target by setting _Settings and fills the controls. The Load handler then adds the
 * pick list's explosives to the shared _CustomColours list, binds that list to the grid, and
 * limits the colour source choice when the current blast has no Cosmos site. AcceptChanges writes
 * the controls and the list back to the same target.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Calnoza.WinForms;
using DevExpress.XtraGrid.Views.Grid;
using Galmevo.CommonDesign.Classes;
using Galmevo.CommonDesign.Properties;
using Galmevo.RMLibrary;
using Galmevo.Utils;
using Galmevo.WinForms;

namespace Galmevo.CommonDesign.Forms
{
    public partial class ucLoadingVisualisationPrefs : DevExpress.XtraEditors.XtraUserControl, IModuleAppSettingsPage, IucTranslationCheck
    {
        #region Private Fields

        /// <summary>
        /// Null means the page reads and writes the user data store; otherwise it edits this
        /// object, which SetDataContainer takes from a DefaultValues container.
        /// </summary>
        private LoadingVisualisationPrefs _Settings;
        /// <summary>
        /// The grid's data source; being readonly, the bound instance never changes, so every
        /// method edits it in place and then calls RefreshDataSource.
        /// </summary>
        private readonly List<LoadingVisualisationRecord> _CustomColours = new List<LoadingVisualisationRecord>();

        #endregion Private Fields

        #region Public Constructors

        public ucLoadingVisualisationPrefs()
        {
            InitializeComponent();
        }

        #endregion Public Constructors

        #region Private Methods

        private void ucLoadingVisualisationPrefs_Load(object sender, EventArgs e)
        {
            // A null _Settings means the user data store is edited, so the heading gets the "for
            // new blasts" suffix.
            if (_Settings == null)
                labelHeading.Text += " " + StrResources.stForNewBlasts;

            PopulateGrid();
            gridColours.DataSource = _CustomColours;

            // Treated as missing when there is no context, header or Cosmos settings, or when
            // SiteID is Guid.Empty.
            bool cosmosSiteMissing = BlastContext.Context?.BlastHeader?.CosmosSettings == null || BlastContext.Context.BlastHeader.CosmosSettings.SiteID == Guid.Empty;
            if (cosmosSiteMissing)
            {
                // Item 1 needs a Cosmos site, so it is disabled and the selection forced to 0;
                // that 0 is what AcceptChanges then saves.
                rgColourSource.Properties.Items[1].Enabled = false;
                rgColourSource.SelectedIndex = 0;
                rgColourSource.ToolTip = StrResources.stLoadingVisualisationNotCosmos;
            }

            UpdateEnableState();
        }

        private void SetControlValues()
        {
            if (_Settings == null)
            {
                // SelectedIndex and the ColourSourceType enum are cast back and forth, so the
                // radio items must stay in the enum's value order.
                rgColourSource.SelectedIndex = (int)AppUtils.UserData.asEnum(LoadingVisualisationPrefs.PREF_NODENAME + "/" + LoadingVisualisationPrefs.PREF_ColourSource,
                                                                             typeof(LoadingVisualisationPrefs.ColourSourceType),
                                                                             LoadingVisualisationPrefs.DEF_ColourSource
                                                                             );
                checkEnableCustomColours.Checked =  AppUtils.UserData.asBool(LoadingVisualisationPrefs.PREF_NODENAME + "/" + LoadingVisualisationPrefs.PREF_EnableCustomColours,
                                                                             LoadingVisualisationPrefs.DEF_EnableCustomColours
                                                                            );

                // The stored entries; PopulateGrid then adds the pick list's explosives that have
                // no saved colour.
                CustomColoursFromString(AppUtils.UserData.asString(LoadingVisualisationPrefs.PREF_NODENAME + "/" + LoadingVisualisationPrefs.PREF_CustomColours, ""));
                gridColours.RefreshDataSource();
            }
            else
            {
                // Same index-equals-enum rule as the user data branch.
                rgColourSource.SelectedIndex = (int)_Settings.ColourSource;
                checkEnableCustomColours.Checked = _Settings.EnableCustomColours;

                _CustomColours.Clear();
                // Clones, ordered by explosive name, so grid edits leave _Settings untouched until
                // GetControlValues runs.
                _CustomColours.AddRange(_Settings.CustomColours.Values.OrderBy(x => x.Explosive).Select(x => (LoadingVisualisationRecord)x.Clone()));
                gridColours.RefreshDataSource();
            }
        }

        private void GetControlValues()
        {
            if (_Settings == null)
            {
                AppUtils.UserData.SetValue(LoadingVisualisationPrefs.PREF_NODENAME + "/" + LoadingVisualisationPrefs.PREF_ColourSource, rgColourSource.SelectedIndex);
                AppUtils.UserData.SetValue(LoadingVisualisationPrefs.PREF_NODENAME + "/" + LoadingVisualisationPrefs.PREF_EnableCustomColours, checkEnableCustomColours.Checked);
                // Only the colour table goes through CustomColoursToString; the other two values
                // are stored directly.
                AppUtils.UserData.SetValue(LoadingVisualisationPrefs.PREF_NODENAME + "/" + LoadingVisualisationPrefs.PREF_CustomColours, CustomColoursToString());
            }
            else
            {
                _Settings.ColourSource = (LoadingVisualisationPrefs.ColourSourceType)rgColourSource.SelectedIndex;
                _Settings.EnableCustomColours = checkEnableCustomColours.Checked;
                // The dictionary is rebuilt from the list and takes the list's record objects
                // themselves, not copies, keyed by RID; Dictionary.Add throws if a RID repeats, so
                // the list must hold each RID once.
                _Settings.CustomColours.Clear();
                foreach (LoadingVisualisationRecord rec in _CustomColours)
                    _Settings.CustomColours.Add(rec.RID, rec);
            }
        }

        private void checkEnableCustomColours_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnableState();
        }

        private void rgColourSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateEnableState();
        }

        /// <summary>
        /// Sets each record back to its Shotplus colour, or to the explosive's default colour when
        /// no Shotplus colour is found. Records whose RID does not resolve to an ExplResource keep
        /// their colour. Only the in-memory list changes; nothing is saved until AcceptChanges.
        /// </summary>
        private void btnResetToDefaults_Click(object sender, EventArgs e)
        {
            foreach (LoadingVisualisationRecord rec in _CustomColours)
            {
                if (BlastContext.Context.Resources.GetResource(rec.RID) is ExplResource explRec)
                {
                    Color color = LoadingColourLookup.GetDefaultShotplusColor(explRec, out bool foundShotplus);
                    if (!foundShotplus)
                        color = LoadingColourLookup.GetDefaultExplosiveColor(explRec);
                    rec.DisplayColor = color;
                }
            }

            gridColours.RefreshDataSource();
            UpdateEnableState();
        }

        /// <summary>
        /// The grid and the reset button follow only the check box; the colour source selection
        /// does not change their state.
        /// </summary>
        private void UpdateEnableState()
        {
            gridColours.Enabled = checkEnableCustomColours.Checked;
            btnResetToDefaults.Enabled = checkEnableCustomColours.Checked;
        }

        /// <summary>
        /// Adds a record with a default colour for each pick-list explosive that has no record yet.
        /// It then drops every record, stored ones included, whose RID the resource exclusions
        /// flag.
        /// </summary>
        private void PopulateGrid()
        {
            // The records SetControlValues put in the list are kept.
            PickList list = BlastContext.Context.PickLists.GetPickList(RMPickListMgr.GetExplosives, false, false);
            foreach (PickListItem item in list.Items)
            {
                // The RID test keeps a saved colour from being replaced by a default.
                if (_CustomColours.Any(x => x.RID == item.XRID) == false)
                {
                    if (BlastContext.Context.Resources.GetResource(item.XRID) is ExplResource explRec)
                    {
                        Color color = LoadingColourLookup.GetDefaultShotplusColor(explRec, out bool foundShotplus);
                        if (!foundShotplus)
                            color = LoadingColourLookup.GetDefaultExplosiveColor(explRec);
                        _CustomColours.Add(new LoadingVisualisationRecord()
                        {
                            RID = item.XRID,
                            Explosive = item.Name,
                            DisplayColor = color
                        });
                    }
                }
            }

            _CustomColours.RemoveAll(x => BlastContext.Context.Resources.Exclusions.Check(x.RID, ""));
        }

        /// <summary>
        /// Rebuilds the list from entries of the form RID^AARRGGBB separated by '|'. For example,
        /// "E1^FFFF0000" gives explosive E1 in opaque red; the HexNumber parse turns FFFF0000 into
        /// a negative int, and Color.FromArgb maps it back to the same colour. The explosive's name
        /// comes from the resource, not from the string.
        /// </summary>
        private void CustomColoursFromString(string source)
        {
            char[] splitItem = new char[] { '|' };
            char[] splitDetails = new char[] { '^' };

            // An empty source splits into one empty item with one part, so the list ends up empty.
            _CustomColours.Clear();
            string[] items = source.Split(splitItem);
            foreach (string item in items)
            {
                string[] parts = item.Split(splitDetails);
                // Items without exactly two parts, items whose RID is not an ExplResource and
                // items with unparseable hex are all skipped.
                if (parts.Length == 2)
                {
                    if (BlastContext.Context.Resources.GetResource(parts[0]) is ExplResource explRec)
                    {
                        if (int.TryParse(parts[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int color))
                            _CustomColours.Add(new LoadingVisualisationRecord()
                            {
                                RID = parts[0],
                                Explosive = explRec.Name,
                                DisplayColor = Color.FromArgb(color)
                            });
                    }
                }
            }
        }

        private string CustomColoursToString()
        {
            if (_CustomColours.Count == 0)
                return string.Empty;
            // ToArgb with X8 always writes eight hex digits with alpha first, which is the format
            // CustomColoursFromString reads back.
            return string.Join("|", _CustomColours.Select(x => $"{x.RID}^{x.DisplayColor.ToArgb():X8}"));
        }

        #endregion Private Methods

        #region IModuleAppSettingsPage Members

        /// <summary>
        /// Always returns true and never sets restartRequired.
        /// </summary>
        public bool AcceptChanges(ref bool restartRequired)
        {
            GetControlValues();
            return true;
        }

        /// <summary>
        /// Reloads only the colour source and the check box from the user data store; the colour
        /// list is left as it is.
        /// </summary>
        public void CopyFromProgramSettings()
        {
            rgColourSource.SelectedIndex = (int)AppUtils.UserData.asEnum(LoadingVisualisationPrefs.PREF_NODENAME + "/" + LoadingVisualisationPrefs.PREF_ColourSource,
                                                                         typeof(LoadingVisualisationPrefs.ColourSourceType),
                                                                         LoadingVisualisationPrefs.DEF_ColourSource
                                                                        );
            checkEnableCustomColours.Checked = AppUtils.UserData.asBool(LoadingVisualisationPrefs.PREF_NODENAME + "/" + LoadingVisualisationPrefs.PREF_EnableCustomColours,
                                                                        LoadingVisualisationPrefs.DEF_EnableCustomColours
                                                                       );
        }

        public string GetSettingsCaption()
        {
            return StrResources.stLoadingVisualisationOptions;
        }

        public bool ProgramOnly()
        {
            return false;
        }

        public void SetDataContainer(object dataContainer)
        {
            // Anything other than a DefaultValues, null included, switches the page to the user
            // data store.
            _Settings = dataContainer is DefaultValues values ? values.LoadingVisualisationPrefs : null;
            SetControlValues();
        }

        #endregion IModuleAppSettingsPage Members

        #region Public Properties

        /// <summary>
        /// Reads the stored colour source from the user data store, so other code can get it
        /// without an instance of this page; it ignores any DefaultValues container.
        /// </summary>
        public static Galmevo.CommonDesign.Classes.LoadingVisualisationPrefs.ColourSourceType ColourSourceType
        {
            get
            {
                return (LoadingVisualisationPrefs.ColourSourceType)AppUtils.UserData.asEnum(LoadingVisualisationPrefs.PREF_NODENAME + "/" + LoadingVisualisationPrefs.PREF_ColourSource,
                                                                                             typeof(LoadingVisualisationPrefs.ColourSourceType),
                                                                                             LoadingVisualisationPrefs.DEF_ColourSource
                                                                                            );
            }
        }

        /// <summary>
        /// Same as ColourSourceType, for the custom colours flag.
        /// </summary>
        public static bool EnableCustomColours
        {
            get
            {
                return AppUtils.UserData.asBool(LoadingVisualisationPrefs.PREF_NODENAME + "/" + LoadingVisualisationPrefs.PREF_EnableCustomColours,
                                                LoadingVisualisationPrefs.DEF_EnableCustomColours
                                               );
            }
        }

        #endregion Public Properties

        #region IucTranslationCheck Members

        /// <summary>
        /// Reports one view; ShowTranslationView has nothing to switch.
        /// </summary>
        public int GetNumTranslationViews()
        {
            return 1;
        }

        public void ShowTranslationView(int view)
        {
        }

        #endregion IucTranslationCheck Members
    }
}
