using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_detailedtable : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_detailedtable>
    {
        public Output_detailedtable()
            : this(null)
        {
        }

        public Output_detailedtable(AlroVex.SI.Entities.ProjectDB.Output_detailedtable entity)
            : base(entity)
        {
        }

        public string Content { get => Entity.Content; set => Set(Entity.Content, value, v => Entity.Content = v, nameof(Content)); }
        public int Groupid { get => Entity.Groupid; set => Set(Entity.Groupid, value, v => Entity.Groupid = v, nameof(Groupid)); }
        public int Tableid { get => Entity.Tableid; set => Set(Entity.Tableid, value, v => Entity.Tableid = v, nameof(Tableid)); }
        public int Output_detailedtable_id { get => Entity.Output_detailedtable_id; set => Set(Entity.Output_detailedtable_id, value, v => Entity.Output_detailedtable_id = v, nameof(Output_detailedtable_id)); }
        public int Outputset_id { get => Entity.Outputset_id; set => Set(Entity.Outputset_id, value, v => Entity.Outputset_id = v, nameof(Outputset_id)); }

        internal Outputset _Outputset;

        public Outputset Outputset
        {
            get => _Outputset;
            set
            {
                if (_Outputset == value)
                    return;
                SendPropertyChanging();
                if (_Outputset != null)
                {
                    _Outputset.Entity.Output_detailedtables.Remove(Entity);
                    _Outputset.Output_detailedtables.Remove(this);
                }
                _Outputset = value;
                Entity.Outputset = value?.Entity;
                if (value != null)
                {
                    value.Output_detailedtables.Add(this);
                    if (!value.Entity.Output_detailedtables.Contains(Entity))
                        value.Entity.Output_detailedtables.Add(Entity);
                }
                SendPropertyChanged(nameof(Outputset));
            }
        }
    }
}
