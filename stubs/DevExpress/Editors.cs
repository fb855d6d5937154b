// Stand-in for the DevExpress WinForms editors the design core's screens use (XtraForm,
// XtraUserControl, LabelControl, SpinEdit, CheckEdit, ComboBoxEdit, SimpleButton and their
// Properties/Appearance objects). Each is a thin Windows Forms control doing the real work:
// values set in code show in the control and its events fire on every change. Appearance and
// format setters the designers call that have no Windows Forms counterpart just hold their value.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.Utils
{
	public enum FormatType { Numeric }

	public enum HorzAlignment { Center, Far }

	public enum WordWrap { Wrap }

	public class FormatInfo
	{
		public string FormatString { get; set; } = "";
		public FormatType FormatType { get; set; }
	}

	public class TextOptions
	{
		public HorzAlignment HAlignment { get; set; }
		public WordWrap WordWrap { get; set; }
	}

	public class AppearanceOptions
	{
		public bool UseFont { get; set; }
		public bool UseForeColor { get; set; }
		public bool UseBackColor { get; set; }
		public bool UseTextOptions { get; set; }
	}

	/// <summary>How an element is drawn; a control's appearance passes its values on to the control.</summary>
	public class AppearanceObject
	{
		private readonly Control _owner;
		private Font _font;
		private Color _foreColor, _backColor;

		public AppearanceObject(Control owner = null)
		{
			_owner = owner;
		}

		public Font Font
		{
			get { return _font ?? _owner?.Font; }
			set { _font = value; if (_owner != null) _owner.Font = value; }
		}

		public Color ForeColor
		{
			get { return _foreColor; }
			set { _foreColor = value; if (_owner != null) _owner.ForeColor = value; }
		}

		public Color BackColor
		{
			get { return _backColor; }
			set { _backColor = value; if (_owner != null) _owner.BackColor = value; }
		}

		public TextOptions TextOptions { get; } = new TextOptions();
		public AppearanceOptions Options { get; } = new AppearanceOptions();
	}
}

namespace DevExpress.XtraEditors.Controls
{
	public enum ButtonPredefines { Combo }

	public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

	public class EditorButton
	{
		public EditorButton(ButtonPredefines kind)
		{
			Kind = kind;
		}

		public ButtonPredefines Kind { get; }
	}

	public class EditorButtonCollection : List<EditorButton>
	{
	}
}

namespace DevExpress.XtraEditors.Mask
{
	public class MaskProperties
	{
		public string EditMask { get; set; } = "";
	}
}

namespace DevExpress.XtraEditors.Repository
{
	/// <summary>The settings of an editor, shared by the editor and (in a grid) its column.</summary>
	public class RepositoryItem : Component, ISupportInitialize
	{
		public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public virtual void BeginInit() { }
		public virtual void EndInit() { }
	}

	public class RepositoryItemSpinEdit : RepositoryItem
	{
		private readonly SpinEdit _owner;
		private decimal _maxValue;

		public RepositoryItemSpinEdit(SpinEdit owner = null)
		{
			_owner = owner;
		}

		public FormatInfo DisplayFormat { get; } = new FormatInfo();
		public FormatInfo EditFormat { get; } = new FormatInfo();
		public Mask.MaskProperties Mask { get; } = new Mask.MaskProperties();

		/// <summary>With 0 (the default) the value is not limited; otherwise it runs from 0 to this.</summary>
		public decimal MaxValue
		{
			get { return _maxValue; }
			set { _maxValue = value; _owner?.ApplyLimits(); }
		}

		/// <summary>A display format such as "F1" sets the decimals shown.</summary>
		public override void EndInit()
		{
			Match m = Regex.Match(DisplayFormat.FormatString ?? "", @"^[Ff](\d)$");
			if (m.Success && _owner != null) {
				_owner.DecimalPlaces = int.Parse(m.Groups[1].Value);
			}
		}
	}

	public class RepositoryItemCheckEdit : RepositoryItem
	{
		private readonly CheckEdit _owner;

		public RepositoryItemCheckEdit(CheckEdit owner = null)
		{
			_owner = owner;
		}

		public string Caption
		{
			get { return _owner?.Text; }
			set { if (_owner != null) _owner.Text = value; }
		}
	}

	public class RepositoryItemComboBox : RepositoryItem
	{
		private readonly ComboBoxEdit _owner;
		private TextEditStyles _textEditStyle;

		public RepositoryItemComboBox(ComboBoxEdit owner)
		{
			_owner = owner;
		}

		public ComboBox.ObjectCollection Items => _owner.Items;

		public TextEditStyles TextEditStyle
		{
			get { return _textEditStyle; }
			set {
				_textEditStyle = value;
				_owner.DropDownStyle = value == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
			}
		}
	}
}

namespace DevExpress.XtraEditors
{
	using DevExpress.XtraEditors.Repository;

	public class XtraForm : Form
	{
	}

	public class XtraUserControl : UserControl
	{
	}

	public class SimpleButton : Button
	{
	}

	public class LabelControl : Label
	{
		public LabelControl()
		{
			AutoSize = true;
			Appearance = new AppearanceObject(this);
		}

		public AppearanceObject Appearance { get; }
	}

	/// <summary>A number editor with spin buttons; Value and EditValue are the same decimal.</summary>
	public class SpinEdit : NumericUpDown
	{
		public SpinEdit()
		{
			Properties = new RepositoryItemSpinEdit(this);
			ApplyLimits();
			ValueChanged += (s, e) => EditValueChanged?.Invoke(this, e);
		}

		public RepositoryItemSpinEdit Properties { get; }

		public event EventHandler EditValueChanged;

		public object EditValue
		{
			get { return Value; }
			set { Value = Convert.ToDecimal(value); }
		}

		internal void ApplyLimits()
		{
			bool unlimited = Properties.MaxValue == 0;
			Minimum = unlimited ? -1000000000m : 0;
			Maximum = unlimited ? 1000000000m : Properties.MaxValue;
		}
	}

	public class CheckEdit : CheckBox
	{
		public CheckEdit()
		{
			Properties = new RepositoryItemCheckEdit(this);
			AutoSize = true;
		}

		public RepositoryItemCheckEdit Properties { get; }

		public object EditValue
		{
			get { return Checked; }
			set { Checked = Convert.ToBoolean(value); }
		}
	}

	/// <summary>A drop-down list; EditValue is the selected item.</summary>
	public class ComboBoxEdit : ComboBox
	{
		public ComboBoxEdit()
		{
			Properties = new RepositoryItemComboBox(this);
		}

		public RepositoryItemComboBox Properties { get; }

		public object EditValue
		{
			get { return SelectedItem; }
			set {
				if (DropDownStyle == ComboBoxStyle.DropDownList) {
					SelectedIndex = Items.IndexOf(value);
				} else {
					Text = Convert.ToString(value);
				}
			}
		}
	}
}
