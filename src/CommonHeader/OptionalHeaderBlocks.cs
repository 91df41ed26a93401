using System.IO;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
    // The optional header blocks below have no fields that this library reads; each keeps the
    // payload it was read with, so a header written back holds the bytes it was read from.

    /// <summary>
    /// Sensor ID block; obsolete in file version > 1.
    /// </summary>
    public class ADRSensorIDBlock : AdrLengthBlock
    {
        public ADRSensorIDBlock() { }

        public ADRSensorIDBlock(Stream iStream) : base(iStream) { }
    }

    /// <summary>
    /// Sensor sensitivity and debounce block.
    /// </summary>
    public class ADRSensitivityBlock : AdrLengthBlock
    {
        public ADRSensitivityBlock() { }

        public ADRSensitivityBlock(Stream iStream) : base(iStream) { }
    }

    /// <summary>
    /// Sensor boards fitted block; obsolete in file version > 1.
    /// </summary>
    public class ADRSensorBoardBlock : AdrLengthBlock
    {
        public ADRSensorBoardBlock() { }

        public ADRSensorBoardBlock(Stream iStream) : base(iStream) { }
    }

    /// <summary>
    /// Recorder equipment block (ADR 6000).
    /// </summary>
    public class ADREquipmentInfoBlock : AdrLengthBlock
    {
        public ADREquipmentInfoBlock() { }

        public ADREquipmentInfoBlock(Stream iStream) : base(iStream) { }
    }

    /// <summary>
    /// Additional settings block (ADR 6000).
    /// </summary>
    public class AdrEnhancedSettingsBlock : AdrLengthBlock
    {
        public AdrEnhancedSettingsBlock() { }

        public AdrEnhancedSettingsBlock(Stream iStream) : base(iStream) { }
    }

    /// <summary>
    /// Allocation of file space in the device (ADR 6000).
    /// </summary>
    public class ADRFileAllocationBlock : AdrLengthBlock
    {
        public ADRFileAllocationBlock() { }

        public ADRFileAllocationBlock(Stream iStream) : base(iStream) { }
    }

    /// <summary>
    /// Last time the device was rebooted (ADR 6000).
    /// </summary>
    public class ADRLastRebootBlock : AdrLengthBlock
    {
        public ADRLastRebootBlock() { }

        public ADRLastRebootBlock(Stream iStream) : base(iStream) { }
    }

    /// <summary>
    /// Monitored hardware conditions: battery level, temperature, power supply (ADR 6000).
    /// </summary>
    public class ADRHardwareMonitorBlock : AdrLengthBlock
    {
        public ADRHardwareMonitorBlock() { }

        public ADRHardwareMonitorBlock(Stream iStream) : base(iStream) { }
    }

    /// <summary>
    /// Violation levels used for alert pages (ADR 6000).
    /// </summary>
    public class ADRViolationBlock : AdrLengthBlock
    {
        public ADRViolationBlock() { }

        public ADRViolationBlock(Stream iStream) : base(iStream) { }
    }
}
