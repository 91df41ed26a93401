/*
 * Holds nine alarm limits covering wheel, axle, axle-group and gross weight, the bridge formula,
 * the speed range, and acceleration and deceleration. These are either supplied as values or
 * parsed from the Data bytes of the base block. Read and Write handle the nine fields in one fixed
 * order, so that order is the block's layout. ToString turns the fields into a report, using
 * weight and speed converters with per-field parameters. InitializeMembers must run before any
 * field is assigned or read, and both constructors call it first.
 */
#region Using Directives

using System;
using System.Globalization;
using System.IO;
using Tormera.Data.Binary;
using Converters = Tormera.Common.Converters;

#endregion

namespace Tormera.Devices.DataCollection.ADR.PVR
{
    public class AlarmThresholds : AdrLengthBlock
    {
        /// <summary>
        /// The int arguments go to the ADRData fields and the ushort arguments to the WORD fields;
        /// no range checks are made here.
        /// </summary>
        public AlarmThresholds(ushort maxWheelLoad, ushort maxAxleLoad, int maxAxleGrpLd,
                               int maxGrossWeight, int maxBridgeFrm, ushort maxSpeed,
                               ushort minSpeed, ushort acceleration, ushort deceleration)
        {
            // Creates the field objects that the assignments below write into; without it each
            // assignment would hit a null reference.
            InitializeMembers();

            MaxWheelLoad.Value = maxWheelLoad;
            MaxAxleLoad.Value = maxAxleLoad;
            MaxAxleGrpLd.Value = maxAxleGrpLd;
            MaxGrossWeight.Value = maxGrossWeight;
            MaxBridgeFrm.Value = maxBridgeFrm;
            wMaxSpeed.Value = maxSpeed;
            wMinSpeed.Value = minSpeed;
            wAcceleration.Value = acceleration;
            wDeceleration.Value = deceleration;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="input">A stream</param>
        public AlarmThresholds(Stream input) : base(input)
        {
            InitializeMembers();

            // Parses the fields from the Data bytes through a fresh MemoryStream starting at
            // position 0, not from input directly.
            MemoryStream stream = new MemoryStream(Data);
            Read(stream);
        }

        #region Properties

        /// <summary>
        /// Gets or sets Max Wheel Load
        /// </summary>
        public WORDField MaxWheelLoad { get; private set; }

        /// <summary>
        /// Gets or sets the MaxAxleLoad.
        /// </summary>
        public WORDField MaxAxleLoad { get; private set; }

        /// <summary>
        /// Gets or sets MaxAxleGrpLd.
        /// </summary>
        public ADRData MaxAxleGrpLd { get; private set; }

        /// <summary>
        /// Gets or sets MaxGrossWeight
        /// </summary>
        public ADRData MaxGrossWeight { get; private set; }

        /// <summary>
        /// Gets or sets MaxBridgeFrm
        /// </summary>
        public ADRData MaxBridgeFrm { get; private set; }

        /// <summary>
        /// Gets or sets wMaxSpeed
        /// </summary>
        public WORDField wMaxSpeed { get; private set; }

        /// <summary>
        /// Gets or sets wMinSpeed
        /// </summary>
        public WORDField wMinSpeed { get; private set; }

        /// <summary>
        /// Gets or sets wAcceleration
        /// </summary>
        public WORDField wAcceleration { get; private set; }

        /// <summary>
        /// Gets or sets wDeceleration
        /// </summary>
        public WORDField wDeceleration { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Field order is the binary layout: two WORDs, three ADRData values, then four WORDs;
        /// Write must keep the same order.
        /// </summary>
        public override void Read(Stream input)
        {
            MaxWheelLoad.Read(input);
            MaxAxleLoad.Read(input);
            MaxAxleGrpLd.Read(input);
            MaxGrossWeight.Read(input);
            MaxBridgeFrm.Read(input);
            wMaxSpeed.Read(input);
            wMinSpeed.Read(input);
            wAcceleration.Read(input);
            wDeceleration.Read(input);
        }

        /// <summary>
        /// Writes only the nine fields, in Read's order, and returns true without checking the
        /// individual writes.
        /// </summary>
        public override bool Write(Stream output)
        {
            MaxWheelLoad.Write(output);
            MaxAxleLoad.Write(output);
            MaxAxleGrpLd.Write(output);
            MaxGrossWeight.Write(output);
            MaxBridgeFrm.Write(output);
            wMaxSpeed.Write(output);
            wMinSpeed.Write(output);
            wAcceleration.Write(output);
            wDeceleration.Write(output);

            return true;
        }

        /// <summary>
        /// Builds a header line, then one line per field, with each AlarmThresholdsText format
        /// string receiving the converted value.
        /// </summary>
        public override String ToString()
        {
            StringWriter writer = new StringWriter();

            writer.WriteLine(AlarmThresholdsText.HeaderTitle);
            String insert;

            Converters.WeightConverter converter = new Converters.WeightConverter();
            Converters.SpeedConverter speedConverter = new Converters.SpeedConverter();

            // parameter for the converter should be null
            insert = (String)converter.Convert(MaxWheelLoad.Value, typeof(string), null, CultureInfo.CurrentCulture);
            writer.WriteLine(AlarmThresholdsText.MaxWheelWeightAttribute, insert);

            // parameter for the converter should be null
            insert = (String)converter.Convert(MaxAxleLoad.Value, typeof(string), null, CultureInfo.CurrentCulture);
            writer.WriteLine(AlarmThresholdsText.MaxAxleWeightAttribute, insert);


            // Group weight alone is converted to a decimal with the TenthsOfKIPS parameter, so its
            // format string receives a number rather than text.
            decimal dVal = (decimal)converter.Convert(MaxAxleGrpLd.Value, typeof(decimal), Converters.WeightConverterParameter.TenthsOfKIPS, CultureInfo.CurrentCulture);

            writer.WriteLine(AlarmThresholdsText.MaxGroupWeightAttribute, dVal);


            // MaxGrossWeight is written as Thousand of pounds
            insert = (String)converter.Convert(MaxGrossWeight.Value, typeof(string), Converters.WeightConverterParameter.GrossInKIPS, CultureInfo.CurrentCulture);
                    
            writer.WriteLine(AlarmThresholdsText.MaxGrossWeightAttribute, insert);

            // The bridge formula value passes the HundredthsOfHalfKilogram parameter to the weight
            // converter.
            insert = (String)converter.Convert(MaxBridgeFrm.Value, typeof(string), Converters.WeightConverterParameter.HundredthsOfHalfKilogram, CultureInfo.CurrentCulture);

            writer.WriteLine(AlarmThresholdsText.BridgeFormulaAttribute, insert);

            // MaxSpeed is written as mph, parameter for the converter should be null
            insert = (String)speedConverter.Convert(wMaxSpeed.Value, typeof(string), null, CultureInfo.CurrentCulture);
            writer.WriteLine(AlarmThresholdsText.MaxSpeedAttribute, insert);

            // MinSpeed is written as mph, parameter for the converter should be null
            insert = (String)speedConverter.Convert(wMinSpeed.Value, typeof(string), null, CultureInfo.CurrentCulture);
            writer.WriteLine(AlarmThresholdsText.MinSpeedAttribute, insert);

            // Acceleration and deceleration are printed as raw values without a converter.
            writer.WriteLine(AlarmThresholdsText.OverAcceleratedAttribute, wAcceleration.Value);


            // Write rather than WriteLine, so the report ends without a trailing newline.
            writer.Write(AlarmThresholdsText.OverDeceleratedAttribute, wDeceleration.Value);
            return writer.ToString();
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Replaces every field with a new empty instance, so calling this again discards values
        /// already read or assigned.
        /// </summary>
        protected void InitializeMembers()
        {
            MaxWheelLoad = new WORDField();
            MaxAxleLoad = new WORDField();
            MaxAxleGrpLd = new ADRData();
            MaxGrossWeight = new ADRData();
            MaxBridgeFrm = new ADRData();
            wMaxSpeed = new WORDField();
            wMinSpeed = new WORDField();
            wAcceleration = new WORDField();
            wDeceleration = new WORDField();
        }


        #endregion
    }
}
