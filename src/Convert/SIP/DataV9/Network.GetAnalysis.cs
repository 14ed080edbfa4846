/*
 * Looks up the item in this network's Analyses collection whose Entity matches the given
 * project-database analysis, returning null when no item matches.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using AlroVex.SI.Entities;
    using AlroVex.SI.Entities.ProjectDB;
    using AlroVex.SI.Resources;


    /// <summary>Network</summary>
    public partial class Network : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private Analysis GetAnalysis(AlroVex.SI.Entities.ProjectDB.Analysis e)
        {
            // If several items hold the same entity, the earliest in the collection's order is
            // returned.
            return Analyses.FirstOrDefault(o => o.Entity == e);
        }
    }
}
