/*
 * Reads and writes, in order, as many bytes as the count given at construction, one BYTEField
 * each.
 */
using System.IO;
using System.Linq;

namespace Tormera.Data.Binary
{
    /// <summary>
    /// A fixed number of consecutive bytes.
    /// </summary>
    public class BYTEFieldArray : IBinaryData
    {
        private readonly BYTEField[] _fields;

        public BYTEFieldArray(int count, string name)
        {
            _fields = Enumerable.Range(0, count).Select(i => new BYTEField()).ToArray();
        }

        public BYTEField this[int index] => _fields[index];

        public void Read(Stream input)
        {
            // If the stream ends partway, this throws after the earlier fields have already taken
            // their bytes.
            foreach (var field in _fields) field.Read(input);
        }

        public bool Write(Stream output)
        {
            foreach (var field in _fields) field.Write(output);
            return true;
        }
    }
}
