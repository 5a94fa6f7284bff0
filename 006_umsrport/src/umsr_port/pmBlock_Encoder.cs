using System;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    /// <summary>
    /// Endless rotary encoder on two digital inputs (code 6); the odd id next to it is
    /// its second channel. Record and live value Wert are those of pmBlock_Counter_In, under its
    /// own code and icon.
    /// </summary>
    public class pmBlock_Encoder : pmBlock_Counter_In
    {
        public pmBlock_Encoder(byte id) : base(id)
        {
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_ENCODER;
        }

        /// <summary>
        /// The block function is taken from the record's first byte by InitParameter, so it is not
        /// set here.
        /// </summary>
        public pmBlock_Encoder(byte id, byte[] ba) : base(id, ba)
        {
        }

        public pmBlock_Encoder(pmSystem sys, byte id, byte[] ba) : base(sys, id, ba)
        {
        }

        public override BitmapImage Symbol { get { return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/encoder.png")); } }
    }
}
