using System.Collections.Generic;
using System.Linq;
using Tormera.Devices.DataCollection.ADR.Setup;

namespace Tormera.Devices.DataCollection.ADR.Binned
{
    /// <summary>
    /// Builds the standard binned studies, with the default limits of each heading.
    /// </summary>
    public static class CommonBinnedStudyHelper
    {
        /// <summary>
        /// The heading types of each standard study, in heading order: the first named varies fastest.
        /// </summary>
        private static readonly Dictionary<StandardBinnedStudy, BinnedStudyHeadingType[]> StudyHeadings = new Dictionary<StandardBinnedStudy, BinnedStudyHeadingType[]>
        {
            { StandardBinnedStudy.Volume, new[] { BinnedStudyHeadingType.Channel } },
            { StandardBinnedStudy.ClassByLane, new[] { BinnedStudyHeadingType.Class, BinnedStudyHeadingType.Channel } },
            { StandardBinnedStudy.SpeedByLane, new[] { BinnedStudyHeadingType.Speed, BinnedStudyHeadingType.Channel } },
            { StandardBinnedStudy.ClassBySpeedByLane, new[] { BinnedStudyHeadingType.Class, BinnedStudyHeadingType.Speed, BinnedStudyHeadingType.Channel } },
            { StandardBinnedStudy.GrossWeightByClassByChannel, new[] { BinnedStudyHeadingType.Gross, BinnedStudyHeadingType.Class, BinnedStudyHeadingType.Channel } }
        };

        /// <summary>
        /// Creates a new single-flow study of the given standard kind; unused headings stay None.
        /// </summary>
        /// <param name="standardStudy">The kind of study</param>
        /// <returns>A new study</returns>
        public static BinnedStudy GetStandardStudy(StandardBinnedStudy standardStudy)
        {
            var study = new BinnedStudy();
            var headingTypes = StudyHeadings[standardStudy];
            for (var i = 0; i < headingTypes.Length; i++)
            {
                study.Headings[i].Type = headingTypes[i];
                study.Headings[i].Limits = DefaultHeadingSettings.For(headingTypes[i]).Limits.Select(l => l.Value).ToArray();
            }
            return study;
        }
    }
}
