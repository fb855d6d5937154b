using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Galmevo.CommonDesign;
using Galmevo.CommonDesign.Classes;
using Galmevo.CommonDesign.Controls;

namespace LoadingChartExample
{
	/// <summary>
	/// Uses the design core as the host program does: opens a blast, loads a hole by the loading
	/// rules in ExampleRules.xml and shows its loading chart (or, given a file name, saves it as
	/// a PNG image).
	/// </summary>
	internal static class Program
	{
		[STAThread]
		private static int Main(string[] args)
		{
			BlastContext context = BlastContext.Context = new BlastContext();
			var rules = new LoadingRules();
			rules.LoadFromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExampleRules.xml"), context.Resources);

			var hole = new BaseHole { HoleID = "A12", Length = 14, Diameter = 229, CollarRL = 312.5, WetSides = 4, Backfill = 1, DesignLength = 14 };
			if (!rules.ApplyLoadingRules(hole, hole.Loading, "GRAVEL", null)) {
				Console.Error.WriteLine("No loading rule fits hole " + hole.HoleID);
				return 1;
			}

			if (args.Length > 0) {
				using (Bitmap image = LoadingChart.GetImage(hole, null, 600, 900, new bool[CDDefinitions.MAX_STRATA])) {
					image.Save(args[0], ImageFormat.Png);
				}
				Console.WriteLine("Saved the loading chart of hole {0} ({1}) to {2}", hole.HoleID, hole.Loading.TemplateName, args[0]);
				return 0;
			}

			var form = new Form { Text = "Loading chart of hole " + hole.HoleID, ClientSize = new Size(520, 760) };
			form.Controls.Add(new LoadingChart { Dock = DockStyle.Fill, BackColor = Color.White, Loading = hole });
			Application.Run(form);
			return 0;
		}
	}
}
