/*
 * Names the predefined binned studies, from plain volume to gross weight.
 */
namespace Tormera.Devices.DataCollection.ADR.Binned
{
	public enum StandardBinnedStudy
	{
		Volume,
		ClassByLane,
		SpeedByLane,
		ClassBySpeedByLane,
		GrossWeightByClassByChannel,
	}
}
