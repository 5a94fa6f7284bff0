/*
 * Holds stepper simulation statistics in plain auto-properties whose setters raise no change
 * events; callers set the values and then call UpdateProp, which announces every property at once
 * so bound views refresh together.
 */
namespace umsr_port
{
    public class StepperSimStatData : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string e)
        {
            // With no subscribers the event is null and nothing is raised.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(e));
            }
        }
        /// <summary>
        /// Must be called after setting values, since otherwise listeners never see the changes.
        /// </summary>
        public void UpdateProp()
        {
            this.OnPropertyChanged("time_accel");
            this.OnPropertyChanged("time_run");
            this.OnPropertyChanged("time_decel");

            this.OnPropertyChanged("accel_count");
            this.OnPropertyChanged("decel_count");

            this.OnPropertyChanged("max_step_delay");

            this.OnPropertyChanged("freq");

            this.OnPropertyChanged("step_count");
            this.OnPropertyChanged("run_count");

        }

        public double time_accel { get; set; }
        public double time_run { get; set; }

        public double time_decel { get; set; }

        /// <summary>
        /// The three step counts are ushort, limited to 0 through 65535.
        /// </summary>
        public ushort accel_count { get; set; }

        public ushort run_count { get; set; }

        public ushort decel_count { get; set; }


        public ushort max_step_delay { get; set; }

        public double freq { get; set; }


        public uint step_count { get; set; }

    }
}
