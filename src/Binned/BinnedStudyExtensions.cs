using System;
using System.Linq;
using System.IO;
using System.Text;
using Tormera.Data.Binary;
using Tormera.Devices.DataCollection.ADR.Properties;
using Tormera.Common;

namespace Tormera.Devices.DataCollection.ADR.Binned
{
    public static class BinnedStudyExtensions
    {
        public static bool Write(this BinnedStudy study, Stream output)
        {
            // Convert.ToByte throws OverflowException for -1 or for values above 255, so the
            // mapping must be in the range 0 to 255 before writing.
            var flows = study.FlowMapping.Select(Convert.ToByte).ToArray();

            // Layout order: the flow-mapping bytes, then one channel-count byte, then each
            // heading. Read expects this same order.
            output.Write(flows, 0, flows.Length);
            output.WriteByte(Convert.ToByte(study.Channels));

            foreach (var heading in study.Headings)
            {
                heading.Write(output);
            }
            return true;
        }

        public static void Read(this BinnedStudy study, Stream input)
        {
            // The flow map is not length-prefixed, so the study must already hold a FlowMapping of
            // the length that was written. A short read leaves the trailing bytes as zero.
            var flowBytes = new byte[study.FlowMapping.Length];
            input.Read(flowBytes, 0, study.FlowMapping.Length);
            study.FlowMapping = flowBytes.Select(Convert.ToInt32).ToArray();
            study.Channels = input.ReadByte();

            foreach (var heading in study.Headings)
            {
                heading.Read(input);
            }

            var channelHeadingIndex = study.HeadingIndexFor(BinnedStudyHeadingType.Channel);

            // The Maximum of the channel heading is not stored with the heading; it is restored
            // from the channel count.
            if (channelHeadingIndex >= 0)
                study.Headings[channelHeadingIndex].Maximum = study.Channels;
        }


        public static string MediumHeadingDetails(this BinnedStudy study)
        {
            StringBuilder retval = new StringBuilder();

            // Assumes three headings exist, as the constructor ensures. Heading 0 is always
            // printed, even when its type is None.
            // Each heading prints as its limit count and type: "First Heading: 15 Class; Subsequent-1 Heading: 4 Channel".
            retval.AppendFormat("{0}: {1}", Resources.FirstHeading, study.Headings[0]);

            if (study.Headings[1].Type != BinnedStudyHeadingType.None)
            {
                retval.AppendFormat("; " + Resources.SubsequentHeading + ": {1}", 1, study.Headings[1]);
            }

            if (study.Headings[2].Type != BinnedStudyHeadingType.None)
            {
                retval.AppendFormat("; " + Resources.SubsequentHeading + ": {1}", 2, study.Headings[2]);
            }

            return retval.ToString();
        }


        /// <summary>
        /// Hash the contents of the binned study and all its dependents, so we can determine whether 
        /// one is different than another
        /// </summary>
        /// <param name="study">The binned study to hash</param>
        /// <returns></returns>
        public static string StudyHash(this BinnedStudy study)
        {
            // The hash covers only the headings. FlowMapping and Channels do not affect it.
            return String.Join("_", study.Headings.Select(s => s.HeadingHash())).GetHashEncodedAsHex();
        }


        /// <summary>
        /// Returns TRUE when the channel heading of this study is a summation of a number of flows
        /// found in this binned study
        /// </summary>
        /// <param name="study">The bin study to check for spanned flows</param>
        /// <returns></returns>
        public static bool ChannelHeadingIsSummated(this BinnedStudy study)
        {
            var channelHeading = study.GetHeadingInfoFor(BinnedStudyHeadingType.Channel);

            // Only flows in the range 0 to 254 are counted, so negative values and 255 are left
            // out.
            var flows = study.FlowMapping.Where(p => p >= 0 && p < 255).Distinct().ToArray();

            var flowCounts = new int[flows.Length];

            for (var i = 0; i < flows.Length; i++)
            {
                flowCounts[i] = study.FlowMapping.Count(p => p == flows[i]);
            }
          
            // When the study has no channel heading, a single distinct flow counts as a match.
            var flowsFoundOnce = (channelHeading?.Limits.Length ?? 1) == flows.Length;
            var flowsFoundTwice = flowCounts.All(p => p <= 2);

            // Returns false only when there is one limit per distinct flow and no flow maps more
            // than twice.
            return !(flowsFoundOnce & flowsFoundTwice);
        }

        /// <summary>
        /// Returns the requested BinHeadingInfo, or creates a new one if the Type has none in the BinStudy
        /// </summary>
        /// <param name="sourceStudy">The study to search for the heading specified</param>
        /// <param name="headingType">The desired Heading type</param>
        /// <returns>The desired record if found; otherwise, a new heading info of that type with a single limit</returns>
        public static BinHeadingInfo GetOrCreateHeadingInfoFor(this BinnedStudy sourceStudy, BinnedStudyHeadingType headingType)
        {
            BinHeadingInfo retval = sourceStudy.GetHeadingInfoFor(headingType);

            if (retval == null)
                retval = new BinHeadingInfo { Type = headingType, Limits = new int[] { 65534 } };

            return retval;
        }

    }
}
