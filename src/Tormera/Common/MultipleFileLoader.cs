using System.Collections.Generic;
using System.Linq;

namespace Tormera.Common
{
    /// <summary>
    /// Loads a file with the first of several loaders that can read it.
    /// </summary>
    public class MultipleFileLoader : IFileLoader
    {
        /// <summary>
        /// The loaders, in the order they were added.
        /// </summary>
        private readonly List<IFileLoader> _loaders = new List<IFileLoader>();

        /// <summary>
        /// Adds a loader; loaders are tried in the order they were added.
        /// </summary>
        /// <param name="loader">The loader.</param>
        public void Add(IFileLoader loader)
        {
            _loaders.Add(loader);
        }

        #region IFileLoader Members

        /// <summary>
        /// Loads the file with each loader in turn until one returns true.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="callback">The callback that receives the loaded file.</param>
        /// <returns><see langword="true"/> if one of the loaders loaded the file; otherwise <see langword="false"/>.</returns>
        public bool Load(string fileName, FileLoaderDelegate callback)
        {
            return _loaders.Any(loader => loader.Load(fileName, callback));
        }

        /// <summary>
        /// Gets the identifiers of the loaders, joined by commas.
        /// </summary>
        public string Identifier
        {
            get { return string.Join(",", _loaders.Select(loader => loader.Identifier)); }
        }

        /// <summary>
        /// Gets the filter strings of the loaders, joined into one open-file dialog filter.
        /// </summary>
        public string FilterString
        {
            get { return string.Join("|", _loaders.Select(loader => loader.FilterString)); }
        }

        #endregion
    }
}
