/*
 * Raise the wrapper's two events, copying each handler list to a local first so a concurrent
 * unsubscribe cannot null it between the check and the call.
 */
using System.Runtime.InteropServices;

namespace ITMDWrapper
{
	public unsafe partial class CITMDWrapper
	{
		protected static void raise_OnDeviceConnectedEvent([MarshalAs(UnmanagedType.U1)] bool servicesStarted)
		{
			DeviceConnectedEventHandler handler = _onDeviceConnected;
			if (handler != null)
				handler(servicesStarted);
		}

		protected void raise_OnCopyProgressIndicationEvent(uint maximum, uint current)
		{
			CopyProgressIndicationEventHandler handler = _onCopyProgressIndication;
			if (handler != null)
				handler(maximum, current);
		}

	}
}
