// Plain stand-in for the host program's usage analytics service (SHOTPlus.Services). It
// sends nothing anywhere.
using System.Windows.Forms;

namespace SHOTPlus.Services
{
	public class AnalyticsService
	{
		public static AnalyticsService Instance { get; } = new AnalyticsService();

		public void TrackFormView(Form form)
		{
		}
	}
}
