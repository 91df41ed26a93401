using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Tormera.Common;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    ///     Site and station numbers along with the maximum vehicle length
    /// </summary>
    /// <seealso cref="SetupObjectCollection{SiteSetting}" />
    /// <seealso cref="ISiteSettings" />
    [TypeConverter(typeof(GenericExpandableObjectConverter<SiteSettings>))]
    public class SiteSettings : SetupObjectCollection<SiteSetting>, ISiteSettings, IAdrObjectBlock
    {
        /// <summary>
        ///     Gets or sets the site identifier.
        /// </summary>
        /// <value>
        ///     The site identifier.
        /// </value>
        public string SiteId
        {
            get => RetrieveAsString(SiteSetting.SiteId);
            set => SetFromString(SiteSetting.SiteId, value);
        }

        /// <summary>
        ///     Gets or sets the station number.
        /// </summary>
        /// <value>
        ///     The station number.
        /// </value>
        public string StationNumber
        {
            get => RetrieveAsString(SiteSetting.StationNumber);
            set => SetFromString(SiteSetting.StationNumber, value);
        }

        /// <summary>
        ///     Gets or sets the maximum length of the vehicle.
        /// </summary>
        /// <value>
        ///     The maximum length of the vehicle.
        /// </value>
        public int? MaximumVehicleLength
        {
            get => RetrieveAsInteger(SiteSetting.MaximumVehicleLength);
            set => SetFromInteger(SiteSetting.MaximumVehicleLength, value);
        }

        /// <summary>
        ///     Gets or sets the maximum distance between axles.
        /// </summary>
        /// <value>
        ///     The maximum inter axle distance.
        /// </value>
        public int? MaximumInterAxleDistance
        {
            get => RetrieveAsInteger(SiteSetting.MaximumInterAxleDistance);
            set => SetFromInteger(SiteSetting.MaximumInterAxleDistance, value);
        }

        /// <summary>
        ///     Gets or sets the data file header level.
        /// </summary>
        /// <value>
        ///     The data file header level.
        /// </value>
        public byte? DataFileHeaderLevel
        {
            get => RetrieveAsByte(SiteSetting.DataFileHeaderLevel);
            set => SetFromByte(SiteSetting.DataFileHeaderLevel, value);
        }

        /// <summary>
        ///     Gets the new setup object based on the index and optional source.
        /// </summary>
        /// <param name="blockId">The block ID.</param>
        /// <returns></returns>
        protected internal override IAdrObjectBlock GetSetupObject(SiteSetting blockId)
        {
            // Site ID and station number share one fixed width of 12 characters, and the default
            // "000000000001" fills it exactly. PerformValidation keeps its own copy of this 12, so
            // the two must change together.
            const int SiteAndStationLength = 12;
            switch (blockId)
            {
                case SiteSetting.SiteId:
                case SiteSetting.StationNumber:
                    var regularSite = new SetupObjectStringValue("000000000001", SiteAndStationLength);
                    // On every change, spaces and the characters * . ? < > are replaced with
                    // underscores, so the stored text never keeps them.
                    regularSite.Changed += RemoveInvalidCharacters;
                    return regularSite;

                case SiteSetting.MaximumVehicleLength:
                case SiteSetting.MaximumInterAxleDistance:
                case SiteSetting.TandemLength:
                case SiteSetting.TripleLength:
                    // All four length values share a numeric block capped at 65535, the unsigned
                    // 16-bit range.
                    return new SetupObjectNumericValue(65535);

                case SiteSetting.DataFileHeaderLevel:
                    // Capped at 255 so the value always fits the byte? that DataFileHeaderLevel
                    // exposes.
                    return new SetupObjectNumericValue(255);
            }


            // Any other block ID uses the base collection's default block.
            return base.GetSetupObject(blockId);
        }

        /// <summary>
        /// Performs the receiver's validation.
        /// </summary>
        /// <param name="failureHandler">The failure handler.</param>
        /// <param name="validationContext">The validation context.</param>
        /// <returns>
        ///   <c>true</c> when the receiver validates; otherwise <c>false</c>.
        /// </returns>
        public override bool PerformValidation(ValidationFailureHandler failureHandler, IContext validationContext)
        {
            var result = base.PerformValidation(failureHandler, validationContext);

            const int SiteAndStationLength = 12;

            // Each check runs only while result is still true. If the failure handler returns
            // false, the later checks are skipped. The length must be exactly 12, so a 5-character
            // ID fails as surely as a 13-character one.
            if (result && !(SiteId.Length == SiteAndStationLength))
            {
                var message = string.Format(
                    CultureInfo.CurrentUICulture,
                    "The Site ID must be exactly {0} characters",
                    SiteAndStationLength);
                // The handler's return value decides whether validation continues.
                result = failureHandler(this, new ValidationFailure("SITE001", message, ValidationFailureSeverity.Fatal));
            }
            if (result && !(StationNumber.Length == SiteAndStationLength))
            {
                var message = string.Format(
                    CultureInfo.CurrentUICulture,
                    "The Station number must be exactly {0} characters",
                    SiteAndStationLength);
                result = failureHandler(this, new ValidationFailure("STA001", message, ValidationFailureSeverity.Fatal));
            }
            return result;
        }

        private void RemoveInvalidCharacters(object sender, SettingChangeEventArgs e)
        {
            // Null or empty text is left as it is.
            if (sender is SetupObjectStringValue value && !String.IsNullOrEmpty(value.Text))
            {
                value.Text = Regex.Replace(value.Text, "[ \\*\\.\\?\\<\\>]", "_");
            }
        }
    }
}
