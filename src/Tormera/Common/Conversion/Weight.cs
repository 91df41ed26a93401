namespace Tormera.Common.Conversion
{
    /// <summary>
    /// Converts weights stored in kilograms.
    /// </summary>
    public class Weight : UnitConversion<WeightUnit>
    {
        protected override decimal StoredUnitsPer(WeightUnit unit)
        {
            return unit == WeightUnit.Pounds ? 0.45359237m : 1m;
        }
    }
}
