namespace Tormera.Devices.DataCollection.ADR.Loaders
{
	/// <summary>
	/// Represents the mechanism of loading an ADR data file
	/// into memory.
	/// </summary>
	public interface IFileLoader<TFileObject>
		where TFileObject:class
	{
		/// <summary>
		/// Tries the load file.
		/// </summary>
		/// <param name="path">The path where the file should be loaded from.</param>
		/// <param name="file">The file.</param>
		/// <returns>true if the file is successfully loaded; otherwise false.</returns>
		bool TryLoadFile(string path, out TFileObject file);
	}
}
