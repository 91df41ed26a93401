/*
 * An initially empty table of ArrayDetails entries whose TableEntryName is "Array" instead of the
 * inherited one.
 */
using System;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    public class ArrayTable : SetupObjectTable<ArrayDetails>
    {
        protected internal override string TableEntryName
        {
            get { return ("Array"); }
        }

        public ArrayTable()
            : base(new ArrayDetails[] { })
        {
        }
    }
}
