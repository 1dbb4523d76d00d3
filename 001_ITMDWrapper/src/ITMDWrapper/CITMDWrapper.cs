using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ITMDWrapper
{
    public unsafe partial class CITMDWrapper
    {
        // these are class members
        private static CITMDWrapper.DeviceConnectedEventHandler _onDeviceConnected;
        /// <summary>
        /// Instance field, so each wrapper object reports progress only to its own subscribers.
        /// </summary>
        private CITMDWrapper.CopyProgressIndicationEventHandler _onCopyProgressIndication;
        private static bool _shuttingDown;
        private bool _cancelFileOperation;
        private string _dllPath;

        /// <summary>
        /// Static event: every subscriber hears about device connections, whichever instance it
        /// subscribed through.
        /// </summary>
        public static event DeviceConnectedEventHandler OnDeviceConnectedEvent
        {
            // Synchronized locks the type for a static accessor, so add and remove on the shared
            // delegate cannot interleave.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _onDeviceConnected += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _onDeviceConnected -= value; }
        }

        public event CopyProgressIndicationEventHandler OnCopyProgressIndicationEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _onCopyProgressIndication += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _onCopyProgressIndication -= value; }
        }

        static HINSTANCE__* _iTunesMobileDevice;
        private static afc_connection* afcConnection;
        private static am_device* _connectedDevice;
        /// <summary>
        /// Held in a static field so the delegate handed to native code stays reachable and is not
        /// collected while callbacks can still arrive.
        /// </summary>
        private static NotificationHandler notificationEvent = DeviceNotification;

        public delegate void DeviceConnectedEventHandler([MarshalAs(UnmanagedType.U1)] bool servicesStarted);
        public delegate void CopyProgressIndicationEventHandler(uint maximum, uint current);

        private static sbyte* StringToPCHAR(string str)
        {
            // Returns unmanaged memory from the global heap; the caller must release it with
            // Marshal.FreeHGlobal or it leaks.
            return (sbyte*)(void*)Marshal.StringToHGlobalAnsi(str);
        }


        /// \fn public bool GetFile(FileCopyInfo fci)
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetFile(FileCopyInfo fci)
        {
            string fnIn;
            fnIn = fci.FullSourcePath;

            string fnOut;
            // Destination is folder plus a backslash plus file name, e.g. "C:\\out" and "a.mp3"
            // give "C:\\out\\a.mp3"; a folder already ending in a backslash yields a doubled one.
            fnOut = fci.DestinationDirectory + "\\";
            fnOut += fci.FileName;

            return GetFile(fnIn, fnOut);
        }

        /// \fn public void CancelFileOperation()
        public void CancelFileOperation()
        {
            // Only sets a flag; the copy in progress must check it to stop, so cancellation is not
            // immediate.
            _cancelFileOperation = true;
        }
    }
}
