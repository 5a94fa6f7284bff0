/*
 * A bindable row describing one logged or calculated value. It holds descriptive text (title,
 * category, parameter, hint, unit, format), a number, computed statistics (minimum and maximum
 * with their times, plus mean) and an export flag. Every setter stores the value and then raises
 * PropertyChanged with the property's name, even when the value is unchanged. The constructors
 * copy only the number and the descriptive fields, so the statistics stay at 0 and
 * DateTime.MinValue until a caller assigns them.
 */
using System;
using System.ComponentModel;

namespace drarotor
{
    public class StatDataEntry : INotifyPropertyChanged
    {
        private int _nr;
        private string _titel;
        private string _kategorie;
        private string _parameter;
        private string _hinweis;
        private string _einheit;
        private string _format;

        private double _minval;
        private DateTime _minvaltime;
        private double _maxval;
        private DateTime _maxvaltime;
        private double _mean;

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Entries are marked for export until a caller clears the flag.
        /// </summary>
        private bool _doexport = true;

        public StatDataEntry()
        {

        }
        /// <summary>
        /// For a calculated row, the Parameter text comes from its Formel.
        /// </summary>
        public StatDataEntry(int Id, solrenix_lib.CalcRow ltr)
        {
            Nr = Id;
            Parameter = ltr.Formel;
            Titel = ltr.Titel;
            Kategorie = ltr.Kategorie;
            Hinweis = ltr.Hinweis;
            Einheit = ltr.Einheit;
            Format = ltr.Format;
        }

        /// <summary>
        /// For a log table row, the Parameter text comes from Parammeter; all other copied fields
        /// match the CalcRow constructor.
        /// </summary>
        public StatDataEntry(int Id, solrenix_lib.LogTableRow ltr)
        {
            Nr = Id;
            Parameter = ltr.Parammeter;
            Titel = ltr.Titel;
            Kategorie = ltr.Kategorie;
            Hinweis = ltr.Hinweis;
            Einheit = ltr.Einheit;
            Format = ltr.Format;
        }

        /// <summary>
        /// Joins four text fields with single spaces; a null field becomes empty and leaves
        /// adjacent spaces.
        /// </summary>
        public override string ToString()
        {
            return $"{Titel} {Kategorie} {Parameter} {Hinweis}";
        }

        public int Nr
        {
            get { return _nr; }
            set { _nr = value; OnPropertyChanged(new PropertyChangedEventArgs("Nr")); }
        }

        public string Titel
        {
            get { return _titel; }
            set { _titel = value; OnPropertyChanged(new PropertyChangedEventArgs("Titel")); }
        }

        public string Kategorie
        {
            get { return _kategorie; }
            set { _kategorie = value; OnPropertyChanged(new PropertyChangedEventArgs("Kategorie")); }
        }

        public string Parameter
        {
            get { return _parameter; }
            set { _parameter = value; OnPropertyChanged(new PropertyChangedEventArgs("Parameter")); }
        }

        public string Hinweis
        {
            get { return _hinweis; }
            set { _hinweis = value; OnPropertyChanged(new PropertyChangedEventArgs("Hinweis")); }
        }

        public string Einheit
        {
            get { return _einheit; }
            set { _einheit = value; OnPropertyChanged(new PropertyChangedEventArgs("Einheit")); }
        }

        public string Format
        {
            get { return _format; }
            set { _format = value; OnPropertyChanged(new PropertyChangedEventArgs("Format")); }
        }
        /// <summary>
        /// MinVal and MinValTime are separate properties, so setting both raises two notifications,
        /// and a listener may briefly see the new value with the old time.
        /// </summary>
        public double MinVal
        {
            get { return _minval; }
            set { _minval = value; OnPropertyChanged(new PropertyChangedEventArgs("MinVal")); }
        }
        public DateTime MinValTime
        {
            get { return _minvaltime; }
            set { _minvaltime = value; OnPropertyChanged(new PropertyChangedEventArgs("MinValTime")); }
        }
        public double MaxVal
        {
            get { return _maxval; }
            set { _maxval = value; OnPropertyChanged(new PropertyChangedEventArgs("MaxVal")); }
        }
        public DateTime MaxValTime
        {
            get { return _maxvaltime; }
            set { _maxvaltime = value; OnPropertyChanged(new PropertyChangedEventArgs("MaxValTime")); }
        }
        public double Mean
        {
            get { return _mean; }
            set { _mean = value; OnPropertyChanged(new PropertyChangedEventArgs("Mean")); }
        }
        public bool DoExport
        {
            get { return _doexport; }
            set { _doexport = value; OnPropertyChanged(new PropertyChangedEventArgs("DoExport")); }
        }
    }
}
