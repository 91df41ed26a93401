using System;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// Reads and writes the value of a <typeparamref name="TBlock"/> held in a setup collection.
    /// </summary>
    /// <typeparam name="TKey">The collection's identifier enumeration.</typeparam>
    /// <typeparam name="TValue">The type of value.</typeparam>
    /// <typeparam name="TBlock">The type of block that holds the value.</typeparam>
    public class SetupObjectValueReaderWriter<TKey, TValue, TBlock>
        where TKey : struct, Enum
        where TValue : struct
        where TBlock : SetupObjectValue<TValue>
    {
        /// <summary>
        /// Gets the value, or <c>null</c> when the block is absent or holds no value.
        /// </summary>
        public TValue? GetValue(SetupObjectCollection<TKey> collection, TKey key)
        {
            return (collection[key] as TBlock)?.Value;
        }

        /// <summary>
        /// Sets the value, creating the block when it is absent; <c>null</c> stores a <see cref="SetupObjectNullValue"/>.
        /// </summary>
        public void SetValue(SetupObjectCollection<TKey> collection, TKey key, TValue? value)
        {
            collection.SetBlockValue<TBlock>(key, value.HasValue, block => block.Value = value.Value);
        }
    }
}
