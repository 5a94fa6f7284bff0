/*
 * Configures a stepper pulse output and simulates the speed ramp it would run. The channel and
 * ramp properties mark IsConfEdit when they change, while direction and IsSet are bits of param.
 * InitParameter and GetRecord convert all of them to and from a 16-byte record, which
 * ReadParameter and the WriteParameter overloads move through configuration region "1".
 * UpdateValues polls Wert and IsSet, and WriteWert pushes Wert back to the device. StepperSim
 * turns the current steps, accel, decel and speed into a per-step delay table and fills the
 * block's single SimStat object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    /// <summary>
    /// Stepper-motor pulse output (code 15), driven with a linear speed ramp. Its 16-byte record:
    /// byte 0 function, byte 1 param (bit 1 direction, bit 3 IsSet), byte 2 ch_in (run input),
    /// byte 3 ch_dir, byte 4 ch_stop, byte 5 ch_mode, bytes 6-7 accel and 8-9 decel (in 0.01
    /// rad/s²), bytes 10-11 speed (in 0.01 rad/s), bytes 12-15 steps. The live value Wert is
    /// the float of value selector 0; WriteWert sends it to the device.
    /// </summary>
    public class pmBlock_Stepper : pmBlock
    {
        /// <summary>
        /// Ramp constants of the linear speed profile (timer clock in Hz, full steps per turn).
        /// </summary>
        public const double T1_FREQ = 460800;
        /// <summary>
        /// With 200 steps per turn, one step is α = 2π/200 ≈ 0.0314 rad, the angle StepperSim uses
        /// in every ramp formula.
        /// </summary>
        public const int SPR = 200;

        /// <summary>
        /// Defaults: all inputs unlinked (255), accel and decel 100 (1 rad/s²), speed 800 (8 rad/s)
        /// and 1000 steps. SetDefault restores the same values.
        /// </summary>
        private byte _ch_in = 255;
        private byte _ch_stop = 255;
        private byte _ch_dir = 255;
        private byte _ch_mode = 255;
        private UInt16 _accel = 100;
        private UInt16 _decel = 100;
        private UInt16 _speed = 800;
        private UInt32 _steps = 1000;
        private float _Wert;
        /// <summary>
        /// One instance is kept for the block's whole life. StepperSim resets and refills it rather
        /// than creating a new one.
        /// </summary>
        private StepperSimStatData _SimStat = new StepperSimStatData();
        private byte direction_BM = 0x02;
        private byte IsSet_BM = 0x08;

        /// <summary>
        /// Builds a fresh block and sets BlockFunction, which the record constructors take from
        /// byte 0 instead.
        /// </summary>
        public pmBlock_Stepper(byte id)
        {
            Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_STEPPER;
            HasNumericValues = true;
            HasDigitalValues = true;
            SetDefaultMetaInfo();
        }

        public pmBlock_Stepper(byte id, byte[] ba)
        {
            HasNumericValues = true;
            HasDigitalValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        /// <summary>
        /// The only constructor that assigns pmSys, which ReadParameter, the parameterless
        /// WriteParameter, WriteWert and UpdateValues use.
        /// </summary>
        public pmBlock_Stepper(pmSystem sys, byte id, byte[] ba)
        {
            pmSys = sys;
            HasNumericValues = true;
            HasDigitalValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        public override BitmapImage Symbol { get { return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/stepper.png")); } }

        /// <summary>
        /// Each setter returns early on an unchanged value, so assigning the same number neither
        /// marks an edit nor notifies.
        /// </summary>
        public byte ch_in { get { return _ch_in; } set { if (_ch_in != value) { IsConfEdit = true; _ch_in = value; OnPropertyChanged(new PropertyChangedEventArgs("ch_in")); } } }
        public byte ch_stop { get { return _ch_stop; } set { if (_ch_stop != value) { IsConfEdit = true; _ch_stop = value; OnPropertyChanged(new PropertyChangedEventArgs("ch_stop")); } } }
        public byte ch_dir { get { return _ch_dir; } set { if (_ch_dir != value) { IsConfEdit = true; _ch_dir = value; OnPropertyChanged(new PropertyChangedEventArgs("ch_dir")); } } }
        public byte ch_mode { get { return _ch_mode; } set { if (_ch_mode != value) { IsConfEdit = true; _ch_mode = value; OnPropertyChanged(new PropertyChangedEventArgs("ch_mode")); } } }
        public UInt16 accel { get { return _accel; } set { if (_accel != value) { IsConfEdit = true; _accel = value; OnPropertyChanged(new PropertyChangedEventArgs("accel")); } } }
        public UInt16 decel { get { return _decel; } set { if (_decel != value) { IsConfEdit = true; _decel = value; OnPropertyChanged(new PropertyChangedEventArgs("decel")); } } }
        public UInt16 speed { get { return _speed; } set { if (_speed != value) { IsConfEdit = true; _speed = value; OnPropertyChanged(new PropertyChangedEventArgs("speed")); } } }
        public UInt32 steps { get { return _steps; } set { if (_steps != value) { IsConfEdit = true; _steps = value; OnPropertyChanged(new PropertyChangedEventArgs("steps")); } } }

        public bool direction
        {
            get { return (param & direction_BM) != 0; }
            // Unlike the field setters above, the bit setters always notify and do not compare
            // first.
            set { if (value) param |= direction_BM; else param &= (byte)~direction_BM; OnPropertyChanged(new PropertyChangedEventArgs("direction")); }
        }

        public override bool IsSet
        {
            get { return (param & IsSet_BM) != 0; }
            set { if (value) param |= IsSet_BM; else param &= (byte)~IsSet_BM; OnPropertyChanged(new PropertyChangedEventArgs("IsSet")); }
        }

        /// <summary>
        /// Phase times and counts of the last StepperSim run.
        /// </summary>
        public StepperSimStatData SimStat { get { return _SimStat; } }

        /// <summary>
        /// Only bits 1 and 3, the bits behind direction and IsSet, are offered as options.
        /// </summary>
        public override List<pmBlockParamDesc> GetParamOptionList()
        {
            List<pmBlockParamDesc> ret = new List<pmBlockParamDesc>();
            ret.Add(new pmBlockParamDesc() { BitPos = 1, BitCount = 1, Label = "direction", Desc = "" });
            ret.Add(new pmBlockParamDesc() { BitPos = 3, BitCount = 1, Label = "IsSet", Desc = "" });
            return ret;
        }

        public override void InitParameter(byte id, byte[] ba)
        {
            // The 16-byte minimum matches the record size read and written below. Extra bytes are
            // ignored.
            if (ba == null || ba.Length < 16) throw new Exception("Parameter error!");
            Id = id;
            BlockFunction = (BLOCK_FUNCTION)ba[0];
            param = ba[1];
            OnPropertyChanged(new PropertyChangedEventArgs("direction"));
            OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            ch_in = ba[2];
            ch_dir = ba[3];
            ch_stop = ba[4];
            ch_mode = ba[5];
            // Multi-byte fields use BitConverter's host byte order, the same order GetRecord
            // writes, so a record read and written back is unchanged.
            accel = BitConverter.ToUInt16(ba, 6);
            decel = BitConverter.ToUInt16(ba, 8);
            speed = BitConverter.ToUInt16(ba, 10);
            steps = BitConverter.ToUInt32(ba, 12);
            InitExtValues();
        }

        public override void InitExtParameter(byte[] ba)
        {
            // This block has no extra record, so this only clears the edit flag.
            IsConfEdit = false;
        }

        public override void SetDefault()
        {
            ch_in = 255;
            ch_stop = 255;
            ch_dir = 255;
            ch_mode = 255;
            accel = 100;
            decel = 100;
            speed = 800;
            steps = 1000;
        }

        public override bool IfChannelLinkTo(byte id)
        {
            if (ch_in == id) return true;
            if (ch_stop == id) return true;
            if (ch_dir == id) return true;
            if (ch_mode == id) return true;
            return false;
        }

        /// <summary>
        /// Index 0 run, 1 direction, 2 stop, 3 mode input; the record is written at once.
        /// </summary>
        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            // If SetInToBlock_Ext takes the index, nothing is written here. Indices outside 0..3
            // change no input but still write the record, and the selector argument is never
            // stored.
            if (SetInToBlock_Ext(indexin, blocknummer, wertauswahl)) return;
            switch (indexin)
            {
                case 0: ch_in = blocknummer; break;
                case 1: ch_dir = blocknummer; break;
                case 2: ch_stop = blocknummer; break;
                case 3: ch_mode = blocknummer; break;
            }
            WriteParameter();
        }

        public override List<pmBlockIODesc> IODescList
        {
            get
            {
                List<pmBlockIODesc> l = Get_Ext_IODescList();
                if (l != null) return l;
                l = new List<pmBlockIODesc>();
                // All four inputs are digital with selector 201. The outputs use channel 255 with
                // selectors 201 (IsSet) and 0 (Wert), matching GetlOutValueByIndex.
                l.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch_in, ChSel = 201, Label = "ch_in", Desc = "Start", InIndex = 0 });
                l.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch_dir, ChSel = 201, Label = "ch_dir", Desc = "Richtung", InIndex = 1 });
                l.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch_stop, ChSel = 201, Label = "ch_stop", Desc = "Stopp", InIndex = 2 });
                l.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch_mode, ChSel = 201, Label = "ch_mode", Desc = "Modus", InIndex = 3 });
                l.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = "IsSet", Desc = "dig. Ausgang gesetzt" });
                l.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = "Wert", Desc = "Hauptwert, Wertauswahl 0", IsCodeVal = false });
                return l;
            }
            // The list is rebuilt from the fields on each read, so assignments are ignored.
            set { }
        }

        public override void ReadParameter()
        {
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            byte[] ba = pmSys.command.SystemBinReadConfig("1", addr.ToString(), "16");
            InitParameter(Id, ba);
            IsConfEdit = false;
        }

        private byte[] GetRecord()
        {
            byte[] ba = new byte[16];
            ba[0] = (byte)BlockFunction;
            ba[1] = param;
            ba[2] = ch_in;
            ba[3] = ch_dir;
            ba[4] = ch_stop;
            ba[5] = ch_mode;
            Buffer.BlockCopy(BitConverter.GetBytes(accel), 0, ba, 6, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(decel), 0, ba, 8, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(speed), 0, ba, 10, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(steps), 0, ba, 12, 4);
            return ba;
        }

        public override void WriteParameter()
        {
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            pmSys.command.SystemWriteConfig("1", addr.ToString(), "16", GetRecord());
            IsConfEdit = false;
            WriteExtParameter();
            UpdateConfig();
        }

        public override void WriteParameter(byte[] destarray)
        {
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            // Copies into a caller-owned image at the block's address. destarray must hold at
            // least addr + 16 bytes, and UpdateConfig is not called on this path.
            Buffer.BlockCopy(GetRecord(), 0, destarray, (int)addr, 16);
            IsConfEdit = false;
            WriteExtParameter();
        }

        public override double GetlOutValueByIndex(int index)
        {
            switch (index)
            {
                case 0: return Wert;
                case 201: return IsSet ? 1 : 0;
            }
            // Any other selector yields 0.
            return 0;
        }

        /// <summary>
        /// Also raises ValueText, which is derived from Wert, so bindings to the formatted text
        /// refresh as well.
        /// </summary>
        public float Wert { get { return _Wert; } set { if (_Wert != value) { _Wert = value; OnPropertyChanged(new PropertyChangedEventArgs("Wert")); OnPropertyChanged(new PropertyChangedEventArgs("ValueText")); } } }

        public string ValueText
        {
            // Formats with the block's Format in the current culture, then appends Unit after a
            // space.
            get { return Wert.ToString(Format) + " " + Unit; }
        }

        /// <summary>
        /// Sends Wert to the device as the block's value 0.
        /// </summary>
        public void WriteWert()
        {
            // InvariantCulture keeps the decimal point a '.' whatever the UI culture, so 1.5 is
            // sent as "1.5" and not "1,5".
            pmSys.command.BlockSetValue(Id.ToString(), "0", Wert.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Reads Wert (selector 0) and the live state bits (selector 200); the refresh does not
        /// count as an edit.
        /// </summary>
        public override void UpdateValues()
        {
            // Requests 5 bytes: the float for selector 0 in bytes 0-3 and the live param byte for
            // selector 200 in byte 4.
            byte[] ba = ReadValues(5, 0, 200);
            if (ba == null) throw new Exception("Fehlerhaftes Ergebnis bei UpdateValues");
            Wert = BitConverter.ToSingle(ba, 0);
            // Only IsSet is taken from the polled byte; direction keeps its configured value. The
            // saved flag is put back after the setter runs.
            bool edit = IsConfEdit;
            IsSet = (ba[4] & IsSet_BM) != 0;
            IsConfEdit = edit;
            UpdateValuesExt();
        }

        /// <summary>
        /// Simulates the ramp the device runs for steps, accel, decel and speed (linear speed
        /// control: the first step delay c0 = 0.676·f·√(2α/accel), then
        /// c_n = c_(n-1) − (2·c_(n-1) + rest)/(4n + 1) until the delay of speed or the start of
        /// the deceleration). Gives one point per step and fills SimStat.
        /// </summary>
        public List<StepperSimData> StepperSim()
        {
            List<StepperSimData> res = new List<StepperSimData>();
            double alpha = 2 * Math.PI / SPR;
            // stat is the same object as SimStat, so every field is reset first; otherwise counts
            // and times from an earlier run would add up.
            StepperSimStatData stat = SimStat;
            stat.time_accel = stat.time_run = stat.time_decel = 0;
            stat.accel_count = stat.run_count = stat.decel_count = 0;
            stat.step_count = 0;
            stat.freq = 0;
            stat.max_step_delay = 0;
            // A zero in any of these would divide by zero below: speed in min_delay, accel in
            // step_delay and max_s_lim, and decel in decel_val. The run therefore ends with an
            // empty list and zeroed stats, which are still published through UpdateProp.
            if (steps == 0 || accel == 0 || decel == 0 || speed == 0)
            {
                stat.UpdateProp();
                return res;
            }

            long step = steps;
            // Delays in timer ticks: at full speed, and of the first step.
            long min_delay = (long)(alpha * T1_FREQ * 100 / speed);
            long step_delay = (long)(0.676 * T1_FREQ * Math.Sqrt(2 * alpha * 100 / accel));
            // Steps to reach full speed, and steps after which deceleration must start.
            long max_s_lim = (long)((double)speed * speed / (2 * alpha * 100 * accel));
            // Example with the defaults (speed 800, accel 100): 800·800/(2·0.0314·100·100) ≈
            // 1018.6, so full speed takes 1018 steps. A very small speed can round this to 0,
            // which is raised to 1.
            if (max_s_lim == 0) max_s_lim = 1;
            // Splits the steps in the ratio decel : accel; the defaults give 1000·100/200 = 500.
            // Integer division makes this 0 for a single step, so it is raised to 1.
            long accel_lim = step * decel / (accel + decel);
            if (accel_lim == 0) accel_lim = 1;
            long decel_val;
            // If deceleration must begin before full speed is reached, the ramp is a triangle and
            // deceleration takes all remaining steps (defaults: 500 − 1000 = −500, so decel_start
            // = 500). Otherwise deceleration takes as many steps as acceleration, scaled by
            // accel/decel. With 5000 steps and the default ramps that is −1018, so decel_start =
            // 3982.
            if (accel_lim <= max_s_lim)
                decel_val = accel_lim - step;
            else
                decel_val = -(max_s_lim * accel / decel);
            // Guarantees at least one step of deceleration, for example for a single step, where
            // accel_lim − step is 1 − 1 = 0.
            if (decel_val == 0) decel_val = -1;
            long decel_start = step + decel_val;

            // 0 accelerate, 1 run, 2 decelerate
            int phase = 0;
            long accel_count = 0;
            long rest = 0;
            long last_accel_delay = step_delay;
            long step_count = 0;
            double time = 0;
            long new_step_delay = step_delay;
            // A single step goes straight to the deceleration phase and is taken at the first-step
            // delay.
            if (step == 1)
            {
                accel_count = -1;
                phase = 2;
            }
            while (step_count < step)
            {
                step_count++;
                // Each point is timed by the delay before it. With the defaults, the first step
                // lasts 78081 / 460800 ≈ 0.169 s.
                double dt = new_step_delay / T1_FREQ;
                time += dt;
                if (phase == 0) { stat.time_accel += dt; stat.accel_count++; }
                else if (phase == 1) { stat.time_run += dt; stat.run_count++; }
                else { stat.time_decel += dt; stat.decel_count++; }
                // Delays above 65535 are clamped for the 16-bit fields, so the default first delay
                // of 78081 is stored as 65535.
                if (new_step_delay > stat.max_step_delay) stat.max_step_delay = (ushort)Math.Min(new_step_delay, ushort.MaxValue);
                // accel_count is cast unchecked, so the negative counts of the deceleration wrap;
                // for example, −499 is stored as 65037.
                res.Add(new StepperSimData() { time_in_s = time, accel_count = unchecked((ushort)accel_count), new_step_delay = (ushort)Math.Min(new_step_delay, ushort.MaxValue), freq = T1_FREQ / new_step_delay });

                step_delay = new_step_delay;
                switch (phase)
                {
                    case 0:
                        accel_count++;
                        // Integer form of the ramp step, where rest carries the remainder forward
                        // so rounding does not accumulate. For n = 1 with the defaults: 2·78081 =
                        // 156162, 156162/5 = 31232 with rest 2, so the next delay is 78081 − 31232
                        // = 46849.
                        new_step_delay = step_delay - (2 * step_delay + rest) / (4 * accel_count + 1);
                        rest = (2 * step_delay + rest) % (4 * accel_count + 1);
                        // The deceleration check comes first, so a triangle ramp switches straight
                        // to deceleration and never enters the run phase.
                        if (step_count >= decel_start)
                        {
                            accel_count = decel_val;
                            phase = 2;
                        }
                        else if (new_step_delay <= min_delay)
                        {
                            // The last computed delay, at or just below min_delay, is kept so
                            // deceleration can later start from it. The next step is clamped to
                            // min_delay.
                            last_accel_delay = new_step_delay;
                            new_step_delay = min_delay;
                            rest = 0;
                            phase = 1;
                        }
                        break;
                    case 1:
                        // The delay stays at the constant full-speed value until decel_start.
                        new_step_delay = min_delay;
                        if (step_count >= decel_start)
                        {
                            accel_count = decel_val;
                            // Deceleration starts again from the last acceleration delay, so it
                            // mirrors the end of the acceleration.
                            new_step_delay = last_accel_delay;
                            phase = 2;
                        }
                        break;
                    default:
                        // accel_count starts at decel_val, a negative number, so 4·n + 1 is
                        // negative and the subtraction lengthens the delay at each step.
                        accel_count++;
                        new_step_delay = step_delay - (2 * step_delay + rest) / (4 * accel_count + 1);
                        rest = (2 * step_delay + rest) % (4 * accel_count + 1);
                        break;
                }
                // Keeps the delay at least one tick, so freq in the next point stays finite.
                if (new_step_delay < 1) new_step_delay = 1;
            }
            stat.step_count = (uint)step_count;
            // This is the full-speed frequency, reported even when the ramp never reaches it. With
            // the defaults it is 460800 / 1809 ≈ 254.7 Hz, although deceleration already begins
            // after step 500.
            stat.freq = T1_FREQ / Math.Max(min_delay, 1);
            stat.UpdateProp();
            return res;
        }
    }
}
