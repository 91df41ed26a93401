using System.Xml;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// A yes or no setting, stored as one byte, 1 or 0.
    /// </summary>
    public class SetupObjectBooleanValue : SetupObjectValue<bool>
    {
        protected override byte[] GetBytes() => new[] { (byte)(value ? 1 : 0) };

        protected override void SetBytes(byte[] data) => value = data.Length > 0 && data[0] != 0;

        protected override string GetText() => XmlConvert.ToString(value);

        protected override void SetText(string text) => value = XmlConvert.ToBoolean(text);
    }
}
