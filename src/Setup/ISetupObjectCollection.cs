namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// A collection of setup blocks addressed by the names of their identifiers, as a property grid needs.
    /// </summary>
    public interface ISetupObjectCollection
    {
        /// <summary>
        /// Adds the named block with its default value when it is absent.
        /// </summary>
        void CreateIfNotPresent(string name);

        /// <summary>
        /// Gets the named block, or <c>null</c> when it is absent.
        /// </summary>
        object this[string name] { get; }

        /// <summary>
        /// Removes the named block.
        /// </summary>
        void Remove(string name);
    }
}
