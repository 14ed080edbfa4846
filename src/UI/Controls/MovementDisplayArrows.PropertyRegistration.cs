/*
 * Registers the control's dependency properties once per type, in a static constructor, and gives
 * every one the same change callback. Each callback casts the sender back to this arrow grid and
 * passes the change arguments to DataChanged. Any edit to a data source, path, template, brush,
 * visibility flag, font size or data object therefore goes through that one instance method.
 * Properties without an explicit default take their type's default: null for strings, brushes,
 * templates, data objects and the nullable ShowPedestrians flag, and the zero value for the
 * data-source enum.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls;

public partial class MovementDisplayArrows : Grid
{
   #region Constructor, dependency properties and property changed handlers

   /// <summary>
   /// Runs once, before the first instance is created or any static member is used. Registering the
   /// same property name twice for this owner would throw, so registration must stay here and not
   /// move into an instance constructor.
   /// </summary>
   static MovementDisplayArrows()
   {
      // WPF calls these callbacks only when the effective value changes. Setting a property to the
      // value it already holds does not reach DataChanged, and the defaults themselves never raise
      // it.
      DataSourceTypeProperty = DependencyProperty.Register("DataSourceType", typeof(enumSIMovementDisplayDataSource), typeof(MovementDisplayArrows),
         new PropertyMetadata((s, e) => { ((MovementDisplayArrows)s).DataChanged(e); }));
      DataPathProperty = DependencyProperty.Register("DataPath", typeof(string), typeof(MovementDisplayArrows),
         new PropertyMetadata((s, e) => { ((MovementDisplayArrows)s).DataChanged(e); }));
         PedestrianDataPathProperty = DependencyProperty.Register("PedestrianDataPath", typeof(string), typeof(MovementDisplayArrows),
         new PropertyMetadata((s, e) => { ((MovementDisplayArrows)s).DataChanged(e); }));
      DataTemplateProperty = DependencyProperty.Register("DataTemplate", typeof(DataTemplate), typeof(MovementDisplayArrows),
         new PropertyMetadata((s, e) => { ((MovementDisplayArrows)s).DataChanged(e); }));
      PedestrianDataTemplateProperty = DependencyProperty.Register("PedestrianDataTemplate", typeof(DataTemplate), typeof(MovementDisplayArrows),
         new PropertyMetadata((s, e) => { ((MovementDisplayArrows)s).DataChanged(e); }));
      BrushProperty = DependencyProperty.Register("Brush", typeof(Brush), typeof(MovementDisplayArrows),
         new PropertyMetadata((s, e) => { ((MovementDisplayArrows)s).DataChanged(e); }));
      BrushPathProperty = DependencyProperty.Register("BrushPath", typeof(string), typeof(MovementDisplayArrows),
         new PropertyMetadata((s, e) => { ((MovementDisplayArrows)s).DataChanged(e); }));
      SelectedBrushProperty = DependencyProperty.Register("SelectedBrush", typeof(Brush), typeof(MovementDisplayArrows),
         new PropertyMetadata((s, e) => { ((MovementDisplayArrows)s).DataChanged(e); }));
      PedestrianBrushProperty = DependencyProperty.Register("PedestrianBrush", typeof(Brush), typeof(MovementDisplayArrows),
         new PropertyMetadata((s, e) => { ((MovementDisplayArrows)s).DataChanged(e); }));
      PedestrianBrushPathProperty = DependencyProperty.Register("PedestrianBrushPath", typeof(string), typeof(MovementDisplayArrows),
         new PropertyMetadata((s, e) => { ((MovementDisplayArrows)s).DataChanged(e); }));
      FormatStringProperty = DependencyProperty.Register("FormatString", typeof(string), typeof(MovementDisplayArrows),
         new PropertyMetadata((s, e) => { ((MovementDisplayArrows)s).DataChanged(e); }));
      // ShowVehicles defaults to true, so vehicle movements appear unless a binding or setter
      // turns them off.
      ShowVehiclesProperty = DependencyProperty.Register("ShowVehicles", typeof(bool), typeof(MovementDisplayArrows),
         new PropertyMetadata(true, (s, e) => { ((MovementDisplayArrows)s).DataChanged(e); }));
      // Because it is a bool?, ShowPedestrians has three states, and it starts as null rather than
      // false since no default is given.
      ShowPedestriansProperty = DependencyProperty.Register("ShowPedestrians", typeof(bool?), typeof(MovementDisplayArrows),
         new PropertyMetadata((s, e) => { ((MovementDisplayArrows)s).DataChanged(e); }));
      ShowMovementIDsProperty = DependencyProperty.Register("ShowMovementIDs", typeof(bool), typeof(MovementDisplayArrows),
         new PropertyMetadata(true, (s, e) => { ((MovementDisplayArrows)s).DataChanged(e); }));
      ShowMovementODNamesProperty = DependencyProperty.Register("ShowMovementODNames", typeof(bool), typeof(MovementDisplayArrows),
         new PropertyMetadata(false, (s, e) => { ((MovementDisplayArrows)s).DataChanged(e); }));
      // The default is written as 26d because metadata defaults must match the property type
      // exactly; an int literal 26 would make registration throw for this double property.
      FontSizeProperty = DependencyProperty.Register("FontSize", typeof(double), typeof(MovementDisplayArrows),
         new PropertyMetadata(26d, (s, e) => { ((MovementDisplayArrows)s).DataChanged(e); }));
      LegProperty = DependencyProperty.Register("Leg", typeof(Leg), typeof(MovementDisplayArrows),
         new PropertyMetadata((s, e) => { ((MovementDisplayArrows)s).DataChanged(e); }));
      SiteVolumeLegProperty = DependencyProperty.Register("SiteVolumeLeg", typeof(SiteVolumeLeg), typeof(MovementDisplayArrows),
         new PropertyMetadata((s, e) => { ((MovementDisplayArrows)s).DataChanged(e); }));
      SiteVolumeBinProperty = DependencyProperty.Register("SiteVolumeBin", typeof(SiteVolumeBin), typeof(MovementDisplayArrows),
         new PropertyMetadata((s, e) => { ((MovementDisplayArrows)s).DataChanged(e); }));
      OutputsetProperty = DependencyProperty.Register("Outputset", typeof(Outputset), typeof(MovementDisplayArrows),
         new PropertyMetadata((s, e) => { ((MovementDisplayArrows)s).DataChanged(e); }));
      // Defaults to false, like ShowMovementODNames, so both start hidden while movement IDs start
      // shown.
      ShowAllPedestriansForVolumeBinProperty = DependencyProperty.Register("ShowAllPedestriansForVolumeBin", typeof(bool), typeof(MovementDisplayArrows),
         new PropertyMetadata(false, (s, e) => { ((MovementDisplayArrows)s).DataChanged(e); }));
   }

   #endregion Constructor, dependency properties and property changed handlers
}
