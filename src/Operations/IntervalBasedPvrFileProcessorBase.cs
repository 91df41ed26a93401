using System;
using Tormera.Devices.DataCollection.ADR.PVR;
using Tormera.Core;
namespace Tormera.Devices.DataCollection.ADR.Operations
{
    /// <summary>
    /// Walks the vehicles in order and raises start and complete callbacks for each
    /// MainInterval-minute interval. This runs from the interval holding Started through the one
    /// holding Finished, and includes intervals that have no vehicles.
    /// </summary>
    public class IntervalBasedPvrFileProcessorBase
    {
        protected TReturnType ProcessTo<TReturnType, TContext>(PvrDataFile sourceData, TContext context, Action<TContext, IntervalDetails> onIntervalStart, Action<TContext, IntervalDetails> onIntervalComplete, Func<TContext, TReturnType> onProcessingComplete, Action<TContext, Vehicle> onVehicle = null)
        {
            onVehicle = onVehicle ?? ((c, v) => { });
            // With no vehicles, no interval is raised at all; only onProcessingComplete runs.
            if (sourceData.Vehicles.Count > 0)
            {
                var helper = new IntervalHelper(MainInterval);
                IntervalDetails current = helper.GetDetailsForIntervalContaining(sourceData.Started);                

                onIntervalStart(context ,current);

                //PropagateTimeChange
                foreach (Vehicle v in sourceData.Vehicles)
                {
                    // A vehicle exactly on End stays in the current interval, because End is
                    // compared with >.
                    if(v.TimeStamp > current.End)
                    {
                        DateTime vehicleTime = v.TimeStamp;
                        DateTime start = current.Start.AddMinutes(MainInterval);
                        // E.g. with 60 minutes, current 08:00-09:00 and a vehicle at 10:30: 08:00
                        // and 09:00 are closed and 10:00-11:00 is left open for the vehicle.
                        do
                        {
                            //Vehicle.TimeStamp Has passed the end of the current Interval, so we need to close the current one out
                            onIntervalComplete(context, current);
                            //and move up to the next one, pushing our ticker until the start of an interval is greater or equal to the Vehicle TimeStamp - starting the next interval if necessary
                            current = helper.GetDetailsForIntervalContaining(start);
                            onIntervalStart(context, current);

                            start = start.AddMinutes(MainInterval);
                            // repeat until the start of the next interval is greater-than or equal to the vehicle time.
                        } while (start < vehicleTime);
                    }

                    onVehicle(context, v);
                }
                if (current != null) {
                    onIntervalComplete(context, current);

                    var currentTime = current.Start.AddMinutes(MainInterval);
                    // Trailing empty intervals are emitted so the output reaches Finished even
                    // when the last vehicle came earlier; a file with no end time stops at its last vehicle.
                    while (current.End < sourceData.ActualFinished)
                    {
                        var end = sourceData.Finished.SnapToInterval(TimeSpan.FromMinutes(1));
                        do
                        {
                            current = helper.GetDetailsForIntervalContaining(currentTime);
                            onIntervalStart(context, current);
                            onIntervalComplete(context, current);
                            currentTime = currentTime.AddMinutes(MainInterval);

                        } while (currentTime < end);
                    }
                }
            }                        

            return onProcessingComplete(context);
        }

        public int MainInterval { get; set; }
        
    }
    public class IntervalDetails
    {
        public IntervalDetails(DateTime start, DateTime end)
        {
            this.Start = start;
            this.End = end;
        }
        public DateTime Start { get; private set; }
        public DateTime End { get; private set; }
    }
    internal class IntervalHelper
    {
        private int MainInterval { get; set; }
        public IntervalHelper(int mainInterval)
        {
            this.MainInterval = mainInterval;
        }

        public IntervalDetails GetDetailsForIntervalContaining(DateTime time)
        {
            // Intervals are aligned to midnight, not to Started. E.g. MainInterval 15 at 08:37:40
            // gives 517 / 15 = 34, so the interval is 08:30-08:45. MainInterval must be non-zero.
            var mainIntervalMultiplier = (int)Math.Floor(time.TimeOfDay.TotalMinutes) / MainInterval;

            var current = time.Date;
            var start = current.AddMinutes(MainInterval * (mainIntervalMultiplier));
            var end = current.AddMinutes(MainInterval * (mainIntervalMultiplier + 1));

            return new IntervalDetails(start, end);
        }

    }
}
