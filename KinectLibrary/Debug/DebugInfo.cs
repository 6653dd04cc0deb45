namespace SLA.KinectLibrary.Debug
{
	/// <summary>
	/// Which "key#value" debug values are logged; set by the debug window's check boxes.
	/// </summary>
	public static class DebugInfo
	{
		public static bool DebugWordsLeft { get; set; }
		public static bool DebugCost { get; set; }
		public static bool DebugSkeletonDist { get; set; }
		public static bool DebugMovement { get; set; }
		public static bool DebugHorizontal { get; set; }
		public static bool DebugVertical { get; set; }
	}
}
