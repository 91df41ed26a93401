namespace Tormera.Devices.DataCollection.ADR.ADR6000
{
	/// <summary>
	/// Describes one lane of an ADR 6000 for the MainCnf template.
	/// </summary>
	internal class LaneMetadata
	{
		/// <summary>
		/// The lane number, counting from 1.
		/// </summary>
		public int Index { get; set; }
	}
}
