/*
 * Keeps class-tree setup blocks keyed by ClassTreeSettingsIdentifier, with GetSetupObject
 * supplying the block type and starting value for each. These are the 768-node tree, string values
 * with the lengths given, and numeric values, with the unclassified-vehicle class starting at 15.
 * The typed setters replace the whole block and install SetupObjectNullValue when cleared. The
 * getters cast back and return null when the stored block is not of the expected type.
 */
using System;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    public class ClassTreeSettings : SetupObjectCollection<ClassTreeSettingsIdentifier>
    {
        private const int MaximumTreeNameLength = 8;
        private const int MaximumNumberOfClasses = 64;
        private const int DefaultUnclassifiedClass = 15;

        protected internal override IAdrObjectBlock GetSetupObject(ClassTreeSettingsIdentifier blockId)
        {
            switch (blockId)
            {
                case ClassTreeSettingsIdentifier.ClassTree:
                    return (new ClassTreeNodes());
                case ClassTreeSettingsIdentifier.TreeName:
                    return (new SetupObjectStringValue(MaximumTreeNameLength));
                case ClassTreeSettingsIdentifier.NumberOfClassBins:
                    return (new SetupObjectNumericValue(MaximumNumberOfClasses));
                case ClassTreeSettingsIdentifier.DefaultUnclassifiedVehicle:
                    // The only block given a starting value here; the others start with whatever
                    // their constructors set.
                    return (new SetupObjectNumericValue(MaximumNumberOfClasses)
                    {
                        Value = DefaultUnclassifiedClass
                    });
                case ClassTreeSettingsIdentifier.ClassTreeDescription:
                    return (new SetupObjectStringValue(20));
                case ClassTreeSettingsIdentifier.AxleGroupLimit:
                    return (new SetupObjectNumericValue());
                case ClassTreeSettingsIdentifier.MaximumNumberOfAxles:
                    return (new SetupObjectNumericValue(25));
                default:
                    return (base.GetSetupObject(blockId));
            }
        }

        public short? DefaultUnclassifiedVehicle
        {
            get
            {
                var setting = this[ClassTreeSettingsIdentifier.DefaultUnclassifiedVehicle] as SetupObjectNumericValue;
                // Convert.ToInt16 throws OverflowException if the stored value falls outside the
                // short range.
                return ((setting == null) ? null : (short?)Convert.ToInt16(setting.Value));
            }
            set
            {
                if (value.HasValue)
                {
                    // A new block is built on each set, with the same MaximumNumberOfClasses
                    // argument as the default block.
                    this[ClassTreeSettingsIdentifier.DefaultUnclassifiedVehicle] = new SetupObjectNumericValue(MaximumNumberOfClasses)
                    {
                        Value = value.Value
                    };
                }
                else
                {
                    this[ClassTreeSettingsIdentifier.DefaultUnclassifiedVehicle] = new SetupObjectNullValue();
                }
            }
        }

        public string TreeName
        {
            get
            {
                var setting = this[ClassTreeSettingsIdentifier.TreeName] as SetupObjectStringValue;
                return (setting == null ? null : setting.Text);
            }
            set
            {
                // Null and the empty string are both stored as SetupObjectNullValue, so setting ""
                // reads back as null.
                if (!string.IsNullOrEmpty(value))
                {
                    // Built with MaximumTreeNameLength, the same argument GetSetupObject uses for
                    // the default block.
                    this[ClassTreeSettingsIdentifier.TreeName] = new SetupObjectStringValue(value, MaximumTreeNameLength);
                }
                else
                {
                    this[ClassTreeSettingsIdentifier.TreeName] = new SetupObjectNullValue();
                }
            }
        }

        public ClassTreeNodes Nodes
        {
            get
            {
                // Null when the stored block is not a ClassTreeNodes.
                return (this[ClassTreeSettingsIdentifier.ClassTree] as ClassTreeNodes);
            }
        }
    }
}
