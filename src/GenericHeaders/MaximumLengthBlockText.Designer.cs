namespace Tormera.Devices.DataCollection.ADR.GenericHeaders
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class MaximumLengthBlockText
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal MaximumLengthBlockText()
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Tormera.Devices.DataCollection.ADR.GenericHeaders.MaximumLengthBlockText", typeof(MaximumLengthBlockText).Assembly);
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
        /// Looks up a localized string for the block title.
        /// </summary>
        internal static string BlockTitle
        {
            get
            {
                return ResourceManager.GetString("BlockTitle", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string for the maximum interaxle distance output format.
        /// </summary>
        internal static string MaxInterAxlDistFieldOutputFormat
        {
            get
            {
                return ResourceManager.GetString("MaxInterAxlDistFieldOutputFormat", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string for the maximum vehicle length output format.
        /// </summary>
        internal static string MaxVehicleLengthFieldOutputFormat
        {
            get
            {
                return ResourceManager.GetString("MaxVehicleLengthFieldOutputFormat", resourceCulture);
            }
        }
    }
}
