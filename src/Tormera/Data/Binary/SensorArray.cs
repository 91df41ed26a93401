using System.Collections.Generic;

namespace Tormera.Data.Binary
{
    /// <summary>
    /// The flows that each kind of sensor array records.
    /// </summary>
    public static class SensorArray
    {
        /// <summary>
        /// Gets the number of flows an array records: none when not configured, one for a single sensor
        /// (no direction), else two (one each way) per lane covered, as the odd flows run opposite the
        /// primary direction.
        /// </summary>
        public static int GetFlowCount(ADRSensorArrayType arrayType)
        {
            switch (arrayType)
            {
                case ADRSensorArrayType.NotConfigured:
                    return 0;
                case ADRSensorArrayType.Single:
                case ADRSensorArrayType.SingleHorz:
                case ADRSensorArrayType.SingleVert:
                case ADRSensorArrayType.Other:
                    return 1;
                case ADRSensorArrayType.TwinPairHorz:
                case ADRSensorArrayType.TwinPairVert:
                    return 4;
                case ADRSensorArrayType.TetTwinPairHorz:
                case ADRSensorArrayType.OctTwin:
                case ADRSensorArrayType.TetXIntX2:
                case ADRSensorArrayType.TetRange:
                case ADRSensorArrayType.TetAV:
                case ADRSensorArrayType.TetAC:
                    return 8;
                default:
                    return 2;
            }
        }

        /// <summary>
        /// Gets the number of flows an array records; the same as <see cref="GetFlowCount"/>.
        /// </summary>
        public static int FlowsForArray(this ADRSensorArrayType arrayType)
        {
            return GetFlowCount(arrayType);
        }

        /// <summary>
        /// Gets the channel (zero-based) of each flow of the site, indexed by the flow's number across all arrays.
        /// </summary>
        public static int[] GetFlowMappingForArrays(ADRSensorArrayType[] arrays, FlowToChannelMapping mapping)
        {
            var channels = new List<int>();
            foreach (var array in arrays)
            {
                for (int flow = 0; flow < GetFlowCount(array); flow++)
                {
                    channels.Add(mapping == FlowToChannelMapping.FlowsMapTo2Channels
                        ? flow % 2
                        : (channels.Count == 0 ? 0 : 1));
                }
            }
            return channels.ToArray();
        }
    }
}
