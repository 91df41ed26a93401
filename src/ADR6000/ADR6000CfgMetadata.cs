namespace Tormera.Devices.DataCollection.ADR.ADR6000
{
	/// <summary>
	/// Values computed from a setup file for the MainCnf template, which reads them by name.
	/// </summary>
	internal class ADR6000CfgMetadata
	{
		/// <summary>
		/// The number of detectors; each serves up to two lanes.
		/// </summary>
		public int NumberOfDetectors { get; set; }

		/// <summary>
		/// The number of lanes in the forward direction.
		/// </summary>
		public int LanesForward { get; set; }

		/// <summary>
		/// The number of lanes in the reverse direction.
		/// </summary>
		public int LanesReverse { get; set; }

		/// <summary>
		/// The lane count as two digits, e.g. "05".
		/// </summary>
		public string LanesPadded { get; set; }

		/// <summary>
		/// One pivot point per gap between adjacent lanes.
		/// </summary>
		public int[] PivotPoints { get; set; }

		/// <summary>
		/// The serial port parameters, each pair preceded by a space.
		/// </summary>
		public string ChannelSetupParameters { get; set; }

		/// <summary>
		/// One entry per detector. The lower-case name is the one the template uses.
		/// </summary>
		public ChannelMetadata[] channels { get; set; }

		/// <summary>
		/// One entry per lane.
		/// </summary>
		public LaneMetadata[] Lanes { get; set; }

		/// <summary>
		/// Two entries per lane.
		/// </summary>
		public FlowMetadata[] Flows { get; set; }
	}
}
