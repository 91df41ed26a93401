/*
 * Holds an int setting limited to a maximum fixed at construction, int.MaxValue by default. Only
 * the Value setter checks that limit, while values read from bytes or text go straight to the
 * field.
 */
using System;
using System.Globalization;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// A whole number with an upper limit.
    /// </summary>
    public class SetupObjectNumericValue : SetupObjectValue<int>
    {
        private readonly int _maximum;

        public SetupObjectNumericValue()
            : this(int.MaxValue)
        {
        }

        /// <param name="maximum">The largest value the setting accepts.</param>
        public SetupObjectNumericValue(int maximum)
        {
            _maximum = maximum;
        }

        /// <exception cref="ArgumentOutOfRangeException">The value is above the setting's maximum.</exception>
        public override int Value
        {
            get => base.Value;
            set
            {
                // Only the upper bound is checked, so negative values pass. With a maximum of 10,
                // setting 11 throws and leaves the value unchanged, while 10 is stored.
                if (value > _maximum)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), value, string.Format(CultureInfo.CurrentCulture, "The value must not exceed {0}.", _maximum));
                }
                base.Value = value;
            }
        }

        protected override byte[] GetBytes() => IntegerBytes(value);

        protected override void SetBytes(byte[] data) => value = (int)IntegerValue(data);

        /// <summary>
        /// Invariant culture keeps the XML text independent of the machine's culture, so -5 is
        /// always written as "-5".
        /// </summary>
        protected override string GetText() => value.ToString(CultureInfo.InvariantCulture);

        protected override void SetText(string text) => value = int.Parse(text, CultureInfo.InvariantCulture);
    }
}
