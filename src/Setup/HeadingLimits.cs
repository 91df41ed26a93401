/*
 * Holds the ordered bin limits of one heading as word fields and moves them between a stream, a
 * byte sequence and XML. The binary layout is a word count followed by that many words. Each
 * limit's Changed event is re-raised as this object's Changed with the limit's array position
 * prefixed to the name. Because of this, every path that replaces the array unbinds the old
 * handlers before the swap and binds the new ones after it. XML text is a comma list of limits
 * passed through a unit converter, which is chosen from the Units attribute.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

using Tormera.Common;
using Tormera.Common.Conversion;
using Tormera.Data.Binary;
using Tormera.Devices.DataCollection.ADR.Properties;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// A class to store the limits of a heading bin
    /// </summary>
    [TypeConverter(typeof(GenericExpandableObjectConverter<HeadingLimits>))]
    public class HeadingLimits : RaisesChangedBase, IAdrObjectBlock, IXmlConvertible, IRaisesChanged
    {
        private WORDField[] _limits = new WORDField[0];

        /// <summary>
        /// One word for the count plus one word per limit, at two bytes each; for example, 4 limits
        /// give (4 + 1) * 2 = 10 bytes.
        /// </summary>
        public int DataLength => ((_limits.Length + 1) * 2);

        public WORDField[] Limits
        {
            get => _limits;
            set
            {
                var oldLimits = _limits;
                // Handlers are moved only when SetField reports a change, so assigning the same
                // array leaves the existing subscriptions in place.
                if (SetField(ref _limits, value, nameof(Limits)))
                {
                    foreach (WORDField limit in oldLimits)
                    {
                        limit.Changed -= ChildLimitChanged;
                    }
                    foreach (WORDField limit in _limits)
                    {
                        // Null entries are skipped so that an array filled in later does not fail
                        // here.
                        if (limit == null) continue;
                        limit.Changed += ChildLimitChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Hides the base Changed event, so subscribers receive the per-limit notifications raised
        /// here.
        /// </summary>
        public new event EventHandler<SettingChangeEventArgs> Changed;

        private void ChildLimitChanged(object sender, SettingChangeEventArgs e)
        {
            if (Changed == null) return;
            // Gives -1 if the sender is no longer in the current array, which yields the name
            // "Limits[-1]".
            var index = Array.IndexOf(_limits, sender);
            Changed(this, e.PrependName(nameof(Limits) + "[" + index + "]"));
        }

        [System.Obsolete("Use of this unit conversion mechanism is deprecated. Use an appropriate IValueConverter from Tormera.Core.Converters or Tormera.Common.Converters instead.")]
        protected internal IUnitConversion UnitConverter
        {
            get => converter;
            set => converter = value;
        }

        /// <summary>
        /// Starts as a NullUnitConverter, so binary reads and XML written before any Units
        /// attribute is seen use no unit conversion.
        /// </summary>
        IUnitConversion converter = new NullUnitConverter();

        #region IAdrObjectBlock Members

        public long Read(Stream input, long maximumLength)
        {
            // Handlers come off the old array before _limits is replaced, because afterwards the
            // old fields can no longer be reached.
            UnbindChangedEventHandler();
            var count = new WORDField(true, "Temp");
            count.Read(input);
            _limits = new WORDField[count.Value];
            for (int i = 0; i < _limits.Length; i++)
            {
                var limit = new WORDField(true, $"Entry {i}");
                limit.Read(input);
                _limits[i] = limit;
            }
            BindChangedEventHandler();
            // Reports the size computed from the count that was read, not the number of bytes
            // actually consumed from the stream.
            return DataLength;
        }

        private void BindChangedEventHandler()
        {
            foreach (WORDField limit in _limits)
            {
                if (limit == null) continue;
                limit.Changed += ChildLimitChanged;
            }
        }

        private void UnbindChangedEventHandler()
        {
            foreach (WORDField limit in _limits)
            {
                if (limit == null) continue;
                limit.Changed -= ChildLimitChanged;
            }
        }

        public bool Write(Stream output)
        {
            var count = new WORDField(true, "Temp") { Value = _limits.Length };
            count.Write(output);
            foreach (WORDField limit in _limits)
            {
                // NetworkByteOrder is forced on each limit before writing, so the order matches
                // the count word written above.
                limit.NetworkByteOrder = true;
                limit.Write(output);
            }
            return true;
        }

        public System.Collections.Generic.IEnumerable<byte> Read(System.Collections.Generic.IEnumerable<byte> inputData, int maximumLength)
        {
            // Both the length budget and the actual data must hold at least the two-byte count
            // word, or InvalidOperationException is thrown.
            if (maximumLength < sizeof(short) || inputData.Count() < sizeof(short))
                throw new InvalidOperationException(Resources.DataTooShort);

            UnbindChangedEventHandler();
            var count = new WORDField(true, "Temp");
            inputData = count.Read(inputData, maximumLength);
            maximumLength -= sizeof(short);

            // The remaining budget must cover every limit; for example, a count of 3 needs 6 more
            // bytes after the count word.
            if (maximumLength < sizeof(short) * count.Value || inputData.Count() < sizeof(short) * count.Value)
                throw new InvalidOperationException(Resources.DataTooShort);

            _limits = new WORDField[count.Value];
            // The loop also stops once the budget reaches zero; each pass charges two bytes
            // against it.
            for (int i = 0; i < _limits.Length && maximumLength > 0; i++)
            {
                var limit = new WORDField(true, $"Entry {i}");
                inputData = limit.Read(inputData, maximumLength);
                maximumLength -= sizeof(short);
                _limits[i] = limit;
            }
            BindChangedEventHandler();
            return inputData;
        }

        #endregion

        #region IXmlConvertible Members

        public object FromXmlElement(XmlElement element)
        {
            if (element.HasAttribute("Units"))
            {
                // The converter is set before the text is parsed, so each value below is converted
                // from the unit that the attribute names.
                SetUnitConverter(element.Attributes["Units"].InnerText);
            }

            UnbindChangedEventHandler();
            // Empty or missing text leaves an empty limit array.
            _limits = new WORDField[0];
            string text = element.InnerText;
            if (!string.IsNullOrEmpty(text))
            {
                var limits = text.Split(',');
                _limits = new WORDField[limits.Length];
                for (int i = 0; i < limits.Length; i++)
                {
                    // Each comma-separated entry is parsed by the converter and then converted to
                    // an int; text that is not a number throws.
                    _limits[i] = new WORDField(System.Convert.ToInt32(UnitConverter.Parse(limits[i])));
                }
            }
            BindChangedEventHandler();
            return this;
        }

        /// <summary>
        /// Tries to parse the text as a speed unit, then as a length unit, then as a weight unit,
        /// using case-insensitive matching. If several of these parses succeed, the last one wins.
        /// If none succeeds, the converter falls back to a NullUnitConverter.
        /// </summary>
        private void SetUnitConverter(string text)
        {
            IUnitConversion converter = null;
            try
            {
                var speedUnit = (SpeedUnit)Enum.Parse(typeof(SpeedUnit), text, true);
                converter = new Speed
                {
                    DefaultExternalUnit = speedUnit
                };
                UnitConverter = converter;
            }
            catch (ArgumentException) { }
            try
            {
                var lengthUnit = (LengthUnit)Enum.Parse(typeof(LengthUnit), text, true);
                converter = new Length
                {
                    DefaultExternalUnit = lengthUnit
                };
                UnitConverter = converter;
            }
            catch (ArgumentException) { }
            try
            {
                var weightUnit = (WeightUnit)Enum.Parse(typeof(WeightUnit), text, true);
                converter = new Weight
                {
                    DefaultExternalUnit = weightUnit
                };
                UnitConverter = converter;
            }
            catch (ArgumentException) { }
            if (converter == null)
            {
                converter = new NullUnitConverter();
            }
            UnitConverter = converter;
        }

        public XmlElement ToXmlElement(XmlDocument document)
        {
            XmlElement element = document.CreateElement(GetType().Name);
            StringBuilder sb = new StringBuilder();
            foreach (WORDField limit in _limits)
            {
                // Each limit is rendered through the current converter with a trailing comma, and
                // the final comma is trimmed below.
                sb.AppendFormat("{0},", this.converter.ToString((decimal)limit.Value, false, 2));
            }
            if (sb.Length > 0)
            {
                element.InnerText = sb.ToString(0, sb.Length - 1);
            }
            // The Units attribute is written even when there are no limits.
            XmlAttribute attribute = document.CreateAttribute("Units");
            attribute.InnerText = GetUnitName();
            element.Attributes.Append(attribute);
            return element;
        }

        private string GetUnitName()
        {
            // "Internal" is used when the converter is not a speed, length or weight converter. On
            // read, a name that none of the unit enums parses falls back to no conversion.
            string unitName = "Internal";
            if (converter is Speed)
            {
                unitName = ((Speed)converter).DefaultExternalUnit.ToString();
            }
            if (converter is Length)
            {
                unitName = ((Length)converter).DefaultExternalUnit.ToString();
            }
            if (converter is Weight)
            {
                unitName = ((Weight)converter).DefaultExternalUnit.ToString();
            }
            return unitName;
        }

        #endregion
    }
}
