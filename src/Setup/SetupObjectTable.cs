using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Tormera.Common;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// A table of setup entries numbered from 1. In binary each entry is framed by its index (see
    /// <see cref="SetupBlockFraming"/>); in XML the table is an element named after its type, holding for each entry
    /// an element named <see cref="TableEntryName"/>, with an Index attribute, that holds the entry's own element.
    /// Changes to an entry are raised again with its name and index, such as "Heading[2]", in front.
    /// </summary>
    /// <typeparam name="T">The type of entry.</typeparam>
    public class SetupObjectTable<T> : RaisesChangedBase, IAdrObjectBlock, IXmlConvertible, ICanValidate, IEnumerable<T>
        where T : class, IAdrObjectBlock, IXmlConvertible, new()
    {
        private readonly SetupBlockStore<T> _entries;

        protected SetupObjectTable()
        {
            _entries = new SetupBlockStore<T>((index, e) => OnChanged(e.PrependName(EntryName(index))));
        }

        /// <summary>
        /// Builds a table holding <paramref name="entries"/> at indexes 1, 2 and so on.
        /// </summary>
        protected SetupObjectTable(T[] entries)
            : this()
        {
            for (int i = 0; i < entries.Length; i++)
            {
                _entries.Store(i + 1, entries[i]);
            }
        }

        /// <summary>
        /// Gets the name of an entry's element in XML.
        /// </summary>
        protected internal virtual string TableEntryName => "Entry";

        public int Count => _entries.Count;

        /// <summary>
        /// Gets the entry at <paramref name="index"/>, or <c>null</c> when there is none.
        /// </summary>
        public T this[int index] => _entries.Find(index);

        public bool ContainsKey(int index) => _entries.ContainsKey(index);

        /// <summary>
        /// Adds a new entry at <paramref name="index"/> when there is none.
        /// </summary>
        public virtual void CreateIfNotPresent(int index)
        {
            if (!ContainsKey(index))
            {
                _entries.Store(index, new T());
                OnChanged(new SettingChangeEventArgs(EntryName(index), null));
            }
        }

        public void Remove(int index)
        {
            var entry = this[index];
            if (entry != null)
            {
                _entries.Detach(index);
                OnChanged(new SettingChangeEventArgs(EntryName(index), entry));
            }
        }

        public IEnumerator<T> GetEnumerator() => _entries.Values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private string EntryName(int index) => TableEntryName + "[" + index.ToString(CultureInfo.InvariantCulture) + "]";

        #region IAdrObjectBlock Members

        public int DataLength => SetupBlockFraming.Bytes(this).Length;

        public bool Write(Stream output)
        {
            foreach (var pair in _entries)
            {
                output.WriteByte(System.Convert.ToByte(pair.Key));
                SetupBlockFraming.WriteValue(output, pair.Value);
            }
            return true;
        }

        public long Read(Stream input, long maximumLength) => SetupBlockFraming.ReadFromStream(this, input, maximumLength);

        public IEnumerable<byte> Read(IEnumerable<byte> inputData, int maximumLength)
        {
            var data = inputData.Take(maximumLength).ToArray();
            _entries.DetachAll();
            foreach (var frame in SetupBlockFraming.ReadFrames(data))
            {
                var entry = new T();
                entry.Read(frame.Value, frame.Value.Count);
                _entries.Store(frame.Key, entry);
            }
            return inputData.Skip(data.Length);
        }

        #endregion

        #region IXmlConvertible Members

        public object FromXmlElement(XmlElement element)
        {
            _entries.DetachAll();
            foreach (var entryElement in element.ChildNodes.OfType<XmlElement>())
            {
                var entry = new T();
                entry.FromXmlElement(entryElement.ChildNodes.OfType<XmlElement>().First());
                _entries.Store(int.Parse(entryElement.GetAttribute("Index"), CultureInfo.InvariantCulture), entry);
            }
            return this;
        }

        public XmlElement ToXmlElement(XmlDocument document)
        {
            var element = document.CreateElement(GetType().Name);
            foreach (var pair in _entries)
            {
                var entryElement = document.CreateElement(TableEntryName);
                entryElement.SetAttribute("Index", pair.Key.ToString(CultureInfo.InvariantCulture));
                entryElement.AppendChild(pair.Value.ToXmlElement(document));
                element.AppendChild(entryElement);
            }
            return element;
        }

        #endregion

        /// <summary>
        /// Validates every entry that can validate itself, stopping at the first that fails.
        /// </summary>
        public virtual bool PerformValidation(ValidationFailureHandler failureHandler, IContext validationContext)
        {
            return _entries.Values.OfType<ICanValidate>().All(entry => entry.PerformValidation(failureHandler, validationContext));
        }
    }
}
