/*
 * Counts the vehicles in a PVR data file into fixed-length time bins. Process prepares a working
 * study and an output file that carries the source header, then hands callbacks to the base
 * ProcessTo. ProcessTo walks the vehicles in order and opens and closes intervals as their
 * timestamps cross boundaries. The callbacks share one captured currentInterval: each interval
 * start replaces it, each completion appends it to output.Data, and each vehicle increments
 * counters in it. The optional Action properties let callers watch progress, and each is checked
 * for null before it is called.
 */
using System;
using Tormera.Devices.DataCollection.ADR.Binned;
using Tormera.Devices.DataCollection.ADR.PVR;
using Tormera.Devices.DataCollection.ADR.CommonHeader;
using Tormera.Common;
using System.IO;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.Operations
{
    public class VehicleBinner : IntervalBasedPvrFileProcessorBase, IVehicleBinner
    {
        public VehicleBinner()
        {
            // The base adds this value with AddMinutes, so 60 gives hourly intervals.
            MainInterval = 60;
            Study = CommonBinnedStudyHelper.GetStandardStudy(StandardBinnedStudy.Volume);
            FlowToChannelMapping = FlowToChannelMapping.FlowsMapTo2Channels;
        }

        public AdrBinnedDataFile Process(PvrDataFile sourceData)
        {   

            var study = GetWorkingStudyUsing(sourceData);

            if (ProcessStarted != null) ProcessStarted(study);

            var output = new AdrBinnedDataFile()
            {
                MainInterval = MainInterval,
                NumberOfFlows = sourceData.GetNumberOfFlowsInSystem()
            };
            new PropertyCopier<BaseFileHeader, BaseFileHeader>(sourceData, output).Copy();
            
            output.Studies.Add(study);

            var numberOfArrays = sourceData.NumberOfArrays;
            // Each interval's Values array holds one total per array first, then the study's
            // cells; for example, 2 arrays and 12 study values give 14 bins, with study cells
            // starting at index 2.
            var numberOfBinsPerInterval = numberOfArrays + study.ValuesThisStudy();

            BinnedDataInterval currentInterval = null;

            // Output is both the context and the result, because onProcessingComplete returns it
            // unchanged.
            return ProcessTo<AdrBinnedDataFile, AdrBinnedDataFile>(sourceData, output,
                (f, i) => { //onIntervalStart
                    currentInterval = GetBinnedInterval(i, numberOfBinsPerInterval);
                    if (IntervalStarted != null) IntervalStarted(currentInterval);
                },
                (f, i) => { //onIntervalEnded
                    output.Data.Add(currentInterval);
                    if (IntervalComplete != null) IntervalComplete(currentInterval);
                },
                f => { if (ProcessCompleted != null) ProcessCompleted(); return f; }, //return output (which is also the context variable)
                (c, vehicle) => { // onVehicle
                    // This relies on currentInterval already being set, because the base calls
                    // onIntervalStart before it passes any vehicle.
                    currentInterval.Values[sourceData.GetDetailsForFlow(vehicle.FlowNumber).ArrayNumber]++;
                    vehicle.Channel = output.Studies[0].FlowMapping[vehicle.FlowNumber];

                    var h1 = vehicle.GetHeadingIndexFor(study.Headings[0]);
                    var h2 = vehicle.GetHeadingIndexFor(study.Headings[1]);
                    var h3 = vehicle.GetHeadingIndexFor(study.Headings[2]);

                    // If any of the three heading indexes is missing, the vehicle still counts in
                    // its array total but adds to no study cell.
                    if (h1.HasValue && h2.HasValue && h3.HasValue)
                    {
                        var offset = numberOfArrays + study.GetDataOffset(h1.Value, h2.Value, h3.Value) ;
                        currentInterval.Values[offset]++;
                    }
                    if (VehicleBinned != null) VehicleBinned(vehicle);
                }
            );
        }

        private BinnedStudy GetWorkingStudyUsing(PvrDataFile sourceData)
        {
            //Copy the Study for use in this extraction.
            BinnedStudy workingStudy = CopyStudyInformation();

            //Configure usages
            workingStudy.AdjustArrayInformationForStudy(sourceData.BasicArrayInfo.Entries, FlowToChannelMapping);

            //Apply Unique Flows to the Studies
            workingStudy.AdjustChannelHeadingToMatchUniqueFlows();

            return workingStudy;
        }

        /// <summary>
        /// Writing Study to a memory stream and reading it back gives a new BinnedStudy, so the
        /// per-file adjustments act on that copy and not on Study.
        /// </summary>
        private BinnedStudy CopyStudyInformation()
        {
            var ms = new MemoryStream();
            Study.Write(ms);

            // The stream is rewound so that Read starts at the first byte that Write produced.
            ms.Seek(0, SeekOrigin.Begin);

            var workingStudy = new BinnedStudy(Study.FlowMapping.Length);
            workingStudy.Read(ms);

            return workingStudy;
        }

        private BinnedDataInterval GetBinnedInterval(IntervalDetails intervalDetails, int numberOfBins)
        {
            return new BinnedDataInterval(numberOfBins)
            {
                FullStartTime = intervalDetails.Start,
                FullEndTime = intervalDetails.End
            };
        }

        public BinnedStudy Study { get; set; }
        public FlowToChannelMapping FlowToChannelMapping { get; set; }

        public Action<BinnedStudy> ProcessStarted { get; set; }
        public Action<BinnedDataInterval> IntervalStarted { get; set; }
        public Action<Vehicle> VehicleBinned { get; set; }
        public Action<BinnedDataInterval> IntervalComplete { get; set; }
        public Action ProcessCompleted { get; set; }
    }
}
