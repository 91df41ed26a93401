namespace Tormera.Devices.DataCollection.ADR.Binned
{
    /// <summary>
    /// Shows a study filter entry as an expandable set of its filter options.
    /// </summary>
    public class BinStudyFilterEntryConverter : GenericExpandableObjectConverter<BinStudyFilterEntry>
    {
    }
}
