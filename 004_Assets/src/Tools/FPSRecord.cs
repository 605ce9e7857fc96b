namespace Tools
{
	/// <summary>
	/// Frame rates measured by <see cref="FPSWatcher"/> between StartRecording and StopRecording.
	/// </summary>
	public class FPSRecord
	{
		/// <summary>
		/// -1 means not measured, e.g. lowFps when no full interval ended.
		/// </summary>
		public float avgFps = -1f;
		public float lowFps = -1f;
		public float minFps = -1f;
	}
}
