using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Galmevo.CommonDesign.Tests
{
	/// <summary>Drives the library's screens as a user would, through their controls.</summary>
	internal static class Ui
	{
		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
		}

		/// <summary>Runs drive on the first open form of type T once it has been shown, while show() waits for it.</summary>
		public static TResult WhileOpen<T, TResult>(Func<TResult> show, Action<T> drive) where T : Form
		{
			var timer = new Timer { Interval = 50 };
			Exception failure = null;
			timer.Tick += (s, e) => {
				var form = Application.OpenForms.OfType<T>().FirstOrDefault();
				if (form == null || !form.Visible) {
					return;
				}
				timer.Stop();
				try {
					drive(form);
				} catch (Exception ex) {
					failure = ex;
					form.DialogResult = DialogResult.Abort;
					form.Close();
				}
			};
			timer.Start();
			TResult result = show();
			timer.Dispose();
			if (failure != null) {
				throw new Exception("The screen did not behave", failure);
			}
			return result;
		}

		/// <summary>Closes the first message box that opens, and passes on its text.</summary>
		public static void AnswerMessageBox(Action<string> seen)
		{
			var timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) => {
				Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox"));
				if (box == null) {
					return;
				}
				timer.Stop();
				// The box draws its text itself; it keeps it in a field.
				seen(box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
					.Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box)).FirstOrDefault(t => t?.Length > 3));
				box.Close();
				timer.Dispose();
			};
			timer.Start();
		}
	}
}
