/*
 * Holds one report fragment entry of a user report template as a data contract. The entry carries
 * the fragment's ID and position, a page-break flag, visible and present flags for the summary,
 * footnotes and legend, and three section headings. Each settable property stores a new value only
 * when it differs from the old one. It raises PropertyChanging before the store and
 * PropertyChanged after it. After deserialization, any visibility flag left null is restored to
 * true. Read-only properties find the fragment's catalogue entry from the band its ID falls in,
 * then read the data type, group and movement-class flag from that entry.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Data
{
    /// <summary>
    /// Only members marked DataMember are serialized, in their Order values. UserReportTemplate and
    /// the derived catalogue properties are not serialized, so a deserialized fragment has no
    /// template reference until one is assigned.
    /// </summary>
    [DataContract]
    public class UserReportTemplateReportFragment : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged, IReportTemplateItem
    {

        /// <summary>
        /// One shared args instance with an empty property name serves every PropertyChanging
        /// raise, so PropertyChanging listeners cannot tell which property is about to change.
        /// </summary>
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs;

        /// <summary>
        /// Backing delegate for PropertyChanging, updated only through the lock-free add and remove
        /// accessors below.
        /// </summary>
        private System.ComponentModel.PropertyChangingEventHandler PropertyChangingEvent;

        /// <summary>
        /// Backing delegate for PropertyChanged, updated the same way as PropertyChangingEvent.
        /// </summary>
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;

        private int _ReportFragmentID;

        private int _Position;

        private string _ReportFragmentName;

        private bool _HasReportFragmentPageBreak;

        private System.Nullable<bool> _SummaryVisible;

        private System.Nullable<bool> _FootnotesVisible;

        private System.Nullable<bool> _LegendVisible;

        private System.Nullable<bool> _HasSummary;

        private System.Nullable<bool> _HasFootnotes;

        private System.Nullable<bool> _HasLegend;

        private string _LOSHeading;

        private string _SummaryHeading;

        private string _DiagnosticsHeading;

        private UserReportTemplate _UserReportTemplate;

        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging
        {
            // Reads the current list and builds a combined list from it. CompareExchange publishes
            // the combined list only if the field still holds the list that was read. If another
            // thread changed the field first, CompareExchange returns the newer list, and the loop
            // retries from that list.
            add
            {
                System.ComponentModel.PropertyChangingEventHandler previous;
                System.ComponentModel.PropertyChangingEventHandler current = PropertyChangingEvent;
                do
                {
                    previous = current;
                    System.ComponentModel.PropertyChangingEventHandler combined = ((System.ComponentModel.PropertyChangingEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref PropertyChangingEvent, combined, previous);
                }
                while ((current != previous));
            }
            // Same retry loop as add, using Delegate.Remove. Removing a handler that was never
            // added leaves the list as it was, and the loop ends after one pass.
            remove
            {
                System.ComponentModel.PropertyChangingEventHandler previous;
                System.ComponentModel.PropertyChangingEventHandler current = PropertyChangingEvent;
                do
                {
                    previous = current;
                    System.ComponentModel.PropertyChangingEventHandler combined = ((System.ComponentModel.PropertyChangingEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref PropertyChangingEvent, combined, previous);
                }
                while ((current != previous));
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap subscription pattern as PropertyChanging, applied to the
        /// PropertyChanged delegate.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                System.ComponentModel.PropertyChangedEventHandler previous;
                System.ComponentModel.PropertyChangedEventHandler current = PropertyChangedEvent;
                do
                {
                    previous = current;
                    System.ComponentModel.PropertyChangedEventHandler combined = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, combined, previous);
                }
                while ((current != previous));
            }
            remove
            {
                System.ComponentModel.PropertyChangedEventHandler previous;
                System.ComponentModel.PropertyChangedEventHandler current = PropertyChangedEvent;
                do
                {
                    previous = current;
                    System.ComponentModel.PropertyChangedEventHandler combined = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(previous, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, combined, previous);
                }
                while ((current != previous));
            }
        }

        static UserReportTemplateReportFragment()
        {
            // Runs once per type, before first use, so every instance shares this single args
            // object.
            emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);
        }

        /// <summary>
        /// A new fragment starts with all six flags true, ID and Position zero, headings and name
        /// null, and no page break.
        /// </summary>
        public UserReportTemplateReportFragment()
        {

            this._SummaryVisible = new System.Nullable<bool>(true);

            this._FootnotesVisible = new System.Nullable<bool>(true);

            this._LegendVisible = new System.Nullable<bool>(true);

            this._HasSummary = new System.Nullable<bool>(true);

            this._HasFootnotes = new System.Nullable<bool>(true);

            this._HasLegend = new System.Nullable<bool>(true);

            this._SummaryVisible = new System.Nullable<bool>(true);

            this._FootnotesVisible = new System.Nullable<bool>(true);

            this._LegendVisible = new System.Nullable<bool>(true);
        }

        /// <summary>
        /// Raises PropertyChanging with the shared empty-name args. Every setter calls this before
        /// it writes its field, so listeners see the old state.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChangingEvent != null))
            {

                this.PropertyChangingEvent(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Unlike the changing event, each raise gets fresh args that carry the property name.
        /// Setters pass literal strings, so renaming a property also means updating its string.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChangedEvent != null))
            {
                this.PropertyChangedEvent(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        [DataMember(Order = 1)]
        public int ReportFragmentID
        {
            get
            {

                return this._ReportFragmentID;
            }
            set
            {
                // Assigning the current value again is a no-op and raises no events. The same
                // guard pattern appears in every setter.
                if ((this._ReportFragmentID != value))
                {

                    this.SendPropertyChanging();
                    this._ReportFragmentID = value;
                    this.SendPropertyChanged("ReportFragmentID");
                }
            }
        }

        [DataMember(Order = 2)]
        public int Position
        {
            get
            {
                return this._Position;
            }
            set
            {
                if ((this._Position != value))
                {
                    this.SendPropertyChanging();
                    this._Position = value;
                    this.SendPropertyChanged("Position");
                }
            }
        }

        [DataMember(Order = 3)]
        public string ReportFragmentName
        {
            get
            {
                return this._ReportFragmentName;
            }
            set
            {
                // String inequality compares text, not instances. Equal text in another string
                // object raises nothing, while null and the empty string count as different.
                if ((this._ReportFragmentName != value))
                {
                    this.SendPropertyChanging();
                    this._ReportFragmentName = value;
                    this.SendPropertyChanged("ReportFragmentName");
                }
            }
        }

        [DataMember(Order = 4)]
        public bool HasReportFragmentPageBreak
        {
            get
            {
                return this._HasReportFragmentPageBreak;
            }
            set
            {
                if ((this._HasReportFragmentPageBreak != value))
                {

                    this.SendPropertyChanging();
                    this._HasReportFragmentPageBreak = value;
                    this.SendPropertyChanged("HasReportFragmentPageBreak");
                }
            }
        }

        [DataMember(Order = 5)]
        public System.Nullable<bool> SummaryVisible
        {
            get
            {

                return this._SummaryVisible;
            }
            set
            {
                // Counts as a change when either the values or the presence differ. For example, a
                // stored null and a new false both give false from GetValueOrDefault, but HasValue
                // differs, so the events fire and false is stored. A stored true with a new true
                // raises nothing.
                if ((this._SummaryVisible.GetValueOrDefault() != value.GetValueOrDefault() || (this._SummaryVisible.HasValue != value.HasValue)))
                {

                    this.SendPropertyChanging();
                    this._SummaryVisible = value;
                    this.SendPropertyChanged("SummaryVisible");
                }
            }
        }

        [DataMember(Order = 6)]
        public System.Nullable<bool> FootnotesVisible
        {
            get
            {

                return this._FootnotesVisible;
            }
            set
            {
                // Same presence-aware comparison as SummaryVisible. Switching between null and
                // false counts as a change here too.
                if ((this._FootnotesVisible.GetValueOrDefault() != value.GetValueOrDefault() || (this._FootnotesVisible.HasValue != value.HasValue)))
                {

                    this.SendPropertyChanging();
                    this._FootnotesVisible = value;
                    this.SendPropertyChanged("FootnotesVisible");
                }
            }
        }

        [DataMember(Order = 7)]
        public System.Nullable<bool> LegendVisible
        {
            get
            {

                return this._LegendVisible;
            }
            set
            {
                // Same presence-aware comparison as SummaryVisible.
                if ((this._LegendVisible.GetValueOrDefault() != value.GetValueOrDefault() || (this._LegendVisible.HasValue != value.HasValue)))
                {

                    this.SendPropertyChanging();
                    this._LegendVisible = value;
                    this.SendPropertyChanged("LegendVisible");
                }
            }
        }

        [DataMember(Order = 8)]
        public System.Nullable<bool> HasSummary
        {
            get
            {
                return this._HasSummary;
            }
            set
            {
                // The Has flags use the same comparison, but OnDeserialized never restores them,
                // so a null read from data stays null.
                if ((this._HasSummary.GetValueOrDefault() != value.GetValueOrDefault() || (this._HasSummary.HasValue != value.HasValue)))
                {

                    this.SendPropertyChanging();
                    this._HasSummary = value;
                    this.SendPropertyChanged("HasSummary");
                }
            }
        }

        [DataMember(Order = 9)]
        public System.Nullable<bool> HasFootnotes
        {
            get
            {
                return this._HasFootnotes;
            }
            set
            {
                if ((this._HasFootnotes.GetValueOrDefault() != value.GetValueOrDefault() || (this._HasFootnotes.HasValue != value.HasValue)))
                {

                    this.SendPropertyChanging();
                    this._HasFootnotes = value;
                    this.SendPropertyChanged("HasFootnotes");
                }
            }
        }

        [DataMember(Order = 10)]
        public System.Nullable<bool> HasLegend
        {
            get
            {
                return this._HasLegend;
            }
            set
            {
                if ((this._HasLegend.GetValueOrDefault() != value.GetValueOrDefault() || (this._HasLegend.HasValue != value.HasValue)))
                {

                    this.SendPropertyChanging();
                    this._HasLegend = value;
                    this.SendPropertyChanged("HasLegend");
                }
            }
        }

        /// <summary>
        /// The heading the template gives the level of service section of a movement display fragment.
        /// </summary>
        [DataMember(Order = 11)]
        public string LOSHeading
        {
            get
            {
                return this._LOSHeading;
            }
            set
            {
                if ((this._LOSHeading != value))
                {
                    this.SendPropertyChanging();
                    this._LOSHeading = value;
                    this.SendPropertyChanged("LOSHeading");
                }
            }
        }

        /// <summary>
        /// The heading the template gives the summary section of a movement display fragment.
        /// </summary>
        [DataMember(Order = 12)]
        public string SummaryHeading
        {
            get
            {
                return this._SummaryHeading;
            }
            set
            {
                if ((this._SummaryHeading != value))
                {
                    this.SendPropertyChanging();
                    this._SummaryHeading = value;
                    this.SendPropertyChanged("SummaryHeading");
                }
            }
        }

        /// <summary>
        /// The heading the template gives the diagnostics section of a movement display fragment.
        /// </summary>
        [DataMember(Order = 13)]
        public string DiagnosticsHeading
        {
            get
            {
                return this._DiagnosticsHeading;
            }
            set
            {
                if ((this._DiagnosticsHeading != value))
                {
                    this.SendPropertyChanging();
                    this._DiagnosticsHeading = value;
                    this.SendPropertyChanged("DiagnosticsHeading");
                }
            }
        }

        /// <summary>
        /// Runs after the serializer has filled the members. Each visibility flag that arrived null
        /// is set to true through its setter, so change events fire for those flags only. Flags
        /// that arrived as false stay false.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext c)
        {

            if (!SummaryVisible.HasValue)
            {
                SummaryVisible = true;
            }

            if (!FootnotesVisible.HasValue)
            {
                FootnotesVisible = true;
            }

            if (!LegendVisible.HasValue)
            {
                LegendVisible = true;
            }
        }

        /// <summary>
        /// Not a data member, so it is never written out or read back. It must be set again after
        /// deserialization.
        /// </summary>
        public UserReportTemplate UserReportTemplate
        {

            get
            {
                return this._UserReportTemplate;
            }
            set
            {
                // The guard stops a repeated assignment of the same template from raising change
                // events.
                if ((this._UserReportTemplate != value))
                {
                    this.SendPropertyChanging();
                    this._UserReportTemplate = value;
                    this.SendPropertyChanged("UserReportTemplate");
                }
            }
        }

        /// <summary>
        /// Each read performs a fresh linear lookup and caches nothing. Callers that need several
        /// values from the entry should read this once into a local.
        /// </summary>
        public ReportFragmentDataItem ReportFragmentData
        {
            get
            {
                // Integer division picks the list from the ID's ten-thousands band. For example,
                // 10005 / 10000 gives 1, the site list. 23456 gives 2, the network list, 3xxxx
                // gives the route list, and 4xxxx gives the assign list. An ID of 0, one below
                // 10000, a negative one, or one of 50000 or more matches no case and returns null.
                switch (ReportFragmentID / 10000)
                {
                    case 1:
                        // FirstOrDefault returns the first entry whose ID equals this fragment's
                        // ID. If no entry in the chosen list matches, it returns null.
                        return ReportFragmentDataContainer.SiteReportFragmentDataItemList.FirstOrDefault(o => o.ReportFragmentID == this.ReportFragmentID);

                    case 2:
                        return ReportFragmentDataContainer.NetworkReportFragmentDataItemList.FirstOrDefault(o => o.ReportFragmentID == this.ReportFragmentID);

                    case 3:
                        return ReportFragmentDataContainer.RouteReportFragmentDataItemList.FirstOrDefault(o => o.ReportFragmentID == this.ReportFragmentID);

                    case 4:
                        return ReportFragmentDataContainer.AssignReportFragmentDataItemList.FirstOrDefault(o => o.ReportFragmentID == this.ReportFragmentID);
                }

                return null;
            }
        }

        public enumSIReportDataType ReportDataType { 
            get
            {
                // Copies the entry to a local so the lookup runs once for both the null check and
                // the read.
                var reportFragmentData = ReportFragmentData;
                if (reportFragmentData == null)
                {
                    // A fragment whose ID resolves to no catalogue entry reports Unknown instead
                    // of throwing.
                    return enumSIReportDataType.Unknown;
                }
                // The entry's data type value is cast directly to the enum, so the two must keep
                // matching numeric values.
                return (enumSIReportDataType)reportFragmentData.ReportDataType;
            }
        }

        public ReportFragmentGroup ReportFragmentGroup
        {
            get
            {
                // Copies the entry to a local so the lookup runs once, as in ReportDataType.
                var reportFragmentData = ReportFragmentData;
                if (reportFragmentData == null)
                {
                    // Returns null when no catalogue entry exists, so callers must handle a
                    // fragment with no group.
                    return null;
                }
                return reportFragmentData.ReportFragmentGroup;
            }
        }

        public Nullable<bool> HasOutputByMovementClass
        {
            get
            {
                // Copies the entry to a local so the lookup runs once, as in ReportDataType.
                var reportFragmentData = ReportFragmentData;
                if (reportFragmentData == null)
                {
                    // Null here means the catalogue entry was not found. Callers cannot tell this
                    // apart from an entry whose own value is null.
                    return null;
                }
                return reportFragmentData.HasOutputByMovementClass;
            }
        }

    }
}
