namespace Galmevo.CommonDesign.Forms
{
    partial class ucVariableDensityPrefs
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
            this.labelHeading = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.spinFinalTemp = new DevExpress.XtraEditors.SpinEdit();
            this.spinAtmosPressure = new DevExpress.XtraEditors.SpinEdit();
            this.labelUnitStr2 = new DevExpress.XtraEditors.LabelControl();
            this.spinEmulsionTemp = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelUnitStr1 = new DevExpress.XtraEditors.LabelControl();
            this.checkEnableVariableDensityProducts = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.comboLoadingRulesUse = new DevExpress.XtraEditors.ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.spinFinalTemp.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinAtmosPressure.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEmulsionTemp.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEnableVariableDensityProducts.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboLoadingRulesUse.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelHeading
            // 
            this.labelHeading.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelHeading.Appearance.Options.UseFont = true;
            this.labelHeading.Location = new System.Drawing.Point(3, 3);
            this.labelHeading.Name = "labelHeading";
            this.labelHeading.Size = new System.Drawing.Size(189, 13);
            this.labelHeading.TabIndex = 2;
            this.labelHeading.Text = "Variable density products options";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(29, 154);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(85, 13);
            this.labelControl1.TabIndex = 3;
            this.labelControl1.Text = "Final temperature";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(29, 102);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(104, 13);
            this.labelControl2.TabIndex = 4;
            this.labelControl2.Text = "Atmospheric pressure";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(29, 128);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(104, 13);
            this.labelControl3.TabIndex = 5;
            this.labelControl3.Text = "Emulsion temperature";
            // 
            // spinFinalTemp
            // 
            this.spinFinalTemp.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinFinalTemp.Location = new System.Drawing.Point(163, 151);
            this.spinFinalTemp.Name = "spinFinalTemp";
            this.spinFinalTemp.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinFinalTemp.Size = new System.Drawing.Size(71, 20);
            this.spinFinalTemp.TabIndex = 6;
            this.spinFinalTemp.Tag = "TEMPERATURE";
            // 
            // spinAtmosPressure
            // 
            this.spinAtmosPressure.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinAtmosPressure.Location = new System.Drawing.Point(163, 99);
            this.spinAtmosPressure.Name = "spinAtmosPressure";
            this.spinAtmosPressure.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinAtmosPressure.Size = new System.Drawing.Size(71, 20);
            this.spinAtmosPressure.TabIndex = 7;
            // 
            // labelUnitStr2
            // 
            this.labelUnitStr2.Location = new System.Drawing.Point(240, 154);
            this.labelUnitStr2.Name = "labelUnitStr2";
            this.labelUnitStr2.Size = new System.Drawing.Size(12, 13);
            this.labelUnitStr2.TabIndex = 8;
            this.labelUnitStr2.Text = "°C";
            // 
            // spinEmulsionTemp
            // 
            this.spinEmulsionTemp.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinEmulsionTemp.Location = new System.Drawing.Point(163, 125);
            this.spinEmulsionTemp.Name = "spinEmulsionTemp";
            this.spinEmulsionTemp.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinEmulsionTemp.Size = new System.Drawing.Size(71, 20);
            this.spinEmulsionTemp.TabIndex = 9;
            this.spinEmulsionTemp.Tag = "TEMPERATURE";
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(240, 102);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(12, 13);
            this.labelControl5.TabIndex = 10;
            this.labelControl5.Text = "Pa";
            // 
            // labelUnitStr1
            // 
            this.labelUnitStr1.Location = new System.Drawing.Point(240, 128);
            this.labelUnitStr1.Name = "labelUnitStr1";
            this.labelUnitStr1.Size = new System.Drawing.Size(12, 13);
            this.labelUnitStr1.TabIndex = 11;
            this.labelUnitStr1.Text = "°C";
            // 
            // checkEnableVariableDensityProducts
            // 
            this.checkEnableVariableDensityProducts.Location = new System.Drawing.Point(18, 38);
            this.checkEnableVariableDensityProducts.Name = "checkEnableVariableDensityProducts";
            this.checkEnableVariableDensityProducts.Properties.Caption = "Enable variable density products";
            this.checkEnableVariableDensityProducts.Size = new System.Drawing.Size(223, 19);
            this.checkEnableVariableDensityProducts.TabIndex = 12;
            this.checkEnableVariableDensityProducts.CheckedChanged += new System.EventHandler(this.checkEnableVariableDensityProducts_CheckedChanged);
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(29, 75);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(87, 13);
            this.labelControl6.TabIndex = 13;
            this.labelControl6.Text = "Loading rules use:";
            // 
            // comboLoadingRulesUse
            // 
            this.comboLoadingRulesUse.EditValue = "Charge weight";
            this.comboLoadingRulesUse.Location = new System.Drawing.Point(163, 73);
            this.comboLoadingRulesUse.Name = "comboLoadingRulesUse";
            this.comboLoadingRulesUse.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboLoadingRulesUse.Properties.Items.AddRange(new object[] {
            "Charge weight",
            "Charge length"});
            this.comboLoadingRulesUse.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.comboLoadingRulesUse.Size = new System.Drawing.Size(130, 20);
            this.comboLoadingRulesUse.TabIndex = 14;
            // 
            // ucVariableDensityPrefs
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboLoadingRulesUse);
            this.Controls.Add(this.labelControl6);
            this.Controls.Add(this.checkEnableVariableDensityProducts);
            this.Controls.Add(this.labelUnitStr1);
            this.Controls.Add(this.labelControl5);
            this.Controls.Add(this.spinEmulsionTemp);
            this.Controls.Add(this.labelUnitStr2);
            this.Controls.Add(this.spinAtmosPressure);
            this.Controls.Add(this.spinFinalTemp);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.labelHeading);
            this.Name = "ucVariableDensityPrefs";
            this.Size = new System.Drawing.Size(312, 303);
            this.Load += new System.EventHandler(this.ucVariableDensityPrefs_Load);
            ((System.ComponentModel.ISupportInitialize)(this.spinFinalTemp.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinAtmosPressure.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinEmulsionTemp.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEnableVariableDensityProducts.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboLoadingRulesUse.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.LabelControl labelHeading;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.SpinEdit spinFinalTemp;
        private DevExpress.XtraEditors.SpinEdit spinAtmosPressure;
        private DevExpress.XtraEditors.LabelControl labelUnitStr2;
        private DevExpress.XtraEditors.SpinEdit spinEmulsionTemp;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelUnitStr1;
        private DevExpress.XtraEditors.CheckEdit checkEnableVariableDensityProducts;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.ComboBoxEdit comboLoadingRulesUse;
    }
}
