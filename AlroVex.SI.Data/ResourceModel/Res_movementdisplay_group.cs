using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// A group of movement displays of the resource database.
    /// </summary>
    public partial class Res_movementdisplay_group : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Res_movementdisplay_group>
    {
        public Res_movementdisplay_group(global::AlroVex.SI.Entities.ResourcesDB.Res_movementdisplay_group entity)
            : base(entity)
        {
        }

        public int Movementdisplay_group_id
        {
            get { return Entity.Movementdisplay_group_id; }
        }

        /// <summary>
        /// The group's name: the string resource of the stored name, else the stored name.
        /// </summary>
        public string Name
        {
            get { return SIResourceManager.GetStringResource(Entity.Name) ?? Entity.Name; }
        }
    }
}
