namespace Tormera.Common
{
    /// <summary>
    /// Receives a loaded file; the result tells the loader whether the file was taken.
    /// </summary>
    public delegate bool FileLoaderDelegate(object loadedFile);

    /// <summary>
    /// Loads files of one or more formats.
    /// </summary>
    public interface IFileLoader
    {
        /// <summary>
        /// Loads the file and hands it to the callback; returns false when the file is not of a format this loader reads.
        /// </summary>
        bool Load(string fileName, FileLoaderDelegate callback);

        /// <summary>
        /// Gets a name for the formats this loader reads.
        /// </summary>
        string Identifier { get; }

        /// <summary>
        /// Gets the filter for an open-file dialog, such as "Binned ADR Files (*.prn)|*.prn".
        /// </summary>
        string FilterString { get; }
    }
}
