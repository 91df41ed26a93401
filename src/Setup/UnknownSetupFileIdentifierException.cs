namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// A setup block carries an identifier its collection does not define.
    /// </summary>
    public class UnknownSetupFileIdentifierException : FileReaderException
    {
        /// <summary>
        /// Describes the unknown identifier.
        /// </summary>
        /// <param name="message">A description of the exception.</param>
        public UnknownSetupFileIdentifierException(string message)
            : base(message)
        {
        }
    }
}
