// Stand-in for the host program's licensed-feature check. The drilling (MWD) feature needs
// a licence this repository does not have, so the check always answers no; nothing here can
// turn it on.
namespace Galmevo.Utils
{
	public static class SPFeatures
	{
		public static bool UseMWD => false;
	}
}
