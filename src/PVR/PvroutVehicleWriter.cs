/*
 * Writes vehicle records as PVR text output. The constructor keeps, in a fixed order, only the
 * columns whose flag is set in the mask it is given. Each column pairs a header producer with a
 * value producer. WriteInformationFor writes the marker lines and the joined header, then for each
 * vehicle any calibration lines followed by one row of joined values. The unit fields are read
 * inside the value lambdas at write time, so changing them after construction affects later rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Tormera.Common;
using Tormera.Common.Converters;

namespace Tormera.Devices.DataCollection.ADR.PVR
{
    public class PvroutVehicleWriter
    {
        #region Vehicle Data Field Converter Parameters
        public SpeedConverterParameter SpeedConverterParameter = SpeedConverterParameter.MilesPerHour;
        public LengthConverterParameter LengthConverterParameter = LengthConverterParameter.TenthsOfFeet;
        public WeightConverterParameter WeightConverterParameter = WeightConverterParameter.TenthsOfKIPS;
        #endregion
        #region Active Vehicle Field Writing
        /// <summary>
        /// Wheelbase, headers
        /// </summary>
        private string GetAxleSpacings(Vehicle v)
        {
            // Emits 13 spacings: indices 0–8 are 3 characters wide and 9–12 are 4 wide, so
            // Wheelbase needs at least 13 entries.
            var list = Enumerable.Range(0, 13).Select(s => LengthConverter.GetConvertedValueField(v.Wheelbase[s], LengthConverterParameter, s < 9 ? 3 : 4));
            return string.Join(" ", list);
        }

        private string GetAxleSpacingHeader()
        {
            // Yields WB1 through WB13, numbered from one to line up with the 13 values from
            // GetAxleSpacings.
            var list = Enumerable.Range(1, 13).Select(s => string.Format("WB{0}", s));
            return string.Join(" ", list);
        }

        private string GetAxleWeightHeader()
        {
            // Yields AW1 through AW14, matching the 14 weights from GetAxleWeights.
            var list = Enumerable.Range(1, 14).Select(s => string.Format("AW{0}", s));
            return string.Join(" ", list);
        }

        private string GetAxleWeights(Vehicle v)
        {
            // Uses the same width rule as the spacings (3 up to index 8, then 4), so AxleWeight
            // needs at least 14 entries.
            var list = Enumerable.Range(0, 14).Select(s => WeightConverter.GetConvertedValueField(v.AxleWeight[s], WeightConverterParameter, s < 9 ? 3 : 4));
            return string.Join(" ", list);
        }
        #endregion
        #region Calibration Workers
        private string GetAutoCalibrationEntries(Vehicle vehicle)
        {
            // Returning null makes the caller's TextWriter.Write output nothing.
            if (vehicle.AutomaticCalibrationFactors == null)
                return null;
            StringBuilder sb = new StringBuilder();
            // Writes one line per factor; the array number is the lane plus one, so lane 0 gives
            // "ARRAY 1".
            foreach (CalibrationFactor f in vehicle.AutomaticCalibrationFactors)
                sb.AppendLine("{0},\"AUTO CALIBRATION FOR ARRAY {1}\",".FormatWith(f.DisplayValue, vehicle.Lane + 1));
            return sb.ToString();
        }

        private string GetTemperatureCalibrationEntries(Vehicle vehicle)
        {
            if (vehicle.TemperatureCalibrationFactors == null)
                return null;
            StringBuilder sb = new StringBuilder();
            foreach (CalibrationFactor f in vehicle.TemperatureCalibrationFactors)
                sb.AppendLine("{0},\"TEMPERATURE CALIBRATION FOR ARRAY {1}\",".FormatWith(f.DisplayValue, vehicle.Lane + 1));
            return sb.ToString();
        }

        #endregion

        #region Fields
        private readonly TextWriter writer;

        private readonly SpeedConverter SpeedConverter = new SpeedConverter();
        private readonly LengthConverter LengthConverter = new LengthConverter();
        private readonly WeightConverter WeightConverter = new WeightConverter();

        private readonly List<VehicleFieldWriter> activeFields;
        #endregion
        #region Constructor
        public PvroutVehicleWriter(TextWriter writer, PvrVehicleDetailFlags pvrVehicleDetailFlags)
        {
            this.writer = writer;
            // This array's order sets the column order of both the header and the rows, and the
            // flag filter keeps that order.
            activeFields = new VehicleFieldWriter[]
                {
                    new VehicleFieldWriter(PvrVehicleDetailFlags.ArrivalDate, () => "DD/MM/YY", (Vehicle v) => v.TimeStamp.ToString("dd/MM/yy", CultureInfo.InvariantCulture)),
                    new VehicleFieldWriter(PvrVehicleDetailFlags.ArrivalTime, () => "HH:MM:SS", (Vehicle v) => v.TimeStamp.ToString("HH:mm:ss", CultureInfo.InvariantCulture)),
                    new VehicleFieldWriter(PvrVehicleDetailFlags.Flow, () => "ARR", (Vehicle v) => string.Format("{0: 0}{1}", v.Lane + 1, (v.Forward ? "+" : "-"))),
                    new VehicleFieldWriter(PvrVehicleDetailFlags.Status, () => "STAT", (Vehicle v) => v.StatusAsHex),
                    new VehicleFieldWriter(PvrVehicleDetailFlags.VehicleNumber, () => "VEHNO", (Vehicle v) => v.Number.AsSimpleFieldOfWidth(5)),
                    new VehicleFieldWriter(PvrVehicleDetailFlags.Class, () => "CL", (Vehicle v) => v.Class.AsSimpleFieldOfWidth(2)),
                    new VehicleFieldWriter(PvrVehicleDetailFlags.Speed, () => "SPD", (Vehicle v) => SpeedConverter.GetConvertedValueField(v.Speed, SpeedConverterParameter, 3)),
                    new VehicleFieldWriter(PvrVehicleDetailFlags.MagneticLength, () => "LPL", (Vehicle v) => LengthConverter.GetConvertedValueField(v.MagneticLength, LengthConverterParameter, 3)),
                    new VehicleFieldWriter(PvrVehicleDetailFlags.GrossWeight, () => " GROSS", (Vehicle v) => WeightConverter.GetConvertedValueField(v.GrossWeight, WeightConverterParameter, 6)),
                    new VehicleFieldWriter(PvrVehicleDetailFlags.NumberOfAxles, () => "AX", (Vehicle v) => v.NumberOfAxles.AsSimpleFieldOfWidth(2)),
                    new VehicleFieldWriter(PvrVehicleDetailFlags.InterAxleSpacing, GetAxleSpacingHeader, GetAxleSpacings),
                    new VehicleFieldWriter(PvrVehicleDetailFlags.AxleWeights, GetAxleWeightHeader, GetAxleWeights)
                }.
                Where(p => (pvrVehicleDetailFlags & p.DetailFlag) != 0)
                .ToList();
        }
        #endregion
        #region Public Methods
        public void WriteInformationFor(IEnumerable<Vehicle> vehicles)
        {
            // The marker lines, then the header, come before any vehicle data.
            writer.WriteLine("099, \"[PVR HEADER STRING]\",");
            writer.WriteLine("\"{0}\",", HeaderString);
            writer.WriteLine("501, \"[START OF DATA]\",");
            foreach (var vehicle in vehicles)
            {
                // Calibration lines come from the vehicle's own Fields, not the constructor mask,
                // and are written just before that vehicle's data row.
                if ((vehicle.Fields & PvrVehicleDetailFlags.Autocalibration) != 0)
                    writer.Write(GetAutoCalibrationEntries(vehicle));
                if ((vehicle.Fields & PvrVehicleDetailFlags.TemperatureCalibration) != 0)
                    writer.Write(GetTemperatureCalibrationEntries(vehicle));
                // Null values are dropped, so no extra spaces appear, and each row ends with a
                // space. The header does not drop nulls, so a column that returns null leaves the
                // row shorter than the header.
                writer.WriteLine(string.Join(" ", activeFields.Select(s => s.GetValue(vehicle)).Where(p => p != null)) + " ");
            }
        }

        public string HeaderString
        {
            // Rebuilt on each read from the active columns, using the same order and separator as
            // the data rows.
            get { return string.Join(" ", activeFields.Select(s => s.GetHeader())); }
        }
        #endregion
        #region VehicleFieldWriter
        /// <summary>
        /// One output column: the flag that enables it, its header text and its per-vehicle value.
        /// </summary>
        private class VehicleFieldWriter
        {
            public VehicleFieldWriter(PvrVehicleDetailFlags detailFlag, Func<string> header, Func<Vehicle, string> value)
            {
                DetailFlag = detailFlag;
                GetHeader = header;
                GetValue = value;
            }
            #region Properties
            public PvrVehicleDetailFlags DetailFlag { get; private set; }
            public Func<string> GetHeader { get; private set; }
            public Func<Vehicle, string> GetValue { get; private set; }
            #endregion
        }
        #endregion
    }
}
