/*
 * Holds one entry of a file listing, with name, date, time and size as text plus a numeric size, a
 * timestamp and status flags. UpdateDatafromRemote turns the text into nsize and dt, marks the
 * entry remote, and marks it valid and local when checks pass. isremote and islocal raise
 * PropertyChanged only when their value actually changes.
 */
using System;
using System.Windows;
using System.IO;

// 003's class under its own namespace; it sits in the library so that 003 and 004 reach one copy.
namespace braroVio.contr
{
    public class fileentry:System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
           if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        private bool _isrem = false;
        private bool _isloc = false;

        public string name { get; set; }
        public string date { get; set; }
        public string time { get; set; }
        public string size { get; set; }
        public int nsize { get; set; }
        public DateTime dt { get; set; }
        /// <summary>
        /// Day.month, two spaces, then 24-hour time: 5 March 14:07:09 gives "5.3  14:07:09". An
        /// unparsed dt shows "1.1  00:00:00".
        /// </summary>
        public string timestring { get => dt.ToString("d.M  HH:mm:ss");  }
        public string dir { get; set; }
        public string localdir { get; set; }
        public int type { get; set; }
        public bool isremote {
            get => _isrem;
            set
            {
                if (_isrem == value) return;
                _isrem = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("isremote"));
            }
        }
        public bool islocal
        {
            get => _isloc;
            set
            {
                if (_isloc == value) return;
                _isloc = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("islocal"));
            }
        }
        public bool isvalid { get; set; }

        public fileentry()
        {

            islocal = false;
            isvalid = false;
            isremote = false;
            // -1 means no size has been parsed yet; UpdateDatafromRemote relies on it to decide
            // validity.
            nsize = -1;
        }
        public void UpdateDatafromRemote(){
            // Set before parsing, so the entry counts as remote even if parsing fails.
            isremote = true;
            if (size != null && size.Length > 0)
            {
                int n = -1;
                var b = int.TryParse(size, out n);
                if (b)
                    nsize = n;
            }
            DateTime date1;
            if (date != null && date.Length > 5 && time != null && time.Length>5 )
            {
                bool b;
                // Dots become dashes, so "05.03.2024" with "14:07:09" parses as "05-03-2024
                // 14:07:09" under the current culture.
                b=DateTime.TryParse(date.Replace('.','-') + " " + time, out date1);
                if (b)
                    dt = date1;
            }
            // If the size text did not parse, the entry stays invalid and is never marked local.
            if (nsize == -1)
                return;

            isvalid = true;
            // Only the byte length is compared, so a same-size local file with different content
            // still counts as local.
            if (File.Exists(localdir + "\\" + name) && (new FileInfo(localdir + "\\" + name)).Length==nsize)
            {
                islocal = true;
            }
        }
        public override string ToString()
        {
            return String.Format("{0}\t{1} {2}  [{3}]", name, time, date, size);
        }
    }
}
