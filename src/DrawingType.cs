namespace SLA
{
    /// <summary>
    /// Line colour and thickness for DrawingHelper: SMALL for the gesture thumbnails and playback,
    /// BIG for the live skeleton.
    /// </summary>
    public enum DrawingType
    {
        SMALL,
        BIG
    }
}
