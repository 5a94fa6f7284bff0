/*
 * Holds the editable fields of one computed-column row. Every setter stores its value and then
 * raises PropertyChanged with that property's own name, so bound views update that field.
 */
using System.ComponentModel;

namespace solrenix_lib
{
    /// <summary>
    /// One row of the calcinfo table: a computed column whose Formel is selected as SQL.
    /// </summary>
    public class CalcRow : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // With no subscriber the event is null and the ?. operator skips the call, so setters
            // also work on an unbound row.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        int _nr;
        /// <summary>
        /// Setters raise PropertyChanged even when the new value equals the old one.
        /// </summary>
        public int Nr { get { return _nr; } set { _nr = value; OnPropertyChanged("Nr"); } }

        string _formel;
        public string Formel { get { return _formel; } set { _formel = value; OnPropertyChanged("Formel"); } }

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

        /// <summary>
        /// Both flags start true, so a new row reports true for them until a caller sets them.
        /// </summary>
        bool _isdefaultview = true;
        public bool IsDefaultView { get { return _isdefaultview; } set { _isdefaultview = value; OnPropertyChanged("IsDefaultView"); } }

        bool _isvisible = true;
        public bool IsVisible { get { return _isvisible; } set { _isvisible = value; OnPropertyChanged("IsVisible"); } }
    }
}
