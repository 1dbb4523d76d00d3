using System.Runtime.InteropServices;
using Microsoft.VisualC;

namespace ITMDWrapper
{
	public unsafe partial class CITMDWrapper
	{
		protected static void raise_OnDeviceConnectedEvent([MarshalAs(UnmanagedType.U1)] bool value0)
		{
			// Copying to a local first means a concurrent unsubscribe cannot null the delegate
			// between the check and the call.
			CITMDWrapper.DeviceConnectedEventHandler handler = CITMDWrapper._onDeviceConnected;
			if (handler != null)
				handler(value0);
		}

		protected void raise_OnCopyProgressIndicationEvent(uint value0, uint value1)
		{
			// Local copy guards against the handler list changing between the null check and the
			// call.
			CITMDWrapper.CopyProgressIndicationEventHandler handler = _onCopyProgressIndication;
			if (handler != null)
				handler(value0, value1);
		}

	}
}
