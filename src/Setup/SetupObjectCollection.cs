using System;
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
    /// A collection of setup blocks, each kept under an identifier of <typeparamref name="T"/>. In binary each block
    /// is framed by its <see cref="ADRSetupId"/> (see <see cref="SetupBlockFraming"/>); in XML the collection is an
    /// element named after its type, holding for each block an element named after the block's identifier that
    /// holds the block's own element. Changes to a block are raised again with the block's identifier in front.
    /// </summary>
    /// <typeparam name="T">The enumeration of block identifiers.</typeparam>
    public class SetupObjectCollection<T> : RaisesChangedBase, IAdrObjectBlock, IXmlConvertible, ICanValidate, ISetupObjectCollection, IEnumerable<T>
        where T : struct, Enum
    {
        private static readonly SetupObjectValueReaderWriter<T, int, SetupObjectNumericValue> Numbers = new SetupObjectValueReaderWriter<T, int, SetupObjectNumericValue>();
        private static readonly SetupObjectValueReaderWriter<T, bool, SetupObjectBooleanValue> Booleans = new SetupObjectValueReaderWriter<T, bool, SetupObjectBooleanValue>();
        private static readonly SetupObjectValueReaderWriter<T, DateTime, SetupObjectDateTimeValue> Dates = new SetupObjectValueReaderWriter<T, DateTime, SetupObjectDateTimeValue>();

        private readonly SetupBlockStore<IAdrObjectBlock> _blocks;

        public SetupObjectCollection()
        {
            _blocks = new SetupBlockStore<IAdrObjectBlock>((key, e) => OnChanged(e.PrependName(Enum.GetName(typeof(T), key))));
        }

        /// <summary>
        /// Gets the block kept under <paramref name="id"/>, or <c>null</c> when it is absent; setting <c>null</c> removes it.
        /// </summary>
        public IAdrObjectBlock this[T id]
        {
            get => _blocks.Find(Convert.ToInt32(id));
            set
            {
                var previous = this[id];
                if (ReferenceEquals(previous, value))
                {
                    return;
                }
                _blocks.Detach(Convert.ToInt32(id));
                if (value != null)
                {
                    _blocks.Store(Convert.ToInt32(id), value);
                }
                RaiseChanged(previous, Enum.GetName(typeof(T), id));
            }
        }

        /// <summary>
        /// Gets the identifiers present, as numbers.
        /// </summary>
        protected ICollection<int> Keys => _blocks.Keys;

        public bool ContainsKey(T id) => _blocks.ContainsKey(Convert.ToInt32(id));

        /// <summary>
        /// Adds the block for <paramref name="id"/> with its default value when it is absent or holds no value.
        /// </summary>
        public void CreateIfNotPresent(T id)
        {
            if (!ContainsKey(id) || this[id] is SetupObjectNullValue)
            {
                this[id] = GetSetupObject(id);
            }
        }

        /// <summary>
        /// Creates the block that holds the setting <paramref name="blockId"/>: a plain <see cref="AdrObjectBlock"/> unless a derived collection knows better.
        /// </summary>
        /// <exception cref="UnknownSetupFileIdentifierException"><paramref name="blockId"/> is not defined in <typeparamref name="T"/>.</exception>
        protected internal virtual IAdrObjectBlock GetSetupObject(T blockId)
        {
            if (!Enum.IsDefined(typeof(T), blockId))
            {
                throw new UnknownSetupFileIdentifierException(string.Format(CultureInfo.CurrentCulture, "{0} is not a known {1}.", Convert.ToInt32(blockId), typeof(T).Name));
            }
            return new AdrObjectBlock();
        }

        /// <summary>
        /// Enumerates the identifiers present in the order they are written.
        /// </summary>
        public virtual IEnumerator<T> GetEnumerator()
        {
            return _blocks.Keys.Select(key => (T)Enum.ToObject(typeof(T), key)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Called before the collection is written, to bring dependent settings up to date.
        /// </summary>
        protected virtual void PrepareWriteCollection()
        {
        }

        protected void RaiseChanged(object oldValue, string name)
        {
            OnChanged(new SettingChangeEventArgs(name, oldValue));
        }

        #region Typed values

        protected byte? RetrieveAsByte(T id) => (byte?)Numbers.GetValue(this, id);

        protected void SetFromByte(T id, byte? value) => Numbers.SetValue(this, id, value);

        protected int? RetrieveAsInteger(T id) => Numbers.GetValue(this, id);

        protected void SetFromInteger(T id, int? value) => Numbers.SetValue(this, id, value);

        protected bool? RetrieveAsBool(T id) => Booleans.GetValue(this, id);

        protected void SetFromBool(T id, bool? value) => Booleans.SetValue(this, id, value);

        protected DateTime? RetrieveAsDateTime(T id) => Dates.GetValue(this, id);

        protected void SetFromDateTime(T id, DateTime? value) => Dates.SetValue(this, id, value);

        protected string RetrieveAsString(T id) => (this[id] as SetupObjectStringValue)?.Text ?? string.Empty;

        protected void SetFromString(T id, string value) => SetBlockValue<SetupObjectStringValue>(id, value != null, block => block.Text = value);

        /// <summary>
        /// Assigns a value to the block kept under <paramref name="id"/>, creating the block when it is absent or of another type.
        /// Without a value a <see cref="SetupObjectNullValue"/> is kept instead.
        /// </summary>
        internal void SetBlockValue<TBlock>(T id, bool hasValue, Action<TBlock> assign)
            where TBlock : class, IAdrObjectBlock
        {
            if (!hasValue)
            {
                this[id] = new SetupObjectNullValue();
                return;
            }
            var block = this[id] as TBlock;
            if (block != null)
            {
                assign(block);
                return;
            }
            block = (TBlock)GetSetupObject(id);
            assign(block);
            this[id] = block;
        }

        #endregion

        #region IAdrObjectBlock Members

        public int DataLength => SetupBlockFraming.Bytes(this).Length;

        public bool Write(Stream output)
        {
            PrepareWriteCollection();
            foreach (var id in this)
            {
                new ADRSetupId { Id = Convert.ToInt32(id) }.Write(output);
                SetupBlockFraming.WriteValue(output, this[id]);
            }
            return true;
        }

        public long Read(Stream input, long maximumLength) => SetupBlockFraming.ReadFromStream(this, input, maximumLength);

        /// <exception cref="FileReaderException">The data is not a setup collection of this kind.</exception>
        public IEnumerable<byte> Read(IEnumerable<byte> inputData, int maximumLength)
        {
            var data = inputData.Take(maximumLength).ToArray();
            _blocks.DetachAll();
            foreach (var frame in SetupBlockFraming.ReadFrames(data))
            {
                var setupId = new ADRSetupId();
                try
                {
                    setupId.Read(new[] { frame.Key }, 1);
                }
                catch (InvalidDataException e)
                {
                    throw new FatalFileReaderException(e.Message, e);
                }
                var block = GetSetupObject((T)Enum.ToObject(typeof(T), setupId.Id));
                // A value block written without bytes held no value.
                if (frame.Value.Count == 0 && block is SetupObjectValue)
                {
                    block = new SetupObjectNullValue();
                }
                block.Read(frame.Value, frame.Value.Count);
                _blocks.Store(setupId.Id, block);
            }
            return inputData.Skip(data.Length);
        }

        #endregion

        #region IXmlConvertible Members

        /// <exception cref="XmlException">The element, or one of its settings, is not named as <see cref="ToXmlElement"/> names them.</exception>
        public virtual object FromXmlElement(XmlElement element)
        {
            if (element.Name != GetType().Name)
            {
                throw new XmlException(string.Format(CultureInfo.CurrentCulture, "{0} is not a {1} element.", element.Name, GetType().Name));
            }
            _blocks.DetachAll();
            foreach (var setting in element.ChildNodes.OfType<XmlElement>())
            {
                if (!Enum.TryParse(setting.Name, out T id))
                {
                    throw new XmlException(string.Format(CultureInfo.CurrentCulture, "{0} is not a known {1}.", setting.Name, typeof(T).Name));
                }
                var value = setting.ChildNodes.OfType<XmlElement>().First();
                var block = value.Name == nameof(SetupObjectNullValue) ? new SetupObjectNullValue() : GetSetupObject(id);
                ((IXmlConvertible)block).FromXmlElement(value);
                _blocks.Store(Convert.ToInt32(id), block);
            }
            return this;
        }

        public virtual XmlElement ToXmlElement(XmlDocument document)
        {
            var element = document.CreateElement(GetType().Name);
            foreach (var id in this)
            {
                var setting = document.CreateElement(id.ToString());
                setting.AppendChild(((IXmlConvertible)this[id]).ToXmlElement(document));
                element.AppendChild(setting);
            }
            return element;
        }

        #endregion

        /// <summary>
        /// Validates every block that can validate itself, stopping at the first that fails.
        /// </summary>
        public virtual bool PerformValidation(ValidationFailureHandler failureHandler, IContext validationContext)
        {
            return _blocks.Values.OfType<ICanValidate>().All(block => block.PerformValidation(failureHandler, validationContext));
        }

        #region ISetupObjectCollection Members

        void ISetupObjectCollection.CreateIfNotPresent(string name) => CreateIfNotPresent(IdNamed(name));

        object ISetupObjectCollection.this[string name] => this[IdNamed(name)];

        void ISetupObjectCollection.Remove(string name) => this[IdNamed(name)] = null;

        /// <summary>
        /// Gets the identifier that the property <paramref name="name"/> stands for: the identifier of that name unless a derived collection names its property otherwise.
        /// </summary>
        protected virtual T IdNamed(string name) => (T)Enum.Parse(typeof(T), name);

        #endregion
    }
}
