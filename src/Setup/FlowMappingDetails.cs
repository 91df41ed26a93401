/*
 * Holds a flow mapping as the inherited Data bytes and exposes it as a sequence of ints. The list
 * constructor narrows each value to a byte, and enumeration widens each stored byte back to an
 * int.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// Stores the flow mapping used for this data table
    /// </summary>
    public class FlowMappingDetails : AdrObjectBlock, IEnumerable<int>
    {
        public FlowMappingDetails() { }
        public FlowMappingDetails(IEnumerable<int> flowMapping)
        {
            Data = flowMapping.Select(s => (byte)s).ToArray();
        }

        #region IEnumerable<int> Members

        IEnumerator<int> IEnumerable<int>.GetEnumerator()
        {
            // Each stored byte is widened back to an int lazily as the caller enumerates.
            return Data.Select(v => (int)v).GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            // The non-generic enumerator delegates to the explicit generic implementation, so both
            // paths yield the same int values.
            return ((IEnumerable<int>)this).GetEnumerator();
        }

        #endregion

    }
}
