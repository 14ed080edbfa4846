/*
 * Holds per-user layout and display settings (panel expansion and sizes, the map window's position
 * and size, dialog placement, slide panel width and map layer toggles) as one serializable object
 * that WPF views can bind to. Every property setter compares the new value with its backing field
 * and, only when they differ, stores it and calls OnPropertyChanged, which raises PropertyChanged
 * with the property's own name. The object is saved and restored through DataContract
 * serialization, which covers only the members marked DataMember.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Windows;


namespace AlroVex.SI.UI.UserSettings
{
    /// <summary>
    /// With DataContract, DataContractSerializer writes and reads only the properties marked
    /// DataMember, so the backing fields and the events are never serialized directly; restored
    /// values arrive through the public setters.
    /// </summary>
    [DataContract]
    public class UserWorkspace : INotifyPropertyChanged, INotifyPropertyChanging
    {


        //----------------------------------------------------------------------------------------------------------
        public UserWorkspace() : base() { }


        #region Model


        #region MapView Panel

        /// <summary>
        /// Field initializers such as this one apply to objects built with new;
        /// DataContractSerializer does not run constructors or initializers, so a restored object
        /// gets its values from the stored data or the type default.
        /// </summary>
        private bool mapView_IsExpanded = false;
        private GridLength displayPane_GridSize;
        private GridLength mapView_GridSize;

        [DataMember] public bool MapView_IsExpanded
        {
            get { return mapView_IsExpanded; }
            set
            {
                // The equality guard keeps bindings from being notified when a value is written
                // back unchanged, which also avoids repeated updates during two-way binding.
                if (mapView_IsExpanded != value)
                {
                    mapView_IsExpanded = value;
                    OnPropertyChanged();
                }
            }
        }

        [DataMember] public GridLength DisplayPane_GridSize
        {
            get { return displayPane_GridSize; }
            set
            {
                // GridLength inequality compares both the numeric value and the unit type, so 2
                // pixels and 2 star count as different and a change between them raises the
                // notification.
                if (displayPane_GridSize != value) { displayPane_GridSize = value; OnPropertyChanged(); }
            }
        }

        [DataMember] public GridLength MapView_GridSize
        {
            get { return mapView_GridSize; }
            set
            {
                if (mapView_GridSize != value) { mapView_GridSize = value; OnPropertyChanged(); }
            }
        }

        #endregion


        #region Map window

        /// <summary>
        /// These window coordinates and sizes start at 0 unless set, because doubles default to
        /// zero and no initializer is given here.
        /// </summary>
        private double map_Window_Left;
        private double map_Window_Top;
        private double map_Window_Width;
        private double map_Window_Height;

        [DataMember] public double Map_Window_Left
        {
            get { return map_Window_Left; }
            set
            {
                // A plain double comparison treats NaN as unequal to itself, so assigning NaN
                // again still counts as a change and raises PropertyChanged each time.
                if (map_Window_Left != value) { map_Window_Left = value; OnPropertyChanged(); }
            }
        }

        [DataMember] public double Map_Window_Top
        {
            get { return map_Window_Top; }
            set
            {
                if (map_Window_Top != value) { map_Window_Top = value; OnPropertyChanged(); }
            }
        }

        [DataMember] public double Map_Window_Width
        {
            get { return map_Window_Width; }
            set
            {
                if (map_Window_Width != value) { map_Window_Width = value; OnPropertyChanged(); }
            }
        }

        [DataMember] public double Map_Window_Height
        {
            get { return map_Window_Height; }
            set
            {
                if (map_Window_Height != value) { map_Window_Height = value; OnPropertyChanged(); }
            }
        }

        #endregion


        #region Dialogs

        private double dialog_Left;
        private double dialog_Top;

        [DataMember] public double Dialog_Left
        {
            get { return dialog_Left; }
            // The same compare-then-notify pattern as the other setters, written on one line.
            set { if (dialog_Left != value) { dialog_Left = value; OnPropertyChanged(); } }
        }

        [DataMember] public double Dialog_Top
        {
            get { return dialog_Top; }
            set { if (dialog_Top != value) { dialog_Top = value; OnPropertyChanged(); } }
        }

        #endregion


        #region Slide Panels

        private double slide_Panel_Width;

        [DataMember] public double Slide_Panel_Width
        {
            get { return slide_Panel_Width; }
            set
            {
                // Only a real change in width reaches OnPropertyChanged, so a view that resizes
                // the panel to the same width does not trigger a notification.
                if (slide_Panel_Width != value)
                {
                    slide_Panel_Width = value;
                    OnPropertyChanged();
                }
            }
        }

        #endregion


        #region MIMEVIAMaps Visual Layers

        private bool mimeviaMaps_ShowSiteIconsLayer = false;
        private bool mimeviaMaps_ShowSiteNamesLayer = false;
        private bool mimeviaMaps_ShowMapExtractLayer = false;
        private bool mimeviaMaps_ShowBuildingLayer = false;

        /// <summary>
        /// Each of the four layer flags is independent and starts false, so a newly created
        /// workspace shows none of these layers until one is switched on.
        /// </summary>
        [DataMember] public bool MimeviaMaps_ShowSiteIconsLayer
        {
            get { return mimeviaMaps_ShowSiteIconsLayer; }
            set
            {
                if (mimeviaMaps_ShowSiteIconsLayer != value)
                {
                    mimeviaMaps_ShowSiteIconsLayer = value;
                    OnPropertyChanged();
                }
            }
        }

        [DataMember] public bool MimeviaMaps_ShowSiteNamesLayer
        {
            get { return mimeviaMaps_ShowSiteNamesLayer; }
            set
            {
                if (mimeviaMaps_ShowSiteNamesLayer != value)
                {
                    mimeviaMaps_ShowSiteNamesLayer = value;
                    OnPropertyChanged();
                }
            }
        }

        [DataMember] public bool MimeviaMaps_ShowMapExtractLayer
        {
            get { return mimeviaMaps_ShowMapExtractLayer; }
            set
            {
                if (mimeviaMaps_ShowMapExtractLayer != value)
                {
                    mimeviaMaps_ShowMapExtractLayer = value;
                    OnPropertyChanged();
                }
            }
        }

        [DataMember] public bool MimeviaMaps_ShowBuildingLayer
        {            
            get { return mimeviaMaps_ShowBuildingLayer; }            
            set
            {
                if (mimeviaMaps_ShowBuildingLayer != value)
                {
                    mimeviaMaps_ShowBuildingLayer = value;
                    OnPropertyChanged();
                }
            }
        }
        #endregion



        #region MapHelp

        private bool mapPane_IsExpanded = false;
        /// <summary>
        /// The 500 starting width applies only to instances built with new; when a stored workspace
        /// lacks this member, deserialization leaves it at 0.
        /// </summary>
        private double mapPane_Width = 500;

        [DataMember]
        public bool MapPane_IsExpanded
        {
            get { return mapPane_IsExpanded; }
            set
            {
                if (mapPane_IsExpanded != value)
                {
                    mapPane_IsExpanded = value;
                    OnPropertyChanged();
                }
            }
        }

        [DataMember]
        public double MapPane_Width
        {
            get { return mapPane_Width; }
            set
            {
                if (mapPane_Width != value)
                {
                    mapPane_Width = value;
                    OnPropertyChanged();
                }
            }
        }

        #endregion

        #endregion


        //----------------------------------------------------------------------------------------------------------
        #region Implement INotifyPropertyChanged (to update the public properties)


        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        // This method is called after a property has been changed
        protected void OnPropertyChanged([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        #endregion

    }

}
