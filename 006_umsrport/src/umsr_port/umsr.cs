/*
 * Supplies binding data built on the shared umsr_data instance: visibility and boolean flags
 * derived from the current access level, filtered block lists taken from the main pmSystem, the
 * state list, and localized month and weekday tables. Nothing is cached: every getter reads gc
 * when it is called, and the list getters build new lists on each read. The constructor subscribes
 * to the access level event of the shared instance, and the handler re-raises PropertyChanged for
 * the six access properties so that bound views query them again. No notification is raised here
 * for the list properties, so a view sees a new pmSystem only when it reads them again.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Media.Media3D;
using umsr_port;
using umsr_port.pm;
using umsr_port.system;
using umsr_port.Controls;
namespace umsr_port
{
    public class umsr : INotifyPropertyChanged
    {
        /// <summary>
        /// Every umsr gets the same object, because getInstance hands out one shared instance; the
        /// first access also loads the settings from the XML file.
        /// </summary>
        public umsr_data gc;
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
        public umsr()
        {
            gc = umsr_data.getInstance();
            // The handler is not detached anywhere in this class, so the shared instance holds a
            // reference to every umsr that has been created.
            gc.AccessLevelChangeEvent += gc_AccessLevelChangeEvent;
        }        
        /// <summary>
        /// The three Visibility properties and IfSystemAccess, IfReadOnlyAccess and IfWriteAccess
        /// are re-announced when the level changes.
        /// </summary>
        private void gc_AccessLevelChangeEvent()
        {
            OnPropertyChanged(new PropertyChangedEventArgs("ShowIfSuperUserAccess"));
            OnPropertyChanged(new PropertyChangedEventArgs("ShowIfAdminAccess"));
            OnPropertyChanged(new PropertyChangedEventArgs("ShowIfSystemAccess"));
            OnPropertyChanged(new PropertyChangedEventArgs("IfSystemAccess"));
            OnPropertyChanged(new PropertyChangedEventArgs("IfReadOnlyAccess"));
            OnPropertyChanged(new PropertyChangedEventArgs("IfWriteAccess"));
        }
        #region Access Levels
        public Visibility ShowIfSuperUserAccess
        {
            get
            {
                // Only SuperUser makes this Visible. Hidden elements use Collapsed, so they take
                // up no layout space.
                return gc.AccessLevel == AccessLevel.SuperUser ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility ShowIfAdminAccess
        {
            get
            {
                // This is Visible for SuperUser and for Admin.
                return ((gc.AccessLevel == AccessLevel.SuperUser)|| (gc.AccessLevel == AccessLevel.Admin)) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility ShowIfSystemAccess
        {
            get
            {
                // This is the widest tier, covering SuperUser, Admin and System; any other
                // AccessLevel value collapses all three Show properties.
                return ((gc.AccessLevel == AccessLevel.SuperUser) || (gc.AccessLevel == AccessLevel.Admin) || (gc.AccessLevel == AccessLevel.System)) ? Visibility.Visible : Visibility.Collapsed;
            }
        }        
        public bool IfSystemAccess
        {
            get
            {
                // This uses the same condition as ShowIfSystemAccess, but returns a bool instead
                // of a Visibility.
                return ((gc.AccessLevel == AccessLevel.SuperUser) || (gc.AccessLevel == AccessLevel.Admin) || (gc.AccessLevel == AccessLevel.System));
            }
        }
        public bool IfReadOnlyAccess
        {
            get
            {
                // This is the exact negation of IfWriteAccess, so for any level exactly one of the
                // two is true.
                return !((gc.AccessLevel == AccessLevel.SuperUser) || (gc.AccessLevel == AccessLevel.Admin) || (gc.AccessLevel == AccessLevel.System));                
            }
        }        
        public bool IfWriteAccess
        {
            get
            {
                // The condition is identical to IfSystemAccess, and the two are re-announced
                // together when the level changes.
                return ((gc.AccessLevel == AccessLevel.SuperUser) || (gc.AccessLevel == AccessLevel.Admin) || (gc.AccessLevel == AccessLevel.System));                
            }
        }

        #endregion
        #region Block Lists
        public List<pmBlock> BlocksListValues
        {
            get
            {
                // While no pmSystem or block list exists, this returns null rather than an empty
                // list, so callers must handle null.
                if ((gc.main_pmSystem == null) || (gc.main_pmSystem.BlockList == null))
                {
                    return null;
                }
                // Keeps every block that has a function assigned, and always keeps the block with
                // Id 255; every list below except SwitchBlocks does the same with Id 255. ToList
                // builds a new list on each read, so changes to the returned list do not reach
                // BlockList.
                return gc.main_pmSystem.BlockList.Where(b => ((b.BlockFunction != BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION) || (b.Id == 255))).ToList<pmBlock>();
            }
        }
        public List<pmBlock> BlocksWithNumericValues
        {
            get
            {
                if ((gc.main_pmSystem == null) || (gc.main_pmSystem.BlockList == null))
                {
                    return null;
                }
                // Blocks are selected by their own HasNumericValues flag rather than by their
                // function.
                return gc.main_pmSystem.BlockList.Where(b => (b.HasNumericValues || (b.Id == 255))).ToList<pmBlock>();
            }
        }        
        public List<pmBlock> BlocksWithNumericOutputValues
        {
            get
            {
                if ((gc.main_pmSystem == null) || (gc.main_pmSystem.BlockList == null))
                {
                    return null;
                }
                // Only these functions pass: PWM output, analog output, numeric merker, numeric
                // function and numeric special functions, plus the block with Id 255.
                return gc.main_pmSystem.BlockList.Where(b => (((b.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_PWM_OUT) || (b.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_OUT)) ||
                                                                (b.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_NUM_MERKER) || (b.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION) ||
                                                                (b.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN) || b.Id == 255)).ToList<pmBlock>();
            }
        }
        public List<pmBlock> NumericMerkerList
        {
            get
            {
                if ((gc.main_pmSystem == null) || (gc.main_pmSystem.BlockList == null))
                {
                    return null;
                }
                // This is a subset of BlocksWithNumericOutputValues that holds only numeric merker
                // blocks plus Id 255.
                return gc.main_pmSystem.BlockList.Where(b => (b.BlockFunction ==BLOCK_FUNCTION.BLOCK_FUNCTION_NUM_MERKER) || (b.Id == 255)).ToList<pmBlock>();
            }
        }
        public List<pmBlock> BlocksWithDigitalValues
        {
            get
            {
                if ((gc.main_pmSystem == null) || (gc.main_pmSystem.BlockList == null))
                {
                    return null;
                }
                // This is the digital counterpart of BlocksWithNumericValues and is driven by
                // HasDigitalValues.
                return gc.main_pmSystem.BlockList.Where(b => (b.HasDigitalValues || (b.Id == 255))).ToList<pmBlock>();
            }
        }
        public List<pmBlock_bool_Merker> SwitchBlocks
        {
            get
            {
                if ((gc.main_pmSystem == null) || (gc.main_pmSystem.BlockList == null))
                {
                    return null;
                }
                // Picks the BOOL_MERKER blocks, casts each one to pmBlock_bool_Merker, and keeps
                // those whose ch_in is 255. Cast throws InvalidCastException if any such block is
                // not a pmBlock_bool_Merker. This list gives Id 255 no special inclusion.
                return gc.main_pmSystem.BlockList.Where(b => (b.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_BOOL_MERKER)).ToList<pmBlock>().Cast<pmBlock_bool_Merker>().ToList<pmBlock_bool_Merker>().Where(b => (b.ch_in == 255)).ToList<pmBlock_bool_Merker>();
            }
        }
        public List<pmBlock> BlocksForS0Reset
        {
            get
            {
                if ((gc.main_pmSystem == null) || (gc.main_pmSystem.BlockList == null))
                {
                    return null;
                }
                // Keeps only S0 input blocks plus the block with Id 255.
                return gc.main_pmSystem.BlockList.Where(b => (b.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_S0_IN || b.Id==255)).ToList<pmBlock>();
            }
        }
        #endregion

        public List<StateConfig> StateList
        {
            get
            {
                // Unlike the block lists, this one is neither filtered nor rebuilt: the pmSystem's
                // own StateList object is returned.
                if ((gc.main_pmSystem == null) || (gc.main_pmSystem.StateList == null))
                {
                    return null;
                }
                return gc.main_pmSystem.StateList;
            }
        }
        public Dictionary<byte, string> MonateList
        {
            get
            {
                // The table is rebuilt on every read, with keys 1 to 12 mapped to texts looked up
                // in the application resources. TryFindResource returns null for a missing key,
                // which gives a null entry instead of an exception.
                return new Dictionary<byte, string>()
                {
                    {1,(string)Application.Current.TryFindResource("Text_umsr_data_170420_072215")},
                    {2,(string)Application.Current.TryFindResource("Text_umsr_data_170420_072223")},
                    {3,(string)Application.Current.TryFindResource("Text_umsr_data_170420_072229")},
                    {4,(string)Application.Current.TryFindResource("Text_umsr_data_170420_072236")},
                    {5,(string)Application.Current.TryFindResource("Text_umsr_data_170420_072247")},
                    {6,(string)Application.Current.TryFindResource("Text_umsr_data_170420_072258")},
                    {7,(string)Application.Current.TryFindResource("Text_umsr_data_170420_072305")},
                    {8,(string)Application.Current.TryFindResource("Text_umsr_data_170420_072312")},
                    {9,(string)Application.Current.TryFindResource("Text_umsr_data_170420_072320")},
                    {10,(string)Application.Current.TryFindResource("Text_umsr_data_170420_072328")},
                    {11,(string)Application.Current.TryFindResource("Text_umsr_data_170420_072336")},
                    {12,(string)Application.Current.TryFindResource("Text_umsr_data_170420_072344")},
                };
            }
            set
            {
                
            }
        }
        public Dictionary<byte, string> WeekDayList
        {
            get
            {
                // Keys 1 to 6 are added first and key 0 last, which makes seven entries. As in
                // MonateList, the texts are looked up on every read.
                return new Dictionary<byte, string>()
                {
                    {1,(string)Application.Current.TryFindResource("Text_umsr_data_170420_072354")},
                    {2,(string)Application.Current.TryFindResource("Text_umsr_data_170420_072405")},
                    {3,(string)Application.Current.TryFindResource("Text_umsr_data_170420_072412")},
                    {4,(string)Application.Current.TryFindResource("Text_umsr_data_170420_072421")},
                    {5,(string)Application.Current.TryFindResource("Text_umsr_data_170420_072430")},
                    {6,(string)Application.Current.TryFindResource("Text_umsr_data_170420_072437")},
                    {0,(string)Application.Current.TryFindResource("Text_umsr_data_170420_072445")},
                };
            }
            set
            {

            }
        }
    }
}
