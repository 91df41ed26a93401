namespace Tormera.Devices.DataCollection.ADR.ADR6000
{
	/// <summary>
	/// Describes one detector of an ADR 6000 for the MainCnf template.
	/// </summary>
	internal class ChannelMetadata
	{
		/// <summary>
		/// Describes the detector with the given zero-based index.
		/// </summary>
		public ChannelMetadata(int detectorIndex)
		{
			// Each detector serves two lanes, so its first lane is twice its index.
			Channel = detectorIndex * 2;
		}

		/// <summary>
		/// The zero-based index of the detector's first lane.
		/// </summary>
		public int Channel { get; private set; }

		/// <summary>
		/// Whether the detector also serves the lane after <see cref="Channel"/>.
		/// </summary>
		public bool SecondLaneUsed { get; set; }
	}
}
