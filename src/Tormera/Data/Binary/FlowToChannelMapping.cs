namespace Tormera.Data.Binary
{
    /// <summary>
    /// How the flows of a site are gathered into the channels of a binned study.
    /// </summary>
    public enum FlowToChannelMapping
    {
        /// <summary>Within each array, even flows go to channel 1 and odd flows to channel 2.</summary>
        FlowsMapTo2Channels,

        /// <summary>The first flow goes to channel 1 and every other flow to channel 2.</summary>
        Lane2Lane3Lane4ToChannel2
    }
}
