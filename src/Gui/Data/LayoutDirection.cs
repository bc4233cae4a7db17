namespace VelraVel.Common.Runtime.Gui.Data
{
    /// <summary>
    /// The int value is used as a sign.
    /// </summary>
    public enum LayoutDirection
    {
        Negative = -1,
        Positive = 1
    }
}
