/*
 * Holds a dialog's editing state for sequences and phases across sites. The constructor prepares a
 * memory stream, empty sequence and phase tracking collections and an observable collection with a
 * change handler. Callers then pass in per-site dictionaries through the setter methods. Each
 * setter keeps the caller's dictionary reference, so later changes on either side are shared, and
 * a dictionary stays null until its setter runs.
 */
using Microsoft.Win32;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.SlidePanels.Site;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for PhasingTimingDialog.xaml
    /// </summary>
    public partial class PhasingTimingDialog : MasterSiteBasedDialog
    {
        /// <summary>
        /// Created before InitializeComponent, so it is already non-null while the XAML loads.
        /// </summary>
        private MemoryStream _memstreamOriginalSequenceData;


        private Dictionary<string, object> allSitesPedMovTimList;
        private Dictionary<string, object> allSitesVehMovTimList;

        private Dictionary<string, object> allSitesSeqList;

        private Dictionary<string, object> allSitesCheckBoxSeqList;
        private Dictionary<Phasemovement_ped, bool> allSitesPhaseMovPedList;
        private Dictionary<Phasemovement_vehicle, bool> allSitesPhaseMovVehList;

        /// <summary>
        /// All three lists are created empty in the constructor and are never null afterwards.
        /// </summary>
        private List<Sequence> _addedSequenceList;
        private List<Sequence> _removedSequenceList;
        private List<Sequence> _initialSequenceList;

        /// <summary>
        /// Created empty, so reading a sequence that has no entry through the indexer throws
        /// KeyNotFoundException; use TryGetValue or ContainsKey first.
        /// </summary>
        private Dictionary<Sequence, List<Phase>> _initialPhaseLists;
        private Dictionary<Sequence, List<Phase>> _addedPhaseLists;
        private Dictionary<Sequence, List<Phase>> _removedPhaseLists;

        /// <summary>
        /// Starts null.
        /// </summary>
        private Phase PreviousReferencePhase;

        public PhasingTimingDialog()
        {
            _memstreamOriginalSequenceData = new MemoryStream();
            

            InitializeComponent();

            _addedSequenceList = new List<Sequence>();
            _removedSequenceList = new List<Sequence>();
            _initialSequenceList = new List<Sequence>();

            _initialPhaseLists = new Dictionary<Sequence, List<Phase>>();
            _addedPhaseLists = new Dictionary<Sequence, List<Phase>>();
            _removedPhaseLists = new Dictionary<Sequence, List<Phase>>();

            this.ObservablePerfMeasures = new ObservableCollection<int>();
            // The handler is attached right after the collection is created, so every later add or
            // remove reaches it; assigning a new collection to the property would not carry this
            // subscription over.
            ObservablePerfMeasures.CollectionChanged += ObservablePerfMeasures_CollectionChanged;


        }
        /// <summary>
        /// Stores the passed reference as is; passing null leaves the field null.
        /// </summary>
        public void SetAllSitesPedMovTimList(Dictionary<string, object> siteList)
        {
            this.allSitesPedMovTimList = siteList;
        }

        public void SetAllSitesVehMovTimList(Dictionary<string, object> siteList)
        {
            this.allSitesVehMovTimList = siteList;
        }

        public void SetAllSitesSeqList(Dictionary<string, object> siteList)
        {
            this.allSitesSeqList = siteList;
        }

        public void SetAllSitesCheckBoxSeqList(Dictionary<string, object> siteList)
        {
            this.allSitesCheckBoxSeqList = siteList;
        }

        public void SetAllSitesPhaseMovPedList(Dictionary<Phasemovement_ped, bool> siteList)
        {
            this.allSitesPhaseMovPedList = siteList;
        }

        public void SetAllSitesPhaseMovVehList(Dictionary<Phasemovement_vehicle, bool> siteList)
        {
            this.allSitesPhaseMovVehList = siteList;
        }
    }
}
