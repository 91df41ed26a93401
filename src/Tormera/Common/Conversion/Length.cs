namespace Tormera.Common.Conversion
{
    /// <summary>
    /// Converts lengths stored in millimetres.
    /// </summary>
    public class Length : UnitConversion<LengthUnit>
    {
        protected override decimal StoredUnitsPer(LengthUnit unit)
        {
            return unit == LengthUnit.Feet ? 304.8m : 1000m;
        }
    }
}
