/*
 * Defines one heading as a setup collection of two blocks: the heading type, stored as an
 * enumerated value, and the bin limits, stored as a HeadingLimits block. GetSetupObject is the
 * factory the collection uses to build an empty block for each detail id. The HeadingType and
 * Limits properties read and write through those blocks, creating them on demand. Before XML
 * output, the limits converter is reset, so the limits are written as raw internal values.
 */
using System.ComponentModel;
using System.Linq;
using System.Xml;

using Tormera.Common;
using Tormera.Common.Conversion;
using Tormera.Data.Binary;
using Tormera.Devices.DataCollection.ADR.Binned;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// Contains the settings used to define a single heading
    /// </summary>
    [TypeConverter(typeof(GenericExpandableObjectConverter<HeadingSettings>))]
    public class HeadingSettings : SetupObjectCollection<HeadingDetail>, IHeadingSettings, IRaisesChanged, IXmlConvertible
    {
        public HeadingSettings() { /* For xml serialization */ }
        public HeadingSettings(BinnedStudyHeadingType headingType, params int[] limits)
        {
            HeadingType = headingType;
            // Passing no limits gives an empty limit array; the type-only default created
            // elsewhere uses this.
            Limits = limits.Select(s => new WORDField(s)).ToArray();
        }

        protected internal override IAdrObjectBlock GetSetupObject(HeadingDetail blockId)
        {
            IAdrObjectBlock detail;
            switch (blockId)
            {
                case HeadingDetail.HeadingType:
                    // A new type block starts as None until a value is assigned.
                    detail = new SetupObjectEnumeratedValue<BinnedStudyHeadingType>(BinnedStudyHeadingType.None);
                    break;
                case HeadingDetail.HeadingLimits:
                    detail = new HeadingLimits();
                    break;
                default:
                    detail = base.GetSetupObject(blockId);
                    break;
            }
            return detail;
        }

        public BinnedStudyHeadingType? HeadingType
        {
            // Returns null when the block is missing or holds something other than an enumerated
            // value, such as the null marker set below.
            get => (this[HeadingDetail.HeadingType] as SetupObjectEnumeratedValue<BinnedStudyHeadingType>)?.Value;
            set
            {
                if (value != null)
                {
                    CreateIfNotPresent(HeadingDetail.HeadingType);
                    (this[HeadingDetail.HeadingType] as SetupObjectEnumeratedValue<BinnedStudyHeadingType>).Value = value.Value;
                }
                else
                {
                    // Clearing the type stores a null-value block rather than removing the entry.
                    this[HeadingDetail.HeadingType] = new SetupObjectNullValue();
                }
            }
        }
        public WORDField[] Limits
        {
            get => GetHeadingLimits().Limits;
            set
            {
                // Creates the limits block first, so assigning limits to a fresh heading works
                // without further setup.
                CreateIfNotPresent(HeadingDetail.HeadingLimits);
                var oldValue = GetHeadingLimits().Limits;
                GetHeadingLimits().Limits = value;
                // The old array is passed so that the change notification carries the value that
                // was replaced.
                this.RaiseChanged(oldValue, nameof(Limits));
            }
        }

        private HeadingLimits GetHeadingLimits()
        {
            return this[HeadingDetail.HeadingLimits] as HeadingLimits;
        }

        public override XmlElement ToXmlElement(XmlDocument document)
        {
            if (HeadingType != null && GetHeadingLimits() != null)
            {
                // The unit converter is reset only when both a type and a limits block exist; the
                // limits are then written unconverted with Units "Internal".
                GetHeadingLimits().UnitConverter = new NullUnitConverter();
            }
            return base.ToXmlElement(document);
        }

        public override string ToString()
        {
            // For example, a channel heading with four limits gives "4 Channel".
            return (this.HeadingType == BinnedStudyHeadingType.None) ? "None" : $"{this.Limits.Length} {this.HeadingType}";
        }
    }
}
