/*
 * Tests the device-copy wrapper against a folder that plays the device. One fixture creates the
 * folder, points MOBILE_DEVICE_DIR at it, subscribes to the static connection event and then
 * builds the wrapper that every test shares. Before each test, song.mp3 is rewritten with seeded
 * random bytes. Each copy then goes to a fresh subfolder, and the tests check the copied bytes,
 * the progress reports, cancellation and a missing source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ITMDWrapper;
using Xunit;

// The device of the stand-in (stubs/mobiledevice.c) is a folder; the wrapper subscribes once per
// process, so one wrapper, made after OnDeviceConnectedEvent is subscribed, serves every test.
public class DeviceFixture
{
	public readonly string Device = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
	public readonly List<bool> Connected = new List<bool>();
	public readonly CITMDWrapper Wrapper;

	public DeviceFixture()
	{
		// The variable has to be set before the wrapper is constructed, because the device folder
		// is read from it.
		Environment.SetEnvironmentVariable("MOBILE_DEVICE_DIR", Device);
		CITMDWrapper.OnDeviceConnectedEvent += Connected.Add;
		Wrapper = new CITMDWrapper(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MobileDevice.dll"));
	}
}

public class CITMDWrapperTests : IClassFixture<DeviceFixture>
{
	private readonly DeviceFixture device;
	private readonly byte[] content = new byte[150000];

	public CITMDWrapperTests(DeviceFixture device)
	{
		this.device = device;
		// A fixed seed of 7 gives the same 150000 bytes on every construction, so each test sees
		// identical content.
		new Random(7).NextBytes(content);
		File.WriteAllBytes(Path.Combine(device.Device, "song.mp3"), content);
	}

	private FileCopyInfo CopyOf(string source)
	{
		return new FileCopyInfo {
			FullSourcePath = source,
			DestinationDirectory = Directory.CreateDirectory(Path.Combine(device.Device, Guid.NewGuid().ToString())).FullName,
			FileName = "out.mp3"
		};
	}

	[Fact]
	public void TheConnectedDeviceIsReportedWithItsServicesStarted()
	{
		Assert.Equal(new[] { true }, device.Connected);
	}

	[Fact]
	public void GetFileCopiesTheDeviceFileReportingProgress()
	{
		var progress = new List<uint>();
		device.Wrapper.OnCopyProgressIndicationEvent += (maximum, current) => {
			Assert.Equal((uint)content.Length, maximum);
			progress.Add(current);
		};
		FileCopyInfo copy = CopyOf("/song.mp3");

		Assert.True(device.Wrapper.GetFile(copy));
		Assert.Equal(content, File.ReadAllBytes(Path.Combine(copy.DestinationDirectory, copy.FileName)));
		// Progress arrives in 65536-byte chunks, so 150000 bytes report 65536, then 131072, then
		// 150000; every report carries the full length as its maximum.
		Assert.Equal(new uint[] { 65536, 131072, 150000 }, progress);
	}

	[Fact]
	public void CancelFromAProgressHandlerStopsTheCopyAndTheNextOneRuns()
	{
		int chunks = 0;
		device.Wrapper.OnCopyProgressIndicationEvent += (maximum, current) => {
			// Cancelling on the first report makes GetFile return false after one chunk, and the
			// second GetFile returning true shows that the cancel does not carry over.
			if (++chunks == 1)
				device.Wrapper.CancelFileOperation();
		};

		Assert.False(device.Wrapper.GetFile(CopyOf("/song.mp3")));
		Assert.Equal(1, chunks);
		Assert.True(device.Wrapper.GetFile(CopyOf("/song.mp3")));
	}

	[Fact]
	public void GetFileOfAMissingSourceFails()
	{
		Assert.False(device.Wrapper.GetFile(CopyOf("/no-such-song.mp3")));
	}
}
