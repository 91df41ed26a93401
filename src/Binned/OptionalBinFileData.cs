namespace Tormera.Devices.DataCollection.ADR.Binned
{
	/// <summary>
	/// The optional file data enumeration is used to specify which optional file
	/// data is to be copied from a base file to an object file within the
	/// <see href="BinnedDataInterval.CopyOptionalDataFrom(BinnedDataInterval, OptionalBinFileData)" />
	/// function.
	/// </summary>
	/// 
	/// <seealso cref="BinnedDataInterval.CopyOptionalDataFrom(BinnedDataInterval, OptionalBinFileData)">BinnedDataInterval.CopyOptionalDataFrom(BinnedDataInterval, OptionalBinFileData)</seealso>
	public enum OptionalBinFileData
	{
		/// <summary>
		/// Specifies the max info data to be copied in the
		/// <see href="BinnedDataInterval.CopyOptionalDataFrom(BinnedDataInterval, OptionalBinFileData)" />.
		/// </summary>
		/// 
		/// <seealso cref="BinnedDataInterval.CopyOptionalDataFrom(BinnedDataInterval, OptionalBinFileData)">BinnedDataInterval.CopyOptionalDataFrom(BinnedDataInterval, OptionalBinFileData)</seealso>
		MaxInfo,

		/// <summary>
		/// Specifies the axle count info data to be copied in the
		/// <see href="BinnedDataInterval.CopyOptionalDataFrom(BinnedDataInterval, OptionalBinFileData)" />.
		/// </summary>
		/// 
		/// <seealso cref="BinnedDataInterval.CopyOptionalDataFrom(BinnedDataInterval, OptionalBinFileData)">BinnedDataInterval.CopyOptionalDataFrom(BinnedDataInterval, OptionalBinFileData)</seealso>
		AxleCountInfo,

		/// <summary>
		/// Specifies the bin filter info data to be copied in the
		/// <see href="BinnedDataInterval.CopyOptionalDataFrom(BinnedDataInterval, OptionalBinFileData)" />.
		/// </summary>
		/// 
		/// <seealso cref="BinnedDataInterval.CopyOptionalDataFrom(BinnedDataInterval, OptionalBinFileData)">BinnedDataInterval.CopyOptionalDataFrom(BinnedDataInterval, OptionalBinFileData)</seealso>
		BinFilterInfo,

		/// <summary>
		/// Specifies the presence info data file data to be copied in the
		/// <see href="BinnedDataInterval.CopyOptionalDataFrom(BinnedDataInterval, OptionalBinFileData)" />.
		/// </summary>
		/// 
		/// <seealso cref="BinnedDataInterval.CopyOptionalDataFrom(BinnedDataInterval, OptionalBinFileData)">BinnedDataInterval.CopyOptionalDataFrom(BinnedDataInterval, OptionalBinFileData)</seealso>
		PresenceInfo
	}
}
