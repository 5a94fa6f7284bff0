using System;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    /// <summary>
    /// Digital input pin (code 7): the record, inputs and values of pmBlock_Digital_Out under its
    /// own code and icon; the editor hides its first input ch_in and shows the reset input.
    /// (The editor asks "is pmBlock_Digital_In" before "is pmBlock_Digital_Out", so the input
    /// derives from the output and not the other way round.)
    /// </summary>
    public class pmBlock_Digital_In : pmBlock_Digital_Out
    {
        public pmBlock_Digital_In(byte id) : base(id)
        {
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITAL_IN;
        }

        /// <summary>
        /// The function code comes from ba[0] through InitParameter.
        /// </summary>
        public pmBlock_Digital_In(byte id, byte[] ba) : base(id, ba)
        {
        }

        public pmBlock_Digital_In(pmSystem sys, byte id, byte[] ba) : base(sys, id, ba)
        {
        }

        public override BitmapImage Symbol
        {
            get { return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/din_blue.png")); }
        }
    }
}
