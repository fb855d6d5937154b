/*
 * Opens frmDeckLimitsDlg through its static Execute and works its spin edits, combo boxes and
 * buttons while it is shown. Each test then checks the return value and the four limits passed
 * back by ref. The cases cover the linked length and weight edits, feet shown for metres, an
 * unchanged or cancelled dialog, and the refusal of a minimum above the maximum.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Galmevo.CommonDesign.Forms;
using Galmevo.Utils;
using Xunit;

namespace Galmevo.CommonDesign.Tests
{
	public class DeckLimitsDialogTests
	{
		/// <summary>
		/// These are instance fields because Execute takes them by ref. xUnit creates a new
		/// instance for each test, and each test sets all four.
		/// </summary>
		private double _min, _max, _minPC, _maxPC;

		private bool Execute(Action<frmDeckLimitsDlg> drive, bool auto = true)
		{
			return Ui.WhileOpen(() => frmDeckLimitsDlg.Execute(null, "ANFO", 1.2, 100, 10, ref _min, ref _max, ref _minPC, ref _maxPC, auto), drive);
		}

		private static SpinEdit Spin(Form dlg, string name) => Ui.Field<SpinEdit>(dlg, name);

		[Fact]
		public void EditsKeepLengthAndWeightInStepAndReturnTheLimits()
		{
			_min = 2; _max = -2; _minPC = 0; _maxPC = 50;
			bool ok = Execute(dlg => {
				Assert.Equal("ANFO", Ui.Field<LabelControl>(dlg, "labExplosive").Text);
				Assert.Equal(0, Ui.Field<ComboBoxEdit>(dlg, "cbxMin").SelectedIndex);
				Assert.Equal(2, Ui.Field<ComboBoxEdit>(dlg, "cbxMax").SelectedIndex);
				Assert.Equal("Deck length", Ui.Field<ComboBoxEdit>(dlg, "cbxMax").Text);
				Assert.Equal(10m, Spin(dlg, "editMaxLen").Value);
				// π·100·100·1.2/4000 is about 9.42 per unit of length, so the starting minimum of
				// 2 should show as about 18.85.
				Assert.Equal(Math.PI * 100 * 100 * 1.2 / 4000 * 2, (double)Spin(dlg, "editMinWeight").Value, 6);
				Assert.True(Ui.Field<LabelControl>(dlg, "labAuto").Visible);
				Assert.False(Spin(dlg, "editMaxLen").Visible);

				// Setting the weight for a length of 3 (about 28.27) must move editMinLen to 3 and
				// swap labAuto for labEditedAuto.
				Spin(dlg, "editMinWeight").Value = Convert.ToDecimal(Math.PI * 100 * 100 * 1.2 / 4000 * 3);
				Assert.Equal(3.0, (double)Spin(dlg, "editMinLen").Value, 6);
				Assert.True(Ui.Field<LabelControl>(dlg, "labEditedAuto").Visible);
				Assert.False(Ui.Field<LabelControl>(dlg, "labAuto").Visible);
				Ui.Field<ComboBoxEdit>(dlg, "cbxMax").SelectedIndex = 3;
				Assert.True(Spin(dlg, "editMaxPC").Visible);
				Spin(dlg, "editMaxPC").Value = 80;
				Ui.Field<SimpleButton>(dlg, "btnOK").PerformClick();
			});
			Assert.True(ok);
			Assert.Equal(3.0, _min, 6);
			// _max went in as -2 and is expected back as -3. _maxPC is 80, from the edit shown
			// when cbxMax is at index 3.
			Assert.Equal(-3, _max);
			Assert.Equal(80, _maxPC);
		}

		[Fact]
		public void ImperialDialogShowsFeetAndReturnsMetres()
		{
			_min = 3.048; _max = 6.096; _minPC = 0; _maxPC = 0;
			// This is a static setting that the other tests share, so the finally block always
			// puts it back to metric.
			UnitsMgr.IsMetric = false;
			try {
				Assert.True(Execute(dlg => {
					// 3.048 m is exactly 10 ft. The 30 ft entered below comes back as 30 × 0.3048
					// = 9.144 m.
					Assert.Equal(10.0, (double)Spin(dlg, "editMinLen").Value, 6);
					Spin(dlg, "editMaxLen").Value = 30;
					Ui.Field<SimpleButton>(dlg, "btnOK").PerformClick();
				}));
			} finally {
				UnitsMgr.IsMetric = true;
			}
			Assert.Equal(3.048, _min, 6);
			Assert.Equal(9.144, _max, 6);
		}

		[Fact]
		public void UnchangedOrCancelledDialogReturnsFalse()
		{
			_min = 2; _max = 5; _minPC = 0; _maxPC = 0;
			// OK with nothing changed should return false. So should Cancel after an edit, which
			// also leaves _max at 5.
			Assert.False(Execute(dlg => Ui.Field<SimpleButton>(dlg, "btnOK").PerformClick()));
			Assert.False(Execute(dlg => {
				Spin(dlg, "editMaxLen").Value = 6;
				Ui.Field<SimpleButton>(dlg, "btnCancel").PerformClick();
			}));
			Assert.Equal(5, _max);
		}

		[Fact]
		public void MinimumAboveMaximumIsRefused()
		{
			_min = 2; _max = 5; _minPC = 0; _maxPC = 0;
			string message = null;
			bool ok = Execute(dlg => {
				// 7 is above the maximum of 5, so OK must show the message and leave the dialog
				// open. Raising the maximum to 8 lets the second OK through.
				Spin(dlg, "editMinLen").Value = 7;
				Ui.AnswerMessageBox(text => message = text);
				Ui.Field<SimpleButton>(dlg, "btnOK").PerformClick();
				Assert.True(dlg.Visible);
				Spin(dlg, "editMaxLen").Value = 8;
				Ui.Field<SimpleButton>(dlg, "btnOK").PerformClick();
			});
			Assert.Equal("The minimum must not be greater than the maximum.", message);
			Assert.True(ok);
			Assert.Equal(7, _min);
			Assert.Equal(8, _max);
		}
	}
}
