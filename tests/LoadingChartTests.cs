/*
 * Renders a 12 m, 200 mm hole with 4 m of stemming over 8 m of ANFO and checks the chart by
 * reading pixels, whether it comes from the static image methods, the control painted on a shown
 * form, a print document or the clipboard. The helpers find the rows where a deck colour appears,
 * count dark or red pixels and locate the hole wall, so assertions compare counts and row ranges
 * rather than whole images. Tests that change static settings (units, stored user preferences) set
 * them back in finally blocks so later tests start from the same values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Calnoza.WinForms;
using DevExpress.XtraPrinting;
using Galmevo.CommonDesign.Classes;
using Galmevo.CommonDesign.Controls;
using Galmevo.RMLibrary;
using Xunit;

namespace Galmevo.CommonDesign.Tests
{
	public class LoadingChartTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets a fresh context and a
		/// freshly loaded hole.
		/// </summary>
		private readonly BlastContext _context = TestContext.NewBlast();
		private readonly BaseHole _hole;
		private readonly Color _stemColour, _anfoColour;

		public LoadingChartTests()
		{
			var stem = _context.AddExplosive("STEM", 1.8, stemming: true);
			var anfo = _context.AddExplosive("ANFO", 0.8);
			_hole = new BaseHole { HoleID = "B7", Length = 12, Diameter = 200, CollarRL = 100 };
			// The new hole starts as one deck filling its 12 m, made ANFO here; AddDeck(0) then
			// inserts a 4 m deck on top, so the ANFO moves to index 1 and is left with 8 m.
			_hole.Loading.Decks[0].Explosive = anfo;
			_hole.Loading.AddDeck(0, HoleDeckType.Standard).Length = 4;
			_hole.Loading.Decks[0].Explosive = stem;
			// Recomputes the loading after the deck edits so positions and weights agree before
			// anything is drawn.
			_hole.Loading.UpdateLoading();
			_stemColour = LoadingColourLookup.GetDeckColor(_hole.Loading.Decks[0]);
			_anfoColour = LoadingColourLookup.GetDeckColor(_hole.Loading.Decks[1]);
		}

		/// <summary>True for the colour itself or its shades where hatching blends it with white.</summary>
		private static bool Near(Color pixel, Color colour)
		{
			// Allows 16 per channel: (200,100,50) is near (210,90,60) but not near (220,100,50).
			return Math.Abs(pixel.R - colour.R) <= 16 && Math.Abs(pixel.G - colour.G) <= 16 && Math.Abs(pixel.B - colour.B) <= 16;
		}

		/// <summary>The first and last rows of the image that hold the colour, or null.</summary>
		private static Tuple<int, int> Rows(Bitmap image, Color colour)
		{
			int first = -1, last = -1;
			// Rows are scanned top to bottom, and the break stops at a row's first match because
			// only whether the row holds the colour matters; last keeps moving down to the lowest
			// such row.
			for (int y = 0; y < image.Height; y++) {
				for (int x = 0; x < image.Width; x++) {
					if (Near(image.GetPixel(x, y), colour)) {
						if (first < 0) first = y;
						last = y;
						break;
					}
				}
			}
			return first < 0 ? null : Tuple.Create(first, last);
		}

		/// <summary>
		/// HSL lightness below 0.5 counts as dark, so black lines and text qualify and white
		/// background does not.
		/// </summary>
		private static bool IsDark(Color pixel) => pixel.GetBrightness() < 0.5f;

		/// <summary>The pure red pixels (warnings and cord tracing) in the area.</summary>
		private static int Red(Bitmap image, Rectangle area)
		{
			// Rectangle is a struct, so Intersect clips only this copy; it keeps a requested strip
			// inside the image so GetPixel is never called outside it.
			area.Intersect(new Rectangle(Point.Empty, image.Size));
			return Enumerable.Range(area.Left, area.Width).Sum(x => Enumerable.Range(area.Top, area.Height).Count(y => image.GetPixel(x, y) is Color c && c.R > 200 && c.G < 60 && c.B < 60));
		}

		/// <summary>The dark pixels (lines and text) from column x0 to the right edge.</summary>
		private static int Dark(Bitmap image, int x0 = 0)
		{
			// Math.Max turns a start column at or past the right edge into an empty range: x0 =
			// 650 on a 600-wide image counts 0.
			return Enumerable.Range(x0, Math.Max(0, image.Width - x0)).Sum(x => Enumerable.Range(0, image.Height).Count(y => IsDark(image.GetPixel(x, y))));
		}

		/// <summary>The hole's right wall: the last dark column halfway down.</summary>
		private static int HoleRight(Bitmap image) => Enumerable.Range(0, image.Width).Last(x => IsDark(image.GetPixel(x, image.Height / 2)));

		/// <summary>The stemming shows above the explosive, over a third of the hole, as the decks lie.</summary>
		private void AssertDecksDrawn(Bitmap image)
		{
			var stem = Rows(image, _stemColour);
			var anfo = Rows(image, _anfoColour);
			Assert.NotNull(stem);
			Assert.NotNull(anfo);
			// The +3 lets the last stemming row sit up to two rows below the first explosive row,
			// where the two fills meet.
			Assert.True(stem.Item2 < anfo.Item1 + 3, $"stemming rows {stem} are not above explosive rows {anfo}");
			// Stemming height over the span from stemming top to explosive bottom: 4 m of 12 m,
			// e.g. stemming rows 100–366 and explosive ending at 900, gives 266 / 800 ≈ 0.33.
			double third = (double)(stem.Item2 - stem.Item1) / (anfo.Item2 - stem.Item1);
			Assert.InRange(third, 0.28, 0.38);
		}

		[Fact]
		public void ImagesShowTheDecksWithDefaultOrGivenOptions()
		{
			using (Bitmap image = LoadingChart.GetImage(_hole, null, 600, 800, new bool[CDDefinitions.MAX_STRATA])) {
				AssertDecksDrawn(image);
			}
			// With Explos set to DontShow the ANFO colour appears nowhere in the image, so this
			// setting also hides the deck fill.
			var prefs = new LoadingChartPrefs { Explos = LoadDiaShowPosition.DontShow, InitSys = LoadDiaShowPosition.DontShow, PrintFontSize = 10 };
			using (Bitmap image = LoadingChart.GetImage(_hole, prefs, 600, 800, new bool[CDDefinitions.MAX_STRATA])) {
				Assert.Null(Rows(image, _anfoColour));
			}

			// A potential misfire is flagged at the image's top right.
			_hole.IsPotentialMisfire = true;
			using (Bitmap image = LoadingChart.GetImage(_hole, null, 600, 800, new bool[CDDefinitions.MAX_STRATA])) {
				// This strip is the right half (x 300–600) of the top 60 rows of the 600-wide
				// image.
				Assert.True(Red(image, new Rectangle(300, 0, 300, 60)) > 0, "no misfire warning at the top right");
			}

			// In feet a fixed maximum reads as the same length as the deck's own.
			Galmevo.Utils.UnitsMgr.IsMetric = false;
			try {
				int Limits(double maxLimit)
				{
					// Decks[1] is the 8 m ANFO deck, so a limit of 8 equals its own length; equal
					// dark-pixel counts mean -2 and 8 draw the same.
					_hole.Loading.Decks[1].MaxLimit = maxLimit;
					using (Bitmap image = LoadingChart.GetImage(_hole, null, 600, 800, new bool[CDDefinitions.MAX_STRATA])) {
						return Dark(image);
					}
				}
				Assert.Equal(Limits(-2), Limits(8));
			} finally {
				// IsMetric is static, so it is restored even when an assertion fails, keeping
				// later tests in metric.
				Galmevo.Utils.UnitsMgr.IsMetric = true;
			}
		}

		[Fact]
		public void UserPreferencesChooseWhatTheReportImageShows()
		{
			using (Bitmap image = LoadingChart.GetImageUserPrefs(_hole, 600, 800)) {
				AssertDecksDrawn(image);
			}
			// The stored preference drives GetImageUserPrefs; hiding explosive data removes the
			// ANFO fill here too.
			AppUtils.UserData.SetValue("LoadingChart/ExplDataPosition", LoadDiaShowPosition.DontShow);
			try {
				using (Bitmap image = LoadingChart.GetImageUserPrefs(_hole, 600, 800)) {
					Assert.Null(Rows(image, _anfoColour));
				}
				// An initiator's title shows on the side the user chose.
				var nonel = new ISResource { RID = "NONEL", Abbrev = "NONEL", Nom1 = 25, Kind = "NONEL" };
				_hole.Loading.AddInitPt(new InitiationPoint(new RMISSelector { RID = "NONEL", DeviceResource = nonel }, InitPointPosition.Bottom), 1);
				// left is rendered before the initiator position is switched to the right, so the
				// two bitmaps differ only in that setting.
				using (Bitmap left = LoadingChart.GetImageUserPrefs(_hole, 600, 800)) {
					AppUtils.UserData.SetValue("LoadingChart/ISDataPosition", LoadDiaShowPosition.ShowOnRight);
					using (Bitmap right = LoadingChart.GetImageUserPrefs(_hole, 600, 800)) {
						// Counting starts 50 columns right of the hole's right wall, clear of the
						// wall; nothing dark there means the initiator title is on the other side.
						Assert.Equal(0, Dark(left, HoleRight(left) + 50));
						Assert.True(Dark(right, HoleRight(right) + 50) > 0, "no initiator text right of the hole");
					}
				}
			} finally {
				// Both positions are written back whatever the outcome: right for explosive data,
				// left for initiator data.
				AppUtils.UserData.SetValue("LoadingChart/ExplDataPosition", LoadDiaShowPosition.ShowOnRight);
				AppUtils.UserData.SetValue("LoadingChart/ISDataPosition", LoadDiaShowPosition.ShowOnLeft);
			}
		}

		[Fact]
		public void ChartOnScreenPaintsThePlannedOrActualLoading()
		{
			var actual = (HoleLoading)_hole.Loading.Clone();
			// Marked Actual and set as ActualLoading, this loading carries emulsion in deck 1 and
			// is drawn only once ShowActual is set.
			actual.LoadingType = HoleLoadingType.Actual;
			actual.Decks[1].Explosive = _context.AddExplosive("EMUL", 1.2);
			_hole.ActualLoading = actual;
			Color emulsion = LoadingColourLookup.GetDeckColor(actual.Decks[1]);

			using (var form = new Form { ClientSize = new Size(500, 700) })
			using (var chart = new LoadingChart { Dock = DockStyle.Fill, BackColor = Color.White }) {
				form.Controls.Add(chart);
				chart.Loading = _hole;
				form.Show();
				// Lets the shown form process its pending messages before the first capture.
				Application.DoEvents();
				Bitmap Screen()
				{
					var bmp = new Bitmap(chart.Width, chart.Height);
					chart.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
					return bmp;
				}
				using (Bitmap planned = Screen()) {
					AssertDecksDrawn(planned);
					Assert.Null(Rows(planned, emulsion));
				}
				chart.ShowActual = true;
				// Both baselines come from the actual view with no cord tracing and no measured
				// length, for the two comparisons below.
				int inferredToe, untraced;
				using (Bitmap shown = Screen()) {
					Assert.NotNull(Rows(shown, emulsion));
					Assert.Null(Rows(shown, _anfoColour));
					inferredToe = Dark(shown);
					untraced = Red(shown, new Rectangle(Point.Empty, shown.Size));
				}
				// The actual loading's cord tracing marks its upline deck.
				actual.CordTracing = new RMISSelector { RID = "CORD" };
				actual.Decks[1].Upline = true;
				using (Bitmap shown = Screen()) {
					Assert.True(Red(shown, new Rectangle(Point.Empty, shown.Size)) > untraced, "no cord tracing on the actual loading");
				}
				// Clearing the tracing makes the next capture differ from the baseline only in the
				// measured length.
				actual.CordTracing = null;
				// An unmeasured toe reads "*" and the unit, shorter than the measured "12.00m".
				_hole.MeasuredLength = 12;
				using (Bitmap shown = Screen()) {
					Assert.True(inferredToe < Dark(shown), "the unmeasured toe's label is not the short placeholder");
				}
			}
		}

		[Fact]
		public void PrintPreviewPageHoldsTheChart()
		{
			// The chart is printed through a component link without ever being shown;
			// CreateDocument builds exactly one page, which must show both decks.
			var ps = new PrintingSystem();
			var chart = new LoadingChart { BackColor = Color.White, Loading = _hole };
			var link = new PrintableComponentLink(ps) { Component = chart };
			link.CreateDocument();
			Bitmap page = Assert.Single(ps.Pages);
			AssertDecksDrawn(page);
		}

		[Fact]
		public void ChartIsCopiedToTheClipboard()
		{
			using (var form = new Form { ClientSize = new Size(500, 700) })
			using (var chart = new LoadingChart { Dock = DockStyle.Fill, BackColor = Color.White, Loading = _hole }) {
				form.Controls.Add(chart);
				form.Show();
				// Putting text on the clipboard first means an image found afterwards can only
				// have come from CopyToClipboard.
				Clipboard.SetText("before");
				Assert.False(Clipboard.ContainsImage());
				chart.CopyToClipboard();
				// Mono's clipboard says it holds the image but does not hand it back in-process.
				Assert.True(Clipboard.ContainsImage());
			}
		}
	}
}
