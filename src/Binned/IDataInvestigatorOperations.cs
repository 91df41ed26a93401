using System;

namespace Tormera.Devices.DataCollection.ADR.Binned
{
	/// <summary>
	/// Operations on binned data files. AppendFile may return null instead of a file, and the
	/// optional problem handler decides for each problem whether to continue or cancel, as
	/// ProblemResponse describes.
	/// </summary>
	public interface IDataInvestigatorOperations
	{
		/// <summary>
		/// Creates a new file by appending two data to files together.
		/// </summary>
		/// <param name="initialData">The initial data file against which the other file is to be appended</param>
		/// <param name="dataToAppend">The data file that will be appended to the end of the initial data file</param>
		/// <param name="dataInvestigatorProblemHandler">Optional custom problem handler</param>
		/// <returns>The appended data or null</returns>
		AdrBinnedDataFile AppendFile(AdrBinnedDataFile initialData, AdrBinnedDataFile dataToAppend, DataInvestigatorProblemHandler dataInvestigatorProblemHandler);

		/// <summary>
		/// Destructively adjusts the end time of the specified interval to the specified amount
		/// </summary>
		/// <param name="initialData">The BinnedDataFile containing the data to adjust</param>
		/// <param name="firstInterval">The first interval to adjust</param>
		/// <param name="adjustBy">The new value for the end time of the interval</param>
		void UpdateIntervalEndTime(AdrBinnedDataFile initialData, BinnedDataInterval firstInterval, TimeSpan adjustBy);
	}
}
