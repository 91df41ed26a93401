namespace Tormera.Devices.DataCollection.ADR.Binned
{
	/// <summary>
	/// Custom method used for handing problems that may be encountered
	/// while manipulating a data file.
	/// </summary>
	/// <returns>
	/// A value of Continue if the operation can continue, or CancelOperation if
	/// the operation should be terminated.
	/// </returns>
	/// <param name="message">
	/// The message indicating the cause of the warning.
	/// </param>
	/// <param name="defaultProblemResponse">
	/// The default response the operation will take if the handler is not provided or
	/// returns a <see href="ProblemResponse.Default" />.
	/// </param>
	/// <example>
	/// <para>
	/// An example of a custom handler that asks the user whether or not to continue.
	/// </para>
	/// <code>
	/// using System;
	/// using Tormera.Devices.DataCollection.ADR.Binned;
	///
	///	private ProblemResponse OnProblemEncountered(string message, ProblemResponse defaultProblemResponse)
	///	{
	///		MessageBoxButtons buttons;
	///		string caption;
	///		MessageBoxIcon icon;
	///		DialogResult result;
	///		ProblemResponse problemResponse;
	/// 
	///		caption = "Operation Warning";
	///		buttons = MessageBoxButtons.YesNo;
	///		icon = MessageBoxIcon.Warning;
	/// 
	///		result = MessageBox.Show((message += "\n\nWould you like to continue operation?"), caption, buttons, icon);
	///		if (result == DialogResult.Yes) {
	///			problemResponse = ProblemResponse.Continue;
	///		} else {
	///			problemResponse = ProblemResponse.CancelOperation;
	///		}
	///    }
	/// </code>
	/// </example>
	///
	/// <seealso cref="AdrBinnedDataFile.ExecuteOperation(DataInvestigatorAction, AdrBinnedDataFile, AdrBinnedDataFile, DataInvestigatorProblemHandler)">ExecuteOperation(DataInvestigatorAction, AdrBinnedDataFile, AdrBinnedDataFile, DataInvestigatorProblemHandler)</seealso>
	/// <seealso cref="ProblemResponse">ProblemResponse</seealso>
	public delegate ProblemResponse DataInvestigatorProblemHandler(string message, ProblemResponse defaultProblemResponse);
}
