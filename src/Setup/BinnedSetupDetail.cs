namespace Tormera.Devices.DataCollection.ADR.Setup
{
	/// <summary>
	/// The binned setup details.
	/// </summary>
	public enum BinnedSetupDetail
	{
		/// <summary>
		/// Whether or not binned data is to be recorded.
		/// </summary>
		/// <remarks>
		/// See the
		/// <see cref="IBinnedSetup.RecordBinnedData">IBinnedSetup.RecordBinnedData property</see>.
		/// </remarks>
		RecordBinnedData = 1,

		/// <summary>
		/// The date and time at which recording will commence.
		/// </summary>
		/// <remarks>
		/// See the
		/// <see cref="IBinnedSetup.RecordingStartTime">IBinnedSetup.RecordingStartTime property</see>.
		/// </remarks>
		RecordingStartTime = 2,

		/// <summary>
		/// The date and time at which the recording will end.
		/// </summary>
		/// <remarks>
		/// See the
		/// <see cref="IBinnedSetup.RecordingEndTime">IBinnedSetup.RecordingEndTime property</see>.
		/// </remarks>
		RecordingEndTime = 3,

		/// <summary>
		/// The main interval setting, in seconds.
		/// </summary>
		/// <remarks>
		/// See the <see cref="IBinnedSetup.MainInterval">IBinnedSetup.MainInterval property</see>.
		/// </remarks>
		MainInterval = 4,

		/// <summary>
		/// The number of peak intervals that have been defined.
		/// </summary>
		/// <remarks>
		/// See the
		/// <see cref="IBinnedSetup.NumberOfPeakIntervals">
		/// IBinnedSetup.NumberOfPeakIntervals property</see>.
		/// </remarks>
		NumberOfPeakIntervals = 5,

		/// <summary>
		/// The definition of any peak intervals that have been defined.
		/// </summary>
		/// <remarks>
		/// See the <see cref="IBinnedSetup.PeakIntervalDetails">IBinnedSetup.PeakIntervalDetails property</see>.
		/// </remarks>
		PeakIntervalDetails = 6,

		/// <summary>
		/// The list of active studies.
		/// </summary>
		/// <remarks>
		/// See the <see cref="IBinnedSetup.ActiveStudies">IBinnedSetup.ActiveStudies property</see>.
		/// </remarks>
		ActiveStudies = 7,

		/// <summary>
		/// The provided study details.
		/// </summary>
		/// <remarks>
		/// See the <see cref="IBinnedSetup.StudyDetails">IBinnedSetup.StudyDetails property</see> for a
		/// collection of study specific details.
		/// </remarks>
		StudyDetails = 8,
	}
}
