/*
 * Wraps the child rows of the site's database entity in converter objects, one collection at a
 * time, on first access. Each lazy getter creates an empty set and then calls its loader. The
 * loader walks a copied list of the entity's children, builds one wrapper per row and points it
 * back at this site through its Site property. Sequences also resolve their network link by
 * matching key values against every network in the project. The Add methods only set that
 * back-reference.
 */
using AlroVex.SI.Entities.ProjectDB;using System.Collections.Generic;using System.Linq;
#nullable enable
namespace AlroVex.SI.Convert.SIP.DataV9{
public partial class Site:System.ComponentModel.INotifyPropertyChanging,System.ComponentModel.INotifyPropertyChanged
{
    private void LoadSequences()
    {
        // Nothing loads when Entity is null. The Where/ToList takes a snapshot of every entity
        // child, so the loop does not walk the live entity collection.
        if (Entity != null){System.Collections.Generic.List<AlroVex.SI.Entities.ProjectDB.Sequence> currentEntities = Entity.Sequences.Where(o => true).ToList();foreach(var childEntity in currentEntities){
            // The wrapper is attached only by assigning Site; nothing in this loop inserts it into
            // _Sequences directly.
            var child = new Sequence(childEntity);child.Site = this;
// A sequence gets a network link only when its entity names one and the site belongs to a project.
if (childEntity.NetworkCCG != null) {System.Collections.Generic.List<NetworkCCG> allChildren = null;
if (this.Project != null)
{
// This flattens the links of every network in the project, so a match can come from any network,
// not only one tied to this site.
allChildren = this.Project.Networks.SelectMany(n => n.NetworkCCGs).ToList();
if (allChildren != null) 
{
// Matching is by KeyValue. First throws InvalidOperationException when no link in the project has
// that key, and it takes the earliest link when several share the key.
child.NetworkCCG = allChildren.First(o => o.KeyValue == childEntity.NetworkCCG.KeyValue);
}
}}}System.Collections.Generic.List<AlroVex.SI.Entities.ProjectDB.Sequence> currentEntities2 = _Sequences.Select(o => o.Entity).ToList();}
    }
    public void AddSequence(Sequence obj)
    {
        // Only the back-reference is set here, and there is no duplicate check of its own.
        obj.Site = this;
    }
[System.Runtime.Serialization.DataMember(EmitDefaultValue=false)]
public System.Collections.Generic.HashSet<Site_modelsetting> Site_modelsettings{
    get
    {
        // The field is assigned before the loader runs because the loader reads
        // _Site_modelsettings after its loop; assigning it afterwards would make that read throw.
        if (_Site_modelsettings == null)
        {
            _Site_modelsettings = new System.Collections.Generic.HashSet<Site_modelsetting>();
            LoadSite_modelsettings();
        }
        return _Site_modelsettings;
    }    
    }
    private void LoadSite_modelsettings()
    {
        // With a null Entity nothing loads, and because the getter already made the field
        // non-null, the loader is not called again on later reads.
        if (Entity != null){System.Collections.Generic.List<AlroVex.SI.Entities.ProjectDB.Site_modelsetting> currentEntities = Entity.Site_modelsettings.Where(o => true).ToList();foreach(var childEntity in currentEntities){
            var child = new Site_modelsetting(childEntity);child.Site = this;}System.Collections.Generic.List<AlroVex.SI.Entities.ProjectDB.Site_modelsetting> currentEntities2 = _Site_modelsettings.Select(o => o.Entity).ToList();}
    }
    public void AddSite_modelsetting(Site_modelsetting obj)
    {
        obj.Site = this;
    }
[System.Runtime.Serialization.DataMember(EmitDefaultValue=false)]
public System.Collections.Generic.HashSet<Twoway_signcontrol_adj_geometry_control> Twoway_signcontrol_adj_geometry_controls{
    get
    {
        // Loading happens only on the first read; after that the same set is returned, even if the
        // entity's children change.
        if (_Twoway_signcontrol_adj_geometry_controls == null)
        {
            _Twoway_signcontrol_adj_geometry_controls = new System.Collections.Generic.HashSet<Twoway_signcontrol_adj_geometry_control>();
            LoadTwoway_signcontrol_adj_geometry_controls();
        }
        return _Twoway_signcontrol_adj_geometry_controls;
    }    
    }
    private void LoadTwoway_signcontrol_adj_geometry_controls()
    {
        if (Entity != null){System.Collections.Generic.List<AlroVex.SI.Entities.ProjectDB.Twoway_signcontrol_adj_geometry_control> currentEntities = Entity.Twoway_signcontrol_adj_geometry_controls.Where(o => true).ToList();foreach(var childEntity in currentEntities){
            var child = new Twoway_signcontrol_adj_geometry_control(childEntity);child.Site = this;}System.Collections.Generic.List<AlroVex.SI.Entities.ProjectDB.Twoway_signcontrol_adj_geometry_control> currentEntities2 = _Twoway_signcontrol_adj_geometry_controls.Select(o => o.Entity).ToList();}
    }
    public void AddTwoway_signcontrol_adj_geometry_control(Twoway_signcontrol_adj_geometry_control obj)
    {
        obj.Site = this;
    }
[System.Runtime.Serialization.DataMember(EmitDefaultValue=false)]
public System.Collections.Generic.HashSet<Twoway_signcontrol_adj_major_num_lane> Twoway_signcontrol_adj_major_num_lanes{
    get
    {
        if (_Twoway_signcontrol_adj_major_num_lanes == null)
        {
            _Twoway_signcontrol_adj_major_num_lanes = new System.Collections.Generic.HashSet<Twoway_signcontrol_adj_major_num_lane>();
            LoadTwoway_signcontrol_adj_major_num_lanes();
        }
        return _Twoway_signcontrol_adj_major_num_lanes;
    }    
    }
    private void LoadTwoway_signcontrol_adj_major_num_lanes()
    {
        // One new wrapper is made per entity row, and each is tied to this site through Site, as
        // in the other loaders.
        if (Entity != null){System.Collections.Generic.List<AlroVex.SI.Entities.ProjectDB.Twoway_signcontrol_adj_major_num_lane> currentEntities = Entity.Twoway_signcontrol_adj_major_num_lanes.Where(o => true).ToList();foreach(var childEntity in currentEntities){
            var child = new Twoway_signcontrol_adj_major_num_lane(childEntity);child.Site = this;}System.Collections.Generic.List<AlroVex.SI.Entities.ProjectDB.Twoway_signcontrol_adj_major_num_lane> currentEntities2 = _Twoway_signcontrol_adj_major_num_lanes.Select(o => o.Entity).ToList();}
    }
    public void AddTwoway_signcontrol_adj_major_num_lane(Twoway_signcontrol_adj_major_num_lane obj)
    {
        obj.Site = this;
    }
    
}

}
