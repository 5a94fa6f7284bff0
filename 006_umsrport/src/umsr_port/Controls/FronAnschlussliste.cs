/*
 * Keeps one entry per terminal, ids 0 to 29, each starting with no function, and refreshes them
 * from a block list by matching id; entries without a matching block keep their previous values.
 */
namespace umsr_port.Controls
{
  using System.Collections.Generic;
  using System.Linq;
  using static umsr_port.umsr_data;

  public class FronAnschlussliste : List<Anschluss>
  {
    public FronAnschlussliste()
    {
      for (int index = 0; index < 30; ++index)
        this.Add(new Anschluss() { Id = index, Typ = BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION });
    }

    public void UpdateFromPortList(List<pmBlock> pl)
    {
      foreach (Anschluss anschluss in this)
      {
        pmBlock portlineTmp = pl.FindAll(b => (int)b.Id == anschluss.Id).FirstOrDefault();
        if (portlineTmp != null)
        {
          anschluss.Label = portlineTmp.Label;
          anschluss.Modul = portlineTmp.Modul;
          // Up and down names are cleared only when the function changes.
          if (anschluss.Typ != portlineTmp.BlockFunction)
          {
            anschluss.Typ = portlineTmp.BlockFunction;
            anschluss.UpName = "";
            anschluss.DownName = "";
          }
        }
      }
    }

  }
}
