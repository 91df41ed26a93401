/*
 * Loads a PVR file by reading the inherited header first, then passing the rest of the stream
 * record by record through an AdrPvrStreamReader into Vehicles until the reader returns null.
 * Flags in the header decide which vehicle fields are reported. ToString builds a text export: a
 * version line, unit lines, the header text and then every vehicle through PvroutVehicleWriter.
 * Read errors other than FileReaderException are wrapped as FatalFileReaderException.
 * GetDetailsForFlow maps a file-wide flow number onto one sensor array from the header's
 * BasicArrayInfo.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;
using Tormera.Common;
using Tormera.Core;
using Tormera.Common.Converters;
using Tormera.Data.Binary;
using Tormera.Devices.DataCollection.ADR.Properties;

namespace Tormera.Devices.DataCollection.ADR.PVR
{
    public sealed class PvrDataFile : PvrFileHeader, IDataFile
    {
        private readonly ILog _logger = LogManager.GetLogger(typeof(PvrDataFile));

        /// <summary>
        /// MinValue means "not yet worked out"; ActualFinished fills this on first access and keeps
        /// it, so later changes to Finished or Vehicles, for example through AddRange, do not
        /// change it.
        /// </summary>
        private DateTime _actualFinished = DateTime.MinValue;

        public PvrDataFile()
        {
            Vehicles = new VehicleList();
        }

        public VehicleList Vehicles { get; private set; }

        public DateTime ActualFinished
        {
            get
            {
                if (_actualFinished == DateTime.MinValue)
                {
                    // A set Finished gives an end one millisecond earlier. Finished equal to
                    // MaxValue means no end time, so the latest vehicle timestamp is used instead;
                    // with no vehicles, LastVehicleArrived returns Finished, and the result is
                    // MaxValue.
                    _actualFinished = Finished != DateTime.MaxValue
                        ? Finished.AddMilliseconds(-1)
                        : LastVehicleArrived;
                }
                return _actualFinished;
            }
        }

        public DateTime LastVehicleArrived
        {
            get
            {
                return Vehicles == null || Vehicles.Count == 0
                    ? Finished
                    : Vehicles.Max(a => a.TimeStamp);
            }
        }

        public PvrVehicleDetailFlags Fields { get; private set; }

        public void Read(Stream input)
        {
            try
            {
                // The header is read first because it moves the stream up to the vehicle records
                // and supplies Started, FirmwareVersionNumeric and the flags used below.
                base.Read(input);
                _logger.DebugFormat("File source: {0}", FirmwareVersion);

                // Set the fields we want by merging the present in file with the ones we need.
                Fields = GetVehicleDetailFlagsFromHeader()
                         | PvrVehicleDetailFlags.ArrivalDate
                         | PvrVehicleDetailFlags.ArrivalTime
                         | PvrVehicleDetailFlags.Flow;

                var reader = new AdrPvrStreamReader(Started.Year);
                // Strict processing is turned off only for firmware numbers strictly between 1000
                // and 4898; both 1000 and 4898 keep the reader's default.
                if (FirmwareVersionNumeric > 1000 && FirmwareVersionNumeric < 4898)
                    reader.StrictProcessing = false;

                // A null result is the only end-of-data signal this loop recognises.
                var item = reader.Read(input);
                while (item != null)
                {
                    Vehicles.Add(item);
                    item = reader.Read(input);
                }
            }
            catch (FileReaderException)
            {
                // A bare throw passes a FileReaderException on unchanged and keeps its stack
                // trace; only other exception types get wrapped below.
                throw;
            }
            catch (Exception ex)
            {
                throw new FatalFileReaderException("Unable to read data as PVR", ex);
            }
        }

        public bool PerformValidation(ValidationFailureHandler failureHandler, IContext validationContext)
        {
            return base.PerformValidation(failureHandler, validationContext);
        }

        /// <summary>
        /// Flow numbers are zero-based and run across all arrays. The method subtracts each array's
        /// flow count until the remainder fits. Example: arrays with 4 and 3 flows and flowNumber
        /// 5. Since 5 is not below 4, the method moves to array 1 and the remainder becomes 1.
        /// Since 1 &lt; 3 it stops, giving array index 1 and local flow 1. A flowNumber of 0
        /// returns array 0 without reading its count.
        /// </summary>
        public FlowDetails GetDetailsForFlow(int flowNumber)
        {
            int currentArrayIndex = 0;
            var currentArray = BasicArrayInfo.Entries[currentArrayIndex];
            while (flowNumber > 0)
            {
                var numberOfFlowsForSensor = currentArray.FlowsForArray();
                if (flowNumber < numberOfFlowsForSensor)
                {
                    // Found the right sensor data in this access
                    break;
                }
                // Where are the rest of the flows - on the next sensor array!
                ++currentArrayIndex;
                currentArray = BasicArrayInfo.Entries[currentArrayIndex];
                flowNumber -= numberOfFlowsForSensor;
            }

            return new FlowDetails(currentArray, currentArrayIndex, flowNumber);
        }

        protected override DataFileType GetFileType()
        {
            return DataFileType.PVR;
        }

        /// <summary>
        /// Appends the vehicles and moves Finished forward to the latest added timestamp, but only
        /// when that timestamp is later. Finished never moves earlier. An empty sequence leaves
        /// Finished unchanged.
        /// </summary>
        public void AddRange(System.Collections.Generic.IEnumerable<Vehicle> vehicles)
        {
            DateTime finished = DateTime.MinValue;
            foreach (var vehicle in vehicles)
            {
                Vehicles.Add(vehicle);
                if (finished < vehicle.TimeStamp)
                {
                    finished = vehicle.TimeStamp;
                }
            }
            if (finished > DateTime.MinValue && finished > Finished)
                Finished = finished;
        }

        /// <summary>
        /// Each line is a value followed by a quoted label and a trailing comma. The unit names are
        /// resource strings looked up by the application's default converter keys.
        /// </summary>
        public override string ToString()
        {
            var writer = new StringWriter();
            var asm = Assembly.GetExecutingAssembly();
            writer.WriteLine("002, \"[PVROUT VERSION]\",");
            writer.WriteLine($"{asm.GetVersionString(3)}, \"{asm.GetInformationalVersionString()}\",");
            writer.WriteLine(
                $"\"{Resources.ResourceManager.GetString($"PvrOutUnits_{SpeedConverterParameter.ApplicationDefaults.Key}")}\", \"SPEED UNITS\",");
            writer.WriteLine(
                $"\"{Resources.ResourceManager.GetString($"PvrOutUnits_{LengthConverterParameter.ApplicationDefaults.Key}")}\", \"LENGTH UNITS\",");
            writer.WriteLine(
                $"\"{Resources.ResourceManager.GetString($"PvrOutUnits_{WeightConverterParameter.ApplicationDefaults.Key}")}\", \"WEIGHT UNITS\",");

            // The header text comes after the unit lines. The vehicle rows come last, limited to
            // the fields chosen in Read.
            writer.Write(base.ToString());

            var vehicleOut = new PvroutVehicleWriter(writer, Fields);
            vehicleOut.WriteInformationFor(Vehicles);

            return writer.ToString();
        }

        /// <summary>
        /// Each header vehicle-information flag is mapped one by one to its PvrVehicleDetailFlags
        /// counterpart. Any detail kind not listed here is left out of Fields, even if the header
        /// sets it.
        /// </summary>
        private PvrVehicleDetailFlags GetVehicleDetailFlagsFromHeader()
        {
            PvrVehicleDetailFlags retval = PvrVehicleDetailFlags.None;
            if (VehiclesMayContain(PvrVehicleDetail.Class)) retval |= PvrVehicleDetailFlags.Class;
            if (VehiclesMayContain(PvrVehicleDetail.Status)) retval |= PvrVehicleDetailFlags.Status;
            if (VehiclesMayContain(PvrVehicleDetail.Speed)) retval |= PvrVehicleDetailFlags.Speed;
            if (VehiclesMayContain(PvrVehicleDetail.VehicleNumber)) retval |= PvrVehicleDetailFlags.VehicleNumber;
            if (VehiclesMayContain(PvrVehicleDetail.MagneticLength)) retval |= PvrVehicleDetailFlags.MagneticLength;
            if (VehiclesMayContain(PvrVehicleDetail.NumberOfAxles)) retval |= PvrVehicleDetailFlags.NumberOfAxles;
            if (VehiclesMayContain(PvrVehicleDetail.InterAxleSpacing)) retval |= PvrVehicleDetailFlags.InterAxleSpacing;
            if (VehiclesMayContain(PvrVehicleDetail.GrossWeight)) retval |= PvrVehicleDetailFlags.GrossWeight;
            if (VehiclesMayContain(PvrVehicleDetail.AxleWeights)) retval |= PvrVehicleDetailFlags.AxleWeights;
            if (VehiclesMayContain(PvrVehicleDetail.Autocalibration)) retval |= PvrVehicleDetailFlags.Autocalibration;
            return retval;
        }

        /// <summary>
        /// Any read failure comes out as an exception from Read rather than as a null or partly
        /// empty result.
        /// </summary>
        public static PvrDataFile FromByteArray(byte[] data)
        {
            var retval = new PvrDataFile();
            retval.Read(new MemoryStream(data));
            return retval;
        }

    }
}
