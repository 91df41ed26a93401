namespace Tormera.Common
{
    /// <summary>
    /// A file of data read from a device.
    /// </summary>
    public interface IDataFile
    {
        /// <summary>
        /// Gets the name of the file the data was read from.
        /// </summary>
        string OriginalFileName { get; }
    }
}
