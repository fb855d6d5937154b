// Stand-in for the DevExpress grid and radio group the loading visualisation page uses:
// GridControl (a DataGridView bound to a list, its columns by FieldName, a colour column that
// shows each row's colour and opens a colour dialog to change it), GridView/GridColumn, and
// RadioGroup (radio buttons for its items). Appearance, option and summary setters the
// designer calls just hold their value.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.Utils
{
	/// <summary>
	/// Only False is declared here. DevExpress's DefaultBoolean also has True and Default.
	/// </summary>
	public enum DefaultBoolean { False }
}

namespace DevExpress.Data
{
	/// <summary>
	/// Only Count is declared. The DevExpress enum also has Sum, Min, Max, Average, Custom and
	/// None.
	/// </summary>
	public enum SummaryItemType { Count }
}

namespace DevExpress.XtraEditors.Controls
{
	/// <summary>
	/// Only NoBorder is declared, whereas DevExpress also offers Default, Simple, Flat and other
	/// styles.
	/// </summary>
	public enum BorderStyles { NoBorder }

	public class RadioGroupItem
	{
		internal RadioButton Button { get; } = new RadioButton { AutoSize = true };

		public RadioGroupItem(object value, string description)
		{
			Value = value;
			Button.Text = description;
		}

		public object Value { get; set; }

		public bool Enabled
		{
			get { return Button.Enabled; }
			set { Button.Enabled = value; }
		}
	}
}

namespace DevExpress.XtraEditors.Repository
{
	/// <summary>The colour editor of a grid column.</summary>
	public class RepositoryItemColorEdit : RepositoryItem
	{
		public string Name { get; set; }
	}

	public class RepositoryItemRadioGroup : RepositoryItem
	{
		private readonly RadioGroup _owner;

		public RepositoryItemRadioGroup(RadioGroup owner)
		{
			_owner = owner;
		}

		public BorderStyles BorderStyle { get; set; }

		public RadioGroupItemCollection Items => _owner.Items;
	}

	public class RadioGroupItemCollection : List<RadioGroupItem>
	{
		internal event Action<IEnumerable<RadioGroupItem>> Added;

		/// <summary>
		/// Only AddRange makes and places the buttons. An item added with Add or Insert joins the
		/// list but is never shown, unlike DevExpress, where every added item appears.
		/// </summary>
		public new void AddRange(IEnumerable<RadioGroupItem> items)
		{
			var list = items.ToList();
			base.AddRange(list);
			Added?.Invoke(list);
		}
	}
}

namespace DevExpress.XtraEditors
{
	/// <summary>Radio buttons, one per item, stacked; SelectedIndex is the checked one.</summary>
	public class RadioGroup : Panel
	{
		private readonly ToolTip _toolTip = new ToolTip();
		private int _selectedIndex = -1;
		private string _toolTipText;

		public RadioGroup()
		{
			Items = new RadioGroupItemCollection();
			Items.Added += added => {
				foreach (RadioGroupItem item in added) {
					item.Button.Location = new Point(4, 2 + (Items.IndexOf(item)) * 22);
					item.Button.CheckedChanged += (s, e) => {
						if (item.Button.Checked) {
							SelectedIndex = Items.IndexOf(item);
						}
					};
					Controls.Add(item.Button);
				}
			};
			Properties = new RepositoryItemRadioGroup(this);
		}

		public RepositoryItemRadioGroup Properties { get; }

		internal RadioGroupItemCollection Items { get; }

		public event EventHandler SelectedIndexChanged;

		public int SelectedIndex
		{
			get { return _selectedIndex; }
			set {
				if (value == _selectedIndex) {
					return;
				}
				_selectedIndex = value;
				for (int i = 0; i < Items.Count; i++) {
					Items[i].Button.Checked = i == value;
				}
				SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public string ToolTip
		{
			get { return _toolTipText; }
			set {
				_toolTipText = value;
				_toolTip.SetToolTip(this, value);
				foreach (RadioGroupItem item in Items) {
					_toolTip.SetToolTip(item.Button, value);
				}
			}
		}
	}
}

namespace DevExpress.XtraGrid
{
	public class GridSummaryItem
	{
	}

	public class GridGroupSummaryItem : GridSummaryItem
	{
		public GridGroupSummaryItem(Data.SummaryItemType summaryType, string fieldName, GridColumn showInColumn, string displayFormat)
		{
			SummaryType = summaryType;
			FieldName = fieldName;
			ShowInColumn = showInColumn;
			DisplayFormat = displayFormat;
		}

		public Data.SummaryItemType SummaryType { get; }
		public string FieldName { get; }
		public GridColumn ShowInColumn { get; }
		public string DisplayFormat { get; }
	}

	/// <summary>Shows its DataSource (a list) in the columns of its MainView.</summary>
	public class GridControl : UserControl, ISupportInitialize
	{
		private readonly DataGridView _grid = new DataGridView {
			Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
			RowHeadersVisible = false, AutoGenerateColumns = false, SelectionMode = DataGridViewSelectionMode.CellSelect
		};
		private readonly BindingSource _binding = new BindingSource();
		private object _dataSource;

		public GridControl()
		{
			Controls.Add(_grid);
			_grid.CellFormatting += FormatColour;
			_grid.CellDoubleClick += EditColour;
		}

		public GridView MainView { get; set; }
		public List<BaseView> ViewCollection { get; } = new List<BaseView>();

