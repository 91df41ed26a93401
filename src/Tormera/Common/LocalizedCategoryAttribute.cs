using System;
using System.ComponentModel;
using System.Resources;

namespace Tormera.Common
{
    /// <summary>
    /// A property category whose name is looked up by key in the resources of the type it belongs to:
    /// those named after the type with "Text" appended (BaseFileHeaderText for BaseFileHeader).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class LocalizedCategoryAttribute : CategoryAttribute
    {
        private readonly Type _resourceSource;

        public LocalizedCategoryAttribute(Type resourceSource, string key) : base(key)
        {
            _resourceSource = resourceSource;
        }

        protected override string GetLocalizedString(string value)
        {
            return new ResourceManager(_resourceSource.FullName + "Text", _resourceSource.Assembly).GetString(value);
        }
    }
}
