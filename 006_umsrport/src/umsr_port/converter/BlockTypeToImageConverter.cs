namespace umsr_port.converter
{
  /// <summary>
  /// 003 creates one (DiagramProgControl, IOHardwareControl, ioconfigcontrol) and calls nothing
  /// on it.
  /// </summary>
  public class BlockTypeToImageConverter
  {
  }
}
