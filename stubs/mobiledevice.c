/*
 * Stand-in for the mobile-device library that ITMDWrapper.CITMDWrapper loads (a device is not
 * rebuilt). A Linux shared object exporting only the functions that the wrapper calls, under the
 * library's own names. Its device is the folder named by the environment variable
 * MOBILE_DEVICE_DIR: subscribing reports one connected device when that folder exists, and device
 * paths are read from it.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

struct am_device { int connected, session; };
struct afc_connection { unsigned int handle; };
struct am_device_notification_callback_info { struct am_device *dev; unsigned int msg; };
typedef void (*am_device_notification_callback)(struct am_device_notification_callback_info *info, int cookie);

static struct am_device device;
static struct afc_connection connection;

int AMDeviceNotificationSubscribe(am_device_notification_callback callback, unsigned int unused0,
	unsigned int unused1, unsigned int cookie, void **notification)
{
	struct am_device_notification_callback_info info = { &device, 1 };
	const char *root = getenv("MOBILE_DEVICE_DIR");
	struct stat folder;

	(void)unused0;
	(void)unused1;
	if (notification)
		*notification = &device;
	if (root && stat(root, &folder) == 0 && S_ISDIR(folder.st_mode))
		callback(&info, (int)cookie);
	return 0;
}

int AMDeviceConnect(struct am_device *dev)
{
	dev->connected = 1;
	return 0;
}

int AMDeviceStartSession(struct am_device *dev)
{
	if (!dev->connected)
		return -1;
	dev->session = 1;
	return 0;
}

int AMDeviceStartService(struct am_device *dev, const char *service, unsigned int *handle, unsigned int *unknown)
{
	(void)unknown;
	if (!dev->session || strcmp(service, "com.apple.afc") != 0)
		return -1;
	*handle = 1;
	return 0;
}

int AFCConnectionOpen(unsigned int handle, unsigned int timeout, struct afc_connection **conn)
{
	(void)timeout;
	if (handle == 0)
		return -1;
	connection.handle = handle;
	*conn = &connection;
	return 0;
}

int AFCFileRefOpen(struct afc_connection *conn, const char *path, unsigned long long mode, unsigned long long *ref)
{
	const char *root = getenv("MOBILE_DEVICE_DIR");
	char *full;
	FILE *file;

	if (conn == NULL || root == NULL || mode != 1)
		return -1;
	full = malloc(strlen(root) + strlen(path) + 2);
	sprintf(full, "%s/%s", root, path);
	file = fopen(full, "rb");
	free(full);
	if (file == NULL)
		return 8;	/* object not found */
	*ref = (unsigned long long)(size_t)file;
	return 0;
}

int AFCFileRefSeek(struct afc_connection *conn, unsigned long long ref, long long offset, unsigned long long whence)
{
	(void)conn;
	return fseek((FILE *)(size_t)ref, (long)offset, (int)whence) == 0 ? 0 : -1;
}

int AFCFileRefTell(struct afc_connection *conn, unsigned long long ref, unsigned long long *offset)
{
	(void)conn;
	*offset = (unsigned long long)ftell((FILE *)(size_t)ref);
	return 0;
}

int AFCFileRefRead(struct afc_connection *conn, unsigned long long ref, void *buffer, unsigned int *length)
{
	(void)conn;
	*length = (unsigned int)fread(buffer, 1, *length, (FILE *)(size_t)ref);
	return 0;
}

int AFCFileRefClose(struct afc_connection *conn, unsigned long long ref)
{
	(void)conn;
	return fclose((FILE *)(size_t)ref) == 0 ? 0 : -1;
}
