/*
 * Shows a modal dialog for editing the minimum and maximum deck length limits of one explosive. It
 * keeps the length and weight spin editors in step through a linear weight worked out from
 * diameter and density. Execute stores the caller's values in private fields, the Shown handler
 * copies them into the controls while _setup silences the change handlers, and the OK path
 * converts the edited values back to caller units. Each limit arrives either as a positive length
 * or as a non-positive code whose negation is the selected index of the matching combo box. A
 * close with no edit becomes a cancel, so Execute returns true only after a change that passes the
 * min-not-above-max check.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Galmevo.Utils;
using Galmevo.CommonDesign.Properties;
using SHOTPlus.Services;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Calnoza.WinForms;
using DevExpress.XtraEditors.Repository;

namespace Galmevo.CommonDesign.Forms
{
    /// <summary>
    /// dialog to edit deck length limits
    /// </summary>
    public class frmDeckLimitsDlg : XtraForm, IFormTranslationCheck
    {
        private UserInterfacePrefsMgr _UIPrefs;
        /// <summary>
        /// True when the caller set the limits automatically; the first user edit clears it in
        /// CheckUpdate and swaps the auto labels.
        /// </summary>
        private bool _auto;
        /// <summary>
        /// Show modal dialog to allow user to configure deck length limits.
        /// </summary>
        /// <param name="auto">
        /// Indicates that the limits were set automatically; not editable by user
        /// </param>
        public static bool Execute(IWin32Window parent, string explosiveName, double density, double diameter,
            double length, ref double minLength, ref double maxLength,
            ref double minLengthPC, ref double maxLengthPC, bool auto)
        {
            // The using block disposes the dialog after its controls are read back, so every read
            // of a control must stay inside it.
            using (frmDeckLimitsDlg dlg = new frmDeckLimitsDlg())
            {
                dlg._auto = auto;
                // Cross-section area (pi times diameter squared over 4) times density, divided by
                // 1000, then converted to display units; e.g. diameter 100 and density 1.2 give
                // pi*10000*1.2/4000, about 9.42, before conversion.
                dlg._LinearWeight =
                    UnitsMgr.Convert(Math.PI * Math.Pow(diameter, 2) * density / 4000,
                    UnitType.KgPerMetre);

                dlg.labExplosive.Text = explosiveName;

                // Only positive lengths are unit-converted; zero and negative values are kept raw
                // because a negative value is a combo-index code, not a length.
                if (maxLength > 0)
                {
                    dlg._MaxLen = UnitsMgr.Convert(maxLength, UnitType.Metres);
                }
                else
                {
                    dlg._MaxLen = maxLength;
                }
                if (minLength > 0)
                {
                    dlg._MinLen = UnitsMgr.Convert(minLength, UnitType.Metres);
                }
                else
                {
                    dlg._MinLen = minLength;
                }

                dlg._Length = UnitsMgr.Convert(length, UnitType.Metres);

                // Percentages pass through unconverted, and on OK both are written back whatever
                // option each combo shows.
                dlg.editMaxPC.Value = Convert.ToDecimal(maxLengthPC);
                dlg.editMinPC.Value = Convert.ToDecimal(minLengthPC);

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    if (dlg.cbxMin.SelectedIndex == 0)
                    {
                        minLength = UnitsMgr.ConvertExternal((double)dlg.editMinLen.Value, UnitType.Metres);
                    }
                    else
                    {
                        // Stores the option as the negated index, e.g. index 3 becomes -3, which
                        // the Shown handler turns back into SelectedIndex 3 on the next call.
                        minLength = -dlg.cbxMin.SelectedIndex;
                    }

                    if (dlg.cbxMax.SelectedIndex == 0)
                    {
                        maxLength = UnitsMgr.ConvertExternal((double)dlg.editMaxLen.Value, UnitType.Metres);
                    }
                    else
                    {
                        maxLength = -dlg.cbxMax.SelectedIndex;
                    }

                    maxLengthPC = (double)dlg.editMaxPC.Value;
                    minLengthPC = (double)dlg.editMinPC.Value;

                    return true;
                }
            }
            // Also reached when OK was pressed with nothing changed, because FormClosing rewrites
            // that result to Cancel.
            return false;
        }

        /// <summary>
        /// Set while one pair of spin editors is written, so their EditValueChanged handlers don't
        /// recompute the other pair back in a loop.
        /// </summary>
        private bool _updating = false;
        private double _Length;
        private double _MinLen;
        private double _MaxLen;
        private double _LinearWeight;
        /// <summary>
        /// Stays true until Shown has loaded the controls; while it is set, the handlers skip
        /// recalculation and don't mark changes.
        /// </summary>
        private bool _setup = true;
        private bool _Changed;

        public frmDeckLimitsDlg()
        {
            InitializeComponent();
            _UIPrefs = new UserInterfacePrefsMgr(this);
        }

        private void editMinWeight_EditValueChanged(object sender, EventArgs e)
        {
            CheckUpdate();
            UpdateLengths();
        }

        private void editMinLen_EditValueChanged(object sender, EventArgs e)
        {
            CheckUpdate();
            UpdateWeights();
        }

        private void editMaxLen_EditValueChanged(object sender, EventArgs e)
        {
            CheckUpdate();
            UpdateWeights();
        }

        private void editMaxWeight_EditValueChanged(object sender, EventArgs e)
        {
            CheckUpdate();
            UpdateLengths();
        }

        private void UpdateWeights()
        {
            if (_setup || _updating)
            {
                return;
            }
            _updating = true;
            // Weight is length times linear weight; e.g. 5.0 m with 9.42 gives 47.1.
            editMaxWeight.Value = Convert.ToDecimal((double)editMaxLen.Value * _LinearWeight);
            editMinWeight.Value = Convert.ToDecimal((double)editMinLen.Value * _LinearWeight);
            _updating = false;
            // Any recalculation counts as a change, which is why the Shown handler resets the flag
            // after its own call.
            _Changed = true;
        }

        private void UpdateLengths()
        {
            if (_setup || _updating)
            {
                return;
            }
            _updating = true;
            // With a zero linear weight, lengths can't be found by division, so the weight editors
            // are zeroed instead and the lengths are left as they are.
            if (_LinearWeight == 0)
            {
                editMaxWeight.Value = decimal.Zero;
                editMinWeight.Value = decimal.Zero;
            }
            else
            {
                editMaxLen.Value = Convert.ToDecimal((double)editMaxWeight.Value / _LinearWeight);
                editMinLen.Value = Convert.ToDecimal((double)editMinWeight.Value / _LinearWeight);
            }
            _updating = false;
            _Changed = true;
        }

        private void CheckUpdate()
        {
            if (_setup || _updating)
            {
                return;
            }
            // Runs once per auto-set dialog: clearing _auto leaves the labels alone on later
            // edits.
            if (_auto)
            {
                labEditedAuto.Visible = true;
                labAuto.Visible = false;
                _auto = false;
            }
        }

        private void frmDeckLimitsDlg_Shown(object sender, EventArgs e)
        {
            AnalyticsService.Instance.TrackFormView(this);
            _UIPrefs.RememberForm(UIPrefsFormResize.Both);

            // A zero _MaxLen counts as an explicit length of zero; only a negative value selects a
            // combo option, and the length editor then shows the hole length.
            if (_MaxLen >= 0)
            {
                this.cbxMax.SelectedIndex = 0;
                editMaxLen.Value = Convert.ToDecimal(_MaxLen);
            }
            else
            {
                cbxMax.SelectedIndex = -(int)_MaxLen;
                editMaxLen.Value = Convert.ToDecimal(_Length);
            }

            if (_MinLen >= 0)
            {
                this.cbxMin.SelectedIndex = 0;
                editMinLen.Value = Convert.ToDecimal(_MinLen);
            }
            else
            {
                cbxMin.SelectedIndex = -(int)_MinLen;
                editMinLen.Value = Convert.ToDecimal(_Length);
            }

            labAuto.Visible = _auto;
            UpdateControlState();

            // Order matters: _setup is cleared only after the controls are filled, so the setters
            // above don't trigger recalculation. UpdateWeights then fills the weight editors from
            // the loaded lengths, and _Changed is reset because that call sets it.
            _setup = false;

            UpdateWeights();

            _Changed = false;
        }

        private void frmDeckLimitsDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Preferences are saved on every close, before the result is checked.
            _UIPrefs.Save();
            if (!_Changed)
            {
                this.DialogResult = DialogResult.Cancel;
                return;
            }
            if (this.DialogResult == DialogResult.Cancel)
            {
                return;
            }
            // The check applies only when both limits are explicit lengths; setting e.Cancel keeps
            // the dialog open for correction.
            if (cbxMin.SelectedIndex == 0 && cbxMax.SelectedIndex == 0 && editMinLen.Value > editMaxLen.Value)
            {
                MessageBox.Show(StrResources.MinInvalidError);
                e.Cancel = true;
            }
        }

        private void cbxMin_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControlState();
            // Selection changes made by the Shown handler still update visibility but don't count
            // as user changes.
            if (!_setup)
            {
                _Changed = true;
            }
        }

        private void cbxMax_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControlState();
            if (!_setup)
            {
                _Changed = true;
            }
        }

        /// <summary>
        /// Chooses the editor for each limit: index 0 shows the length spin, index 3 shows the
        /// percentage spin and its label, and indexes 1 and 2 show the two text boxes with no
        /// editable value.
        /// </summary>
        private void UpdateControlState()
        {
            // Min Edits
            if (cbxMin.SelectedIndex == 0)
            {
                textBox1.Visible = false;
                textBox3.Visible = false;
                labelControl2.Visible = false;
                editMinLen.Visible = true;
                editMinPC.Visible = false;
            }
            else if (cbxMin.SelectedIndex > 2)
            {
                textBox1.Visible = false;
                textBox3.Visible = false;
                labelControl2.Visible = true;
                editMinLen.Visible = false;
                editMinPC.Visible = true;
            }
            else
            {
                textBox1.Visible = true;
                textBox3.Visible = true;
                labelControl2.Visible = false;
                editMinLen.Visible = false;
                editMinPC.Visible = false;
            }

            // Max Edits
            if (cbxMax.SelectedIndex == 0)
            {
                textBox2.Visible = false;
                textBox4.Visible = false;
                labelControl3.Visible = false;
                editMaxLen.Visible = true;
                editMaxPC.Visible = false;
            }
            else if (cbxMax.SelectedIndex > 2)
            {
                textBox2.Visible = false;
                textBox4.Visible = false;
                labelControl3.Visible = true;
                editMaxLen.Visible = false;
                editMaxPC.Visible = true;
            }
            else
            {
                textBox2.Visible = true;
                textBox4.Visible = true;
                labelControl3.Visible = false;
                editMaxLen.Visible = false;
                editMaxPC.Visible = false;
            }
        }

        /// <summary>
        /// Both percentage spin editors are wired to this handler; it only marks the dialog
        /// changed, since percentages have no linked weight to recompute.
        /// </summary>
        private void editMaxPC_EditValueChanged(object sender, EventArgs e)
        {
            if (!_setup)
            {
                _Changed = true;
            }
        }

        #region IFormTranslationCheck Members

        public int GetNumTranslationViews()
        {
            return 1;
        }

        /// <summary>
        /// Ignores the view number and shows the form modelessly, matching the single view reported
        /// above.
        /// </summary>
        public void ShowTranslationView(int view)
        {
            this.Show();
        }

        #endregion

        #region Windows Form Designer generated code

        private IContainer components = null;
        private SimpleButton btnCancel;
        private SimpleButton btnOK;
        private SpinEdit editMinLen;
        private LabelControl labelControl1;
        private LabelControl labAuto;
        private LabelControl labEditedAuto;
        private LabelControl labExplosive;
        private LabelControl labelControl4;
        private SpinEdit editMinWeight;
        private SpinEdit editMaxLen;
        private LabelControl labelControl6;
        private SpinEdit editMaxWeight;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.TextBox textBox4;
        private ComboBoxEdit cbxMin;
        private ComboBoxEdit cbxMax;
        private SpinEdit editMinPC;
        private SpinEdit editMaxPC;
        private LabelControl labelControl2;
        private LabelControl labelControl3;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Texts, layout and combo items come from the resource file, and every spin editor shows
        /// one decimal place. Length and weight editors are capped at 10000 and percentage editors
        /// at 1000. Each combo has four items with text editing turned off, so a selection gives
        /// index 0 to 3.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmDeckLimitsDlg));
            this.btnCancel = new SimpleButton();
            this.btnOK = new SimpleButton();
            this.editMinLen = new SpinEdit();
            this.labelControl1 = new LabelControl();
            this.labAuto = new LabelControl();
            this.labEditedAuto = new LabelControl();
            this.labExplosive = new LabelControl();
            this.labelControl4 = new LabelControl();
            this.editMinWeight = new SpinEdit();
            this.editMaxLen = new SpinEdit();
            this.labelControl6 = new LabelControl();
            this.editMaxWeight = new SpinEdit();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.cbxMin = new ComboBoxEdit();
            this.cbxMax = new ComboBoxEdit();
            this.editMinPC = new SpinEdit();
            this.editMaxPC = new SpinEdit();
            this.labelControl2 = new LabelControl();
            this.labelControl3 = new LabelControl();
            ((ISupportInitialize)(this.editMinLen.Properties)).BeginInit();
            ((ISupportInitialize)(this.editMinWeight.Properties)).BeginInit();
            ((ISupportInitialize)(this.editMaxLen.Properties)).BeginInit();
            ((ISupportInitialize)(this.editMaxWeight.Properties)).BeginInit();
            ((ISupportInitialize)(this.cbxMin.Properties)).BeginInit();
            ((ISupportInitialize)(this.cbxMax.Properties)).BeginInit();
            ((ISupportInitialize)(this.editMinPC.Properties)).BeginInit();
            ((ISupportInitialize)(this.editMaxPC.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            // 
            // editMinLen
            // 
            resources.ApplyResources(this.editMinLen, "editMinLen");
            this.editMinLen.Name = "editMinLen";
            this.editMinLen.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(((ButtonPredefines)(resources.GetObject("editMinLen.Properties.Buttons"))))});
            this.editMinLen.Properties.DisplayFormat.FormatString = "F1";
            this.editMinLen.Properties.DisplayFormat.FormatType = FormatType.Numeric;
            this.editMinLen.Properties.EditFormat.FormatString = "F1";
            this.editMinLen.Properties.EditFormat.FormatType = FormatType.Numeric;
            this.editMinLen.Properties.Mask.EditMask = resources.GetString("editMinLen.Properties.Mask.EditMask");
            this.editMinLen.Properties.MaxValue = new decimal(new int[] { 10000, 0, 0, 0 });
            this.editMinLen.EditValueChanged += new EventHandler(this.editMinLen_EditValueChanged);
            // 
            // labelControl1
            // 
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // labAuto
            // 
            this.labAuto.Appearance.ForeColor = ((Color)(resources.GetObject("labAuto.Appearance.ForeColor")));
            resources.ApplyResources(this.labAuto, "labAuto");
            this.labAuto.Name = "labAuto";
            // 
            // labEditedAuto
            // 
            this.labEditedAuto.Appearance.ForeColor = ((Color)(resources.GetObject("labEditedAuto.Appearance.ForeColor")));
            resources.ApplyResources(this.labEditedAuto, "labEditedAuto");
            this.labEditedAuto.Name = "labEditedAuto";
            // 
            // labExplosive
            // 
            resources.ApplyResources(this.labExplosive, "labExplosive");
            this.labExplosive.Name = "labExplosive";
            // 
            // labelControl4
            // 
            this.labelControl4.Appearance.TextOptions.HAlignment = HorzAlignment.Far;
            resources.ApplyResources(this.labelControl4, "labelControl4");
            this.labelControl4.Name = "labelControl4";
            // 
            // editMinWeight
            // 
            resources.ApplyResources(this.editMinWeight, "editMinWeight");
            this.editMinWeight.Name = "editMinWeight";
            this.editMinWeight.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(((ButtonPredefines)(resources.GetObject("editMinWeight.Properties.Buttons"))))});
            this.editMinWeight.Properties.DisplayFormat.FormatString = "F1";
            this.editMinWeight.Properties.DisplayFormat.FormatType = FormatType.Numeric;
            this.editMinWeight.Properties.EditFormat.FormatString = "F1";
            this.editMinWeight.Properties.EditFormat.FormatType = FormatType.Numeric;
            this.editMinWeight.Properties.Mask.EditMask = resources.GetString("editMinWeight.Properties.Mask.EditMask");
            this.editMinWeight.Properties.MaxValue = new decimal(new int[] { 10000, 0, 0, 0 });
            this.editMinWeight.EditValueChanged += new EventHandler(this.editMinWeight_EditValueChanged);
            // 
            // editMaxLen
            // 
            resources.ApplyResources(this.editMaxLen, "editMaxLen");
            this.editMaxLen.Name = "editMaxLen";
            this.editMaxLen.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(((ButtonPredefines)(resources.GetObject("editMaxLen.Properties.Buttons"))))});
            this.editMaxLen.Properties.DisplayFormat.FormatString = "F1";
            this.editMaxLen.Properties.DisplayFormat.FormatType = FormatType.Numeric;
            this.editMaxLen.Properties.EditFormat.FormatString = "F1";
            this.editMaxLen.Properties.EditFormat.FormatType = FormatType.Numeric;
            this.editMaxLen.Properties.Mask.EditMask = resources.GetString("editMaxLen.Properties.Mask.EditMask");
            this.editMaxLen.Properties.MaxValue = new decimal(new int[] { 10000, 0, 0, 0 });
            this.editMaxLen.EditValueChanged += new EventHandler(this.editMaxLen_EditValueChanged);
            // 
            // labelControl6
            // 
            this.labelControl6.Appearance.TextOptions.HAlignment = HorzAlignment.Far;
            resources.ApplyResources(this.labelControl6, "labelControl6");
            this.labelControl6.Name = "labelControl6";
            // 
            // editMaxWeight
            // 
            resources.ApplyResources(this.editMaxWeight, "editMaxWeight");
            this.editMaxWeight.Name = "editMaxWeight";
            this.editMaxWeight.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(((ButtonPredefines)(resources.GetObject("editMaxWeight.Properties.Buttons"))))});
            this.editMaxWeight.Properties.DisplayFormat.FormatString = "F1";
            this.editMaxWeight.Properties.DisplayFormat.FormatType = FormatType.Numeric;
            this.editMaxWeight.Properties.EditFormat.FormatString = "F1";
            this.editMaxWeight.Properties.EditFormat.FormatType = FormatType.Numeric;
            this.editMaxWeight.Properties.Mask.EditMask = resources.GetString("editMaxWeight.Properties.Mask.EditMask");
            this.editMaxWeight.Properties.MaxValue = new decimal(new int[] { 10000, 0, 0, 0 });
            this.editMaxWeight.EditValueChanged += new EventHandler(this.editMaxWeight_EditValueChanged);
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            // 
            // textBox2
            // 
            resources.ApplyResources(this.textBox2, "textBox2");
            this.textBox2.Name = "textBox2";
            // 
            // textBox3
            // 
            resources.ApplyResources(this.textBox3, "textBox3");
            this.textBox3.Name = "textBox3";
            // 
            // textBox4
            // 
            resources.ApplyResources(this.textBox4, "textBox4");
            this.textBox4.Name = "textBox4";
            // 
            // cbxMin
            // 
            resources.ApplyResources(this.cbxMin, "cbxMin");
            this.cbxMin.Name = "cbxMin";
            this.cbxMin.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(((ButtonPredefines)(resources.GetObject("cbxMin.Properties.Buttons"))))});
            this.cbxMin.Properties.Items.AddRange(new object[] {
                resources.GetString("cbxMin.Properties.Items"),
                resources.GetString("cbxMin.Properties.Items1"),
                resources.GetString("cbxMin.Properties.Items2"),
                resources.GetString("cbxMin.Properties.Items3")});
            this.cbxMin.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            this.cbxMin.SelectedIndexChanged += new EventHandler(this.cbxMin_SelectedIndexChanged);
            // 
            // cbxMax
            // 
            resources.ApplyResources(this.cbxMax, "cbxMax");
            this.cbxMax.Name = "cbxMax";
            this.cbxMax.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(((ButtonPredefines)(resources.GetObject("cbxMax.Properties.Buttons"))))});
            this.cbxMax.Properties.Items.AddRange(new object[] {
                resources.GetString("cbxMax.Properties.Items"),
                resources.GetString("cbxMax.Properties.Items1"),
                resources.GetString("cbxMax.Properties.Items2"),
                resources.GetString("cbxMax.Properties.Items3")});
            this.cbxMax.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            this.cbxMax.SelectedIndexChanged += new EventHandler(this.cbxMax_SelectedIndexChanged);
            // 
            // editMinPC
            // 
            resources.ApplyResources(this.editMinPC, "editMinPC");
            this.editMinPC.Name = "editMinPC";
            this.editMinPC.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(((ButtonPredefines)(resources.GetObject("editMinPC.Properties.Buttons"))))});
            this.editMinPC.Properties.DisplayFormat.FormatString = "F1";
            this.editMinPC.Properties.DisplayFormat.FormatType = FormatType.Numeric;
            this.editMinPC.Properties.EditFormat.FormatString = "F1";
            this.editMinPC.Properties.EditFormat.FormatType = FormatType.Numeric;
            this.editMinPC.Properties.Mask.EditMask = resources.GetString("editMinPC.Properties.Mask.EditMask");
            this.editMinPC.Properties.MaxValue = new decimal(new int[] { 1000, 0, 0, 0 });
            this.editMinPC.EditValueChanged += new EventHandler(this.editMaxPC_EditValueChanged);
            // 
            // editMaxPC
            // 
            resources.ApplyResources(this.editMaxPC, "editMaxPC");
            this.editMaxPC.Name = "editMaxPC";
            this.editMaxPC.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(((ButtonPredefines)(resources.GetObject("editMaxPC.Properties.Buttons"))))});
            this.editMaxPC.Properties.DisplayFormat.FormatString = "F1";
            this.editMaxPC.Properties.DisplayFormat.FormatType = FormatType.Numeric;
            this.editMaxPC.Properties.EditFormat.FormatString = "F1";
            this.editMaxPC.Properties.EditFormat.FormatType = FormatType.Numeric;
            this.editMaxPC.Properties.Mask.EditMask = resources.GetString("editMaxPC.Properties.Mask.EditMask");
            this.editMaxPC.Properties.MaxValue = new decimal(new int[] { 1000, 0, 0, 0 });
            this.editMaxPC.EditValueChanged += new EventHandler(this.editMaxPC_EditValueChanged);
            // 
            // labelControl2
            // 
            this.labelControl2.Appearance.TextOptions.HAlignment = HorzAlignment.Far;
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";
            // 
            // labelControl3
            // 
            this.labelControl3.Appearance.TextOptions.HAlignment = HorzAlignment.Far;
            resources.ApplyResources(this.labelControl3, "labelControl3");
            this.labelControl3.Name = "labelControl3";
            // 
            // frmDeckLimitsDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.cbxMax);
            this.Controls.Add(this.cbxMin);
            this.Controls.Add(this.textBox4);
            this.Controls.Add(this.labelControl6);
            this.Controls.Add(this.editMaxWeight);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.labExplosive);
            this.Controls.Add(this.labAuto);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.labEditedAuto);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.editMinWeight);
            this.Controls.Add(this.editMinPC);
            this.Controls.Add(this.editMaxPC);
            this.Controls.Add(this.editMinLen);
            this.Controls.Add(this.editMaxLen);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDeckLimitsDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new FormClosingEventHandler(this.frmDeckLimitsDlg_FormClosing);
            this.Shown += new EventHandler(this.frmDeckLimitsDlg_Shown);
            ((ISupportInitialize)(this.editMinLen.Properties)).EndInit();
            ((ISupportInitialize)(this.editMinWeight.Properties)).EndInit();
            ((ISupportInitialize)(this.editMaxLen.Properties)).EndInit();
            ((ISupportInitialize)(this.editMaxWeight.Properties)).EndInit();
            ((ISupportInitialize)(this.cbxMin.Properties)).EndInit();
            ((ISupportInitialize)(this.cbxMax.Properties)).EndInit();
            ((ISupportInitialize)(this.editMinPC.Properties)).EndInit();
            ((ISupportInitialize)(this.editMaxPC.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
