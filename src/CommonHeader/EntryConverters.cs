using System.ComponentModel;

namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
    /// <summary>
    /// Shows a <see cref="GPSEntry"/> as an expandable object in a property grid.
    /// </summary>
    public class GPSEntryConverter : ExpandableObjectConverter
    {
    }

    /// <summary>
    /// Shows an <see cref="AdrEnhancedArrayEntry"/> as an expandable object in a property grid.
    /// </summary>
    public class AdrEnhancedArrayEntryConverter : ExpandableObjectConverter
    {
    }

    /// <summary>
    /// Shows an <see cref="ADREnhancedSensorEntry"/> as an expandable object in a property grid.
    /// </summary>
    public class ADREnhancedSensorEntryConverter : ExpandableObjectConverter
    {
    }
}
