/*
 * Reads the PVR-specific header after the common ADR header in a fixed order: format version,
 * vehicle information flags, classification scheme name, header information flags, the optional
 * blocks those flags select, and then the class mask for each sensor array. The flag fields are
 * kept so callers can ask which vehicle details and header blocks the file carries. ToString
 * prints the same parts back, in display order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Tormera.Common;
using Tormera.Data.Binary;
using Tormera.Devices.DataCollection.ADR.CommonHeader;

namespace Tormera.Devices.DataCollection.ADR.PVR
{
    public class PvrFileHeader : BaseFileHeader, IDataFile
    {
        readonly BYTEField version = new BYTEField();
        readonly StringField classificationScheme = new StringField(8, true, true);
        readonly ExtensibleFlagField vehicleInformationFlags = new ExtensibleFlagField(19);
        readonly ExtensibleFlagField headerInformationFlags = new ExtensibleFlagField(1);

        readonly Dictionary<PvrHeaderDetail, AdrLengthBlock> headerDetailBlocks = new Dictionary<PvrHeaderDetail, AdrLengthBlock>();
        /// <summary>
        /// Stays null until Read has run, so RecordedClasses and ToString depend on a prior Read.
        /// </summary>
        PvrClassMask classMask = null;

        public int PvrFormatVersion => version.Val;
        public string ClassificationScheme => classificationScheme.Value;

        /// <summary>
        /// Declared with new, so this hides the base Read: a call through a BaseFileHeader
        /// reference reads only the common part. The steps must stay in this order because each
        /// field is read from the stream one after another.
        /// </summary>
        public new void Read(Stream input)
        {
            base.Read(input);
            version.Read(input);
            vehicleInformationFlags.Read(input);
            classificationScheme.Read(input);
            headerInformationFlags.Read(input);
            ReadOptionalHeaderBlocks(input);
            ReadRecordedClassInformation(input);
        }

        private void ReadRecordedClassInformation(Stream input)
        {
            classMask = new PvrClassMask(input, NumberOfArrays);
        }

        private void ReadOptionalHeaderBlocks(Stream input)
        {
            // Enum.GetValues yields values in ascending numeric order. Each numeric value is also
            // the bit index tested in headerInformationFlags. The optional blocks are therefore
            // read in that order.
            foreach (PvrHeaderDetail detail in Enum.GetValues(typeof(PvrHeaderDetail)))
            {
                if (!headerInformationFlags[Convert.ToInt16(detail)])
                    continue;

                AdrLengthBlock block=null;
                switch (detail)
                {
                    case PvrHeaderDetail.MaximumLengths:
                        block = new PvrMaximumLengthBlock(input);
                        break;

                    case PvrHeaderDetail.RatioAndTimeout:
                        block = new PvrRatioAndTimeoutBlock(input);
                        break;

                    case PvrHeaderDetail.AlarmThresholds:
                        block = new AlarmThresholds(input);
                        break;

                    case PvrHeaderDetail.InitialCalibrationFactors:
                        block = new PvrInitialCalibrationBlock(input);
                        break;

                    case PvrHeaderDetail.AutomaticCalibrationFactors:
                        block = new PvrAutomaticCalibrationBlock(input);
                        break;

                    case PvrHeaderDetail.TemperatureCalibrationFactors:
                        block = new PvrTemperatureCalibrationBlock(input);
                        break;

                    // Detail kinds with no dedicated type are still built as a plain
                    // AdrLengthBlock from the stream, so they are stored and printed like the
                    // others.
                    default:
                        block = new AdrLengthBlock(input);
                        break;
                }

                headerDetailBlocks[detail] = block;
            }
        }

        /// <summary>
        /// Tests the flag whose index is the detail's numeric value.
        /// </summary>
        public bool VehiclesMayContain(PvrVehicleDetail detail)
        {
            return vehicleInformationFlags[Convert.ToInt16(detail)];
        }

        public bool Contains(PvrHeaderDetail headerDetail)
        {
            return headerInformationFlags[Convert.ToInt16(headerDetail)];
        }

        // ReSharper disable once ReturnTypeCanBeEnumerable.Global
        public Dictionary<PvrHeaderDetail, AdrLengthBlock> HeaderDetails => headerDetailBlocks;

        [TypeConverter(typeof(GenericExpandableObjectConverter<PvrAutomaticCalibrationBlock>))]
        public PvrAutomaticCalibrationBlock InitialAutomaticCalibrationFactors
        {
            get
            {
                // Returns null when the block is absent, and also when the stored block is not a
                // PvrAutomaticCalibrationBlock, because of the as cast.
                return headerDetailBlocks.ContainsKey(PvrHeaderDetail.AutomaticCalibrationFactors)
                    ? headerDetailBlocks[PvrHeaderDetail.AutomaticCalibrationFactors] as PvrAutomaticCalibrationBlock
                    : null;
            }
        }

        public Dictionary<int, BYTEFieldArray> RecordedClasses => classMask.Classes;

        public override string ToString()
        {
            var writer = new StringWriter();
            writer.Write(base.ToString());
            writer.WriteLine(PvrFileHeaderText.PvrFileHeader);
            writer.WriteLine(PvrFileHeaderText.PvrFileVersion, version.Val);
            // Prints one line per raw flag word, numbered from 1.
            for (int i = 0; i < vehicleInformationFlags.RawFlags.Length; ++i)
            {
                writer.WriteLine(PvrFileHeaderText.TypeInfoMaskFieldFormat, vehicleInformationFlags.RawFlags[i], i + 1);
            }

            writer.WriteLine(PvrFileHeaderText.ClassTableNameFieldFormat, classificationScheme.Value);

            OutputTextFromOptionalDataBlocks(writer);
            writer.WriteLine(classMask.ToString());

            return writer.ToString();
        }

        private void OutputTextFromOptionalDataBlocks(TextWriter writer)
        {
            foreach (PvrHeaderDetail detail in Enum.GetValues(typeof(PvrHeaderDetail)))
            {
                // Uses the same flag test as ReadOptionalHeaderBlocks, so after Read every flagged
                // detail has a stored block, and the blocks print in the order they were read.
                if (!headerInformationFlags[Convert.ToInt16(detail)])
                    continue;

                var block = headerDetailBlocks[detail];
                writer.WriteLine(block.ToString());
            }
        }
    }
}
