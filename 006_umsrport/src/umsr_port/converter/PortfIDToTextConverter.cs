/*
 * Maps an integer port id to a fixed category label by range; ids from 240 to 254 are looked up in
 * SYSTEM_PORT_CODES to get a specific system label. TextConvert is public, so code can get a label
 * without going through a binding; ConvertBack returns 0.
 */
namespace umsr_port.converter
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using umsr_port.system;

    public class PortfIDToTextConverter : IValueConverter
    {
        public PortfIDToTextConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed int; unboxing any other type, even a byte, throws.
            return TextConvert((int)value);
        }

        public string TextConvert(int val)
        {
            // The ranges are tested in ascending order, so each branch covers the values from the
            // previous bound upward: below 64 (negatives included), 64-103, 104-153 and 154-239.
            if(val < 64)
            {
                return "Hardware IO";
            }
            else if (val < 104)
            {
                return "Funktionsbaustein";
            }
            else if (val < 154)
            {
                return "Marker";
            }
            else if (val < 240)
            {
                return "n.d.";
            }
            else
            {
                // Example: 241 is cast to SYSTEM_PORT_CODES and checked against the cases; a code
                // that matches none of them falls through to the final label, as does 255 and any
                // larger value.
                if (val < 255)
                {
                    switch ((SYSTEM_PORT_CODES)val)
                    {
                        case SYSTEM_PORT_CODES.SYSTEM_CODE_USERERRORCODE:
                            return "Benutzerfehlercode";
                        case SYSTEM_PORT_CODES.SYSTEM_CODE_SYSTEMERRORCODE:
                            return "Systemfehlercode";
                        case SYSTEM_PORT_CODES.SYSTEM_CODE_CPU_USE:
                            return "CPU Auslastung";
                        case SYSTEM_PORT_CODES.SYSTEM_CODE_LASTCURRENT:
                            return "Laststrom";
                        case SYSTEM_PORT_CODES.SYSTEM_CODE_LASTSTATE:
                            return "Lastkreis On/off";
                        case SYSTEM_PORT_CODES.SYSTEM_CODE_BOARDTEMP:
                            return "Boardtemperatur";
                        case SYSTEM_PORT_CODES.SYSTEM_CODE_STATE:
                            return "Systemzustand";
                        default:
                        break;
                    }
                    
                }

                return "nicht verwendet";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return 0;
        }
    }    
}
