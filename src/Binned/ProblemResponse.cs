namespace Tormera.Devices.DataCollection.ADR.Binned
{
	/// <summary>
	/// Enumeration is used to indicate the severity of a warning.  This value is
	/// returned by the <see cref="DataInvestigatorProblemHandler" /> method to advise whether
	/// to continue operation or not.
	/// <para>
	/// Any value besides Continue is considered a CancelOperation by the
	/// <see cref="AdrBinnedDataFile.ExecuteOperation(DataInvestigatorAction, AdrBinnedDataFile, AdrBinnedDataFile, DataInvestigatorProblemHandler)" /> method.
	/// </para>
	/// </summary>
	/// 
	/// <seealso cref="DataInvestigatorProblemHandler">DataInvestigatorProblemHandler</seealso>
	public enum ProblemResponse
	{
		/// <summary>
		/// Indicates the operation should continue using default behavior.
		/// </summary>
		Continue = 0,

		/// <summary>
		/// Indiates the operation should terminate immediately upon encountering the
		/// warning and cleanup properly.
		/// </summary>
		CancelOperation = 1
	}
}
