/*
 * Exposes the inherited Data block as a sequence of integers by casting each element to int; the
 * non-generic enumerator forwards to the generic one, so both yield the same values.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    public class ArraySensorDetails : AdrObjectBlock, IEnumerable<int>
    {
        #region IEnumerable<int> Members

        IEnumerator<int> IEnumerable<int>.GetEnumerator()
        {
            return Data.Select(v => (int)v).GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable<int>)this).GetEnumerator();
        }

        #endregion
    }
}
