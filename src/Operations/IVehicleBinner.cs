using System;
using Tormera.Data.Binary;
using Tormera.Devices.DataCollection.ADR.Binned;
using Tormera.Devices.DataCollection.ADR.PVR;

namespace Tormera.Devices.DataCollection.ADR.Operations
{
  /// <summary>
  /// Bins vehicles from PVR data.
  /// </summary>
  public interface IVehicleBinner
  {
    /// <summary>
    /// Process the specified .pvr data.
    /// </summary>
    /// <param name="sourceData">The .pvr data to bin.</param>
    /// <returns>Binned Data.</returns>
    AdrBinnedDataFile Process(PvrDataFile sourceData);

    /// <summary>
    /// Gets or sets the main interval.
    /// </summary>
    /// <value>The main interval.</value>
    int MainInterval { get; set; }

    /// <summary>
    /// Gets or sets the study.
    /// </summary>
    /// <value>The study.</value>
    BinnedStudy Study { get; set; }

    /// <summary>
    /// Gets or sets the flow to channel mapping.
    /// </summary>
    /// <value>The flow to channel mapping.</value>
    FlowToChannelMapping FlowToChannelMapping { get; set; }

    /// <summary>
    /// Gets or sets the callback for starting a process
    /// </summary>
    /// <value>An action delegate that is called after a process is started</value>
    Action<BinnedStudy> ProcessStarted { get; set; }

    /// <summary>
    /// Gets or sets the callback for starting a process interval
    /// </summary>
    /// <value>An action delegate that is called after an interval is started</value>
    Action<BinnedDataInterval> IntervalStarted { get; set; }

    /// <summary>
    /// Gets or sets the callback for a vehicle that has been binned
    /// </summary>
    /// <value>An action delegate that is called after a vehicle is binned</value>
    Action<PVR.Vehicle> VehicleBinned { get; set; }

    /// <summary>
    /// Gets or sets the callback for an interval that has completed
    /// </summary>
    /// <value>An action delegate that is called after an interval is complete</value>
    Action<BinnedDataInterval> IntervalComplete { get; set; }

    /// <summary>
    /// Gets or sets the callback for a process that has completed
    /// </summary>
    /// <value>An action delegate that is called after a process is complete</value>
    Action ProcessCompleted { get; set; }
  }
}
