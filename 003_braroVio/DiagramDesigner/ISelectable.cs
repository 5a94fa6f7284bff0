namespace DiagramDesigner
{
    /// <summary>
    /// An element of the designer canvas that can be selected (blocks, titles, connections).
    /// </summary>
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }
}
