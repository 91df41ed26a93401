namespace Tormera.Common
{
    /// <summary>
    /// The kinds of file a device records; a file-info block stores them from PVR = 0 on.
    /// </summary>
    public enum DataFileType
    {
        Other = -1,
        PVR,
        Binned,
        Event,
        Log,
        Setup,
        Firmware,
        ClassTable,
        ClassTree,
        Command,
        Sig
    }
}
