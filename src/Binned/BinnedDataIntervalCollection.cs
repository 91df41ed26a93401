using System.Collections.Generic;

namespace Tormera.Devices.DataCollection.ADR.Binned
{
    /// <summary>
    /// The intervals of a binned file, in time order.
    /// </summary>
    public class BinnedDataIntervalCollection : List<BinnedDataInterval>
    {
    }
}
