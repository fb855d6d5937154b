namespace Galmevo.CommonDesign.Forms
{
    partial class ucLoadingVisualisationPrefs
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(
                    typeof(ucLoadingVisualisationPrefs));
            this.labelHeading = new DevExpress.XtraEditors.LabelControl();
            this.checkEnableCustomColours = new DevExpress.XtraEditors.CheckEdit();
            this.rgColourSource = new DevExpress.XtraEditors.RadioGroup();
            this.gridColours = new DevExpress.XtraGrid.GridControl();
            this.gridViewColours = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colExplosive = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colColour = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemColorEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemColorEdit();
            this.btnResetToDefaults = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.checkEnableCustomColours.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgColourSource.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridColours)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewColours)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemColorEdit1)).BeginInit();
            this.SuspendLayout();
            // 
            // labelHeading
            // 
            this.labelHeading.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelHeading.Appearance.Font")));
            this.labelHeading.Appearance.Options.UseFont = true;
            this.labelHeading.AutoEllipsis = true;
            resources.ApplyResources(this.labelHeading, "labelHeading");
            this.labelHeading.Name = "labelHeading";
            // 
            // checkEnableCustomColours
            // 
            resources.ApplyResources(this.checkEnableCustomColours, "checkEnableCustomColours");
            this.checkEnableCustomColours.Name = "checkEnableCustomColours";
            this.checkEnableCustomColours.Properties.Caption =
                resources.GetString("checkEnableCustomColours.Properties.Caption");
            this.checkEnableCustomColours.CheckedChanged +=
                new System.EventHandler(this.checkEnableCustomColours_CheckedChanged);
            // 
            // rgColourSource
            // 
            resources.ApplyResources(this.rgColourSource, "rgColourSource");
            this.rgColourSource.Name = "rgColourSource";
            this.rgColourSource.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.rgColourSource.Properties.Appearance.Options.UseBackColor = true;
            this.rgColourSource.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.rgColourSource.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[]
                                                               {
                                                                   new DevExpress.XtraEditors.Controls.RadioGroupItem(
                                                                       resources.GetObject("rgColourSource.Properties.Items"),
                                                                       resources.GetString("rgColourSource.Properties.Items1")),
                                                                   new DevExpress.XtraEditors.Controls.RadioGroupItem(
                                                                       resources.GetObject("rgColourSource.Properties.Items2"),
                                                                       resources.GetString("rgColourSource.Properties.Items3"))
                                                               });
            this.rgColourSource.SelectedIndexChanged += new System.EventHandler(this.rgColourSource_SelectedIndexChanged);
            // 
            // gridColours
            // 
            resources.ApplyResources(this.gridColours, "gridColours");
            this.gridColours.MainView = this.gridViewColours;
            this.gridColours.Name = "gridColours";
            this.gridColours.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[]
                                                         {
                                                             this.gridViewColours
                                                         });
            // 
            // gridViewColours
            // 
            this.gridViewColours.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))),
                ((int)(((byte)(222)))), ((int)(((byte)(230)))));
            this.gridViewColours.Appearance.EvenRow.Options.UseBackColor = true;
            this.gridViewColours.Appearance.GroupRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))),
                ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.gridViewColours.Appearance.GroupRow.Font =
                ((System.Drawing.Font)(resources.GetObject("gridViewColours.Appearance.GroupRow.Font")));
            this.gridViewColours.Appearance.GroupRow.Options.UseBackColor = true;
            this.gridViewColours.Appearance.GroupRow.Options.UseFont = true;
            this.gridViewColours.Appearance.HeaderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))),
                ((int)(((byte)(222)))), ((int)(((byte)(230)))));
            this.gridViewColours.Appearance.HeaderPanel.Font =
                ((System.Drawing.Font)(resources.GetObject("gridViewColours.Appearance.HeaderPanel.Font")));
            this.gridViewColours.Appearance.HeaderPanel.ForeColor = System.Drawing.Color.Black;
            this.gridViewColours.Appearance.HeaderPanel.Options.UseBackColor = true;
            this.gridViewColours.Appearance.HeaderPanel.Options.UseFont = true;
            this.gridViewColours.Appearance.HeaderPanel.Options.UseForeColor = true;
            this.gridViewColours.Appearance.HeaderPanel.Options.UseTextOptions = true;
            this.gridViewColours.Appearance.HeaderPanel.TextOptions.HAlignment =
                DevExpress.Utils.HorzAlignment.Center;
            this.gridViewColours.Appearance.HeaderPanel.TextOptions.WordWrap =
                DevExpress.Utils.WordWrap.Wrap;
            this.gridViewColours.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[]
                                                      {
                                                          this.colExplosive,
                                                          this.colColour
                                                      });
            this.gridViewColours.GridControl = this.gridColours;
            resources.ApplyResources(this.gridViewColours, "gridViewColours");
            this.gridViewColours.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[]
                                                           {
                                                               new DevExpress.XtraGrid.GridGroupSummaryItem(
                                                                   ((DevExpress.Data.SummaryItemType)(
                                                                       resources.GetObject(
                                                                           "gridViewColours.GroupSummary"))),
                                                                   resources.GetString(
                                                                       "gridViewColours.GroupSummary1"),
                                                                   ((DevExpress.XtraGrid.Columns.GridColumn)(
                                                                       resources.GetObject(
                                                                           "gridViewColours.GroupSummary2"))),
                                                                   resources.GetString("gridViewColours.GroupSummary3"))
                                                           });
            this.gridViewColours.LevelIndent = 0;
            this.gridViewColours.Name = "gridViewColours";
            this.gridViewColours.OptionsCustomization.AllowColumnMoving = false;
            this.gridViewColours.OptionsCustomization.AllowColumnResizing = false;
            this.gridViewColours.OptionsCustomization.AllowFilter = false;
            this.gridViewColours.OptionsCustomization.AllowGroup = false;
            this.gridViewColours.OptionsCustomization.AllowQuickHideColumns = false;
            this.gridViewColours.OptionsCustomization.AllowSort = false;
            this.gridViewColours.OptionsMenu.EnableFooterMenu = false;
            this.gridViewColours.OptionsPrint.EnableAppearanceEvenRow = true;
            this.gridViewColours.OptionsPrint.EnableAppearanceOddRow = true;
            this.gridViewColours.OptionsPrint.PrintHeader = false;
            this.gridViewColours.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridViewColours.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.gridViewColours.OptionsView.ColumnHeaderAutoHeight =
                DevExpress.Utils.DefaultBoolean.False;
            this.gridViewColours.OptionsView.EnableAppearanceEvenRow = true;
            this.gridViewColours.OptionsView.EnableAppearanceOddRow = true;
            this.gridViewColours.OptionsView.RowAutoHeight = true;
            this.gridViewColours.OptionsView.ShowGroupPanel = false;
            this.gridViewColours.OptionsView.ShowIndicator = false;
            // 
            // colExplosive
            // 
            resources.ApplyResources(this.colExplosive, "colExplosive");
            this.colExplosive.FieldName = "Explosive";
            this.colExplosive.Name = "colExplosive";
            this.colExplosive.OptionsColumn.ReadOnly = true;
            // 
            // colColour
            // 
            resources.ApplyResources(this.colColour, "colColour");
            resources.ApplyResources(this.repositoryItemColorEdit1, "repositoryItemColorEdit1");
            this.repositoryItemColorEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[]
                                                               {
                                                                   new DevExpress.XtraEditors.Controls.EditorButton(
                                                                       ((DevExpress.XtraEditors.Controls.ButtonPredefines)(
                                                                           resources.GetObject(
                                                                               "repositoryItemColorEdit1.Buttons")))),
                                                               });
            this.repositoryItemColorEdit1.Name = "repositoryItemColorEdit1";
            this.colColour.ColumnEdit = this.repositoryItemColorEdit1;
            this.colColour.FieldName = "DisplayColor";
            this.colColour.Name = "colColour";
            // 
            // btnResetToDefaults
            // 
            resources.ApplyResources(this.btnResetToDefaults, "btnResetToDefaults");
            this.btnResetToDefaults.Name = "btnResetToDefaults";
            this.btnResetToDefaults.Click += new System.EventHandler(this.btnResetToDefaults_Click);
            // 
            // ucLoadingVisualisationPrefs
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnResetToDefaults);
            this.Controls.Add(this.gridColours);
            this.Controls.Add(this.rgColourSource);
            this.Controls.Add(this.checkEnableCustomColours);
            this.Controls.Add(this.labelHeading);
            this.Name = "ucLoadingVisualisationPrefs";
            this.Load += new System.EventHandler(this.ucLoadingVisualisationPrefs_Load);
            ((System.ComponentModel.ISupportInitialize)(this.checkEnableCustomColours.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgColourSource.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridColours)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewColours)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemColorEdit1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraEditors.LabelControl labelHeading;
        private DevExpress.XtraEditors.CheckEdit checkEnableCustomColours;
        private DevExpress.XtraEditors.RadioGroup rgColourSource;
        private DevExpress.XtraGrid.GridControl gridColours;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewColours;
        private DevExpress.XtraGrid.Columns.GridColumn colExplosive;
        private DevExpress.XtraGrid.Columns.GridColumn colColour;
        private DevExpress.XtraEditors.Repository.RepositoryItemColorEdit repositoryItemColorEdit1;
        private DevExpress.XtraEditors.SimpleButton btnResetToDefaults;
    }
}
