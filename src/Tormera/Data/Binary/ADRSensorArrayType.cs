namespace Tormera.Data.Binary
{
    /// <summary>
    /// The kind of sensor array fitted at a site, stored as one byte.
    /// </summary>
    public enum ADRSensorArrayType : byte
    {
        NotConfigured,
        Single,
        SingleHorz,
        SingleVert,
        Other,
        Pair,
        XIntX,
        TwinPairHorz,
        TwinPairVert,
        RangedPairHorz,
        RangedPairVert,
        RangedPair,
        Triple,
        XIntX2,
        Quad,
        Quint,
        Sext,
        Sept,
        Oct,
        Nonet,
        Dectet,
        Hendectet,
        Dodectet,
        TetTwinPairHorz,
        OctTwin,
        TetXIntX2,
        TetRange,
        TetAV,
        TetAC
    }
}
