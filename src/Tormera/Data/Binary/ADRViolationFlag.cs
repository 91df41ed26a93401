using System;

namespace Tormera.Data.Binary
{
    /// <summary>
    /// The violations recorded for a vehicle, one bit each, as held in a 16-bit field.
    /// </summary>
    [Flags]
    public enum ADRViolationFlag : ushort
    {
        None = 0
    }
}
