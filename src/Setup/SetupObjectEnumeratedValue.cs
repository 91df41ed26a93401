using System;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// A member of an enumeration, stored as its number and written to XML as its name.
    /// </summary>
    public class SetupObjectEnumeratedValue<TEnum> : SetupObjectValue<TEnum>
        where TEnum : struct, Enum
    {
        /// <param name="defaultValue">The value the setting starts with.</param>
        public SetupObjectEnumeratedValue(TEnum defaultValue)
        {
            value = defaultValue;
        }

        protected override byte[] GetBytes() => IntegerBytes(Convert.ToInt64(value));

        protected override void SetBytes(byte[] data) => value = (TEnum)Enum.ToObject(typeof(TEnum), IntegerValue(data));

        protected override string GetText() => value.ToString();

        protected override void SetText(string text) => value = (TEnum)Enum.Parse(typeof(TEnum), text);
    }
}
