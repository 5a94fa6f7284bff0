using System;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    /// <summary>
    /// Supply-voltage block (code 200): the record and value of pmBlock_SPI under its own code
    /// and icon.
    /// </summary>
    public class pmBlock_Spannungsversorgung : pmBlock_SPI
    {
        public pmBlock_Spannungsversorgung(byte id) : base(id)
        {
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_SPANNUNGSVERSORGUNG;
        }

        public pmBlock_Spannungsversorgung(byte id, byte[] ba) : base(id, ba)
        {
        }

        public pmBlock_Spannungsversorgung(pmSystem sys, byte id, byte[] ba) : base(sys, id, ba)
        {
        }

        public override BitmapImage Symbol { get { return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/vcc.png")); } }
    }
}
