namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// Stands in a collection for a setting that is present but has no value. It has no bytes and no text.
    /// </summary>
    public class SetupObjectNullValue : SetupObjectValue
    {
        protected override byte[] GetBytes() => new byte[0];

        protected override void SetBytes(byte[] data)
        {
        }

        protected override string GetText() => string.Empty;

        protected override void SetText(string text)
        {
        }
    }
}
