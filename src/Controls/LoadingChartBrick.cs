using System.Drawing;
using DevExpress.XtraPrinting;

namespace Galmevo.CommonDesign.Controls
{
	/// <summary>Called after a loading chart has been drawn into a printed brick, to draw more over it.</summary>
	public delegate void AfterBrickPaint(Graphics graphics, RectangleF rect);

	/// <summary>A printed brick that draws a loading chart into its rectangle.</summary>
	public class LoadingChartBrick : IBrick
	{
		private readonly LoadingChart _Chart;
		private readonly AfterBrickPaint _AfterPaint;

		public LoadingChartBrick(LoadingChart chart, AfterBrickPaint afterPaint)
		{
			_Chart = chart;
			_AfterPaint = afterPaint;
		}

		public void Draw(Graphics graphics, RectangleF rect)
		{
			_Chart.Draw(graphics, Rectangle.Round(rect));
			_AfterPaint?.Invoke(graphics, rect);
		}
	}
}
