using System.Collections.Generic;
using System.Linq;

using Tormera.Devices.DataCollection.ADR.Binned;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// Provides default heading setting values based upon the ADR user manual
    /// </summary>
    public static class DefaultHeadingSettings
    {
        #region Non public methods

        /// <summary>
        /// Creates a default none heading
        /// </summary>
        /// <returns>Default none heading</returns>
        private static HeadingSettings CreateEmptyHeading()
        {
            return new HeadingSettings(BinnedStudyHeadingType.None);
        }

        /// <summary>
        /// Creates a default Channel heading
        /// </summary>
        /// <returns>Default channel heading</returns>
        private static HeadingSettings CreateChannelHeading()
        {
            // Channel default of 0, 1, 2 and 65534 gives four limits, the same list HeadingTable
            // builds for heading 1 with DefaultNumberOfChannels of 4.
            return new HeadingSettings(BinnedStudyHeadingType.Channel, 0, 1, 2, 65534);
        }

        /// <summary>
        /// Creates a default class heading
        /// </summary>
        /// <returns>Default class heading</returns>
        private static HeadingSettings CreateClassHeading()
        {
            // GetLimits(15, 0, 1) yields 0, 1, ... 13 followed by 65534, so there are fifteen
            // limits.
            return new HeadingSettings(BinnedStudyHeadingType.Class, GetLimits(15, 0, 1));
        }

        /// <summary>
        /// Creates a default speed heading
        /// </summary>
        /// <returns>Default speed heading</returns>
        private static HeadingSettings CreateSpeedHeading()
        {
            // Fourteen ascending limits and the closing 65534. They are raw stored values, written
            // as given with no unit conversion.
            return new HeadingSettings(BinnedStudyHeadingType.Speed, 8941, 11176, 13411, 15646, 17881, 20116, 22351, 24587, 26822, 29057, 31292, 33527, 35762, 37997, 65534);
        }

        /// <summary>
        /// Creates a default headway heading
        /// </summary>
        /// <returns>Default headway heading</returns>
        private static HeadingSettings CreateHeadwayHeading()
        {
            // Headway and gap share the same defaults: steps of 5000 from 5000 to 60000, then
            // 65534.
            return new HeadingSettings(BinnedStudyHeadingType.Headway, 5000, 10000, 15000, 20000, 25000, 30000, 35000, 40000, 45000, 50000, 55000, 60000, 65534);
        }

        /// <summary>
        /// Creates a default gap heading
        /// </summary>
        /// <returns>Default gap heading</returns>
        private static HeadingSettings CreateGapHeading()
        {
            return new HeadingSettings(BinnedStudyHeadingType.Gap, 5000, 10000, 15000, 20000, 25000, 30000, 35000, 40000, 45000, 50000, 55000, 60000, 65534);
        }

        /// <summary>
        /// Creates a default length heading
        /// </summary>
        /// <returns>Default length heading</returns>
        private static HeadingSettings CreateLengthHeading()
        {
            return new HeadingSettings(BinnedStudyHeadingType.Length, 5200, 6500, 11500, 65534);
        }

        /// <summary>
        /// Creates a default gross heading
        /// </summary>
        /// <returns>Default gross heading</returns>
        private static HeadingSettings CreateGrossHeading()
        {
            // GetLimits(13, 16000, 4000) yields 16000, 20000, ... 60000 and then 65534. Single,
            // tandem and triple use the same list.
            return new HeadingSettings(BinnedStudyHeadingType.Gross, GetLimits(13, 16000, 4000));
        }

        /// <summary>
        /// Creates a default single heading
        /// </summary>
        /// <returns>Default single heading</returns>
        private static HeadingSettings CreateSingleHeading()
        {
            return new HeadingSettings(BinnedStudyHeadingType.Single, GetLimits(13, 16000, 4000));
        }

        /// <summary>
        /// Creates a default tandem heading
        /// </summary>
        /// <returns>Default tandem heading</returns>
        private static HeadingSettings CreateTandemHeading()
        {
            return new HeadingSettings(BinnedStudyHeadingType.Tandem, GetLimits(13, 16000, 4000));
        }

        /// <summary>
        /// Creates a default triple heading
        /// </summary>
        /// <returns>Default triple heading</returns>
        private static HeadingSettings CreateTripleHeading()
        {
            return new HeadingSettings(BinnedStudyHeadingType.Triple, GetLimits(13, 16000, 4000));
        }

        /// <summary>
        /// Generates limits for a predetermined length with a given minimum and increment
        /// </summary>
        /// <param name="count">The number of bins desired</param>
        /// <param name="minimum">The smallest limit for the first bin</param>
        /// <param name="increment">The amount each bin's limit increases</param>
        /// <returns>An array of integers representing bin limits</returns>
        private static int[] GetLimits(int count, int minimum, int increment)
        {
            // The last slot is always 65534, and only the first count - 1 slots follow minimum +
            // increment * i. A count of 0 throws IndexOutOfRangeException on the final assignment,
            // and a negative count throws when the array is created.
            int[] limits = new int[count];
            int length = limits.Length - 1;
            for (int i = 0; i < length; i++)
            {
                limits[i] = minimum + increment * i;
            }
            limits[length] = 65534;
            return limits;
        }

        #endregion

        /// <summary>
        /// The dictionary of heading types and their definition creation methods
        /// </summary>
        private static readonly Dictionary<BinnedStudyHeadingType, System.Func<HeadingSettings>> TypeSpecificCreationMethod = new Dictionary<BinnedStudyHeadingType, System.Func<HeadingSettings>>
        {
            { BinnedStudyHeadingType.None, CreateEmptyHeading }, 
            { BinnedStudyHeadingType.Channel, CreateChannelHeading }, 
            { BinnedStudyHeadingType.Class, CreateClassHeading }, 
            { BinnedStudyHeadingType.Speed, CreateSpeedHeading }, 
            { BinnedStudyHeadingType.Headway, CreateHeadwayHeading }, 
            { BinnedStudyHeadingType.Gap, CreateGapHeading }, 
            { BinnedStudyHeadingType.Length, CreateLengthHeading }, 
            { BinnedStudyHeadingType.Gross, CreateGrossHeading }, 
            { BinnedStudyHeadingType.Single, CreateSingleHeading }, 
            { BinnedStudyHeadingType.Tandem, CreateTandemHeading }, 
            { BinnedStudyHeadingType.Triple, CreateTripleHeading }
        };

        #region Public methods

        /// <summary>
        /// Generates a default heading definition for a given heading type
        /// </summary>
        /// <param name="headingType">The Heading type</param>
        /// <returns>The default heading</returns>
        public static HeadingSettings For(BinnedStudyHeadingType headingType)
        {
            // A type with no entry falls back to a None heading rather than throwing. Every call
            // builds a new instance, so a caller may change the result without altering later
            // defaults.
            if (TypeSpecificCreationMethod.ContainsKey(headingType))
            {
                return TypeSpecificCreationMethod[headingType]();
            }
            return CreateEmptyHeading();
        }
        #endregion
    }
}
