using System;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    /// <summary>
    /// Data input or output over the external SPI bus (code 118): the record and value of
    /// pmBlock_SPI under its own code and icon.
    /// </summary>
    public class pmBlock_exSPI : pmBlock_SPI
    {
        public pmBlock_exSPI(byte id) : base(id)
        {
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_EXSPI;
        }

        public pmBlock_exSPI(byte id, byte[] ba) : base(id, ba)
        {
        }

        public pmBlock_exSPI(pmSystem sys, byte id, byte[] ba) : base(sys, id, ba)
        {
        }

        public override BitmapImage Symbol { get { return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/exspi.png")); } }
    }
}
