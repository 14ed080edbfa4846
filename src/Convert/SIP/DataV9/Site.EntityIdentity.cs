/*
 * Site wraps a ProjectDB Site entity and exposes its columns as data-contract properties that read
 * and write straight through to that entity. Each setter first compares the new value with the
 * entity's current one. Only if they differ does it raise PropertyChanging, write the entity, then
 * raise PropertyChanged with the property's name. Every accessor dereferences Entity, so it must
 * be set before any property is touched. The private HashSet and reference fields hold related
 * records separately from the entity.
 */
namespace AlroVex.SI.Convert.SIP.DataV9;

using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

[DataContract(IsReference = true)]
public partial class Site : INotifyPropertyChanging, INotifyPropertyChanged {

  /// <summary>
  /// One shared args instance is passed for every property's changing notification, so handlers
  /// cannot tell from it which property is about to change.
  /// </summary>
  static PropertyChangingEventArgs emptyChangingEventArgs = new(string.Empty);

  /// <summary>
  /// The single source of truth for the scalar properties: the wrapper keeps no copies, so changes
  /// made directly on the entity show up here but raise no events.
  /// </summary>
  internal AlroVex.SI.Entities.ProjectDB.Site Entity {
    get; set; }

  public event PropertyChangingEventHandler? PropertyChanging;

  public event PropertyChangedEventHandler? PropertyChanged;

  public Site() {

    this.Initialize(null); }

  public Site(AlroVex.SI.Entities.ProjectDB.Site entity) {

    this.Initialize(entity); }

  protected virtual void SendPropertyChanging() {

    // Raised before the entity is written, so listeners still observe the old value.
    if (this.PropertyChanging != null) {
      this.PropertyChanging(this, emptyChangingEventArgs); } }

  protected virtual void SendPropertyChanged(string propertyName) {

    if (this.PropertyChanged != null) {
      // Unlike the changing event, a fresh args object names the property, after the entity
      // already holds the new value.
      this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); } }

  public const int
    MAX_LEGS = 8;

  [DataMember]
  [Key]
  public int Site_id {
    get {
      return Entity.Site_id; }
    set {
      // Assigning the current value is a no-op: setting Site_id to 5 when it is already 5 raises
      // neither event and leaves the entity untouched.
      if (Entity.Site_id != value) {
        SendPropertyChanging();
        Entity.Site_id = value;
        SendPropertyChanged("Site_id"); } } }

  [DataMember]
  public int Project_id {
    get {
      return Entity.Project_id; }
    set {
      if (Entity.Project_id != value) {
        SendPropertyChanging();
        Entity.Project_id = value;
        SendPropertyChanged("Project_id"); } } }

  [DataMember]
  public string? Name {
    get {
      return Entity.Name; }
    set {
      // String inequality compares contents, so assigning an equal string from another instance
      // raises nothing, while going from null to any string counts as a change.
      if (Entity.Name != value) {
        SendPropertyChanging();
        Entity.Name = value;
        SendPropertyChanged("Name"); } } }

  /// <summary>
  /// Related-record collections are stored on the wrapper itself, unlike the scalar properties,
  /// which live on Entity.
  /// </summary>
  private HashSet<Analysis>
     _Analyses;

  private HashSet<Gapacceptance_specific_app>
    _Gapacceptance_specific_apps;

  private HashSet<Leg>
    _Legs;

  private HashSet<Movement_class>
    _Movement_classes;

  private HashSet<Movement_ped>
    _Movement_peds;

  private HashSet<Movement_vehicle_od>
    _Movement_vehicle_ods;

  [DataMember]
  public string? Title {
    get {
      return Entity.Title; }
    set {
      if (Entity.Title != value) {
        SendPropertyChanging();
        Entity.Title = value;
        SendPropertyChanged("Title"); } } }

  [DataMember]
  public string? Description {
    get {
      return Entity.Description; }
    set {
      if (Entity.Description != value) {
        SendPropertyChanging();
        Entity.Description = value;
        SendPropertyChanged("Description"); } } }

  [DataMember]
  public string? Intersectionid {
    get {
      return Entity.Intersectionid; }
    set {
      if (Entity.Intersectionid != value) {
        SendPropertyChanging();
        Entity.Intersectionid = value;
        SendPropertyChanged("Intersectionid"); } } }

  /// <summary>
  /// Project is not marked nullable, whereas SiteFolder below may be null.
  /// </summary>
  private Project _Project;

  private HashSet<Result_target>
    _Result_targets;

  private HashSet<Sequence>
    _Sequences;

  private HashSet<Site_modelsetting>
    _Site_modelsettings;

  private HashSet<Twoway_signcontrol_adj_geometry_control>
    _Twoway_signcontrol_adj_geometry_controls;

  private HashSet<Twoway_signcontrol_adj_major_num_lane>
    _Twoway_signcontrol_adj_major_num_lanes;

  private HashSet<Outputset>
    _Outputsets;

  private SiteFolder? _SiteFolder;

  [DataMember]
  public int Sitetype {
    get {
      return Entity.Sitetype; }
    set {
      if (Entity.Sitetype != value) {
        SendPropertyChanging();
        Entity.Sitetype = value;
        SendPropertyChanged("Sitetype"); } } }

  private HashSet<Sitemodelparameter>
    _Sitemodelparameters;

  [DataMember]
  public int Sitecontroltype {
    get {
      return Entity.Sitecontroltype; }
    set {
      if (Entity.Sitecontroltype != value) {
        SendPropertyChanging();
        Entity.Sitecontroltype = value;
        SendPropertyChanged("Sitecontroltype"); } } }

  [DataMember]
  public int Position {
    get {
      return Entity.Position; }
    set {
      if (Entity.Position != value) {
        SendPropertyChanging();
        Entity.Position = value;
        SendPropertyChanged("Position"); } } }

  [DataMember]
  public bool Driveonleft {
    get {
      return Entity.Driveonleft; }
    set {
      // Booleans follow the same rule: only a real flip raises the changing/changed pair.
      if (Entity.Driveonleft != value) {
        SendPropertyChanging();
        Entity.Driveonleft = value;
        SendPropertyChanged("Driveonleft"); } } } }
