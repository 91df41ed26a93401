namespace Tormera.Common.Conversion
{
    /// <summary>
    /// Converts speeds stored in millimetres per second.
    /// </summary>
    public class Speed : UnitConversion<SpeedUnit>
    {
        protected override decimal StoredUnitsPer(SpeedUnit unit)
        {
            return unit == SpeedUnit.MilesPerHour ? 447.04m : 1000000m / 3600m;
        }
    }
}
