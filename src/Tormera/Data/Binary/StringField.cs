using System;
using System.IO;
using System.Text;

namespace Tormera.Data.Binary
{
    /// <summary>
    /// A fixed-width ASCII text field, padded to its width with <see cref="PaddingCharacter"/>.
    /// </summary>
    public class StringField : IBinaryData
    {
        private readonly int _length;
        private readonly bool _padLeft;
        private readonly bool _trimPadding;
        private string _text;

        /// <param name="length">The width of the field in bytes.</param>
        /// <param name="padLeft">True to right-justify the text, padding on the left.</param>
        /// <param name="trimPadding">True to leave the padding out of <see cref="Value"/>.</param>
        public StringField(int length, bool padLeft, bool trimPadding)
        {
            _length = length;
            _padLeft = padLeft;
            _trimPadding = trimPadding;
            PaddingCharacter = ' ';
            _text = new string(PaddingCharacter, length);
        }

        public StringField(Stream input, int length, bool padLeft, bool trimPadding)
            : this(length, padLeft, trimPadding)
        {
            Read(input);
        }

        public char PaddingCharacter { get; set; }

        /// <summary>
        /// Gets or sets the text; a value longer than the field throws ArgumentOutOfRangeException.
        /// </summary>
        public string Value
        {
            get
            {
                if (!_trimPadding) return _text;
                return _padLeft ? _text.TrimStart(PaddingCharacter) : _text.TrimEnd(PaddingCharacter);
            }
            set
            {
                var text = value ?? string.Empty;
                if (text.Length > _length) throw new ArgumentOutOfRangeException(nameof(value), text, null);
                _text = _padLeft ? text.PadLeft(_length, PaddingCharacter) : text.PadRight(_length, PaddingCharacter);
            }
        }

        public void Read(Stream input)
        {
            _text = Encoding.ASCII.GetString(BinaryFieldIO.ReadBytes(input, _length));
        }

        public bool Write(Stream output)
        {
            var bytes = Encoding.ASCII.GetBytes(_text);
            output.Write(bytes, 0, bytes.Length);
            return true;
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
