using System;
using System.Collections.Generic;
using System.Linq;
using Tormera.Common;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// The blocks of a setup collection or table, kept in order of their number. A block's changes are passed on
    /// with its number while it is stored.
    /// </summary>
    internal class SetupBlockStore<TBlock> : SortedDictionary<int, TBlock>
        where TBlock : class
    {
        private readonly Action<int, SettingChangeEventArgs> _blockChanged;

        /// <param name="blockChanged">Receives the number of a block that changed and the change.</param>
        internal SetupBlockStore(Action<int, SettingChangeEventArgs> blockChanged)
        {
            _blockChanged = blockChanged;
        }

        internal TBlock Find(int key) => TryGetValue(key, out var block) ? block : null;

        internal void Store(int key, TBlock block)
        {
            Detach(key);
            this[key] = block;
            if (block is IRaisesChanged raisesChanged)
            {
                raisesChanged.Changed += BlockChanged;
            }
        }

        internal void Detach(int key)
        {
            if (Find(key) is IRaisesChanged raisesChanged)
            {
                raisesChanged.Changed -= BlockChanged;
            }
            Remove(key);
        }

        internal void DetachAll()
        {
            foreach (var key in Keys.ToList())
            {
                Detach(key);
            }
        }

        private void BlockChanged(object sender, SettingChangeEventArgs e)
        {
            foreach (var pair in this.Where(pair => ReferenceEquals(pair.Value, sender)).ToList())
            {
                _blockChanged(pair.Key, e);
            }
        }
    }
}
