/*
 * Holds the user-defined report templates for each category, keeping the serialized lists apart
 * from the bindable collections that editing works on. The DataContract members (two version
 * strings, per-category int options and per-category template lists) are what gets written and
 * read. The ObservableCollection properties are built lazily from those lists, sorted by Position,
 * and from then on hold the edits. Each change to one of those collections renumbers its items'
 * Position to match their index, and the clone and move methods rely on that to pick indexes.
 * PopulateSourceData copies the collections back into the serialized lists, so it has to run
 * before saving for edits to reach the stored data.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace AlroVex.SI.UI.Data
{

    /// <summary>
    /// The user-defined report templates, and related data
    /// </summary>
    [DataContract]
    public class UserReportTemplateDataContainer : INotifyPropertyChanging, INotifyPropertyChanged {

        #region Serialized Data

        /// <summary>
        /// Serialized first and second. These setters, like every scalar setter here, raise
        /// PropertyChanging and PropertyChanged only when the new value differs, so assigning an
        /// equal value is silent.
        /// </summary>
        [DataMember(Order = 1)]
        public string MinViableVersion {
            get => _MinViableVersion;
            set {
                if (_MinViableVersion != value) {
                    SendPropertyChanging();
                    _MinViableVersion = value;
                    SendPropertyChanged("MinViableVersion");
                }
            }
        }
        private string _MinViableVersion;

        [DataMember(Order = 2)]
        public string VersionString {
            get => _VersionString;
            set {
                if (_VersionString != value) {
                    SendPropertyChanging();
                    _VersionString = value;
                    SendPropertyChanged("VersionString");
                }
            }
        }
        private string _VersionString;

        /// <summary>
        /// Stored as a plain int and only passed through this property; its meaning is decided by
        /// code that sets and reads it outside this class.
        /// </summary>
        [DataMember(Order = 3)]
        public int SiteUserReportCreationOption {
            get => _SiteUserReportCreationOption;
            set {
                if (_SiteUserReportCreationOption != value) {
                    SendPropertyChanging();
                    _SiteUserReportCreationOption = value;
                    SendPropertyChanged("SiteUserReportCreationOption");
                }
            }
        }
        private int _SiteUserReportCreationOption;

        [DataMember(Order = 4)]
        public int NetworkUserReportCreationOption {
            get => _NetworkUserReportCreationOption;
            set {
                if (_NetworkUserReportCreationOption != value) {
                    SendPropertyChanging();
                    _NetworkUserReportCreationOption = value;
                    SendPropertyChanged("NetworkUserReportCreationOption");
                }
            }
        }
        private int _NetworkUserReportCreationOption;

        [DataMember(Order = 5)]
        public int RouteUserReportCreationOption {
            get => _RouteUserReportCreationOption;
            set {
                if (_RouteUserReportCreationOption != value) {
                    SendPropertyChanging();
                    _RouteUserReportCreationOption = value;
                    SendPropertyChanged("RouteUserReportCreationOption");
                }
            }
        }
        private int _RouteUserReportCreationOption;

        [DataMember(Order = 6)]
        public int AssignUserReportCreationOption {
            get => _AssignUserReportCreationOption;
            set {
                if (_AssignUserReportCreationOption != value) {
                    SendPropertyChanging();
                    _AssignUserReportCreationOption = value;
                    SendPropertyChanged("AssignUserReportCreationOption");
                }
            }
        }
        private int _AssignUserReportCreationOption;

        /// <summary>
        /// The getter never returns null. A missing list, for example when DataContractSerializer
        /// builds the object without running a constructor and the member is absent, becomes an
        /// empty list on first read.
        /// </summary>
        [DataMember(Order = 7, EmitDefaultValue = false)]
        public List<UserReportTemplate> SiteUserReportTemplates {
            get {
                if (_SiteUserReportTemplates == null) _SiteUserReportTemplates = new List<UserReportTemplate>();
                return _SiteUserReportTemplates;
            }
            set {
                // Lists are compared by reference. Replacing the list with a different one holding
                // the same items still raises both events, while changes made inside the current
                // list raise none.
                if (!ReferenceEquals(_SiteUserReportTemplates, value)) {
                    SendPropertyChanging();
                    _SiteUserReportTemplates = value;
                    SendPropertyChanged("SiteUserReportTemplates");
                }
            }
        }
        private List<UserReportTemplate> _SiteUserReportTemplates;

        [DataMember(Order = 8, EmitDefaultValue = false)]
        public List<UserReportTemplate> NetworkUserReportTemplates {
            get {
                if (_NetworkUserReportTemplates == null) _NetworkUserReportTemplates = new List<UserReportTemplate>();
                return _NetworkUserReportTemplates;
            }
            set {
                if (!ReferenceEquals(_NetworkUserReportTemplates, value)) {
                    SendPropertyChanging();
                    _NetworkUserReportTemplates = value;
                    SendPropertyChanged("NetworkUserReportTemplates");
                }
            }
        }
        private List<UserReportTemplate> _NetworkUserReportTemplates;

        [DataMember(Order = 9, EmitDefaultValue = false)]
        public List<UserReportTemplate> RouteUserReportTemplates {
            get {
                if (_RouteUserReportTemplates == null) _RouteUserReportTemplates = new List<UserReportTemplate>();
                return _RouteUserReportTemplates;
            }
            set {
                if (!ReferenceEquals(_RouteUserReportTemplates, value)) {
                    SendPropertyChanging();
                    _RouteUserReportTemplates = value;
                    SendPropertyChanged("RouteUserReportTemplates");
                }
            }
        }
        private List<UserReportTemplate> _RouteUserReportTemplates;

        [DataMember(Order = 10, EmitDefaultValue = false)]
        public List<UserReportTemplate> AssignUserReportTemplates {
            get {
                if (_AssignUserReportTemplates == null) _AssignUserReportTemplates = new List<UserReportTemplate>();
                return _AssignUserReportTemplates;
            }
            set {
                if (!ReferenceEquals(_AssignUserReportTemplates, value)) {
                    SendPropertyChanging();
                    _AssignUserReportTemplates = value;
                    SendPropertyChanged("AssignUserReportTemplates");
                }
            }
        }
        private List<UserReportTemplate> _AssignUserReportTemplates;

        #endregion

        public UserReportTemplateDataContainer() { }

        #region ObservableCollections for Binding

        /// <summary>
        /// Built once from SiteUserReportTemplates sorted by Position, then cached. It is a
        /// separate collection holding the same template objects, so adding, removing or reordering
        /// here leaves the list untouched until PopulateSourceData copies back. Reassigning
        /// SiteUserReportTemplates later does not rebuild it.
        /// </summary>
        public ObservableCollection<UserReportTemplate> SiteUserReportTemplateObservableCollection {
            get {
                if (_SiteUserReportTemplateObservableCollection == null) {
                    // OrderBy is stable, so templates with equal Position keep their list order.
                    // The handler is attached after this initial fill, so Position values stay as
                    // read, gaps included, until the first change or PopulateSourceData.
                    _SiteUserReportTemplateObservableCollection = new ObservableCollection<UserReportTemplate>(SiteUserReportTemplates.OrderBy(o => o.Position));
                    _SiteUserReportTemplateObservableCollection.CollectionChanged += _SiteUserReportTemplateObservableCollection_CollectionChanged;
                }
                return _SiteUserReportTemplateObservableCollection;
            }
        }
        private ObservableCollection<UserReportTemplate> _SiteUserReportTemplateObservableCollection;

        /// <summary>
        /// Runs after any add, insert, move, remove or reset and rewrites Position as 0..Count-1 in
        /// collection order. This keeps Position equal to the item's index for
        /// CloneUserReportTemplate and MoveUserReportTemplate. Example: removing B from [A:0, B:1,
        /// C:2] leaves [A:0, C:1].
        /// </summary>
        private void _SiteUserReportTemplateObservableCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            var position = 0;
            foreach (var o in _SiteUserReportTemplateObservableCollection) {
                o.Position = position;
                position++;
            }
            // Only after a removal that leaves items behind. If nothing is selected, for instance
            // because the selected item was the one removed, the first item becomes selected.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove && _SiteUserReportTemplateObservableCollection.Any()) {
                if (!_SiteUserReportTemplateObservableCollection.Any(o => o.IsSelected)) _SiteUserReportTemplateObservableCollection.First().IsSelected = true;
            }
        }

        /// <summary>
        /// Same lazy, cached build as the site collection, taken from NetworkUserReportTemplates.
        /// </summary>
        public ObservableCollection<UserReportTemplate> NetworkUserReportTemplateObservableCollection {
            get {
                if (_NetworkUserReportTemplateObservableCollection == null) {
                    _NetworkUserReportTemplateObservableCollection = new ObservableCollection<UserReportTemplate>(NetworkUserReportTemplates.OrderBy(o => o.Position));
                    _NetworkUserReportTemplateObservableCollection.CollectionChanged += _NetworkUserReportTemplateObservableCollection_CollectionChanged;
                }
                return _NetworkUserReportTemplateObservableCollection;
            }
        }
        private ObservableCollection<UserReportTemplate> _NetworkUserReportTemplateObservableCollection;

        /// <summary>
        /// Same renumbering and reselection as the site handler, applied to the network collection.
        /// </summary>
        private void _NetworkUserReportTemplateObservableCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            var position = 0;
            foreach (var o in _NetworkUserReportTemplateObservableCollection) {
                o.Position = position;
                position++;
            }
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove && _NetworkUserReportTemplateObservableCollection.Any()) {
                if (!_NetworkUserReportTemplateObservableCollection.Any(o => o.IsSelected)) _NetworkUserReportTemplateObservableCollection.First().IsSelected = true;
            }
        }

        /// <summary>
        /// Same lazy, cached build as the site collection, taken from RouteUserReportTemplates.
        /// </summary>
        public ObservableCollection<UserReportTemplate> RouteUserReportTemplateObservableCollection {
            get {
                if (_RouteUserReportTemplateObservableCollection == null) {
                    _RouteUserReportTemplateObservableCollection = new ObservableCollection<UserReportTemplate>(RouteUserReportTemplates.OrderBy(o => o.Position));
                    _RouteUserReportTemplateObservableCollection.CollectionChanged += _RouteUserReportTemplateObservableCollection_CollectionChanged;
                }
                return _RouteUserReportTemplateObservableCollection;
            }
        }
        private ObservableCollection<UserReportTemplate> _RouteUserReportTemplateObservableCollection;

        /// <summary>
        /// Same renumbering and reselection as the site handler, applied to the route collection.
        /// </summary>
        private void _RouteUserReportTemplateObservableCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            var position = 0;
            foreach (var o in _RouteUserReportTemplateObservableCollection) {
                o.Position = position;
                position++;
            }
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove && _RouteUserReportTemplateObservableCollection.Any()) {
                if (!_RouteUserReportTemplateObservableCollection.Any(o => o.IsSelected)) _RouteUserReportTemplateObservableCollection.First().IsSelected = true;
            }
        }

        #endregion

        #region Repopulate deserialized data & manage user templates

        /// <summary>
        /// Writes the three bindable collections back into their serialized lists. Reading each
        /// collection property creates it from the current list if it was never built, so untouched
        /// categories come back with the same items, only renumbered. Each template's own
        /// PopulateSourceData runs first, then its index becomes its Position, closing any gaps
        /// left by the initial sorted fill.
        /// </summary>
        public void PopulateSourceData() {
            var siteTemplates = new List<UserReportTemplate>();
            for (var i = 0; i < SiteUserReportTemplateObservableCollection.Count; i++) {
                var template = SiteUserReportTemplateObservableCollection[i];
                template.PopulateSourceData();
                template.Position = i;  // Ensure consecutive
                siteTemplates.Add(template);
            }
            // A new list object each time, so the reference check in the setter passes and both
            // change events fire even when the contents are the same.
            SiteUserReportTemplates = siteTemplates;

            var networkTemplates = new List<UserReportTemplate>();
            for (var i = 0; i < NetworkUserReportTemplateObservableCollection.Count; i++) {
                var template = NetworkUserReportTemplateObservableCollection[i];
                template.PopulateSourceData();
                template.Position = i;
                networkTemplates.Add(template);
            }
            NetworkUserReportTemplates = networkTemplates;

            var routeTemplates = new List<UserReportTemplate>();
            for (var i = 0; i < RouteUserReportTemplateObservableCollection.Count; i++) {
                var template = RouteUserReportTemplateObservableCollection[i];
                template.PopulateSourceData();
                template.Position = i;
                routeTemplates.Add(template);
            }
            RouteUserReportTemplates = routeTemplates;
        }

        /// <summary>
        /// Creates a template of the given type, names it and appends it to that type's collection,
        /// where the handler gives it Position Count-1. The requested name and the names already in
        /// the target collection go to Project.GetNewUniqueName, and its result becomes Name.
        /// </summary>
        public UserReportTemplate AddUserReportTemplate(string name, int templateType) {
            
            var newTemplate = new UserReportTemplate();
            newTemplate.TemplateType = templateType;
            var type = (enumSIUserReportTemplateTypes)templateType;
            switch (type) {
                // Any templateType other than the three handled values lands here. The template is
                // returned with its type set, but this method gives it no Name and stores it
                // nowhere.
                default:
                    break;
                case enumSIUserReportTemplateTypes.SiteUserReportTemplate:
                    newTemplate.Name = Project.GetNewUniqueName(name, SiteUserReportTemplateObservableCollection.Select(o => o.Name));
                    SiteUserReportTemplateObservableCollection.Add(newTemplate);
                    break;
                case enumSIUserReportTemplateTypes.NetworkUserReportTemplate:
                    newTemplate.Name = Project.GetNewUniqueName(name, NetworkUserReportTemplateObservableCollection.Select(o => o.Name));
                    NetworkUserReportTemplateObservableCollection.Add(newTemplate);
                    break;
                case enumSIUserReportTemplateTypes.RouteUserReportTemplate:
                    newTemplate.Name = Project.GetNewUniqueName(name, RouteUserReportTemplateObservableCollection.Select(o => o.Name));
                    RouteUserReportTemplateObservableCollection.Add(newTemplate);
                    break;
            }

            return newTemplate;
        }

        /// <summary>
        /// Adds the caller's template object itself, not a copy, and overwrites its Name with the
        /// result of the uniqueness check against the target collection.
        /// </summary>
        public void AddExternalUserReportTemplate(UserReportTemplate template, enumSINamingSuffixOptions namingSuffixOption = enumSINamingSuffixOptions.NoSuffix) {

            // Any option other than NoSuffix wraps the incoming name in the
            // stringFormatImportObjName resource format before the uniqueness check.
            var name = namingSuffixOption != enumSINamingSuffixOptions.NoSuffix
                ? string.Format(SIResourceManager.GetStringResource("stringFormatImportObjName"), template.Name)
                : template.Name;
            var type = (enumSIUserReportTemplateTypes)template.TemplateType;
            switch (type) {
                // An unhandled type leaves the template unadded and its Name unchanged.
                default:
                    break;
                case enumSIUserReportTemplateTypes.SiteUserReportTemplate:
                    template.Name = Project.GetNewUniqueName(name, SiteUserReportTemplateObservableCollection.Select(o => o.Name));
                    SiteUserReportTemplateObservableCollection.Add(template);
                    break;
                case enumSIUserReportTemplateTypes.NetworkUserReportTemplate:
                    template.Name = Project.GetNewUniqueName(name, NetworkUserReportTemplateObservableCollection.Select(o => o.Name));
                    NetworkUserReportTemplateObservableCollection.Add(template);
                    break;
                case enumSIUserReportTemplateTypes.RouteUserReportTemplate:
                    template.Name = Project.GetNewUniqueName(name, RouteUserReportTemplateObservableCollection.Select(o => o.Name));
                    RouteUserReportTemplateObservableCollection.Add(template);
                    break;
            }
        }

        /// <summary>
        /// Adds a deep copy of template to the same category's collection. The copy comes from a
        /// DataContractSerializer round trip through memory, so its data members are fresh
        /// instances and edits to one template do not show in the other.
        /// </summary>
        public void CloneUserReportTemplate(UserReportTemplate template,
            enumSINamingSuffixOptions namingSuffixOption = enumSINamingSuffixOptions.NoSuffix, enumSINewItemPlacementOptions placementOption = enumSINewItemPlacementOptions.FollowClonedTemplate) {

            template.PopulateSourceData();  // Ensure Source data is up to date

            UserReportTemplate newTemplate = null;
            // Writing and reading back the same type rebuilds every data member. State that is not
            // a data member is not carried over by the round trip.
            using (var ms = new MemoryStream()) {
                var serializer = new DataContractSerializer(typeof(UserReportTemplate));
                serializer.WriteObject(ms, template);
                ms.Position = 0;
                newTemplate = serializer.ReadObject(ms) as UserReportTemplate;
            }

            // With AddCopySuffix the source name is wrapped in the stringCloneOfTemplate resource
            // format. Otherwise the source name itself goes to GetNewUniqueName, along with the
            // existing names, which include the source's own.
            var name = namingSuffixOption == enumSINamingSuffixOptions.AddCopySuffix
                ? string.Format(SIResourceManager.GetStringResource("stringCloneOfTemplate"), template.Name)
                : template.Name;
            var type = (enumSIUserReportTemplateTypes)template.TemplateType;
            switch (type) {
                default:
                    // For an unhandled type the copy is made and then dropped.
                    break;
                case enumSIUserReportTemplateTypes.SiteUserReportTemplate:
                    newTemplate.Name = Project.GetNewUniqueName(name, SiteUserReportTemplateObservableCollection.Select(o => o.Name));
                    // FollowClonedTemplate inserts right after the source, using its Position as
                    // its index; any other option appends. This relies on Position equalling the
                    // source's index, which holds once the handler or PopulateSourceData has
                    // renumbered. Example: cloning the item at Position 2 of five inserts at index
                    // 3, and the handler shifts the old items 3 and 4 to Positions 4 and 5.
                    SiteUserReportTemplateObservableCollection.Insert(placementOption == enumSINewItemPlacementOptions.FollowClonedTemplate
                        ? template.Position + 1 : SiteUserReportTemplateObservableCollection.Count, newTemplate);
                    break;
                case enumSIUserReportTemplateTypes.NetworkUserReportTemplate:
                    newTemplate.Name = Project.GetNewUniqueName(name, NetworkUserReportTemplateObservableCollection.Select(o => o.Name));
                    NetworkUserReportTemplateObservableCollection.Insert(placementOption == enumSINewItemPlacementOptions.FollowClonedTemplate
                        ? template.Position + 1 : NetworkUserReportTemplateObservableCollection.Count, newTemplate);
                    break;
                case enumSIUserReportTemplateTypes.RouteUserReportTemplate:
                    newTemplate.Name = Project.GetNewUniqueName(name, RouteUserReportTemplateObservableCollection.Select(o => o.Name));
                    RouteUserReportTemplateObservableCollection.Insert(placementOption == enumSINewItemPlacementOptions.FollowClonedTemplate
                        ? template.Position + 1 : RouteUserReportTemplateObservableCollection.Count, newTemplate);
                    break;
            }
        }

        /// <summary>
        /// Moves the template one step: moveup true moves it to the next lower index, false to the
        /// next higher, and then the handler renumbers. Position must be the current index, and the
        /// caller must keep the target in range, since moving the first item up or the last item
        /// down gives Move an index of -1 or Count. Example: in [A, B, C], moving C up calls
        /// Move(2, 1) and yields [A, C, B].
        /// </summary>
        public void MoveUserReportTemplate(UserReportTemplate template, bool moveup) {
            var type = (enumSIUserReportTemplateTypes)template.TemplateType;
            switch (type) {
                default:
                    break;
                case enumSIUserReportTemplateTypes.SiteUserReportTemplate:
                    SiteUserReportTemplateObservableCollection.Move(template.Position, moveup ? template.Position - 1 : template.Position + 1);
                    break;
                case enumSIUserReportTemplateTypes.NetworkUserReportTemplate:
                    NetworkUserReportTemplateObservableCollection.Move(template.Position, moveup ? template.Position - 1 : template.Position + 1);
                    break;
                case enumSIUserReportTemplateTypes.RouteUserReportTemplate:
                    RouteUserReportTemplateObservableCollection.Move(template.Position, moveup ? template.Position - 1 : template.Position + 1);
                    break;
            }
        }

        /// <summary>
        /// Removes by the collection's equality check. A template not in its type's collection
        /// leaves everything unchanged and raises no event. A successful removal triggers
        /// renumbering and, if the selected item went, selection of the first remaining one.
        /// </summary>
        public void RemoveUserReportTemplate(UserReportTemplate template) {
            var type = (enumSIUserReportTemplateTypes)template.TemplateType;
            switch (type) {
                case enumSIUserReportTemplateTypes.SiteUserReportTemplate:
                    SiteUserReportTemplateObservableCollection.Remove(template);
                    break;
                case enumSIUserReportTemplateTypes.NetworkUserReportTemplate:
                    NetworkUserReportTemplateObservableCollection.Remove(template);
                    break;
                case enumSIUserReportTemplateTypes.RouteUserReportTemplate:
                    RouteUserReportTemplateObservableCollection.Remove(template);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Works on the serialized lists, not the bindable collections, so it can run on freshly
        /// deserialized data. Each category is checked on its own, so the same name in two
        /// categories is kept.
        /// </summary>
        public void ResolveUserReportTemplateNameConflicts() {
            ResolveUserReportTemplateNameConflicts(SiteUserReportTemplates);
            ResolveUserReportTemplateNameConflicts(NetworkUserReportTemplates);
            ResolveUserReportTemplateNameConflicts(RouteUserReportTemplates);
        }
        
        /// <summary>
        /// Takes templates in list order and renames each later template with the same name, using
        /// a case-sensitive comparison. Checked and renamed templates drop out of the working copy,
        /// so none is examined twice. Example: [X, X, Y] keeps the first X, renames the second
        /// against {X, Y}, then finds no clash for Y. Names must be non-null, because Equals is
        /// called on each candidate's Name.
        /// </summary>
        private void ResolveUserReportTemplateNameConflicts(IEnumerable<UserReportTemplate> templates) {
            var list = templates.ToList();
            var template = list.FirstOrDefault();
            while (template != null) {
                list.Remove(template);
                var duplTemp = list.FirstOrDefault(o => o.Name.Equals(template.Name));
                while (duplTemp != null) {
                    // Candidate names come from the full templates sequence minus the template
                    // being renamed, so names given by earlier renames are avoided as well.
                    duplTemp.Name = Project.GetNewUniqueName(duplTemp.Name, templates.Where(o => o != duplTemp).Select(o => o.Name).ToArray());
                    list.Remove(duplTemp);
                    // Repeats the search for the kept template's name. Each pass removes one item,
                    // so the loop ends once no remaining item shares that name.
                    duplTemp = list.FirstOrDefault(o => o.Name.Equals(template.Name));
                }
                template = list.FirstOrDefault();
            }
        }

        #endregion

        #region Events: implementation of INotifyPropertyChanging & INotifyPropertyChanged

        /// <summary>
        /// One shared instance, created once, serves every PropertyChanging event. It carries no
        /// property name, so listeners learn that something is about to change but not which
        /// member.
        /// </summary>
        static readonly PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual, so derived classes can change how the notification is raised. In this class it
        /// always passes the shared unnamed args.
        /// </summary>
        protected virtual void SendPropertyChanging() {
            if (PropertyChanging != null) PropertyChanging(this, emptyChangingEventArgs);
        }

        /// <summary>
        /// Setters call this after the field is updated, so handlers read the new value through the
        /// property.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName) {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
