using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Globalization;
using Tormera.Data.Binary;
using Tormera.Common;
using Tormera.Data;

namespace Tormera.Devices.DataCollection.ADR.Binned
{
    /// <summary>
    /// Represents the layout of a study of binned records, such that anyone recording data for each of these studies needs to
    /// know how to allocate space for this study, collapse its records down, and how to save it so that a later reader will
    /// understand the contents and layout
    /// </summary>
    [TypeConverter(typeof(GenericExpandableObjectConverter<BinnedStudy>))]
    public class BinnedStudy
    {
        /// <summary>
        /// Create a binned study definition given a number of channels. One flow will be set up for each
        /// channel, and all the records will be recorded into dimension 0 of the histogram
        /// </summary>
        /// <param name="activeFlowCount">Number of channels</param>
        public BinnedStudy(int activeFlowCount = 1)
        {
            Channels = activeFlowCount;
            // The default mapping is the identity: flow n goes to channel n, so a count of 3 gives
            // {0, 1, 2}.
            FlowMapping = Enumerable.Range(0, activeFlowCount).ToArray();
            Headings = new List<BinHeadingInfo>(3);

            // Exactly three headings are always created, because GetDataOffset,
            // IterateThroughValues and the text summaries index headings 0 to 2 directly.
            for (var x = 0; x < Headings.Capacity; x++)
            {
                Headings.Add(new BinHeadingInfo());
            }
        }

        /// <summary>
        /// Stores the heading information for each possible dimension of data for the bin study
        /// </summary>
        public List<BinHeadingInfo> Headings { get; private set; }

        /// <summary>
        /// Stores the number of channels recorded by records of this study; this value
        /// determines the number of channels used when converting the object into a file stream
        /// </summary>
        public int Channels { get; set; }

        /// <summary>
        /// Stores the flow number for each possible output channel. When presented with a record
        /// containing a specific flow, the record will be merged into the channel representing
        /// its value in this array. -1 indicates any flows will be merged into the first available
        /// flow channel.
        /// </summary>
        public int[] FlowMapping { get; set; }

        /// <summary>
        /// Gets the flags that summarizes the layout of this study
        /// </summary>        
        public BinnedStudyHeadingFlags HeadingFlags
        {
            get
            {
                var retval = BinnedStudyHeadingFlags.None;

                foreach (BinHeadingInfo heading in Headings)
                {
                    if (heading.Type == BinnedStudyHeadingType.None)
                        continue;
                    else
                        retval |= (BinnedStudyHeadingFlags)(1 << ((int)heading.Type - 1));
                }

                return retval;
            }
        }

        /// <summary>
        /// Returns the number of values stored for this study across all of its headings
        /// </summary>
        /// <returns></returns>
        public int ValuesThisStudy()
        {
            // No dimensions in this study
            int retval = 1;

            for (int x = 0; x < Headings.Count; x++)
            {
                if (Headings[x].Type == BinnedStudyHeadingType.None)
                    continue;
                // Headings of type None take no part in the product. A study with no typed
                // headings still holds one value.
                retval *= NumberOfLimitsInHeading(x);
            }

            return retval;
        }

        /// <summary>
        /// For the given heading number, return the number of limits for that heading
        /// </summary>
        /// <param name="index">Which heading (from the set of Headings for this study) to query</param>
        /// <returns></returns>
        public int NumberOfLimitsInHeading(int index)
        {
            return Headings[index].Limits.GetLength(0);
        }

        internal int GetDataOffset(int heading1Index, int heading2Index, int heading3Index)
        {
            // Start with the easy by just adding them,
            int retval = heading1Index;

            // Add any offset in heading 2
            if (heading2Index > 0)
            {
                // Heading 0 varies fastest. With 4 limits in heading 0 and 5 in heading 1, indexes
                // (1,2,0) give 1 + 2*4 = 9.
                retval += (heading2Index * Headings[0].Limits.GetLength(0));
            }

            // Add any offset in heading 3
            if (heading3Index > 0)
            {
                retval += (heading3Index * Headings[0].Limits.GetLength(0) * Headings[1].Limits.GetLength(0));
            }

            return retval;
        }

