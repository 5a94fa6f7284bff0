/*
 * Keeps running statistics over values assigned one by one to Value: the minimum and maximum with
 * the times they were reached, the begin and end of the interval, and the mean. Each assignment
 * calls UpdateData, which either seeds every statistic from the first value after a Reset or folds
 * the new value into them. Reset, which the constructor also calls, clears the init flag so that
 * the next value starts a new interval. Every change raises PropertyChanged, including the derived
 * MeanValue and IntervalTimeSpan.
 */
using System;
using System.Timers;

namespace umsr_port.Controls
{
    /// <summary>
    /// Eine beliebige Statistik
    /// </summary>
    public class MeasureValueStatisticSet : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        /// <summary>
        /// Before any value arrives, Reset seeds the minimum, maximum and sum from this -1, so
        /// MeanValue reads -1/1 = -1.
        /// </summary>
        double _val = -1;
        double _minval = -1;
        double _maxval = -1;
        bool IsInit = false;
        DateTime _intervalbegintime;
        DateTime _intervalendtime;
        DateTime _minvaltime;
        DateTime _maxvaltime;
        double _valsum;
        /// <summary>
        /// Reset sets the count to 1, so MeanValue never divides by zero.
        /// </summary>
        double _valcount;
       
        public MeasureValueStatisticSet()
        {

            Reset();
        }


        public double Value
        {
            get
            {
                return _val;
            }

            set
            {
                _val = value;
                UpdateData();
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Value"));
            }
        }

        private void UpdateData()
        {
            // The first value after a Reset replaces the seed, sets the count to 1 and starts the
            // interval now. For example, after a Reset the values 2 and then 4 give sum 2 with
            // count 1, then sum 6 with count 2, so MeanValue is 3, MinValue 2 and MaxValue 4.
            if (!IsInit)
            {
                MaxValueTime = IntervalBeginTime = MinValueTime = DateTime.Now;
                MaxValue = MinValue = _valsum = Value;
                _valcount = 1;
                IsInit = true;

            }
            else
            {
                
                // Strict comparisons keep the earlier time when a later value only equals the
                // current minimum or maximum. A NaN value changes neither, but it makes the sum
                // and MeanValue NaN.
                if (Value < MinValue)
                {
                    MinValue = Value;
                    MinValueTime = DateTime.Now;
                }
                if (Value > MaxValue)
                {
                    MaxValue = Value;
                    MaxValueTime = DateTime.Now;
                }
                _intervalendtime = DateTime.Now;
                _valsum += Value;
                _valcount ++;

            }
            IntervalEndTime= DateTime.Now;
            // MeanValue has no setter, so its change is announced here, after the sum and count it
            // derives from have been updated.
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("MeanValue"));
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IntervalTimeSpan"));



        }

        public void Reset()
        {
            // Until the next value arrives, the statistics show the current Value as a single
            // sample.
            IsInit = false;
            MaxValue = MinValue = _valsum = Value;
            _valcount = 1;
            MaxValueTime = IntervalBeginTime = MinValueTime = IntervalEndTime = DateTime.Now;

          
        }

        public DateTime IntervalBeginTime
        {
            get
            {
                return _intervalbegintime;
            }
            set
            {
                _intervalbegintime = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IntervalBeginTime"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IntervalTimeSpan"));
            }
        }
        public DateTime IntervalEndTime
        {

            get
            {
                return _intervalendtime;
            }
            set
            {
                _intervalendtime = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IntervalEndTime"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IntervalTimeSpan"));
            }
        }

        public TimeSpan IntervalTimeSpan
        {
            get
            {
                // Both ends come from DateTime.Now, so this is the local clock time between the
                // first sample and the latest one.
                return _intervalendtime - _intervalbegintime;
            }

        }

 
        public double MinValue
        {
            get
            {
                return _minval;
            }
            set
            {
                _minval = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("MinValue"));
            }
        }

        public DateTime MinValueTime
        {

            get
            {
                return _minvaltime;
            }
            set
            {
                _minvaltime = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("MinValueTime"));
            }
        }

        public double MaxValue
        {

            get
            {
                return _maxval;
            }
            set
            {
                _maxval = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("MaxValue"));
            }
        }
        public DateTime MaxValueTime
        {

            get
            {
                return _maxvaltime;
            }
            set
            {
                _maxvaltime = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("MaxValueTime"));
            }
        }


        public double MeanValue
        {
            get
            {
                return _valsum/_valcount;
            }
        }

    }
}