		public object DataSource
		{
			get { return _dataSource; }
			set {
				_dataSource = value;
				// Columns are built only here, from MainView, so MainView must be set before
				// DataSource. A column added later stays hidden until the next assignment, unlike
				// DevExpress, which shows columns as they are added.
				BuildColumns();
				_binding.DataSource = value;
				_grid.DataSource = _binding;
			}
		}

		/// <summary>Shows the list's current contents.</summary>
		public void RefreshDataSource()
		{
			_binding.ResetBindings(false);
		}

		private void BuildColumns()
		{
			_grid.Columns.Clear();
			foreach (GridColumn column in MainView.Columns.Where(c => c.Visible)) {
				_grid.Columns.Add(new DataGridViewTextBoxColumn {
					DataPropertyName = column.FieldName, HeaderText = column.Caption, Width = column.Width,
					ReadOnly = column.OptionsColumn.ReadOnly || column.ColumnEdit is RepositoryItemColorEdit, Tag = column
				});
			}
		}

		private static bool IsColour(DataGridViewColumn column) => (column.Tag as GridColumn)?.ColumnEdit is RepositoryItemColorEdit;

		private void FormatColour(object sender, DataGridViewCellFormattingEventArgs e)
		{
			if (e.ColumnIndex >= 0 && IsColour(_grid.Columns[e.ColumnIndex]) && e.Value is Color colour) {
				e.CellStyle.BackColor = colour;
				e.CellStyle.SelectionBackColor = colour;
				e.CellStyle.ForeColor = colour.GetBrightness() < 0.5 ? Color.White : Color.Black;
				e.Value = colour.IsNamedColor ? colour.Name : $"#{colour.ToArgb():X8}";
				e.FormattingApplied = true;
			}
		}

		/// <summary>
		/// A colour is changed by double-clicking its cell and picking in a ColorDialog.
		/// DevExpress's ColorEdit is an in-cell drop-down editor instead.
		/// </summary>
		private void EditColour(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0 || e.ColumnIndex < 0 || !IsColour(_grid.Columns[e.ColumnIndex])) {
				return;
			}
			object row = _grid.Rows[e.RowIndex].DataBoundItem;
			var property = TypeDescriptor.GetProperties(row)[_grid.Columns[e.ColumnIndex].DataPropertyName];
			using (var dialog = new ColorDialog { Color = (Color)property.GetValue(row), FullOpen = true }) {
				if (dialog.ShowDialog(this) == DialogResult.OK) {
					property.SetValue(row, dialog.Color);
					_grid.InvalidateRow(e.RowIndex);
				}
			}
		}

		public void BeginInit() { }
		public void EndInit() { }
	}
}

namespace DevExpress.XtraGrid.Columns
{
	public class OptionsColumn
	{
		public bool ReadOnly { get; set; }
	}

	public class GridColumn : Component
	{
		public string Caption { get; set; }
		public string FieldName { get; set; }
		public string Name { get; set; }
		public bool Visible { get; set; } = true;
		public int Width { get; set; } = 100;
		public RepositoryItem ColumnEdit { get; set; }
		public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
	}
}

namespace DevExpress.XtraGrid.Views.Base
{
	public class BaseView : Component, ISupportInitialize
	{
		public string Name { get; set; }
		public void BeginInit() { }
		public void EndInit() { }
	}
}

namespace DevExpress.XtraGrid.Views.Grid
{
	public class GridViewAppearances
	{
		public AppearanceObject EvenRow { get; } = new AppearanceObject();
		public AppearanceObject GroupRow { get; } = new AppearanceObject();
		public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
	}

	public class GridOptionsCustomization
	{
		public bool AllowColumnMoving { get; set; } = true;
		public bool AllowColumnResizing { get; set; } = true;
		public bool AllowFilter { get; set; } = true;
		public bool AllowGroup { get; set; } = true;
		public bool AllowQuickHideColumns { get; set; } = true;
		public bool AllowSort { get; set; } = true;
	}

	public class GridOptionsMenu
	{
		public bool EnableFooterMenu { get; set; } = true;
	}

	public class GridOptionsPrint
	{
		public bool EnableAppearanceEvenRow { get; set; }
		public bool EnableAppearanceOddRow { get; set; }
		public bool PrintHeader { get; set; } = true;
	}

	public class GridOptionsSelection
	{
		public bool EnableAppearanceFocusedCell { get; set; } = true;
		public bool EnableAppearanceFocusedRow { get; set; } = true;
	}

	public class GridOptionsView
	{
		public DefaultBoolean ColumnHeaderAutoHeight { get; set; }
		public bool EnableAppearanceEvenRow { get; set; }
		public bool EnableAppearanceOddRow { get; set; }
		public bool RowAutoHeight { get; set; }
		public bool ShowGroupPanel { get; set; } = true;
		public bool ShowIndicator { get; set; } = true;
	}

	public class GridColumnCollection : List<GridColumn>
	{
	}

	public class GridView : BaseView
	{
		public GridViewAppearances Appearance { get; } = new GridViewAppearances();
		public GridColumnCollection Columns { get; } = new GridColumnCollection();
		public XtraGrid.GridControl GridControl { get; set; }
		public List<XtraGrid.GridSummaryItem> GroupSummary { get; } = new List<XtraGrid.GridSummaryItem>();
		public int LevelIndent { get; set; }
		public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
		public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
		public GridOptionsPrint OptionsPrint { get; } = new GridOptionsPrint();
		public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
		public GridOptionsView OptionsView { get; } = new GridOptionsView();
	}
}
