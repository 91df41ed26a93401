using System;
using System.Collections.Generic;
using System.Linq;
using Tormera.Common;
using Tormera.Common.Localization;
using Tormera.Devices.DataCollection.ADR.Binned;
using Tormera.Devices.DataCollection.ADR.PVR;
using Tormera.Devices.DataCollection.ADR.Properties;

namespace Tormera.Devices.DataCollection.ADR.Operations
{
    /// <summary>
    /// Extension helpers that sort a Vehicle into study bins and read or change its status flags.
    /// </summary>
    public static class VehicleExtensions
    {
        private static readonly EnumLocalizer<VehicleStatusFlag> StatusLocalizer = new EnumLocalizer<VehicleStatusFlag>(Resources.ResourceManager, justExcludeNoProblems: true);

        /// <summary>
        /// Maps each heading type to the vehicle value compared against the bin limits. A type
        /// missing from this table bins to 0 in GetHeadingIndexFor and reports no information in
        /// HasInformationFor. Class is shifted down by one before comparing. Gross weight uses
        /// integer division, so 100 becomes 12. A null property stays null.
        /// </summary>
        private static readonly Dictionary<BinnedStudyHeadingType, Func<Vehicle, int?>> ParameterLookup = new Dictionary<BinnedStudyHeadingType, Func<Vehicle, int?>>
        {
            { BinnedStudyHeadingType.Class, vehicle => vehicle.Class - 1 },
            { BinnedStudyHeadingType.Gap, vehicle => vehicle.Gap },
            { BinnedStudyHeadingType.Gross, vehicle => vehicle.GrossWeight/8 },
            { BinnedStudyHeadingType.Headway, vehicle => vehicle.Headway },
            { BinnedStudyHeadingType.Length, GetLengthFromTotalWheelbaseIfMagneticNotAvailable },
            { BinnedStudyHeadingType.Speed, vehicle => vehicle.Speed },
            { BinnedStudyHeadingType.Channel, vehicle => vehicle.Channel }
        };

        /// <summary>
        /// Gets the length from the magnetic sensor and returns if it's available. If it's not, it returns the total wheelbase length.
        /// </summary>
        /// <param name="vehicle">The vehicle.</param>
        /// <returns>The magnetic length, or the wheelbase length if no magnetic length is available.</returns>
        private static int? GetLengthFromTotalWheelbaseIfMagneticNotAvailable(Vehicle vehicle)
        {
            // Magnetic length wins whenever present. Wheelbase is used only when it is null, and
            // the result is null if both are.
            return vehicle.MagneticLength ?? vehicle.WheelbaseLength;
        }

        /// <summary>
        /// Gets the heading index (as defined in binned heading class) for the given vehicle.
        /// </summary>
        /// <param name="vehicle">The vehicle for which the index should be retrieved.</param>
        /// <param name="heading">The heading.</param>
        /// <returns>The index, 0 if the heading type is unknown, or <see langword="null"/> if the vehicle has no value for it.</returns>
        public static int? GetHeadingIndexFor(this Vehicle vehicle, BinHeadingInfo heading)
        {
            // A heading type not in the lookup yields a null delegate here.
            Func<Vehicle, int?> parameter = ParameterLookup.GetValueOrDefault(heading.Type, () => null);

            if (parameter == null)
            {
                // Unknown heading types fall into the first bin rather than being skipped.
                return 0;
            }

            int? valueToCompare = parameter(vehicle);

            // A vehicle lacking the value gets no bin at all, which is different from bin 0.
            if (valueToCompare == null)
            {
                return null;
            }

            // The index is the count of limits strictly below the value, capped at the last index.
            // With limits {10,20,30}: 25 gives 2, 35 gives 3 capped to 2, and exactly 10 gives 0,
            // since a value equal to a limit stays in the lower bin. Empty limits give -1.
            return Math.Min(heading.Limits.Length - 1, heading.Limits.Count(p => p < valueToCompare));
        }

        /// <summary>
        /// Determines whether the vehicle holds a value for the given heading type.
        /// </summary>
        /// <param name="vehicle">The vehicle.</param>
        /// <param name="binnedHeadingType">The heading type.</param>
        /// <returns><see langword="true"/> if a value is available; otherwise <see langword="false"/>.</returns>
        public static bool HasInformationFor(this Vehicle vehicle, BinnedStudyHeadingType binnedHeadingType)
        {
            // Same lookup as GetHeadingIndexFor, so unknown types and null values both report
            // false.
            var value = ParameterLookup.GetValueOrDefault(binnedHeadingType, () => null)?.Invoke(vehicle);
            return value != null;
        }

        /// <summary>
        /// Adds a detail flag to those already on the record.
        /// </summary>
        /// <param name="vehicle">The vehicle.</param>
        /// <param name="flag">The flag to add.</param>
        public static void AddFlag(this Vehicle vehicle, VehicleStatusFlag flag)
        {
            // A null status counts as no flags, so the first flag is stored on its own.
            vehicle.Status = vehicle.Status == null ? flag : vehicle.Status | flag;
        }

        /// <summary>
        /// Removes a detail flag from the Vehicle record.
        /// </summary>
        /// <param name="vehicle">The vehicle.</param>
        /// <param name="flag">The flag to remove.</param>
        public static void RemoveFlag(this Vehicle vehicle, VehicleStatusFlag flag)
        {
            if (vehicle.Status == null) return;
            // Clearing a flag that is not set leaves the others unchanged.
            VehicleStatusFlag? flags = vehicle.Status & ~flag;
            // Null, not NoProblems, is the stored form of "no flags", so removing the last flag
            // resets the status to null.
            vehicle.Status = flags == VehicleStatusFlag.NoProblems ? null : flags;
        }

        /// <summary>
        /// Determines if the vehicle record contains the specified flag in its flags.
        /// </summary>
        /// <param name="vehicle">The vehicle.</param>
        /// <param name="detailFlags">The flags to look for.</param>
        /// <returns><see langword="true"/> if all flags are present; otherwise <see langword="false"/>.</returns>
        public static bool Contains(this Vehicle vehicle, PvrVehicleDetailFlags detailFlags)
        {
            // Every requested bit must be present. Passing no bits always returns true.
            return (vehicle.Fields & detailFlags) == detailFlags;
        }

        /// <summary>
        /// Returns a lane/flow string.
        /// </summary>
        /// <param name="vehicle">The vehicle.</param>
        /// <returns>The lane number followed by the flow direction.</returns>
        public static string LaneAndFlow(this Vehicle vehicle)
        {
            // Lane is held zero-based and printed one-based, so lane 0 forward prints as "1+".
            return string.Format("{0}{1}", vehicle.Lane + 1, vehicle.Forward ? '+' : '-');
        }

        /// <summary>
        /// Gets the localized flags used in this instance.
        /// </summary>
        /// <returns>The localized status flags.</returns>
        public static string LocalizedStatusFlags(this Vehicle vehicle)
        {
            // A null status is localized as the enum's default value.
            return StatusLocalizer.GetLocalName(vehicle.Status.GetValueOrDefault());
        }
    }
}
