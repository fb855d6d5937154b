// Plain stand-in for the DevExpress printing system. A PrintableComponentLink initialises its
// IPrintable component, hands it the page areas (only "Detail" has room: the page's client
// size, inside the margins), and renders the bricks it draws into a page image.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace DevExpress.XtraPrinting
{
	public interface IBrick
	{
		void Draw(Graphics graphics, RectangleF rect);
	}

	public interface IBrickGraphics
	{
		IBrick DrawBrick(IBrick brick, RectangleF rect);
	}

	public interface ILink
	{
	}

	public interface IPrintingSystem
	{
	}

	public interface IPrintable
	{
		void AcceptChanges();
		bool CreatesIntersectedBricks { get; }
		bool HasPropertyEditor();
		UserControl PropertyEditorControl { get; }
		void RejectChanges();
		void ShowHelp();
		bool SupportsHelp();
		void CreateArea(string areaName, IBrickGraphics graph);
		void Finalize(IPrintingSystem ps, ILink link);
		void Initialize(IPrintingSystem ps, ILink link);
	}

	public class PrinterSettingsUsing
	{
		public bool UsePaperKind { get; set; }
	}

	/// <summary>The page: A4 by default, in hundredths of an inch, with half-inch margins.</summary>
	public class XtraPageSettings
	{
		public PaperKind PaperKind { get; set; } = PaperKind.A4;
		public bool Landscape { get; set; }
		public Margins Margins { get; set; } = new Margins(50, 50, 50, 50);

		/// <summary>Takes the default paper, by standard paper kind when the settings ask for it.</summary>
		public void AssignDefaultPrinterSettings(PrinterSettingsUsing settings)
		{
			if (settings.UsePaperKind) {
				PaperKind = PaperKind.A4;
			}
		}

		public Size PageSize
		{
			get {
				Size size = PaperKind == PaperKind.Letter ? new Size(850, 1100) : new Size(827, 1169);
				return Landscape ? new Size(size.Height, size.Width) : size;
			}
		}
	}

	public class PrintingSystem : IPrintingSystem
	{
		public XtraPageSettings PageSettings { get; } = new XtraPageSettings();
		/// <summary>The pages of the last document created, as images.</summary>
		public List<Bitmap> Pages { get; } = new List<Bitmap>();
	}

	/// <summary>Draws the bricks it is given into the page image, offset by the margins.</summary>
	public class BrickGraphics : IBrickGraphics
	{
		private readonly Graphics _page;
		private readonly Point _origin;

		internal BrickGraphics(Graphics page, Point origin, SizeF clientPageSize)
		{
			_page = page;
			_origin = origin;
			ClientPageSize = clientPageSize;
		}

		public SizeF ClientPageSize { get; }

		public IBrick DrawBrick(IBrick brick, RectangleF rect)
		{
			var state = _page.Save();
			_page.TranslateTransform(_origin.X, _origin.Y);
			_page.SetClip(rect);
			brick.Draw(_page, rect);
			_page.Restore(state);
			return brick;
		}
	}

	public class PrintableComponentLink : ILink
	{
		public PrintableComponentLink(PrintingSystem printingSystem)
		{
			PrintingSystem = printingSystem;
		}

		public PrintingSystem PrintingSystem { get; }
		public IPrintable Component { get; set; }

		/// <summary>Builds the document: one page image with what the component draws.</summary>
		public void CreateDocument()
		{
			PrintingSystem.Pages.Clear();
			Component.Initialize(PrintingSystem, this);
			XtraPageSettings settings = PrintingSystem.PageSettings;
			var page = new Bitmap(settings.PageSize.Width, settings.PageSize.Height);
			using (Graphics graphics = Graphics.FromImage(page)) {
				graphics.Clear(Color.White);
				var client = new SizeF(page.Width - settings.Margins.Left - settings.Margins.Right, page.Height - settings.Margins.Top - settings.Margins.Bottom);
				var origin = new Point(settings.Margins.Left, settings.Margins.Top);
				foreach (string area in new[] { "PageHeader", "Detail", "PageFooter" }) {
					Component.CreateArea(area, new BrickGraphics(graphics, origin, area == "Detail" ? client : SizeF.Empty));
				}
			}
			PrintingSystem.Pages.Add(page);
			Component.Finalize(PrintingSystem, this);
		}
	}
}
