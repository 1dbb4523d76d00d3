/*
 * Signature of the native device-notification callback that DeviceNotification matches.
 */
namespace ITMDWrapper
{
	internal unsafe delegate void NotificationHandler(am_device_notification_callback_info* info);
}
