// Plain stand-in for the host program's usage analytics service (SHOTPlus.Services). It
// sends nothing anywhere; it only counts the views it was told of.
using System.Windows.Forms;

namespace SHOTPlus.Services
{
	public class AnalyticsService
	{
		public static AnalyticsService Instance { get; } = new AnalyticsService();

		public int FormViews { get; private set; }

		public void TrackFormView(Form form)
		{
			FormViews++;
		}
	}
}
