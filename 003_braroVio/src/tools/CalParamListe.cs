/*
 * Holds the saved calibration parameter sets as one process-wide observable list, so bound list
 * boxes update as sets are added or removed. The single instance is built during type
 * initialization and loads CalParams.config from the config directory at once. Save rewrites the
 * whole file from the current contents.
 */
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.IO;
using MathNet.Numerics.Providers.FourierTransform;

namespace braroVio.tools
{
    public class CalParamListe: ObservableCollection<CalParamSet>, INotifyPropertyChanged
    {
        #region SingelTon
        private static readonly CalParamListe _instance = new CalParamListe();

        #endregion SingelTon

        private CalParamListe() 
        {
            Load();
        }

        public static CalParamListe getInstance()
        {
            return _instance;
        }
        /// <summary>
        /// Appends the stored sets to the current contents without clearing them first. Opening
        /// with OpenOrCreate makes sure the file exists before SimpleConfigSet reads it, and null
        /// entries are skipped.
        /// </summary>
        public void Load()
        {
            FileStream fs;
            string Parampath = null;
            try
            {
                Parampath = System.IO.Path.Combine(tools.CommonFileTools.getConfigpath(), "CalParams.config");
                fs = new FileStream(Parampath, FileMode.OpenOrCreate);
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
                SimpleConfigSet simpleConfigSet = new SimpleConfigSet(Parampath);
                var vl = simpleConfigSet.LoadObjectSet<CalParamSet>(typeof(CalParamSet)).ToList();
                foreach(var v in vl)
                {
                    if (v != null)
                        this.Add(v);
                }




            }
            catch
            {
                // Keep a copy of a file that could not be read so a later Save does not destroy its contents.
                try
                {
                    // Only a non-empty file is copied, the tick count keeps backup names apart,
                    // and the copy never overwrites an existing file; any error here is ignored.
                    if (Parampath != null && File.Exists(Parampath) && new FileInfo(Parampath).Length > 0)
                        File.Copy(Parampath, Parampath + "." + System.DateTime.Now.Ticks + ".bak", false);
                }
                catch { }
            }

           
        }

        /// <summary>
        /// Copies the items into an array and writes that snapshot. Errors while writing are
        /// swallowed, so callers get no signal of a failed save.
        /// </summary>
        public void Save()
        {
            CalParamSet[] arr = new CalParamSet[this.Count];
            for(int i =0;i<this.Count;i++)
            {
                arr[i] = this[i];
            }
            try
            {
                string Parampath = System.IO.Path.Combine(tools.CommonFileTools.getConfigpath(), "CalParams.config");
                SimpleConfigSet simpleConfigSet = new SimpleConfigSet(Parampath);
                simpleConfigSet.SaveObjectSet(arr);
            }
            catch { }

        }
    }
}
