/*
 * Choices for showing a value: the plain value or one of two diagrams.
 */
namespace umsr_port.Controls.ValueShowCtrl
{
    public enum ShowAsEnums
    {
        Nur_Wert = 0,
        Diagramm1 = 1,
        Diagramm2 = 2
    };

   
}
