/*
 * Adds no members to NotificationMessage, so only its type tells this notification apart.
 */
using Calnoza.WinForms;

namespace Galmevo.CommonDesign.Classes
{
	public class NotificationTolerancesUpdated: NotificationMessage 
	{
	}
}
