/*
 * Decodes one vehicle record at a time from a binary stream into a Vehicle. A record starts with a
 * flag byte, a packed arrival time and a flow number, followed by the elements that the flag bits
 * select. Bit 7 of a flag byte chains to an extension block with its own flag and length bytes,
 * whose bits select the next seven element kinds. Each selected element is decoded by a reader
 * looked up in a table the constructor builds, and the axle-based readers depend on the axle count
 * having been read earlier in the same record. Errors inside a record surface as
 * FileReaderException, while a stream already exhausted at a record boundary yields null.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using log4net;
using Tormera.Common;
using BinaryData = Tormera.Data.Binary;

#endregion

namespace Tormera.Devices.DataCollection.ADR.PVR
{
    internal class AdrPvrStreamReader
    {
        /// <summary>
        /// Signature shared by every element reader: each consumes its element's bytes from input
        /// and stores the decoded value on vehicle.
        /// </summary>
        private delegate void ReadVehicleElement(BinaryReader input, Vehicle vehicle);

        /// <summary>
        /// Year applied to every decoded timestamp, because the packed time holds only month
        /// through tenths of a second.
        /// </summary>
        private readonly int _fullYear;
        /// <summary>
        /// ReadFlaggedElements looks up bit index plus block offset in this table, and a detail
        /// value with no entry is only logged.
        /// </summary>
        private readonly Dictionary<PvrVehicleDetail, ReadVehicleElement> _elementReaders;
        private readonly ILog _logger = LogManager.GetLogger(typeof(AdrPvrStreamReader));

        #region Construction

        /// <summary>
        /// Construct a new AdrPvrStreamReader object with the expected full year.
        /// </summary>
        /// <param name="expectedFullYear">Full year the file is expected to have sequential timestamps from.</param>
        public AdrPvrStreamReader(int expectedFullYear)
        {
            _fullYear = expectedFullYear;
            _elementReaders = new Dictionary<PvrVehicleDetail, ReadVehicleElement>();
            // An element with detail value v is selected by bit v % 7 of flag byte v / 7, so value
            // 9 would be bit 2 of the second flag byte.
            _elementReaders[PvrVehicleDetail.NumberOfAxles] = ReadNumberOfAxles;
            _elementReaders[PvrVehicleDetail.Speed] = ReadSpeed;
            _elementReaders[PvrVehicleDetail.Class] = ReadClass;
            _elementReaders[PvrVehicleDetail.Headway] = ReadHeadway;
            _elementReaders[PvrVehicleDetail.Gap] = ReadGap;
            _elementReaders[PvrVehicleDetail.MagneticLength] = ReadMagneticLength;
            _elementReaders[PvrVehicleDetail.WheelbaseLength] = ReadTotalWheelbase;
            _elementReaders[PvrVehicleDetail.Status] = ReadStatus;
            _elementReaders[PvrVehicleDetail.Temperature] = ReadTemperature;
            _elementReaders[PvrVehicleDetail.VehicleNumber] = ReadVehicleNumber;
            _elementReaders[PvrVehicleDetail.GrossWeight] = ReadGrossWeightField;
            _elementReaders[PvrVehicleDetail.InterAxleSpacing] = ReadAxleSpacingArray;
            _elementReaders[PvrVehicleDetail.AxleWeights] = ReadAxleWeightArray;
            _elementReaders[PvrVehicleDetail.WheelWeights] = SkipWheelWeights;
            _elementReaders[PvrVehicleDetail.ViolationCode] = ReadViolationCode;
            _elementReaders[PvrVehicleDetail.Acceleration] = ReadAcceleration;
            _elementReaders[PvrVehicleDetail.Autocalibration] = ReadCalibrationItems;
            _elementReaders[PvrVehicleDetail.SensorsUsed] = ReadSensorsUsed;

            // Default true, so ReadStatus reads the optional high status byte; when false, the
            // high byte is always treated as absent.
            StrictProcessing = true;
        }

        #endregion

        #region Properties

        public bool StrictProcessing { get; set; }

        #endregion  

        #region Private Methods

        private void ReadCalibrationItems(BinaryReader input, Vehicle vehicle)
        {
            List<CalibrationFactor> factors = new List<CalibrationFactor>();

            // The count is a single byte, so there are at most 255 factors, and each factor below
            // is five bytes: an ID byte, then the numerator and denominator as little-endian
            // UInt16 values.
            var factorCount = new BinaryData.BYTEField();
            factorCount.Read(input.BaseStream);

            for (int idx = 0; idx < factorCount.Val; idx++)
            {
                var factor = new CalibrationFactor();

                factor.Id = input.ReadByte();
                factor.Numerator = input.ReadUInt16();
                factor.Denominator = input.ReadUInt16();

                factors.Add(factor);
            }

            // Only ID 0xFF entries become automatic factors and only 0xFE entries become
            // temperature factors; factors with other IDs are read to keep the stream aligned and
            // then dropped, and a zero count leaves both lists empty.
            vehicle.AutomaticCalibrationFactors = factors.Where(s => s.Id == 0xFF).ToList();
            vehicle.TemperatureCalibrationFactors = factors.Where(s => s.Id == 0xFE).ToList();
        }

        private void SkipWheelWeights(BinaryReader input, Vehicle vehicle)
        {
            // The axle count must come from an earlier element of this record, because without it
            // the number of bytes to skip is unknown.
            if (!vehicle.NumberOfAxles.HasValue)
            {
                throw new ArgumentException("Cannot skip wheel weights if the number of axles is unknown.");
            }

            // Wheel weights take two bytes per axle and are discarded, so 5 axles skip 10 bytes;
            // the relative seek needs a seekable stream.
            int nBytes = vehicle.NumberOfAxles.Value * 2;
            input.BaseStream.Seek(nBytes, SeekOrigin.Current);
        }


        private void ReadViolationCode(BinaryReader input, Vehicle vehicle)
        {
            vehicle.ViolationFlags = (BinaryData.ADRViolationFlag)(input.ReadUInt16());
        }

        private void ReadAcceleration(BinaryReader input, Vehicle vehicle)
        {
            vehicle.Acceleration = input.ReadUInt16();
        }

        private void ReadAxleWeightArray(BinaryReader input, Vehicle vehicle)
        {
            if (!vehicle.NumberOfAxles.HasValue)
            {
                throw new ArgumentException("Cannot read axle weights if the number of axles is unknown.");
            }

            // Stops at 15 entries, the same bound that ReadAxleSpacingArray stores.
            for (int index = 0; (index < vehicle.NumberOfAxles) && (index < 15); index++)
            {
                try
                {
                    vehicle.AxleWeight[index] = input.ReadUInt16();
                }
                catch (Exception)
                {
                    // Logs which axle failed with a one-based index, then rethrows so that Read
                    // can wrap the error.
                    this._logger.DebugFormat("Caught exception attempting to read axle weight {0} for the vehicle that arrived at {1} with {2} axles", index + 1, vehicle.TimeStamp, vehicle.NumberOfAxles);
                    throw;
                }
            }
        }

        private void ReadAxleSpacingArray(BinaryReader input, Vehicle vehicle)
        {
            if (!vehicle.NumberOfAxles.HasValue)
            {
                throw new ArgumentException("Cannot read axle spacing information if the number of axles is unknown.");
            }


            // A vehicle with n axles has n - 1 spacings, so an axle count of 0 or 1 reads nothing.
            for (int index = 0; index < vehicle.NumberOfAxles.Value - 1; index++)
            {
                try
                {
                    //First off, if we're at the end of our memory buffer, then we should stop this business
                    if (index >= 15)
                    {
                        // Spacings past index 14 are still read so the stream stays aligned, but
                        // they are discarded; for example, 18 axles give 17 spacings, of which 15
                        // are stored and 2 skipped.
                        input.ReadUInt16();
                        continue;
                    }
                    vehicle.Wheelbase[index] = input.ReadUInt16();
                }
                catch (Exception)
                {
                    this._logger.DebugFormat("Caught exception attempting to read axle spacing {0} for the vehicle that arrived at {1} with {2} axles", index + 1, vehicle.TimeStamp, vehicle.NumberOfAxles);
                    throw;
                }
            }
        }


        private void ReadGrossWeightField(BinaryReader input, Vehicle vehicle)
        {
            // The gross weight uses the ADRData encoding, read directly from the underlying stream
            // rather than through the BinaryReader.
            BinaryData.ADRData gross = new BinaryData.ADRData(input.BaseStream);
            vehicle.GrossWeight = gross.Value;
        }


        private void ReadStatus(BinaryReader input, Vehicle vehicle)
        {
            byte statusLowByte = input.ReadByte();
            int statusHighByte = 0xFF;

            // A second byte follows only in strict mode and only when bit 7 of the low byte is
            // clear; otherwise the high byte is taken as 0xFF.
            if ((StrictProcessing) && ((statusLowByte & 0x80) == 0))
            {
                statusHighByte = input.ReadByte();
            }

            // Addition binds tighter than XOR, so the 16-bit word is inverted: low 0x85 alone
            // gives 0xFF85 and status 0x007A, while low 0x05 with high 0x12 gives 0x1205 and
            // status 0xEDFA.
            vehicle.Status = (VehicleStatusFlag)(0xFFFF ^ (statusHighByte * 0x100) + statusLowByte);
        }

        private void ReadTemperature(BinaryReader input, Vehicle vehicle)
        {
            vehicle.RoadTemperature = input.ReadByte();
        }

        private void ReadVehicleNumber(BinaryReader input, Vehicle vehicle)
        {
            vehicle.Number = input.ReadUInt16();
        }

        private void ReadNumberOfAxles(BinaryReader input, Vehicle vehicle)
        {
            vehicle.NumberOfAxles = input.ReadByte();
        }

        private void ReadSpeed(BinaryReader input, Vehicle vehicle)
        {
            vehicle.Speed = input.ReadUInt16();
        }


        private void ReadClass(BinaryReader input, Vehicle vehicle)
        {
            // The stored class is one-based, so raw byte 0 becomes class 1.
            vehicle.Class = input.ReadByte() + 1;
        }

        private void ReadHeadway(BinaryReader input, Vehicle vehicle)
        {
            vehicle.Headway = input.ReadUInt16();
        }

        private void ReadGap(BinaryReader input, Vehicle vehicle)
        {
            vehicle.Gap = input.ReadUInt16();
        }

        private void ReadMagneticLength(BinaryReader input, Vehicle vehicle)
        {
            vehicle.MagneticLength = input.ReadUInt16();
        }

        private void ReadTotalWheelbase(BinaryReader input, Vehicle vehicle)
        {
            vehicle.WheelbaseLength = input.ReadUInt16();
        }

        private void ReadSensorsUsed(BinaryReader input, Vehicle vehicle)
        {
            vehicle.SensorsUsed = input.ReadByte();
        }

        /// <summary>
        /// Reads from the provided Stream to create a Vehicle object.
        /// </summary>
        /// <param name="input">Stream containing the ADR PVR data</param>
        public Vehicle Read(Stream input)
        {
            // Returns null only when the stream is already exhausted before a record starts.
            return Read(new BinaryReader(input));
        }

        private Vehicle Read(BinaryReader reader)
        {
            // Kept only for the log message written when an extension block's length does not
            // match.
            long startOffset = reader.BaseStream.Position;
            Vehicle vehicle = new Vehicle();
            int elementOffset = 0;

            try
            {
                // An end of stream here reaches the outer handler and becomes a null result, which
                // marks a clean end of data.
                byte flagField = reader.ReadByte();

                try
                {
                    // The fixed header of a 4-byte packed time and a 1-byte flow number comes
                    // before the first block's elements, which use detail values 0 to 6.
                    vehicle.TimeStamp = ReadArrivalTime(reader);
                    vehicle.FlowNumber = reader.ReadByte();
                    ReadFlaggedElements(flagField, reader, vehicle, elementOffset);

                    // Bit 7 of each flag byte announces another block, and each extension block's
                    // bits 0 to 6 cover the next seven detail values.
                    while ((flagField & 0x80) != 0)
                    {
                        elementOffset += 7;
                        flagField = reader.ReadByte();
                        // The length counts the flag and length bytes themselves, so its minimum
                        // is 2; a length of 7 means 5 bytes of element data.
                        byte encodedLength = reader.ReadByte();

                        if (encodedLength < 2)
                        {
                            // This exception is itself caught by the general handler below and
                            // wrapped in a second FileReaderException.
                            throw new FileReaderException(String.Format("Encoded length field at offset {0} in file is less than the expected minimum value of 2.", reader.BaseStream.Position - 1));
                        }

                        long expectedEnd = reader.BaseStream.Position + encodedLength - 2;
                        ReadFlaggedElements(flagField, reader, vehicle, elementOffset);

                        if (reader.BaseStream.Position != expectedEnd)
                        {
                            _logger.DebugFormat("Vehicle starting at offset {0} (0x{0:X})) was a bit odd....", startOffset);
                            _logger.DebugFormat("End offset after reading optional vehicle elements starting at offset {0} did not match expected. (Offset was {1} and was expected to be {2}) Vehicle arrived at: {3}", elementOffset, reader.BaseStream.Position, expectedEnd, vehicle.TimeStamp);

                            // A short read is realigned by skipping to the declared end, so unread
                            // or unknown elements do not shift the next block; an overrun is only
                            // logged, and reading continues from the current position.
                            if (reader.BaseStream.Position < expectedEnd)
                            {
                                reader.BaseStream.Position = expectedEnd;
                            }
                        }
                    }
                }
                catch (EndOfStreamException)
                {
                    // Element readers log and rethrow, so an end of stream anywhere after the flag
                    // byte lands here and becomes a FileReaderException rather than a null result.
                    _logger.WarnFormat("The end of the file was reached part way through a vehicle. The invalid vehicle has been discarded.");
                    throw new FileReaderException("The end of the file was reached unexpectedly.");
                }
                catch (Exception exception)
                {
                    // Any other failure, including argument errors from a missing axle count or an
                    // invalid timestamp, is wrapped with the original exception as its inner
                    // exception.
                    throw new FileReaderException("The vehicle data appears to contain invalid entries.", exception);
                }
            }
            catch (EndOfStreamException)
            {
                return null;
            }

            return vehicle;
        }

        private void ReadFlaggedElements(byte flagField, BinaryReader input, Vehicle vehicle, int offset)
        {
            // Bit 7 is not examined here because Read uses it as the continuation flag.
            for (int bit = 0; bit < 7; bit++)
            {
                if ((flagField & (1 << bit)) == 0)
                {
                    continue;
                }

                // Bit plus offset gives the detail value; Read passes an offset that grows by 7
                // for each block.
                PvrVehicleDetail detail = (PvrVehicleDetail)(bit + offset);

                if (_elementReaders.ContainsKey(detail))
                {
                    try
                    {
                        _elementReaders[detail](input, vehicle);
                    }
                    catch (Exception exception)
                    {
                        string message = String.Format(CultureInfo.CurrentCulture, "Caught exception reading element {0} for the vehicle with arrival time {1}", detail, vehicle.TimeStamp);
                        _logger.Debug(message, exception);
                        throw;
                    }
                }
                else
                {
                    // When no reader exists, that element's bytes are not consumed; only inside an
                    // extension block does Read's length check skip over them.
                    _logger.WarnFormat("There is no element reader available for elements of type {0}", detail);
                }
            }
        }

        private DateTime ReadArrivalTime(BinaryReader input)
        {
            uint packedTime = input.ReadUInt32();

            // Bits 0-9 count tenths of a second within the minute, bits 10-15 hold minutes, 16-20
            // hours, 21-25 the day and 26-29 the month; bits 30-31 are ignored. A low field of 605
            // gives 60 seconds and 5 tenths.
            int tenths = Convert.ToInt16((packedTime & 0x3FF) % 10);
            int seconds = Convert.ToInt16((packedTime & 0x3FF) / 10);
            int minutes = Convert.ToInt16((packedTime & 0xFC00) >> 10);
            int hours = Convert.ToInt16((packedTime & 0x1F0000) >> 16);
            int day = Convert.ToInt16((packedTime & 0x3E00000) >> 21);
            int month = Convert.ToInt16((packedTime & 0x3C000000) >> 26);

            DateTime arrivalTime;

            try
            {
                // Tenths become milliseconds; a zero day or month, or seconds of 60 or more, makes
                // this constructor throw.
                arrivalTime = new DateTime(_fullYear, month, day, hours, minutes, seconds, tenths * 100);
            }
            catch (ArgumentOutOfRangeException exception)
            {
                string apparentTime = StringExtensions.FormatWith("{0}/{1}/{2} {3}:{4}:{5}.{6}!", _fullYear, month, day, hours, minutes, seconds, tenths);
                _logger.DebugFormat("File contained a vehicle with an apparent timestamp of: {0}!", apparentTime);

                // Only a seconds value of 60 or 61 is recovered; any other invalid part is
                // rethrown with the apparent time in the message.
                if (seconds < 60 || seconds > 61)
                {
                    throw new ArgumentOutOfRangeException(StringExtensions.FormatWith("Apparent vehicle timestamp of {0} does not represent a valid time.", apparentTime), exception);
                }

                // Builds the minute with zero seconds and then adds the seconds, so the time rolls
                // over: 12:34:60.5 becomes 12:35:00.5.
                arrivalTime = new DateTime(_fullYear, month, day, hours, minutes, 0, tenths * 100).AddSeconds(seconds);
            }

            return arrivalTime;
        }

        #endregion
    }
}
