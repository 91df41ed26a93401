using System;
using System.Globalization;
using System.Text;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// A text setting with a maximum length, stored as ASCII.
    /// </summary>
    public class SetupObjectStringValue : SetupObjectValue
    {
        private readonly int _maximumLength;
        private string _text = string.Empty;

        /// <param name="maximumLength">The most characters the setting accepts.</param>
        public SetupObjectStringValue(int maximumLength)
        {
            _maximumLength = maximumLength;
        }

        /// <param name="text">The text the setting starts with.</param>
        /// <param name="maximumLength">The most characters the setting accepts.</param>
        public SetupObjectStringValue(string text, int maximumLength)
            : this(maximumLength)
        {
            Text = text;
        }

        /// <summary>
        /// Gets or sets the text. Changed is raised, with an empty name, only when the text changes.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">The text is longer than the setting's maximum.</exception>
        public string Text
        {
            get => _text;
            set
            {
                if (value.Length > _maximumLength)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), value, string.Format(CultureInfo.CurrentCulture, "The text must not be longer than {0} characters.", _maximumLength));
                }
                SetField(ref _text, value, string.Empty);
            }
        }

        protected override byte[] GetBytes() => Encoding.ASCII.GetBytes(_text);

        protected override void SetBytes(byte[] data) => _text = Encoding.ASCII.GetString(data);

        protected override string GetText() => _text;

        protected override void SetText(string text) => _text = text;
    }
}
