using umsr_port.pm.error;

namespace DiagramDesigner
{
    /// <summary>
    /// A user error check on the designer canvas; it takes the value of one block as its input.
    /// </summary>
    public class DesignerItem_Error : DesignerItem_Block
    {
        public pmUserErrorConfig errconf { get; set; }

        public override string LabelText
        {
            get { return errconf != null ? "Nr: " + errconf.Id : ""; }
        }
    }
}
