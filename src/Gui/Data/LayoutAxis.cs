namespace VelraVel.Common.Runtime.Gui.Data
{
    /// <summary>
    /// The int value is used as a vector index.
    /// </summary>
    public enum LayoutAxis
    {
        Horizontal = 0,
        Vertical = 1
    }
}
