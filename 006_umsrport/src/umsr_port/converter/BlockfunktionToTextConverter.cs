using System;
using System.Linq;
using System.Windows.Data;

namespace umsr_port.converter
{
    /// <summary>
    /// Block function to display text and back. The text is the title of the function's plain
    /// entry in pmBlockFactory.GetBlockOption(); a function without one (only sub function
    /// entries) shows its enum name without the BLOCK_FUNCTION_ prefix.
    /// </summary>
    public class BlockfunktionToTextConverter : IValueConverter
    {
        private const string prefix = "BLOCK_FUNCTION_";

        public string TextConvert(BLOCK_FUNCTION bf)
        {
            BlockOption opt = pmBlockFactory.GetBlockOption().FirstOrDefault(o => o.Func == (byte)bf && string.IsNullOrEmpty(o.SubFuncTitel) && !string.IsNullOrEmpty(o.Titel));
            if (opt != null)
                return opt.Titel;
            string name = bf.ToString();
            return name.StartsWith(prefix) ? name.Substring(prefix.Length) : name;
        }

        /// <summary>
        /// The inverse of TextConvert; an unknown text gives BLOCK_UNUSED.
        /// </summary>
        public BLOCK_FUNCTION ConvertTextToFB(string text)
        {
            if (string.IsNullOrEmpty(text))
                return BLOCK_FUNCTION.BLOCK_UNUSED;
            BlockOption opt = pmBlockFactory.GetBlockOption().FirstOrDefault(o => o.Titel == text && string.IsNullOrEmpty(o.SubFuncTitel));
            if (opt != null)
                return (BLOCK_FUNCTION)opt.Func;
            BLOCK_FUNCTION bf;
            if (Enum.TryParse(prefix + text, out bf) || Enum.TryParse(text, out bf))
                return bf;
            return BLOCK_FUNCTION.BLOCK_UNUSED;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;
            return TextConvert((BLOCK_FUNCTION)System.Convert.ToInt32(value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ConvertTextToFB(value as string);
        }
    }
}
