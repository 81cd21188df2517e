/*
 * Lists the kinds that notification and display calls name.
 */
namespace FenveZa.Setup.Services.Notifications {
	public enum NotificationType {
		Internal,
		Info,
		Warning,
		Error,
		Success,
		Critical,
		Caution
	}
}
