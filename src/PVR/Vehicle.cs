using System;
using System.Collections.Generic;
using System.Linq;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.PVR
{
    /// <summary>
    /// One vehicle record from a .pvr file. A detail the record did not carry stays null.
    /// </summary>
    public class Vehicle
    {
        #region Construction

        public Vehicle()
        {
            // A record holds at most 15 axle weights and 15 inter-axle spacings.
            Wheelbase = new int?[15];
            AxleWeight = new int?[15];
        }

        #endregion

        #region Properties

        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// The flow number counted across all arrays, from 0.
        /// </summary>
        public int FlowNumber { get; set; }

        /// <summary>
        /// The zero-based array of the flow: each array has a forward flow (even number) and a
        /// reverse flow (odd number).
        /// </summary>
        public int Lane => FlowNumber / 2;

        public bool Forward => FlowNumber % 2 == 0;

        public int? Channel { get; set; }

        public int? NumberOfAxles { get; set; }

        public int? Speed { get; set; }

        public int? Class { get; set; }

        public int? Headway { get; set; }

        public int? Gap { get; set; }

        public int? MagneticLength { get; set; }

        public int? WheelbaseLength { get; set; }

        /// <summary>
        /// Null means no flags at all.
        /// </summary>
        public VehicleStatusFlag? Status { get; set; }

        /// <summary>
        /// The status as four hex digits, or four blanks when there is none.
        /// </summary>
        public string StatusAsHex => Status == null ? "    " : ((int)Status).ToString("X4");

        public int? RoadTemperature { get; set; }

        public int? Number { get; set; }

        public int? GrossWeight { get; set; }

        /// <summary>
        /// Inter-axle spacings; element 0 is between the first and second axles.
        /// </summary>
        public int?[] Wheelbase { get; private set; }

        public int?[] AxleWeight { get; private set; }

        public ADRViolationFlag? ViolationFlags { get; set; }

        public int? Acceleration { get; set; }

        public int? SensorsUsed { get; set; }

        public List<CalibrationFactor> AutomaticCalibrationFactors { get; set; }

        public List<CalibrationFactor> TemperatureCalibrationFactors { get; set; }

        /// <summary>
        /// The details this vehicle holds, plus arrival date, time and flow, which every record has.
        /// </summary>
        public PvrVehicleDetailFlags Fields
        {
            get
            {
                // Indexed by PvrVehicleDetail; wheel weights are never kept. Detail k maps to flag
                // bit k + k / 7, which skips the AdditionalFlags bits 0x80 and 0x8000.
                object[] details =
                {
                    NumberOfAxles, Speed, Class, Headway, Gap, MagneticLength, WheelbaseLength, Status,
                    RoadTemperature, Number, GrossWeight, Wheelbase.FirstOrDefault(w => w != null),
                    AxleWeight.FirstOrDefault(w => w != null), null, ViolationFlags, Acceleration,
                    AutomaticCalibrationFactors, TemperatureCalibrationFactors, SensorsUsed
                };
                var fields = PvrVehicleDetailFlags.ArrivalDate | PvrVehicleDetailFlags.ArrivalTime | PvrVehicleDetailFlags.Flow;
                for (int k = 0; k < details.Length; k++)
                {
                    if (details[k] != null)
                        fields |= (PvrVehicleDetailFlags)(1 << (k + k / 7));
                }
                return fields;
            }
        }

        #endregion
    }
}
