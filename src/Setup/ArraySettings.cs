/*
 * Keeps array-related setup blocks keyed by ArraySettingsIdentifier and keeps the two array tables
 * in step with the active array count. The constructor subscribes to the collection's own Changed
 * event. When the changed setting's name is ActiveArrayCount, the details table and the sensor
 * mapping table are cut down until neither holds more entries than the count. GetSetupObject
 * supplies the block type for each identifier and falls back to the base collection for the
 * others.
 */
using System;
using System.Linq;
using Tormera.Common;
using log4net;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    public class ArraySettings : SetupObjectCollection<ArraySettingsIdentifier>, IArraySettings
    {
        private readonly ILog _logger = LogManager.GetLogger(typeof(ArraySettings));

        public ArraySettings()
        {
            Changed += AdjustArrayDetailsIfNecessary;
        }

        private void AdjustArrayDetailsIfNecessary(object sender, SettingChangeEventArgs e)
        {
            _logger.DebugFormat("Setting changed: {0}", e.Name);
            // Only ActiveArrayCount changes cause trimming; other settings are just logged.
            if (e.Name.Equals(Enum.GetName(typeof(ArraySettingsIdentifier), ArraySettingsIdentifier.ActiveArrayCount)))
            {
                if (ContainsKey(ArraySettingsIdentifier.ArrayDetails))
                {
                    // Count is compared with a byte?, so a null ActiveArrayCount makes the
                    // comparison false and nothing is removed. Example: five entries and a count
                    // of 3 remove entries twice, each time passing the current Count to Remove.
                    while ((this.ArrayDetails.Count) > ActiveArrayCount)
                    {
                        ArrayDetails.Remove(ArrayDetails.Count);
                    }
                }
                if (ContainsKey(ArraySettingsIdentifier.ArraySensorIdMapping))
                {
                    while ((this.ArraySensorMappingTable.Count) > ActiveArrayCount)
                    {
                        ArraySensorMappingTable.Remove(ArraySensorMappingTable.Count);
                    }
                }
            }
        }

        protected internal override IAdrObjectBlock GetSetupObject(ArraySettingsIdentifier blockId)
        {
            switch (blockId)
            {
                case ArraySettingsIdentifier.ActiveArrayCount:
                    return (new SetupObjectNumericValue(64));
                case ArraySettingsIdentifier.ArrayDetails:
                    return (new ArrayTable());
                case ArraySettingsIdentifier.AutocalibrationType:
                    return (new SetupObjectNumericValue(3));
                case ArraySettingsIdentifier.ArraySensorIdMapping:
                    return (new ArraySensorMappingTable());
                default:
                    return (base.GetSetupObject(blockId));
            }
        }

        public byte? ActiveArrayCount
        {
            get { return RetrieveAsByte(ArraySettingsIdentifier.ActiveArrayCount); }
            set { SetFromByte(ArraySettingsIdentifier.ActiveArrayCount, value); }
        }

        public ArrayTable ArrayDetails
        {
            get
            {
                return (this[ArraySettingsIdentifier.ArrayDetails] as ArrayTable);
            }
        }

        public ArraySensorMappingTable ArraySensorMappingTable
        {
            get
            {
                return (this[ArraySettingsIdentifier.ArraySensorIdMapping] as ArraySensorMappingTable);
            }
        }
    }
}
