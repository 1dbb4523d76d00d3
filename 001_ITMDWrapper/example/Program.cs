using System;
using System.IO;
using ITMDWrapper;

// Copies one file off the device: CopyExample DEVICE-PATH DESTINATION-FOLDER
// (the stand-in's device is the folder named by MOBILE_DEVICE_DIR).
static class Program
{
	static int Main(string[] args)
	{
		if (args.Length != 2) {
			Console.WriteLine("usage: CopyExample DEVICE-PATH DESTINATION-FOLDER");
			return 2;
		}
		CITMDWrapper.OnDeviceConnectedEvent += started => Console.WriteLine("device connected, services started: {0}", started);
		CITMDWrapper wrapper = new CITMDWrapper(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MobileDevice.dll"));
		wrapper.OnCopyProgressIndicationEvent += (maximum, current) => Console.WriteLine("copied {0} of {1} bytes", current, maximum);

		bool copied = wrapper.GetFile(new FileCopyInfo {
			FullSourcePath = args[0], DestinationDirectory = args[1], FileName = Path.GetFileName(args[0]) });
		Console.WriteLine("GetFile: {0}", copied);
		return copied ? 0 : 1;
	}
}
