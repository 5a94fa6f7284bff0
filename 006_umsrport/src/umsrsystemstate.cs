/// <summary>
/// Carries one settable string, the board ID, with no behavior.
/// </summary>
public class umsrsystemstate
{
    public string BoardID { get; set; }
}
