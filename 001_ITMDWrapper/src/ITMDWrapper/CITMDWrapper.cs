/*
 * Wraps a natively loaded mobile-device library so managed code can learn when a device connects
 * and copy files off it. The constructor loads the library once per process, resolves its entry
 * points into static function pointers and subscribes DeviceNotification. On each connect message,
 * that callback opens a file connection, stores it in static state and raises the static connect
 * event. GetFile then reads through that shared connection in fixed-size chunks and raises the
 * per-instance progress event, while CancelFileOperation sets a flag the copy loop checks between
 * chunks. A copy needs an earlier connect notification whose services all started.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ITMDWrapper
{
    public unsafe partial class CITMDWrapper
    {
        // these are class members
        private static DeviceConnectedEventHandler _onDeviceConnected;
        /// <summary>
        /// Per-instance handler list, so each wrapper reports progress only for its own copies.
        /// </summary>
        private CopyProgressIndicationEventHandler _onCopyProgressIndication;
        private static bool _shuttingDown;
        /// <summary>
        /// Set by CancelFileOperation, cleared at the start of each GetFile and read before every
        /// chunk.
        /// </summary>
        private bool _cancelFileOperation;
        private string _dllPath;

        public static event DeviceConnectedEventHandler OnDeviceConnectedEvent
        {
            // Synchronized on a static accessor locks on the type, so subscribers from different
            // wrappers at the same time do not lose each other's handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _onDeviceConnected += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _onDeviceConnected -= value; }
        }

        public event CopyProgressIndicationEventHandler OnCopyProgressIndicationEvent
        {
            // Here the lock is on this instance and guards only this wrapper's handler list.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _onCopyProgressIndication += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _onCopyProgressIndication -= value; }
        }

        /// <summary>
        /// Module handle shared by all wrappers; non-null means the entry points below were already
        /// looked up.
        /// </summary>
        static HINSTANCE__* _iTunesMobileDevice;
        /// <summary>
        /// Set by each connect notification and null when that connect's service chain failed;
        /// GetFile reads through it.
        /// </summary>
        private static afc_connection* afcConnection;
        private static am_device* _connectedDevice;
        /// <summary>
        /// Kept in a static field so the delegate stays reachable while the native library holds
        /// the function pointer made from it.
        /// </summary>
        private static NotificationHandler notificationEvent = DeviceNotification;

        public delegate void DeviceConnectedEventHandler([MarshalAs(UnmanagedType.U1)] bool servicesStarted);
        public delegate void CopyProgressIndicationEventHandler(uint maximum, uint current);

        /// <summary>
        /// Allocates an ANSI copy on the unmanaged heap; callers free it with Marshal.FreeHGlobal,
        /// as DeviceNotification and GetFile do right after use.
        /// </summary>
        private static sbyte* StringToPCHAR(string str)
        {
            return (sbyte*)(void*)Marshal.StringToHGlobalAnsi(str);
        }


        // The mobile-device library's functions, looked up once in the library loaded from _dllPath.
        private static delegate* unmanaged[Cdecl]<void*, uint, uint, uint, void**, int> AMDeviceNotificationSubscribe;
        private static delegate* unmanaged[Cdecl]<am_device*, int> AMDeviceConnect;
        private static delegate* unmanaged[Cdecl]<am_device*, int> AMDeviceStartSession;
        private static delegate* unmanaged[Cdecl]<am_device*, sbyte*, uint*, uint*, int> AMDeviceStartService;
        private static delegate* unmanaged[Cdecl]<uint, uint, afc_connection**, int> AFCConnectionOpen;
        private static delegate* unmanaged[Cdecl]<afc_connection*, sbyte*, ulong, ulong*, int> AFCFileRefOpen;
        private static delegate* unmanaged[Cdecl]<afc_connection*, ulong, long, ulong, int> AFCFileRefSeek;
        private static delegate* unmanaged[Cdecl]<afc_connection*, ulong, ulong*, int> AFCFileRefTell;
        private static delegate* unmanaged[Cdecl]<afc_connection*, ulong, byte*, uint*, int> AFCFileRefRead;
        private static delegate* unmanaged[Cdecl]<afc_connection*, ulong, int> AFCFileRefClose;

        /// <summary>
        /// The first wrapper of the process loads the mobile-device library at dllPath and
        /// subscribes to its device notifications; later ones share both.
        /// </summary>
        public CITMDWrapper(string dllPath)
        {
            _dllPath = dllPath;
            // Only the first wrapper reaches the load; if the load failed, the handle stays null
            // and the next constructor tries again.
            if (_iTunesMobileDevice != null)
                return;
            _iTunesMobileDevice = Module1.LoadLibrary(_dllPath);
            if (_iTunesMobileDevice == null)
                return;

            AMDeviceNotificationSubscribe = (delegate* unmanaged[Cdecl]<void*, uint, uint, uint, void**, int>)Module1.GetProcAddress(_iTunesMobileDevice, "AMDeviceNotificationSubscribe");
            AMDeviceConnect = (delegate* unmanaged[Cdecl]<am_device*, int>)Module1.GetProcAddress(_iTunesMobileDevice, "AMDeviceConnect");
            AMDeviceStartSession = (delegate* unmanaged[Cdecl]<am_device*, int>)Module1.GetProcAddress(_iTunesMobileDevice, "AMDeviceStartSession");
            AMDeviceStartService = (delegate* unmanaged[Cdecl]<am_device*, sbyte*, uint*, uint*, int>)Module1.GetProcAddress(_iTunesMobileDevice, "AMDeviceStartService");
            AFCConnectionOpen = (delegate* unmanaged[Cdecl]<uint, uint, afc_connection**, int>)Module1.GetProcAddress(_iTunesMobileDevice, "AFCConnectionOpen");
            AFCFileRefOpen = (delegate* unmanaged[Cdecl]<afc_connection*, sbyte*, ulong, ulong*, int>)Module1.GetProcAddress(_iTunesMobileDevice, "AFCFileRefOpen");
            AFCFileRefSeek = (delegate* unmanaged[Cdecl]<afc_connection*, ulong, long, ulong, int>)Module1.GetProcAddress(_iTunesMobileDevice, "AFCFileRefSeek");
            AFCFileRefTell = (delegate* unmanaged[Cdecl]<afc_connection*, ulong, ulong*, int>)Module1.GetProcAddress(_iTunesMobileDevice, "AFCFileRefTell");
            AFCFileRefRead = (delegate* unmanaged[Cdecl]<afc_connection*, ulong, byte*, uint*, int>)Module1.GetProcAddress(_iTunesMobileDevice, "AFCFileRefRead");
            AFCFileRefClose = (delegate* unmanaged[Cdecl]<afc_connection*, ulong, int>)Module1.GetProcAddress(_iTunesMobileDevice, "AFCFileRefClose");

            void* notification;
            // Runs after the lookups because the subscribed callback calls the resolved pointers.
            AMDeviceNotificationSubscribe((void*)Marshal.GetFunctionPointerForDelegate(notificationEvent), 0, 0, 0, &notification);
        }

        /// <summary>
        /// On a connected device (message 1): connects, starts a session and the file service and
        /// opens the file connection, then reports whether all of that worked.
        /// </summary>
        private static void DeviceNotification(am_device_notification_callback_info* info)
        {
            if (info->msg != 1)
                return;
            _connectedDevice = info->dev;

            uint serviceHandle;
            afc_connection* connection = null;
            sbyte* serviceName = StringToPCHAR("com.apple.afc");
            // The && chain stops at the first call that returns non-zero and leaves connection
            // null, so afcConnection is cleared and GetFile later returns false.
            bool servicesStarted = AMDeviceConnect(_connectedDevice) == 0
                && AMDeviceStartSession(_connectedDevice) == 0
                && AMDeviceStartService(_connectedDevice, serviceName, &serviceHandle, null) == 0
                && AFCConnectionOpen(serviceHandle, 0, &connection) == 0;
            Marshal.FreeHGlobal((System.IntPtr)serviceName);
            // Overwrites any earlier connection, so files are copied from the most recently
            // connected device.
            afcConnection = connection;

            raise_OnDeviceConnectedEvent(servicesStarted);
        }

        /// <summary>
        /// Copies the device file fnIn to fnOut in chunks, reporting (file size, bytes so far) after
        /// each; false with no device connected, a source that does not exist, or when cancelled.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool GetFile(string fnIn, string fnOut)
        {
            _cancelFileOperation = false;
            if (afcConnection == null)
                return false;

            ulong fileRef;
            sbyte* path = StringToPCHAR(fnIn);
            int error = AFCFileRefOpen(afcConnection, path, 1, &fileRef);
            Marshal.FreeHGlobal((System.IntPtr)path);
            if (error != 0)
                return false;

            ulong size, copied = 0;
            // Seeking to the end and telling the position gives the file size; the second seek
            // goes back to the start before reading.
            AFCFileRefSeek(afcConnection, fileRef, 0, 2);
            AFCFileRefTell(afcConnection, fileRef, &size);
            AFCFileRefSeek(afcConnection, fileRef, 0, 0);

            // 64 KB chunks: a 150000-byte file reads as 65536, 65536 and 18928 bytes when each
            // read fills the buffer, reporting (150000, 65536), (150000, 131072) and (150000,
            // 150000).
            byte[] buffer = new byte[0x10000];
            using (FileStream output = File.Create(fnOut))
            fixed (byte* data = buffer)
            {
                while (copied < size && !_cancelFileOperation)
                {
                    uint length = (uint)buffer.Length;
                    // A failed or empty read ends the loop early and leaves copied short of size,
                    // so the method returns false.
                    if (AFCFileRefRead(afcConnection, fileRef, data, &length) != 0 || length == 0)
                        break;
                    output.Write(buffer, 0, (int)length);
                    copied += length;
                    raise_OnCopyProgressIndicationEvent((uint)size, (uint)copied);
                }
            }
            AFCFileRefClose(afcConnection, fileRef);
            // An empty source skips the loop and returns true with an empty output file; a
            // cancelled or short copy leaves the partial output on disk and returns false.
            return copied == size;
        }

        /// \fn public bool GetFile(FileCopyInfo fci)
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetFile(FileCopyInfo fci)
        {
            // Joins with a single backslash, so a directory that already ends in one gives a
            // doubled separator.
            string fnOut = fci.DestinationDirectory + "\\" + fci.FileName;

            return GetFile(fci.FullSourcePath, fnOut);
        }

        /// \fn public void CancelFileOperation()
        public void CancelFileOperation()
        {
            // Only affects a copy that is already running, because GetFile clears the flag when it
            // starts.
            _cancelFileOperation = true;
        }
    }
}
