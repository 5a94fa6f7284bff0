using System;
using System.IO;

namespace braroVio.tools
{
    public static class CommonFileTools
    {
        /// <summary>
        /// The folder of the program's own configuration files (e.g. CalParams.config): "config"
        /// beside the program, created when missing.
        /// </summary>
        public static string getConfigpath()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config");
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
