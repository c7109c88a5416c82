namespace VirtualStudio3.Ui3.Inspector
{
    /// <summary>
    /// What an inspector panel is opened with; the panels of this code take none (null).
    /// </summary>
    public class InspectorArgs
    {
    }
}