        /// <summary>
        /// Generate a human-readable string file containing the contents of this object
        /// </summary>
        /// <returns>String of text containing a text-serialized version of this object's contents; delineated by
        /// tabs and linefeeds</returns>
        public override string ToString()
        {
            StringWriter retval = new StringWriter(CultureInfo.CurrentUICulture);
            // Flows are shown one-based and wrapped to a byte, so a stored -1 is printed as 0 and
            // 254 is printed as 255.
            var flowMappingText = String.Join(", ", FlowMapping.Select(s => ((s+1) % 256).ToString(CultureInfo.InvariantCulture)));
            
            retval.WriteLine(BinnedStudyResources.FlowMapping, flowMappingText);
            retval.WriteLine(BinnedStudyResources.NumChannels, Channels);

            foreach (var heading in Headings)
            {
                retval.Write(heading);
                // IndexOf returns the first equal heading, so two equal headings would print the
                // same number.
                retval.WriteLine(BinnedStudyResources.HeadingN, Headings.IndexOf(heading) + 1);
            }
            return retval.ToString();
        }

        internal int HeadingIndexFor(BinnedStudyHeadingType binnedStudyHeadingType)
        {
            if (binnedStudyHeadingType == BinnedStudyHeadingType.None)
                return -1;

            return Headings.FindIndex(m => m.Type == binnedStudyHeadingType);
        }


        /// <summary>
        /// Each loop runs at least once even when its heading has no limits, so an unused heading
        /// is visited at index 0. The order runs the first heading innermost, which matches
        /// GetDataOffset, so offsets rise in sequence.
        /// </summary>
        internal void IterateThroughValues(Action<int,int,int> action)
        {
            int firstHeadingIndex, secondHeadingIndex, thirdHeadingIndex;

            for (thirdHeadingIndex = 0; (thirdHeadingIndex == 0) || (thirdHeadingIndex < NumberOfLimitsInHeading(2)); thirdHeadingIndex++)
            {
                for (secondHeadingIndex = 0; (secondHeadingIndex == 0) || (secondHeadingIndex < NumberOfLimitsInHeading(1)); secondHeadingIndex++)
                {
                    for (firstHeadingIndex = 0; (firstHeadingIndex == 0) || (firstHeadingIndex < NumberOfLimitsInHeading(0)); firstHeadingIndex++)
                    {
                        action.Invoke(firstHeadingIndex, secondHeadingIndex, thirdHeadingIndex);
                    }
                }
            }

        }

        public void AdjustArrayInformationForStudy(ADRSensorArrayType[] arrays, 
            FlowToChannelMapping mapping = FlowToChannelMapping.Lane2Lane3Lane4ToChannel2)
        {
            // Given an array and a mapping method, come up with the set flows for this study
            var newMapping = SensorArray.GetFlowMappingForArrays(arrays, mapping);

            FlowMapping = newMapping;

            // Remove any channels we can tell are not being used from the Channels
            Channels = newMapping.Max() + 1;
        }

        /// <summary>
        /// Checks for the presence of a particular flow not already covered by one of our existing channels, and
        /// resolves it by assigning any remaining flows to the channel heading.
        /// </summary>
        public void AdjustChannelHeadingToMatchUniqueFlows()
        {
            var channelHeadingIndex = HeadingIndexFor(BinnedStudyHeadingType.Channel);

            // Only work if there's actually a channel index in this study
            if (channelHeadingIndex >= 0)
            {
                var channelHeading = Headings[channelHeadingIndex];

                // Unmapped flows (negative values) are dropped. If none remain, the array is empty
                // and the next line throws.
                var spillChannels = FlowMapping.Where(p => p >= 0)
                    .Distinct().OrderBy(o=>o).ToArray();

                // Because the flows are indexed from zero, and the generic spillover is 255,
                // need to assign this to our max value
                spillChannels[spillChannels.Length - 1] = 65534;

                channelHeading.Limits = spillChannels.ToArray();

                channelHeading.Maximum = FlowMapping.Where(p => p >= 0).Max()+1;
            }


        }


        public BinHeadingInfo GetHeadingInfoFor(BinnedStudyHeadingType headingType) => HeadingIndexFor(headingType) >= 0 
            ? Headings[HeadingIndexFor(headingType)]: null;
    }
}
