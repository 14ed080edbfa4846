/*
 * Models a user report template that is serialized through data contracts and edited in a window
 * as an ordered list of report fragments and page breaks. The stored ReportFragments list keeps a
 * page break only as a flag on the fragment that follows it. On first read, that list is expanded
 * into ReportItemsObservableCollection by matching each fragment against the static fragment pool
 * chosen by TemplateType. A second lazily built collection holds the pool fragments not yet used.
 * The add, insert, remove and move methods edit these two collections, a CollectionChanged handler
 * renumbers Position after each change, and PopulateSourceData folds the edited list back into
 * ReportFragments.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Win32;
using AlroVex.SI.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;

namespace AlroVex.SI.UI.Data
{
    /// <summary>
    /// Only members marked DataMember are serialized, in the given Order; the two observable
    /// collections are rebuilt from ReportFragments rather than stored. Data-contract
    /// deserialization does not run the constructor, which is why the collection-valued getters
    /// create their lists on demand.
    /// </summary>
    [DataContract]
    public class UserReportTemplate : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Constructor.

        public UserReportTemplate()
        {
        }

        #endregion

        #region Public variables.

        /// <summary>
        /// Every setter here follows one pattern: nothing happens when the value is unchanged,
        /// otherwise PropertyChanging is raised before the field is written and PropertyChanged
        /// after it.
        /// </summary>
        [DataMember(Order = 1)]
        public string Name
        {
            get { return _Name; }
            set
            {
                if (_Name != value)
                {
                    SendPropertyChanging();
                    _Name = value;
                    SendPropertyChanged("Name");
                }
            }
        }

        [DataMember(Order = 2)]
        public int Position
        {
            get { return _Position; }
            set
            {
                if (_Position != value)
                {
                    SendPropertyChanging();
                    _Position = value;
                    SendPropertyChanged("Position");
                }
            }
        }

        /// <summary>
        /// Cast to enumSIUserReportTemplateTypes to pick the fragment pool. It is read only when
        /// the observable collections are first built, so changing it afterwards does not rebuild
        /// them.
        /// </summary>
        [DataMember(Order = 3)]
        public int TemplateType
        {
            get { return _TemplateType; }
            set
            {
                if (_TemplateType != value)
                {
                    SendPropertyChanging();
                    _TemplateType = value;
                    SendPropertyChanged("TemplateType");
                }
            }
        }

        [DataMember(Order = 4)]
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected != value)
                {
                    SendPropertyChanging();
                    _IsSelected = value;
                    SendPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Stored form of the layout: fragments ordered by Position, with each page break kept as
        /// HasReportFragmentPageBreak on the fragment after it. The getter never returns null,
        /// replacing a null field with an empty list.
        /// </summary>
        [DataMember(Order = 5)]
        public List<UserReportTemplateReportFragment> ReportFragments
        {
            get
            {
                if (_ReportFragments == null)
                {
                    _ReportFragments = new List<UserReportTemplateReportFragment>();
                }
                return _ReportFragments;
            }
            set
            {
                if (_ReportFragments != value)
                {
                    SendPropertyChanging();
                    _ReportFragments = value;
                    SendPropertyChanged("ReportFragmentList");
                }
            }
        }

        [DataMember(Order = 6)]
        public int UserReportCreationOption
        {
            get { return _UserReportCreationOption; }
            set
            {
                if (_UserReportCreationOption != value)
                {
                    SendPropertyChanging();
                    _UserReportCreationOption = value;
                    SendPropertyChanged("UserReportCreationOption");
                }
            }
        }

        public static readonly int MAX_NAME_LENGTH = 100;

        // List of items for display in report template definition window for editing.
        private ObservableCollection<IReportTemplateItem> _ReportItemsObservableCollection;
        /// <summary>
        /// Built on first read from TemplateType and ReportFragments, then kept. The editing
        /// methods change this list, not ReportFragments.
        /// </summary>
        public ObservableCollection<IReportTemplateItem> ReportItemsObservableCollection
        {
            get
            {
                if (_ReportItemsObservableCollection == null)
                {
                    this.InitiateReportItemsObservableCollection();
                }

                return _ReportItemsObservableCollection;
            }
        }

        /// <summary>
        /// Expands ReportFragments in Position order, skipping any fragment whose ID is absent from
        /// the pool, and copies the name and the footnote, legend and summary flags from the
        /// matching pool entry. Positions run 0, 1, 2 across page breaks and fragments together:
        /// fragment A without a break and B with one give A=0, page break=1, B=2.
        /// </summary>
        private void InitiateReportItemsObservableCollection()
        {
            _ReportItemsObservableCollection = new ObservableCollection<IReportTemplateItem>();

            IEnumerable<ReportFragmentDataItem> templateReportFragsFromDataContainer = null;
            var reportTemplateType = (enumSIUserReportTemplateTypes)this.TemplateType;
            switch (reportTemplateType)
            {
                case enumSIUserReportTemplateTypes.SiteUserReportTemplate:
                    templateReportFragsFromDataContainer = ReportFragmentDataContainer.SiteReportFragmentDataItemList;
                    break;
                case enumSIUserReportTemplateTypes.NetworkUserReportTemplate:
                    // Concat is deferred, so both lists are walked again by each FirstOrDefault
                    // lookup below.
                    templateReportFragsFromDataContainer = ReportFragmentDataContainer.NetworkReportFragmentDataItemList.Concat(ReportFragmentDataContainer.AssignReportFragmentDataItemList);
                    break;
                case enumSIUserReportTemplateTypes.RouteUserReportTemplate:
                    templateReportFragsFromDataContainer = ReportFragmentDataContainer.RouteReportFragmentDataItemList;
                    break;
                default:
                    // An unknown template type leaves the display list empty, because the fill
                    // below is skipped.
                    templateReportFragsFromDataContainer = null;
                    break;
            }


            if (templateReportFragsFromDataContainer != null)
            {
                int reportItemsPosition = 0;
                IEnumerable<UserReportTemplateReportFragment> templateReportFrags = this.ReportFragments.OrderBy(o => o.Position);
                foreach (UserReportTemplateReportFragment templateReportFrag in templateReportFrags)
                {
                    ReportFragmentDataItem reportFragmentData = templateReportFragsFromDataContainer.FirstOrDefault(o => o.ReportFragmentID == templateReportFrag.ReportFragmentID);
                    if (reportFragmentData != null)
                    {
                        // The break leaves after one pass, so a flagged fragment gets exactly one
                        // page break item in front of it.
                        while (templateReportFrag.HasReportFragmentPageBreak)
                        {
                            PageBreakItem pageBreakItem = new PageBreakItem();
                            {
                                pageBreakItem.Position = reportItemsPosition++;
                            };
                            _ReportItemsObservableCollection.Add(pageBreakItem);
                            break;
                        }

                        templateReportFrag.ReportFragmentName = reportFragmentData.Name;
                        templateReportFrag.Position = reportItemsPosition++;
                        templateReportFrag.UserReportTemplate = this;
                        templateReportFrag.HasFootnotes = reportFragmentData.HasFootnotes;
                        templateReportFrag.HasLegend = reportFragmentData.HasLegend;
                        templateReportFrag.HasSummary = reportFragmentData.HasSummary;
                        _ReportItemsObservableCollection.Add(templateReportFrag);
                    }
                }
            }

            // Subscribed only after the fill, so the initial Adds do not trigger renumbering;
            // reportItemsPosition gives those items their positions instead.
            _ReportItemsObservableCollection.CollectionChanged += _ReportItemsObservableCollection_CollectionChanged;
        }

        /// <summary>
        /// Rewrites each item's Position to its current index after every add, insert, remove or
        /// move, so Position follows list order. For example, moving the item at index 2 up gives
        /// it 1 and its former neighbour 2.
        /// </summary>
        private void _ReportItemsObservableCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            int position = 0;
            foreach (IReportTemplateItem item in this.ReportItemsObservableCollection)
            {
                item.Position = position++;
            }
        }

        // List of report fragments for display in report template definition window for editing.
        private ObservableCollection<UserReportTemplateReportFragment> _AvailableReportFragmentObservableCollection;
        /// <summary>
        /// Pool fragments not yet placed in the template, offered for the user to pick from; built
        /// on first read.
        /// </summary>
        public ObservableCollection<UserReportTemplateReportFragment> AvailableReportFragmentObservableCollection
        {
            get
            {
                if (_AvailableReportFragmentObservableCollection == null)
                {
                    this.InitiateAvailableReportFragmentData();
                }

                return _AvailableReportFragmentObservableCollection;
            }
        }


        /// <summary>
        /// Reading ReportItemsObservableCollection here forces that list to be built first, so
        /// fragments already placed are left out. Each entry is a new fragment object pointing back
        /// at this template, and entries are sorted by Name.
        /// </summary>
        private void InitiateAvailableReportFragmentData()
        {
            _AvailableReportFragmentObservableCollection = new ObservableCollection<UserReportTemplateReportFragment>();

            IEnumerable<ReportFragmentDataItem> templateReportFragsFromDataContainer = null;
            var reportTemplateType = (enumSIUserReportTemplateTypes)this.TemplateType;
            switch (reportTemplateType)
            {
                case enumSIUserReportTemplateTypes.SiteUserReportTemplate:
                    templateReportFragsFromDataContainer = ReportFragmentDataContainer.SiteReportFragmentDataItemList;
                    break;
                case enumSIUserReportTemplateTypes.NetworkUserReportTemplate:
                    templateReportFragsFromDataContainer = ReportFragmentDataContainer.NetworkReportFragmentDataItemList.Concat(ReportFragmentDataContainer.AssignReportFragmentDataItemList);
                    break;
                case enumSIUserReportTemplateTypes.RouteUserReportTemplate:
                    templateReportFragsFromDataContainer = ReportFragmentDataContainer.RouteReportFragmentDataItemList;
                    break;
                default:
                    templateReportFragsFromDataContainer = null;
                    break;
            }

            // With a null pool the null-conditional yields null, which does not compare greater
            // than 0, so nothing is added.
            if (templateReportFragsFromDataContainer?.Count() > 0)
            {
                // 1st of avalaible items need to be initiated according to the data pool.
                foreach (ReportFragmentDataItem reportFrag in templateReportFragsFromDataContainer.OrderBy(o => o.Name))
                {
                    if (!this.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().Any(o => o.ReportFragmentID == reportFrag.ReportFragmentID))
                    {
                        _AvailableReportFragmentObservableCollection.Add(new UserReportTemplateReportFragment()
                        {
                            ReportFragmentID = reportFrag.ReportFragmentID,
                            ReportFragmentName = reportFrag.Name,
                            UserReportTemplate = this,
                            HasFootnotes = reportFrag.HasFootnotes,
                            HasLegend = reportFrag.HasLegend,
                            HasSummary = reportFrag.HasSummary
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Folds the display list back into ReportFragments. Page break items are dropped and
        /// become HasReportFragmentPageBreak on the fragment right after them, and fragment
        /// positions count fragments only. For example, [A, break, B] gives A at 0 unflagged and B
        /// at 1 flagged; [break, break, A] leaves a single flag on A; a trailing break with no
        /// fragment after it is lost.
        /// </summary>
        public void PopulateSourceData()
        {
            List<UserReportTemplateReportFragment> reportFragments = new();
            int i = 0;
            IReportTemplateItem item;
            UserReportTemplateReportFragment nextReportFrag, reportFrag;

            while (i < this.ReportItemsObservableCollection.Count)
            {
                item = this.ReportItemsObservableCollection[i];

                if (item is PageBreakItem)
                {
                    // The flag set here is worked out again when the following fragment is
                    // visited, from whether the item before it is a page break.
                    if (i + 1 < this.ReportItemsObservableCollection.Count)
                    {
                        nextReportFrag = this.ReportItemsObservableCollection[i + 1] as UserReportTemplateReportFragment;
                        if (nextReportFrag != null)
                        {
                            // Set next report frag page break to true.
                            nextReportFrag.HasReportFragmentPageBreak = true;
                        }
                    }
                }
                else
                {
                    reportFrag = item as UserReportTemplateReportFragment;
                    if (reportFrag != null)
                    {
                        // Number of fragments already collected, so page breaks take up no
                        // positions.
                        reportFrag.Position = reportFragments.Count;
                        reportFrag.HasReportFragmentPageBreak = false;
                        if (i > 0 && this.ReportItemsObservableCollection[i - 1] is PageBreakItem)
                        {
                            reportFrag.HasReportFragmentPageBreak = true;
                        }
                        reportFragments.Add(reportFrag);
                    }
                }

                i++;
            }

            // Assigned through the setter so that change notifications are raised.
            this.ReportFragments = reportFragments;
        }

        /// <summary>
        /// Moves a fragment from the available list to the end of the layout. The removal runs
        /// first and regardless of the duplicate check, so a fragment whose ID is already placed
        /// leaves the available list without being added.
        /// </summary>
        public void AddReportFragment(UserReportTemplateReportFragment item)
        {
            this.AvailableReportFragmentObservableCollection.Remove(item);

            if (item != null && !this.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().Any(o => o.ReportFragmentID == item.ReportFragmentID))
            {
                // Set before Add, though the CollectionChanged handler renumbers every item
                // afterwards anyway.
                item.Position = this.ReportItemsObservableCollection.Count;
                this.ReportItemsObservableCollection.Add(item);
            }
        }

        /// <summary>
        /// Clamps index into 0..Count so Insert cannot go out of range: with 3 items, -2 becomes 0
        /// and 7 becomes 3, which appends.
        /// </summary>
        public void InsertReportFragment(int index, UserReportTemplateReportFragment item)
        {
            if (index < 0)
            {
                index = 0;
            }
            else if (index >= this.ReportItemsObservableCollection.Count)
            {
                index = this.ReportItemsObservableCollection.Count;
            }

            this.AvailableReportFragmentObservableCollection.Remove(item);

            if (item != null && !this.ReportItemsObservableCollection.OfType<UserReportTemplateReportFragment>().Any(o => o.ReportFragmentID == item.ReportFragmentID))
            {
                this.ReportItemsObservableCollection.Insert(index, item);
            }
        }

        /// <summary>
        /// Returns a fragment from the layout to the available list, unless an entry with the same
        /// ID is already there.
        /// </summary>
        public void RemoveReportFragment(UserReportTemplateReportFragment item)
        {
            this.ReportItemsObservableCollection.Remove(item);

            if (item != null)
            {
                if (!this.AvailableReportFragmentObservableCollection.Any(o => o.ReportFragmentID == item.ReportFragmentID))
                {
                    item.Position = 0;

                    // Reinsertion follows ReportFragmentData.Position: the item goes before the
                    // first entry with a greater value and after any equal ones. For example,
                    // values 1, 4, 6 and an item at 5 give index 2.
                    int reportFragPosition = item.ReportFragmentData.Position;
                    int index = 0;
                    while (index < this.AvailableReportFragmentObservableCollection.Count)
                    {
                        if (this.AvailableReportFragmentObservableCollection[index].ReportFragmentData.Position > reportFragPosition) { break; }
                        index++;
                    }
                    this.AvailableReportFragmentObservableCollection.Insert(index, item);
                }
            }
        }

        /// <summary>
        /// Swaps the fragment with its neighbour. Nothing happens at either end of the list or when
        /// the item is not in it. ObservableCollection.Move raises CollectionChanged, so positions
        /// are renumbered.
        /// </summary>
        public void MoveReportFragment(UserReportTemplateReportFragment item, bool moveup)
        {
            int index;
            if (item != null && (index = this.ReportItemsObservableCollection.IndexOf(item)) >= 0)
            {
                if (moveup && index > 0)
                {
                    this.ReportItemsObservableCollection.Move(index, index - 1);
                }
                else if (!moveup && index < this.ReportItemsObservableCollection.Count - 1)
                {
                    this.ReportItemsObservableCollection.Move(index, index + 1);
                }
            }
        }

        /// <summary>
        /// Appends a page break; the preset Position equals the index it lands at.
        /// </summary>
        public void AddPageBreak()
        {
            PageBreakItem pageBreak = new()
            {
                Position = this.ReportItemsObservableCollection.Count,
            };
            this.ReportItemsObservableCollection.Add(pageBreak);
        }

        public void InsertPageBreak(int index)
        {
            if (index < 0)
            {
                index = 0;
            }
            else if (index >= this.ReportItemsObservableCollection.Count)
            {
                index = this.ReportItemsObservableCollection.Count;
            }

            // No Position is set here; the CollectionChanged handler assigns it from the insertion
            // index.
            PageBreakItem pageBreak = new ();
            this.ReportItemsObservableCollection.Insert(index, pageBreak);
        }

        /// <summary>
        /// Only removes the item. The fragment after it keeps its page break flag until
        /// PopulateSourceData works it out again from the list.
        /// </summary>
        public void RemovePageBreak(PageBreakItem item)
        {
            this.ReportItemsObservableCollection.Remove(item);
        }

        /// <summary>
        /// Works like MoveReportFragment but accepts any item, page breaks included.
        /// </summary>
        public void MoveItem(IReportTemplateItem item, bool moveup)
        {
            int index;
            if (item != null && (index = this.ReportItemsObservableCollection.IndexOf(item)) >= 0)
            {
                if (moveup && index > 0)
                {
                    this.ReportItemsObservableCollection.Move(index, index - 1);
                }
                else if (!moveup && index < this.ReportItemsObservableCollection.Count - 1)
                {
                    this.ReportItemsObservableCollection.Move(index, index + 1);
                }
            }
        }

        #endregion

        #region Public variables.

        /// <summary>
        /// One instance is shared by every PropertyChanging raise, so no property name is passed
        /// and no new args object is made per change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            if (PropertyChanging != null)
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Creates new args carrying the given name on each call, unlike SendPropertyChanging,
        /// which reuses a single unnamed instance.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Private variables.

        private string _Name;
        private int _Position;
        private int _TemplateType;
        private bool _IsSelected;
        private List<UserReportTemplateReportFragment> _ReportFragments;
        private int _UserReportCreationOption;

        #endregion
    }
}
