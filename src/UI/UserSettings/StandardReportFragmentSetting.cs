// *********************************************************************************
//  SI Report Fragment Setting Controls
// 
//  Class
//       StandardReportFragmentSetting
// 
//  Methods
//       SendPropertyChanged        
//       OnDeserializing
//       ReportFragmentData
//       ReportDataType
//       PageBreakAllowed
//       NotifyPageBreakAllowedChanged
// 
// *********************************************************************************

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Data;

// --------------------------------------------------------------------
//  Namespace
// --------------------------------------------------------------------

namespace AlroVex.SI.UI.UserSettings
{
    //// --------------------------------------------------------------------
    //// Class definition
    //// --------------------------------------------------------------------

    [DataContract]
    public class StandardReportFragmentSetting : INotifyPropertyChanging, INotifyPropertyChanged 
    {

        // Change tracking

        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        // Fields

        private int _ReportFragmentID;
        /// <summary>
        /// Set by the ReportID setter and also written directly by the StandardReportSetting
        /// setter, which copies the owning report's ReportID or resets it to 0. It is the key used
        /// to find the owning report in UserSettingsManager.StandardReportSettings.
        /// </summary>
        private int _ReportID;                                      // Report this Report Fragment belongs to
        /// <summary>
        /// A Position of 0 makes PageBreakAllowed false, and any change here makes the owning
        /// report ask its fragments to re-evaluate PageBreakAllowed.
        /// </summary>
        private int _Position;                                      // Position within the Report
        private string _Comment;
        private string _Name;
        private bool _Visible;                                      // Standard Report Fragment includeded?
        /// <summary>
        /// Holds whether the fragment carries its own page break; the setter stores any value, and
        /// PageBreakAllowed is the separate computed check for when a break is permitted.
        /// </summary>
        private bool _HasReportFragmentPageBreak;
        /// <summary>
        /// The three Has flags are stored independently of the matching Visible flags below;
        /// nothing in this class links them.
        /// </summary>
        private bool _HasSummary;
        private bool _HasFootnotes;
        private bool _HasLegend;
        /// <summary>
        /// This flag and the next two start true in the constructor, while every other bool field
        /// starts false.
        /// </summary>
        private bool _SummaryVisible;                               // Include the Summary block in the Fragment?
        private bool _FootnotesVisible;                             // Include the Footnotes block in the Fragment?
        private bool _LegendVisible;                                // Include the Legend in the Fragment?

        // Change tracking

