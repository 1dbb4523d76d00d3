using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

/// <summary>
/// The wrapper's global native functions, which C++/CLI keeps in its module class.
/// </summary>
internal static unsafe class Module1
{
	[DllImport("kernel32.dll")]
	internal static extern HINSTANCE__* LoadLibrary(string lpLibFileName);

	[DllImport("kernel32.dll")]
	internal static extern void* GetProcAddress(HINSTANCE__* hModule, string lpProcName);

	internal static void nv(std.NativeValueA* s, std.NativeValueA* t)
	{
		*t = *s;
	}

	internal static void nw(std.NativeValueB* s, std.NativeValueB* t)
	{
		*t = *s;
	}
}

[NativeCppClass, MiscellaneousBits(64),
	DebugInfoInPDB]
internal struct HINSTANCE__
{
	public int unused;
}

[NativeCppClass, MiscellaneousBits(64),
	DebugInfoInPDB]
internal struct am_device
{
}

[NativeCppClass, MiscellaneousBits(64),
	DebugInfoInPDB]
internal struct afc_connection
{
}

/// <summary>
/// What the mobile-device library reports to NotificationHandler: the device and a message
/// (1: connected).
/// </summary>
[NativeCppClass, MiscellaneousBits(64),
	DebugInfoInPDB]
internal unsafe struct am_device_notification_callback_info
{
	public am_device* dev;
	public uint msg;
}
