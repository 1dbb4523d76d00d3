namespace ITMDWrapper
{
	/// <summary>
	/// A file to copy off the device: its path there, and the folder and name to copy it to.
	/// </summary>
	public class FileCopyInfo
	{
		public string FullSourcePath { get; set; }
		public string DestinationDirectory { get; set; }
		public string FileName { get; set; }
	}
}
