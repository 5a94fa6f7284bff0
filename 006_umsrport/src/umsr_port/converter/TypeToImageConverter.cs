/*
 * Picks an icon for a bound PORTFUNCTION value and builds a new BitmapImage on every call from a
 * pack URI in the img folder of the umsr_port assembly. Each member it handles has its own image,
 * except the five PORTFUNC_REG members, which share one image; any other value gives null. Like
 * DOUTOptionsToColorConverter, it is also a markup extension that returns itself, and ConvertBack
 * returns null. Because no images are cached, two bindings showing the same function each hold
 * their own BitmapImage instance.
 */
namespace umsr_port.converter
{
  using System;
  using System.Windows;
  using System.Windows.Data;
  using System.Windows.Markup;
  using System.Windows.Media.Imaging;
  using umsr_port.system;

  public class TypeToImageConverter : MarkupExtension, IValueConverter
  {
    public TypeToImageConverter()
    {
    }

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // The value must be a boxed PORTFUNCTION; unboxing an unrelated type throws an
      // InvalidCastException.
      switch ((PORTFUNCTION)value)
      {
        case PORTFUNCTION.PORTFUNC_FUNCTION_BLOCK:
          // The pack URI is absolute and names the assembly, so it resolves no matter where the
          // binding is declared. The Uri constructor does not check that the resource exists; a
          // missing image shows up only when BitmapImage loads it.
          return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/func.png"));
        case PORTFUNCTION.PORTFUNC_DIGITAL_IN:
          return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/din_blue.png"));
        case PORTFUNCTION.PORTFUNC_DIGITAL_OUT:
          {
            return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/dout_red.png"));
          }
        case PORTFUNCTION.PORTFUNC_ANALOG_IN:
          return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/sensor.png"));
        case PORTFUNCTION.PORTFUNC_ND:
          return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/No2.png"));
        case PORTFUNCTION.PORTFUNC_PWM_OUT:
          return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/pwm.png"));
        case PORTFUNCTION.PORTFUNC_ANALOG_OUT:
          return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/aout.png"));
        case PORTFUNCTION.PORTFUNC_COUNTER_IN:
          return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/counter.png"));
        case PORTFUNCTION.PORTFUNC_IMPULSE_OUT:
          return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/impuls.png"));
        case PORTFUNCTION.PORTFUNC_SYSTEM:
          return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/chip2.png"));
        case PORTFUNCTION.PORTFUNC_S0_IN:
          return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/so.png"));
        case PORTFUNCTION.PORTFUNC_Q_RESET_IN:
          return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/energie_abrechnung.png"));
        case PORTFUNCTION.PORTFUNC_S0_RESET_IN:
          return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/s0_e.png"));
        case PORTFUNCTION.PORTFUNC_SPI:
          return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/spi.png"));
        case PORTFUNCTION.PORTFUNC_ATM90:
          return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/atm90.png"));
        case PORTFUNCTION.PORTFUNC_USERDEF:
          return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/UserDef.png"));
        case PORTFUNCTION.PORTFUNC_VCC:
          return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/VCC.png"));
        case PORTFUNCTION.PORTFUNC_REG:
        case PORTFUNCTION.PORTFUNC_REG_1P:
        case PORTFUNCTION.PORTFUNC_REG_2P:
        case PORTFUNCTION.PORTFUNC_REG_3P:
        case PORTFUNCTION.PORTFUNC_REG_PID:
          return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/Reg2.png"));
        case PORTFUNCTION.PORTFUNC_NUMVAL:
          return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/Const.png"));

        case PORTFUNCTION.PORTFUNC_MARKER:
          return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/marker.png"));

        // A member with no case gives null, so the target gets no image.
        default:
          return null;
      }

    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      return null;
    }

    /// <summary>
    /// Returning this lets XAML write the converter inline as a markup extension, without a
    /// resource entry; each inline use creates its own instance.
    /// </summary>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      return this;
    }
  }
}
