namespace Tormera.Devices.DataCollection.ADR.Binned
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class AdrBinnedDataFileText
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal AdrBinnedDataFileText()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Tormera.Devices.DataCollection.ADR.Binned.AdrBinnedDataFileText", typeof(AdrBinnedDataFileText).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Looks up a localized string for the title of the binned part of the header.
        /// </summary>
        internal static string BinnedFileHeader
        {
            get
            {
                return ResourceManager.GetString("BinnedFileHeader", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string for the class tree name output format.
        /// </summary>
        internal static string ClassTreeFieldFormat
        {
            get
            {
                return ResourceManager.GetString("ClassTreeFieldFormat", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string for the category of the interval data.
        /// </summary>
        internal static string DataCategory
        {
            get
            {
                return ResourceManager.GetString("DataCategory", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string for the message when reading a file fails.
        /// </summary>
        internal static string ExceptionReadingFile
        {
            get
            {
                return ResourceManager.GetString("ExceptionReadingFile", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string for the flow count output format.
        /// </summary>
        internal static string FlowsFieldFormat
        {
            get
            {
                return ResourceManager.GetString("FlowsFieldFormat", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string for the message for a null input stream.
        /// </summary>
        internal static string inputNullNotAllowed
        {
            get
            {
                return ResourceManager.GetString("inputNullNotAllowed", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string for the interval start and end output format.
        /// </summary>
        internal static string IntervalFieldFormat
        {
            get
            {
                return ResourceManager.GetString("IntervalFieldFormat", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string for the note on an incomplete interval.
        /// </summary>
        internal static string IntervalIncomplete
        {
            get
            {
                return ResourceManager.GetString("IntervalIncomplete", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string for the message for a null interval.
        /// </summary>
        internal static string intervalNullNotAllowed
        {
            get
            {
                return ResourceManager.GetString("intervalNullNotAllowed", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string for the main interval output format.
        /// </summary>
        internal static string MainIntervalFieldFormat
        {
            get
            {
                return ResourceManager.GetString("MainIntervalFieldFormat", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string for the peak interval output format.
        /// </summary>
        internal static string PeakIntervalFieldFormat
        {
            get
            {
                return ResourceManager.GetString("PeakIntervalFieldFormat", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string for the study title.
        /// </summary>
        internal static string StudyTitle
        {
            get
            {
                return ResourceManager.GetString("StudyTitle", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string for the interval values output format.
        /// </summary>
        internal static string ValuesFieldFormat
        {
            get
            {
                return ResourceManager.GetString("ValuesFieldFormat", resourceCulture);
            }
        }
    }
}
