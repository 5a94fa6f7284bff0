/*
 * Three function kinds numbered 1 to 3; the default value, zero, names none of them.
 */
using System.IO.Compression;

namespace umsr_port
{
    public enum FunctionTyp
    {
        Config      = 1,
        FastCommand = 2,
        LogCommand  = 3
    };

  

}
