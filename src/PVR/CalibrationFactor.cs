/*
 * Holds one calibration factor's ID and ratio parts; DisplayValue divides them as decimals, so 3
 * over 2 shows 1.500000.
 */
using System;
using System.Globalization;

namespace Tormera.Devices.DataCollection.ADR.PVR
{
    public class CalibrationFactor
    {
        public int Id { get; set; }

        public int Numerator { get; set; }

        public int Denominator { get; set; }

        public string DisplayValue
        {
            get { return String.Format(CultureInfo.InvariantCulture, "{0:F6}", (decimal)Numerator / (decimal)Denominator); }
        }
    }
}
