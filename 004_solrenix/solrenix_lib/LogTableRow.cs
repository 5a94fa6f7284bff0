using System.ComponentModel;

namespace solrenix_lib
{
    /// <summary>
    /// One row of the metainfo table: a logged column c&lt;Nr&gt; and where its value comes from.
    /// 004 (the logger) builds the rows and keeps them in its XML config; 002 reads and edits them.
    /// </summary>
    public class LogTableRow : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        int _nr;
        public int Nr { get { return _nr; } set { _nr = value; OnPropertyChanged("Nr"); } }

        int _ch;
        public int Ch { get { return _ch; } set { _ch = value; OnPropertyChanged("Ch"); } }

        int _chsel;
        public int ChSel { get { return _chsel; } set { _chsel = value; OnPropertyChanged("ChSel"); } }

        string _parammeter;
        public string Parammeter { get { return _parammeter; } set { _parammeter = value; OnPropertyChanged("Parammeter"); } }

        int _typ;
        public int Typ { get { return _typ; } set { _typ = value; OnPropertyChanged("Typ"); } }

        int _modul;
        public int Modul { get { return _modul; } set { _modul = value; OnPropertyChanged("Modul"); } }

        string _titel;
        public string Titel { get { return _titel; } set { _titel = value; OnPropertyChanged("Titel"); } }

        string _kategorie;
        public string Kategorie { get { return _kategorie; } set { _kategorie = value; OnPropertyChanged("Kategorie"); } }

        string _hinweis;
        public string Hinweis { get { return _hinweis; } set { _hinweis = value; OnPropertyChanged("Hinweis"); } }

        string _einheit;
        public string Einheit { get { return _einheit; } set { _einheit = value; OnPropertyChanged("Einheit"); } }

        string _format;
        public string Format { get { return _format; } set { _format = value; OnPropertyChanged("Format"); } }

        // Rows read from the device never set these two, so a new row is shown by default.
        bool _isdefaultview = true;
        public bool IsDefaultView { get { return _isdefaultview; } set { _isdefaultview = value; OnPropertyChanged("IsDefaultView"); } }

        bool _isvisible = true;
        public bool IsVisible { get { return _isvisible; } set { _isvisible = value; OnPropertyChanged("IsVisible"); } }

        /// <summary>The live value text shown in 004's grid; not stored in the database.</summary>
        string _value;
        public string Value { get { return _value; } set { _value = value; OnPropertyChanged("Value"); } }
    }
}
