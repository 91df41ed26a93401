namespace Tormera.Devices.DataCollection.ADR.ADR6000
{
	/// <summary>
	/// Describes one flow of an ADR 6000 for the MainCnf template.
	/// </summary>
	internal class FlowMetadata
	{
		/// <summary>
		/// Describes a flow and the lane it belongs to.
		/// </summary>
		/// <param name="flowNumber">The flow number, counting from 1.</param>
		/// <param name="laneNumber">The lane number, counting from 1.</param>
		public FlowMetadata(int flowNumber, int laneNumber)
		{
			Number = flowNumber;
			Lane = laneNumber;
		}

		/// <summary>
		/// The flow number, counting from 1.
		/// </summary>
		public int Number { get; private set; }

		/// <summary>
		/// The number of the lane the flow belongs to, counting from 1.
		/// </summary>
		public int Lane { get; private set; }
	}
}
