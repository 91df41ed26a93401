/*
 * A setup table of ArraySensorDetails entries that starts with no entries.
 */
namespace Tormera.Devices.DataCollection.ADR.Setup
{
    public class ArraySensorMappingTable : SetupObjectTable<ArraySensorDetails>
    {
        public ArraySensorMappingTable()
            : base(new ArraySensorDetails[] { })
        {
        }
    }
}