        public event PropertyChangingEventHandler PropertyChanging;
        /// <summary>
        /// Raised with the property name after each stored change, and also for the computed
        /// PageBreakAllowed through NotifyPageBreakAllowedChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every setter calls this before assigning its field, so handlers see the old value still
        /// in place.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // With no subscribers the event is null, and invoking it would throw, so the call is
            // skipped.
            if (PropertyChanging != null)
            {
                // The shared args carry an empty property name, so Changing handlers cannot tell
                // which property is about to change.
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Callers pass the property name as a string literal, so renaming a property means
        /// updating its literal too, or bindings keyed on the name stop refreshing.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        // Methods
        
        private void OnPositionChanged()
        {
            // Update page break available status of other StandardReportFragment controls
            UserSettingsManager.StandardReportSettings.FirstOrDefault(r => r.ReportID == ReportID).NotifyFragmentsPageBreakAllowedChanged();

        }


        // ----------------------------------------------------------------
        //  OnVisibleChanged
        // ----------------------------------------------------------------

        private void OnVisibleChanged()
        {

            // Update page break available status of other StandardReportFragment controls
            UserSettingsManager.StandardReportSettings.FirstOrDefault(r => r.ReportID == ReportID).NotifyFragmentsPageBreakAllowedChanged();

        }


        // ----------------------------------------------------------------
        //  Constructor
        // ----------------------------------------------------------------

        public StandardReportFragmentSetting()
        {

            // Default visibility

            _SummaryVisible = true;
            // With these three defaults a new fragment shows its Summary, Footnotes and Legend
            // blocks unless told otherwise.
            _FootnotesVisible = true;
            _LegendVisible = true;

            // Perform additional initialization

            Initialize();

        }


        // ----------------------------------------------------------------
        //  Properties 
        // ----------------------------------------------------------------

        [DataMember]
        public int ReportFragmentID
        {
            get { return _ReportFragmentID; }
            set
            {
                // The equality guard means assigning the current value raises no events and, for
                // Position and Visible, triggers no page-break refresh.
                if (_ReportFragmentID != value)
                {
                    SendPropertyChanging();
                    _ReportFragmentID = value;
                    SendPropertyChanged("ReportFragmentID");
                }
            }
        }

        /// <summary>
        /// [DataMember] on a property means a data contract serializer reads and writes it through
        /// this getter and setter.
        /// </summary>
        [DataMember]
        public int ReportID
        {
            get { return _ReportID; }
            set
            {
                if (_ReportID != value)
                {
                    SendPropertyChanging();
                    // Only this setter raises a ReportID change; the StandardReportSetting setter
                    // writes the field directly and raises no ReportID event.
                    _ReportID = value;
                    SendPropertyChanged("ReportID");
                }
            }
        }

        [DataMember]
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
                    // Runs after the Changed event, so the owning report is notified only once the
                    // new Position is stored and readable by PageBreakAllowed.
                    OnPositionChanged();
                }
            }
        }

        [DataMember]
        public string Comment
        {
            get { return _Comment; }
            set
            {
                // String != compares contents, so an equal new string raises nothing, but null and
                // an empty string count as different.
                if (_Comment != value)
                {
                    SendPropertyChanging();
                    _Comment = value;
                    SendPropertyChanged("Comment");
                }
            }
        }

        [DataMember]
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

        [DataMember]
        public bool Visible
        {
            get { return _Visible; }
            set
            {
                if (_Visible != value)
                {
                    SendPropertyChanging();
                    _Visible = value;
                    SendPropertyChanged("Visible");
                    // A visibility change can alter which fragment is the first visible one in the
                    // report, which in turn decides PageBreakAllowed for its siblings.
                    OnVisibleChanged();
                }
            }
        }

        [DataMember]
        public bool HasReportFragmentPageBreak
        {
            get { return _HasReportFragmentPageBreak; }
            set
            {
                if (_HasReportFragmentPageBreak != value)
                {
                    SendPropertyChanging();
                    _HasReportFragmentPageBreak = value;
                    SendPropertyChanged("HasReportFragmentPageBreak");
                }
            }
        }

        [DataMember]
        public bool HasSummary
        {
            get { return _HasSummary; }
            set
            {
                if (_HasSummary != value)
                {
                    SendPropertyChanging();
                    _HasSummary = value;
                    SendPropertyChanged("HasSummary");
                }
            }
        }

        [DataMember]
        public bool HasFootnotes
        {
            get { return _HasFootnotes; }
            set
            {
                if (_HasFootnotes != value)
                {
                    SendPropertyChanging();
                    _HasFootnotes = value;
                    SendPropertyChanged("HasFootnotes");
                }
            }
        }

        [DataMember]
        public bool HasLegend
        {
            get { return _HasLegend; }
            set
            {
                if (_HasLegend != value)
                {
                    SendPropertyChanging();
                    _HasLegend = value;
                    SendPropertyChanged("HasLegend");
                }
            }
        }

        [DataMember]
        public bool SummaryVisible
        {
            get { return _SummaryVisible; }
            set
            {
                if (_SummaryVisible != value)
                {
                    SendPropertyChanging();
                    _SummaryVisible = value;
                    SendPropertyChanged("SummaryVisible");
                }
            }
        }

        [DataMember]
        public bool FootnotesVisible
        {
            get { return _FootnotesVisible; }
            set
            {
                if (_FootnotesVisible != value)
                {
                    SendPropertyChanging();
                    _FootnotesVisible = value;
                    SendPropertyChanged("FootnotesVisible");
                }
            }
        }

        [DataMember]
        public bool LegendVisible
        {
            get { return _LegendVisible; }
            set
            {
                if (_LegendVisible != value)
                {
                    SendPropertyChanging();
                    _LegendVisible = value;
                    SendPropertyChanged("LegendVisible");
                }
            }
        }


        // ----------------------------------------------------------------
        //  StandardReportSetting
        //
        //      Control corresponding to the Standard report this Report
        //      Fragment belongs to
        // ----------------------------------------------------------------

        private StandardReportSetting _StandardReportSetting;

        /// <summary>
        /// Keeps both sides of the report-fragment link in step: setting it moves this fragment
        /// from the old report's StandardReportFragmentSettings into the new one's and copies the
        /// new report's ReportID.
        /// </summary>
        public StandardReportSetting StandardReportSetting
        {
            get { return _StandardReportSetting; }
            set
            {
                // Stop circular binding
                if (_StandardReportSetting != value)
                {

                    SendPropertyChanging();

                    // The old value is captured before the field is cleared, so it can still be
                    // used to detach this fragment.
                    var OldValue = _StandardReportSetting;

                    if (OldValue != null)
                    {
                        // The field is cleared before Remove, so if Remove calls back into this
                        // setter with null, the guard above sees no change and returns at once.
                        _StandardReportSetting = null;
                        OldValue.StandardReportFragmentSettings.Remove(this);
                    }

                    // The field is assigned before Add, so a callback from Add that sets this
                    // property to the same report stops at the guard instead of adding twice.
                    _StandardReportSetting = value;

                    if (value != null)
                    {
                        value.StandardReportFragmentSettings.Add(this);
                        // The field is written directly, so no ReportID events are raised and no
                        // page-break refresh happens here.
                        _ReportID = value.ReportID;
                    }
                    else
                    {
                        // Detaching with null resets ReportID to 0, so a later report lookup by
                        // ReportID only matches a report whose ReportID is 0.
                        _ReportID = 0;
                    }

                    SendPropertyChanged("StandardReportSetting");
                }
            }
        }


        // ----------------------------------------------------------------
        //  Initialize
        // ----------------------------------------------------------------

        private void Initialize()
        {
        }


        // ----------------------------------------------------------------
        //  OnDeserializing
        // ----------------------------------------------------------------

        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]       // Hides this method from Intellisense
        public void OnDeserializing(StreamingContext context)
        {
            // A data contract serializer creates the instance without running the constructor, so
            // this hook reruns Initialize. The true defaults set in the constructor are not
            // applied here, so any Visible flag missing from the data stays false.
            Initialize();
        }


        // ----------------------------------------------------------------
        //  Report Fragment Data
        //
        //      The ReportFragment Data object contains calculation results 
        //      for this report
        // ----------------------------------------------------------------

        private ReportFragmentDataItem _ReportFragmentData;

        /// <summary>
        /// Resolved lazily on first read and then cached. Once the field is non-null, a later
        /// change to ReportFragmentID does not refresh it unless the setter assigns a new value.
        /// </summary>
        public ReportFragmentDataItem ReportFragmentData
        {
            get
            {

                if (_ReportFragmentData == null)
                {
                    // Integer division selects which container list to search. For example,
                    // ReportFragmentID 20005 gives 20005 / 10000 = 2, so the Network list is
                    // searched for an item whose ReportFragmentID is 20005.
                    int s1 = ReportFragmentID/10000;

                    // A quotient outside 1 to 4, such as 0 for IDs below 10000, matches no case.
                    // The field then stays null and the lookup is retried on the next read.
                    switch (s1)          // Ordinal number of this category of Report Fragments
                    {
                        case 1:
                            // FirstOrDefault yields null when no item has this ID, so the cache
                            // stays empty and the next read searches again.
                            _ReportFragmentData = ReportFragmentDataContainer.SiteReportFragmentDataItemList.FirstOrDefault(o => o.ReportFragmentID == ReportFragmentID);
                            break;

                        case 2:
                            _ReportFragmentData = ReportFragmentDataContainer.NetworkReportFragmentDataItemList.FirstOrDefault(o => o.ReportFragmentID == ReportFragmentID);
                            break;

                        case 3:
                            _ReportFragmentData = ReportFragmentDataContainer.RouteReportFragmentDataItemList.FirstOrDefault(o => o.ReportFragmentID == ReportFragmentID);
                            break;

                        case 4:
                            _ReportFragmentData = ReportFragmentDataContainer.AssignReportFragmentDataItemList.FirstOrDefault(o => o.ReportFragmentID == ReportFragmentID);
                            break;

                    }
                }

                // May be null when no matching data item exists; ReportDataType handles that case.
                return _ReportFragmentData;
            }
            set
            {
                // The comparison is by reference, so assigning a different object with equal
                // contents still raises the events.
                if (_ReportFragmentData != value)
                {
                    SendPropertyChanging();
                    _ReportFragmentData = value;
                    SendPropertyChanged("ReportFragmentData");
                }
            }

        }


        // --------------------------------------------------------------------
        //  ReportDataType
        // --------------------------------------------------------------------

        public enumSIReportDataType ReportDataType
        {
            get
            {
                if (ReportFragmentData == null)
                {
                    // Without a data item there is no type to read, so Unknown is reported instead
                    // of throwing.
                    return enumSIReportDataType.Unknown;
                }

                // Casting an integral value to an enum does not check that the value is defined,
                // so an out-of-range type passes through unchanged.
                return (enumSIReportDataType) ReportFragmentData.ReportDataType;
            }
        }


        // --------------------------------------------------------------------
        //  PageBreakAllowed
        //
        //      A page break is only allowed for a visible fragment that is not
        //      at position 0 and is not the first visible fragment of its report.
        // --------------------------------------------------------------------

        public bool PageBreakAllowed
        {
            // Computed on every read from Position, Visible and the owning report's fragment list,
            // with no backing field; views learn of changes only through
            // NotifyPageBreakAllowedChanged.
            get

            {
                // Never allow this control to contain a page break if it is the first visible control
                if (Position == 0) return false;
                // A hidden fragment never allows a page break, whatever its Position.
                if (!Visible) return false;

                // The owning report is found by ReportID, and "first visible" means first in
                // StandardReportFragmentSettings order, not lowest Position. For example, if the
                // list holds A (hidden), B (visible) and C (visible), reading on B returns false
                // and reading on C returns true.
                if (UserSettingsManager.StandardReportSettings.FirstOrDefault(r => r.ReportID == ReportID).StandardReportFragmentSettings.FirstOrDefault(f => f.Visible) != this)
                {
                    // Reached only when Position is non-zero, this fragment is visible and another
                    // fragment comes first among the visible ones.
                    return true;
                }

                return false;
            }
        }


        // --------------------------------------------------------------------
        //  NotifyPageBreakAllowedChanged
        // --------------------------------------------------------------------

        public void NotifyPageBreakAllowedChanged()
        {
            // Because PageBreakAllowed has no setter, this is the only way a change to it is
            // announced; no Changing event is raised first.
            SendPropertyChanged("PageBreakAllowed");
        }
    }

}
