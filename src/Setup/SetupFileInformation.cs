using System.Text;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// Basic information describing a setup file: the name of the program that created it, as ASCII text.
    /// </summary>
    public class SetupFileInformation : AdrObjectBlock
    {
        /// <summary>
        /// Gets or sets the name and version of the program that created the file.
        /// </summary>
        public string FileCreator
        {
            get => Encoding.ASCII.GetString(Data);
            set => Data = Encoding.ASCII.GetBytes(value);
        }
    }
}
