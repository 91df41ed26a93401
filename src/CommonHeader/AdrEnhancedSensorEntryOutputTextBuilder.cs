/*
 * Formats one enhanced sensor entry as a single line of labelled fields, built once in the
 * constructor and returned by OutputText. The debounce, sensitivity, hysteresis and offset fields
 * appear only when the entry reports data for their flag.
 */
using System.IO;

namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
    public class AdrEnhancedSensorEntryOutputTextBuilder
    {
        /// <summary>
        /// The sensor type's numeric value indexes this table, so types 0 to 3 print one of these
        /// four codes and any other value throws IndexOutOfRangeException.
        /// </summary>
        private static string[] SensorTypeDescriptions = new string[]{"RT", "PZ", "LP", "WM"};
        private string _outputText;
        public AdrEnhancedSensorEntryOutputTextBuilder(ADREnhancedSensorEntry entry)
        {
            ProcessOutputText(entry);
        }
        #region functions
        protected void ProcessOutputText(ADREnhancedSensorEntry entry)
        {
            StringWriter sw = new StringWriter();
            sw.Write("{0}: {1:x2} ", ADREnhancedSensorEntryOutputTextBuilderText.SIDAttribute, entry.SensorID);
            sw.Write("{0}: {1} ", ADREnhancedSensorEntryOutputTextBuilderText.SenTypeAttribute, SensorTypeDescriptions[(int)entry.SensorType]);
            // The D2 format prints the mask in decimal padded to two digits, so a mask of 5 prints
            // as "05", unlike the hex mask in the array text.
            sw.Write("{0}: {1:D2} ", ADREnhancedSensorEntryOutputTextBuilderText.SIMaskAttribute, entry.SIMask);
            sw.Write("{0}: {1} ", ADREnhancedSensorEntryOutputTextBuilderText.LenSIMAttribute, entry.LenSIM);
            if(entry.ContainsDataFor(ADRSensorFlag.Debounce))
                sw.Write("{0}: {1} ", ADREnhancedSensorEntryOutputTextBuilderText.DebAttribute, entry.Debounce);
            if(entry.ContainsDataFor(ADRSensorFlag.Sensitivity))
                sw.Write("{0}: {1} ", ADREnhancedSensorEntryOutputTextBuilderText.SensAttribute, entry.Sensitivity);
            if(entry.ContainsDataFor(ADRSensorFlag.Hysteresis))
                sw.Write("{0}: {1} ", ADREnhancedSensorEntryOutputTextBuilderText.HystAttribute, entry.Hysteresis);
            if(entry.ContainsDataFor(ADRSensorFlag.Offset))
                sw.Write("{0}: {1} ", ADREnhancedSensorEntryOutputTextBuilderText.OffsetAttribute, entry.Offset);
            _outputText = sw.ToString();
        }
        #endregion
        #region properties
        public string OutputText {get {return _outputText;}}

        #endregion
    }
}
