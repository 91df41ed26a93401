/*
 * Keeps one record flag for each of 32 classes, with class n stored at index n - 1, and moves the
 * flags between four binary bytes and XML. UpdateClassInformationFlags sums up the flags so that
 * the XML can use "All", "None", "ClassNAndHigher" or a comma list of class numbers.
 * FromXmlElement parses those same four forms. Changed is raised after bulk edits, and it is held
 * back during an XML read so that one notification follows the whole read.
 */
using System;
using System.Collections;
using System.IO;
using Tormera.Common;
using System.Linq;
using System.Xml;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    public class PVRClassesToRecord : IAdrObjectBlock, IXmlConvertible, IRaisesChanged
    {
        public bool[] Record => _record;
        private readonly bool[] _record = new bool[32];

        private bool _allClasses = true;
        private bool _allClassesAfterN = true;
        private int _lastClass = -1;
        private bool _noClasses = true;
        private bool _raiseChange = true;

        #region Constructors 

        public PVRClassesToRecord()
        {
            // Default is all classes will be recorded
            for (var index = 0; index < _record.Length; index++)
            {
                _record[index] = true;
            }
            // Computes the summary flags so that they match the all-true default.
            UpdateClassInformationFlags();
        }

        public XmlElement ToXmlElement(XmlDocument document)
        {
            var element = document.CreateElement(GetType().Name);
            // The summary is recomputed first because the binary Read methods change the flags
            // without updating it.
            UpdateClassInformationFlags();
            if (_allClasses)
            {
                element.InnerXml = "All";
            }
            else
            {
                if (_noClasses)
                {
                    element.InnerXml = "None";
                }
                else
                {
                    if (_allClassesAfterN)
                    {
                        // For example, if classes 1 to 5 are off and 6 to 32 are on, _lastClass is
                        // 5 and the text is "Class6AndHigher".
                        element.InnerXml = $"Class{_lastClass + 1}AndHigher";
                    }
                    else
                    {
                        element.InnerXml = AsCommaDelimited;
                    }
                }
            }
            return element;
        }

        /// <summary>
        /// Scans the flags in order. _allClasses turns false at any off flag, and _noClasses turns
        /// false at any on flag. _allClassesAfterN turns false when an off flag comes after an on
        /// flag, and _lastClass records the first on flag that follows an off flag. For example,
        /// the pattern off, off, on, on, … gives _lastClass = 2, while on, off, on gives a comma
        /// list.
        /// </summary>
        private void UpdateClassInformationFlags()
        {
            _allClasses = true;
            _allClassesAfterN = true;
            _lastClass = -1;
            _noClasses = true;
            for (var index = 0; index < _record.Length; index++)
            {
                if (_record[index])
                {
                    _noClasses = false;
                    if (!_allClasses)
                    {
                        if (_lastClass == -1)
                        {
                            _lastClass = index;
                        }
                    }
                }
                else
                {
                    _allClasses = false;
                    if (!_noClasses)
                    {
                        _allClassesAfterN = false;
                    }
                }
            }
        }

        public object FromXmlElement(XmlElement element)
        {
            // Events are held back while SetAbove and Clear run, so that only the single OnChanged
            // at the end fires.
            _raiseChange = false;
            if (string.Equals(element.InnerXml, "All", StringComparison.Ordinal))
            {
                // With -1, no index is below the threshold, so every class is set.
                SetAbove(-1);
            }
            else
            {
                Clear();
                if (!string.Equals(element.InnerXml, "None", StringComparison.Ordinal))
                {
                    var rx = new System.Text.RegularExpressions.Regex(@"Class(?<firstClass>\d+)AndHigher");
                    var m = rx.Match(element.InnerXml);
                    if (m.Success)
                    {
                        // Converts the 1-based class to an index; for example, "Class6AndHigher"
                        // gives 5, which clears indices 0 to 4.
                        var n = int.Parse(m.Groups[1].Value) - 1;
                        SetAbove(n);
                    }
                    else
                    {
                        var classStrings = element.InnerXml.Split(',');
                        foreach (var classString in classStrings)
                        {
                            // Each entry is a 1-based class number. A non-numeric entry throws,
                            // and a number outside 1 to 32 goes past the bounds of the array.
                            var classNumber = int.Parse(classString) - 1;
                            _record[classNumber] = true;
                        }
                        UpdateClassInformationFlags();
                    }
                }
            }
            _raiseChange = true;
            OnChanged();

            return this;
        }

        #endregion  

        #region IAdrObjectBlock Members
        /// <summary>
        /// 32 flags packed at 8 per byte give 4 bytes.
        /// </summary>
        public int DataLength => _record.Length / 8;

        public bool Write(Stream output)
        {
            // Bytes are written from the highest group down. The first byte holds indices 24 to
            // 31, and the last holds 0 to 7, each with the lowest index in bit 0.
            var index = _record.Length / 8;
            while (index > 0)
            {
                index--;
                byte v = 0;
                byte m = 1;
                for (var i = 0; i < 8; i++)
                {
                    if (_record[index * 8 + i])
                    {
                        v |= m;
                    }
                    m = (byte)(m << 1);
                }
                output.WriteByte(v);
            }
            return true;
        }

        /// <summary>
        /// Reads the 4 bytes of flags from the stream, as the data overload reads them.
        /// </summary>
        public long Read(Stream input, long maximumLength) => SetupBlockFraming.ReadFromStream(this, input, DataLength);

        public System.Collections.Generic.IEnumerable<byte> Read(System.Collections.Generic.IEnumerable<byte> inputData, int maximumLength)
        {
            var byteCount = _record.Length / 8;
            // The first four bytes are reversed, which undoes the order used by Write, so the last
            // byte fills indices 0 to 7. maximumLength is not used.
            var bytes = inputData.Take(byteCount).Reverse();
            var i = 0;
            foreach (var b in bytes)
            {
                byte m = 1;
                for (var j = 0; j < 8; j++)
                {
                    _record[i++] = (b & m) != 0;
                    m = (byte)(m << 1);
                }
            }
            // Hands back the data after the four bytes this block took.
            return inputData.Skip(byteCount);
        }
        #endregion

        #region Members

        /// <summary>
        /// Lists the 1-based numbers of recorded classes, for example "1,3"; it is empty when no
        /// class is recorded.
        /// </summary>
        public string AsCommaDelimited => string.Join(",", _record.Select((v, i) => v ? (i + 1).ToString() : string.Empty).Where(p => !string.IsNullOrEmpty(p)));

        public void SetAbove(int firstClass)
        {
            for (var index = 0; index < _record.Length; index++)
            {
                // Indices below firstClass are cleared and all others are set, so an argument of
                // -1 or 0 records every class.
                _record[index] = (index < firstClass) ? false : true;
            }
            UpdateClassInformationFlags();
            OnChanged();
        }

        public void Clear()
        {
            for (var index = 0; index < _record.Length; index++)
            {
                _record[index] = false;
            }
            UpdateClassInformationFlags();
            OnChanged();
        }

        #endregion

        public event EventHandler<SettingChangeEventArgs> Changed;

        private void OnChanged()
        {
            if (Changed != null && _raiseChange)
            {
                // The event carries an empty name and a null value rather than the flags that
                // changed.
                Changed(this, new SettingChangeEventArgs(string.Empty, null));
            }
        }
    }
}
