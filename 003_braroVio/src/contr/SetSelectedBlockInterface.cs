/*
 * Declares a SelectetBlock property through which a pmBlock is read and assigned.
 */
using umsr_port;

namespace braroVio.contr
{
    public interface SetSelectedBlockInterface { pmBlock SelectetBlock { get; set; } }
}
