/*
 * Holds one display panel's settings and the lists of analog values, signals, switches and
 * commands it shows. Setters raise PropertyChanged so that bound editors refresh, and members
 * marked XmlIgnore are left out of XML serialization. UpdateValues builds one read request from
 * channel id and parameter byte pairs for every analog, signal and switch entry, in that list
 * order. It sends the request through the panel collection's command object or the main system's,
 * then walks the reply in the same order and gives each entry its decoded value. The static
 * ChannelDeviceNamesLabel and ParameterList read the loaded system's blocks to offer choices to
 * the editor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml.Serialization;
using static umsr_port.umsr_data;

namespace umsr_port.Controls.ValueShowCtrl
{
    public class ValueVisualPannelPropertys : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
        #endregion


        bool _isEdit = false;
        /// <summary>
        /// IsEdit is not serialized, and its setter raises PropertyChanged only when the value
        /// actually changes.
        /// </summary>
        [XmlIgnore]
        public bool IsEdit
        {
            get { return _isEdit; }
            set
            {
                if (_isEdit == value) return;
                _isEdit = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsEdit"));
            }
        }

        /// <summary>
        /// Time of the last diagram sample. It starts at construction, so the first sample comes
        /// DiagramUpdateTime_s seconds later.
        /// </summary>
        DateTime lastdiagramupdate = DateTime.Now;

        string _titel = "neues Panel";
        /// <summary>
        /// Titel des Panels
        /// </summary>
        public string Titel
        {
            get { return _titel; }
            set 
            { 
                // Unlike IsEdit, this setter raises PropertyChanged even when the value is
                // unchanged; the other setters below do the same.
                _titel = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Titel"));
            }
        }

        string _desc = "";
        /// <summary>
        /// Beschreibung des Panels
        /// </summary>
        public string Desc
        {
            get { return _desc; }
            set 
            { 
                _desc = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Desc"));
            }
        }

        Brush _color = null;
        /// <summary>
        /// Farbe des Panels
        /// </summary>
        public Brush Color 
        {
            get { return _color; }
            set
            {
                _color = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Color"));
            }
        }

        bool _showState = false;
        /// <summary>
        /// ShowStateInfo raises no PropertyChanged, so bindings do not see changes made to it from
        /// code.
        /// </summary>
        public bool ShowStateInfo{
            get{
                return _showState;
            }
            set {
                _showState = value;
            }
        }

        int _viewUpdateTime_s = 1;
        /// <summary>
        /// Aktualisierungszeit der Ansicht in Sekunden
        /// </summary>   
        public int ViewUpdateTime_s
        {
            get { return _viewUpdateTime_s; }
            set
            {
                _viewUpdateTime_s = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ViewUpdateTime_s"));
            }
        }

        int _diagramUpdateTime_s = 1;
        /// <summary>
        /// Aktualisierungszeit des Diagramms in Sekunden
        /// </summary>   
        public int DiagramUpdateTime_s
        {
            get { return _diagramUpdateTime_s; }
            set
            {
                _diagramUpdateTime_s = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DiagramUpdateTime_s"));
            }
        }

        /// <summary>
        /// Liste der Numerischen Wert, die auf dem Panel dargestellt werden sollen
        /// </summary>
        ObservableCollection<AnalogValueProperty> _analogList = new ObservableCollection<AnalogValueProperty>();
        public ObservableCollection<AnalogValueProperty> AnalogList
        {
            get { return _analogList; }
            set
            {
                _analogList = value;
                OnPropertyChanged(new PropertyChangedEventArgs("AnalogList"));
            }
        }

        /// <summary>
        /// AnalogListShow returns a new copy on every read, so a list obtained earlier does not
        /// follow later adds or removes.
        /// </summary>
        [XmlIgnore]
        public List<AnalogValueProperty> AnalogListShow
        {
            get { return _analogList.ToList(); }
        }



        /// <summary>
        /// Liste der Steuersignalsch alter, die auf dem Panel angezeigt werden sollen
        /// Signalschalter sind nur Anzeigende nicht betätigbare Schalter
        /// </summary>
        ObservableCollection<SwitchSignal> _signalList = new ObservableCollection<SwitchSignal>();
        public ObservableCollection<SwitchSignal> SignalList
        {
            get { return _signalList; }
            set
            {
                _signalList = value;
                OnPropertyChanged(new PropertyChangedEventArgs("SignalList"));
            }
        }

        /// <summary>
        /// Liste der Schalter, die auf dem Panel angezeigt werden sollen
        /// Schalter sind wie Signalschalter mit der ergänzung, dass sie anklick bar sind
        /// </summary>
        ObservableCollection<SwitchSignal> _switchList = new ObservableCollection<SwitchSignal>();
        public ObservableCollection<SwitchSignal> SwitchList
        {
            get { return _switchList; }
            set
            {
                _switchList = value;
                OnPropertyChanged(new PropertyChangedEventArgs("SwitchList"));
            }
        }

        ObservableCollection<CommandProperty> _commandList = new ObservableCollection<CommandProperty>();
        public ObservableCollection<CommandProperty> CommandList
        {
            get { return _commandList; }
            set
            {
                _commandList = value;
                OnPropertyChanged(new PropertyChangedEventArgs("CommandList"));
                // CommandListShow is a copy taken on each read, so it is notified as well when the
                // collection is replaced.
                OnPropertyChanged(new PropertyChangedEventArgs("CommandListShow"));
            }
        }

        [XmlIgnore]
        public List<CommandProperty> CommandListShow
        {
            get { return _commandList.ToList(); }
        }

        /// <summary>
        /// Liest die Werte aller Anzeigen vom System und aktualisiert sie
        /// </summary>
        public void UpdateValues()
        {
            bool diagramupdate = false;
            // With DiagramUpdateTime_s = 5 and the last sample at t = 0 s, a call at t = 3 s
            // passes false and a call at t = 6 s passes true and moves the mark to 6 s. With 0 or
            // a negative value, practically every call samples.
            if(lastdiagramupdate.AddSeconds(DiagramUpdateTime_s)<DateTime.Now){
                diagramupdate = true;
                lastdiagramupdate = DateTime.Now;
            }

            List<byte> readList = new List<byte>();
            
            //Anzahl Anforderungen
            UInt16 max = (UInt16)(AnalogList.Count + SignalList.Count + SwitchList.Count);
            readList.Add((Byte)max);
            readList.Add((Byte)(max>>8));
            
            // Each entry adds its channel id and then a parameter byte. The list order here must
            // match the decoding order below.
            foreach (var item in AnalogList)
            {
                readList.Add(item.ChId);
                readList.Add(item.Param); //Param
            }
            
            foreach (var item in SignalList)
            {
                readList.Add(item.ChId);
                // Signals and switches always request parameter 201, which is decoded below as a
                // single byte.
                readList.Add(201); //Param
            }
            
            foreach (var item in SwitchList)
            {
                readList.Add(item.ChId);
                readList.Add(201); //Param
            }

            // A failed read, or a reply shorter than the decoding expects, throws inside this
            // block and is swallowed. Entries decoded before the failure keep their new values,
            // and the rest keep their old ones.
            try
            {
                byte[] ans;

                // The command object of the panel collection is used when it has one; otherwise
                // the main system's command is used.
                if (ValueVisualPannels.getInstance(true).uMSR_Command != null)
                {
                    ans = ValueVisualPannels.getInstance(true).uMSR_Command.SystemReadValues(readList.ToArray());
                }
                else
                {
                    ans = MainPMSystem.command.SystemReadValues(readList.ToArray());    
                }

                // index walks the reply buffer and advances by the width of each decoded value.
                int index = 0;

                // A null reply leaves every entry unchanged.
                if (ans != null)
                {
                    foreach (var item in AnalogList)
                    {
                        // -1.9999 is kept when Param is 200 or above 201. No branch matches those
                        // values, so no bytes are consumed for the entry.
                        double val = -1.9999;

                        if (item.Param < 100)           //Float
                        {
                            // For Params 5, 150 and 201, the values are read at offsets 0, 4 and
                            // 8, so the analog part takes 9 bytes. BitConverter uses the machine's
                            // byte order.
                            val = BitConverter.ToSingle(ans, index);
                            index += 4;
                        }
                        else if (item.Param < 200)      // u32
                        {
                            // The unsigned value passes through float, so values above 2^24 lose
                            // precision before they are widened to double.
                            val = (float)BitConverter.ToUInt32(ans, index);
                            index += 4;
                        }
                        else if (item.Param == 201)     //bool
                        {
                            val = ans[index];
                            index += 1;
                        }

                        item.UpdateValue(val, diagramupdate);

                    }

                    foreach (var item in SignalList)
                    {
                        // Each signal or switch takes one byte, and any non-zero byte counts as
                        // on.
                        float val = (float)(ans[index]);
                        item.UpdateValue(val > 0);
                        index += 1;
                    }

                    foreach (var item in SwitchList)
                    {
                        float val = (float)(ans[index]);
                        item.UpdateValue(val > 0);
                        index += 1;
                    }
                }
            }
            catch (Exception)
            {

            }

 
        }

        /// <summary>
        /// Block id and name of every block of the loaded system, for the editor's component
        /// choice (empty without a system).
        /// </summary>
        public static List<KeyValuePair<byte, string>> ChannelDeviceNamesLabel
        {
            get
            {
                List<KeyValuePair<byte, string>> res = new List<KeyValuePair<byte, string>>();
                if (MainPMSystem == null || MainPMSystem.BlockList == null)
                    return res;
                foreach (pmBlock blk in MainPMSystem.BlockList)
                    if (blk != null)
                        res.Add(new KeyValuePair<byte, string>(blk.Id, blk.NameIdText));
                return res;
            }
        }

        /// <summary>
        /// Every value id the blocks of the loaded system offer, with the first block's text for
        /// it, for the editor's parameter choice.
        /// </summary>
        public static List<KeyValuePair<byte, string>> ParameterList
        {
            get
            {
                // The SortedDictionary returns the pairs in ascending value id order, and only the
                // first text seen for each id is kept.
                SortedDictionary<byte, string> res = new SortedDictionary<byte, string>();
                if (MainPMSystem != null && MainPMSystem.BlockList != null)
                    foreach (pmBlock blk in MainPMSystem.BlockList)
                        if (blk != null && blk.OptionalValueList != null)
                            foreach (var vk in blk.OptionalValueList)
                                if (!res.ContainsKey(vk.Key))
                                    res.Add(vk.Key, vk.Value);
                return res.ToList();
            }
        }

        public void ClearAnalogValues()
        {
            foreach (AnalogValueProperty avp in AnalogList)
            {
                // Only the analog entries have diagram lines to clear; signals and switches are
                // untouched.
                avp.ClearDiagrammLine();

            }
        }
    }
}
