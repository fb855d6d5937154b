// Stand-in for Calnoza.WinForms.NotificationMessage: the base of the messages the host
// program passes between its modules; a message's type alone says what happened.
namespace Calnoza.WinForms
{
	public class NotificationMessage
	{
	}
}
