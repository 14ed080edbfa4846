/*
 * Prunes each in-memory entity collection of Outputset so that it keeps only the entities the
 * caller passes in. There is one private overload per entity type, and the compiler picks it from
 * the element type of the list argument. Every overload works in two steps: it takes a snapshot of
 * the members of its all_ collection that are absent from currentEntities, then removes each of
 * those from that collection. Each overload touches only its own collection, so calls for
 * different types can run in any order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace AlroVex.SI.Convert.SIP.DataV9
{
  #region "Outputset:  entity class that strongly typed data object named Outputset"

  public partial class Outputset : INotifyPropertyChanging, INotifyPropertyChanged
  {

    #region "Output_site_vehicle_annual:  EntityCollection"

    /// <summary>
    /// Keeps in all_output_site_vehicle_annual only what currentEntities also holds. For example,
    /// if the collection holds A, B and C and currentEntities holds B and D, then A and C are
    /// removed, B stays, and D is ignored because nothing is ever added.
    /// </summary>
    private void imp_Remove_entity_with_unsaved_changes(List<Entities.ProjectDB.Output_site_vehicle_annual> currentEntities)
    {
      // ToList forces the filter to run fully before any removal. Without it, the lazy Where would
      // enumerate the collection while Remove changes it, which standard .NET collections reject
      // with an InvalidOperationException.
      List<Entities.ProjectDB.Output_site_vehicle_annual> removeEntities = 
          all_output_site_vehicle_annual.Where(e => !currentEntities.Contains(e)).ToList();

      // Removals go in the collection's own order, one Remove call per entity found absent from
      // currentEntities.
      foreach (Entities.ProjectDB.Output_site_vehicle_annual e in removeEntities)
      {
        this.all_output_site_vehicle_annual.Remove(e);
      }

    }

    #endregion


    #region "Output_analysis_design_life:  EntityCollection"

    /// <summary>
    /// An empty currentEntities list removes every design-life entity from the collection, because
    /// Contains is false for each one.
    /// </summary>
    private void imp_Remove_entity_with_unsaved_changes(List<Entities.ProjectDB.Output_analysis_design_life> currentEntities)
    {
      // Membership is decided by Contains, so it follows the equality that
      // Output_analysis_design_life defines, and reference equality if it overrides nothing.
      List<Entities.ProjectDB.Output_analysis_design_life> removeEntities = 
          all_output_analysis_design_life.Where(e => !currentEntities.Contains(e)).ToList();

      foreach (Entities.ProjectDB.Output_analysis_design_life e in removeEntities)
      {
        this.all_output_analysis_design_life.Remove(e);
      }

    }

    #endregion


    #region "Output_analysis_flow_scale:  EntityCollection"

    /// <summary>
    /// Because List.Contains scans linearly, the cost grows with the collection size times the size
    /// of currentEntities.
    /// </summary>
    private void imp_Remove_entity_with_unsaved_changes(List<Entities.ProjectDB.Output_analysis_flow_scale> currentEntities)
    {
      List<Entities.ProjectDB.Output_analysis_flow_scale> removeEntities = 
          all_output_analysis_flow_scale.Where(e => !currentEntities.Contains(e)).ToList();

      foreach (Entities.ProjectDB.Output_analysis_flow_scale e in removeEntities)
      {
        this.all_output_analysis_flow_scale.Remove(e);
      }

    }

    #endregion


    #region "Output_analysis_sensitivity:  EntityCollection"

    /// <summary>
    /// A null currentEntities throws a NullReferenceException as soon as the filter meets its first
    /// element. If the collection is already empty, the filter never calls Contains, so nothing is
    /// thrown.
    /// </summary>
    private void imp_Remove_entity_with_unsaved_changes(List<Entities.ProjectDB.Output_analysis_sensitivity> currentEntities)
    {
      List<Entities.ProjectDB.Output_analysis_sensitivity> removeEntities = 
          all_output_analysis_sensitivity.Where(e => !currentEntities.Contains(e)).ToList();

      foreach (Entities.ProjectDB.Output_analysis_sensitivity e in removeEntities)
      {
        this.all_output_analysis_sensitivity.Remove(e);
      }

    }

    #endregion


    #region "Output_graph_tuple:  EntityCollection"

    /// <summary>
    /// Only entities absent from currentEntities are touched. Graph tuples found in both lists keep
    /// their place and their state in the collection.
    /// </summary>
    private void imp_Remove_entity_with_unsaved_changes(List<Entities.ProjectDB.Output_graph_tuple> currentEntities)
    {
      List<Entities.ProjectDB.Output_graph_tuple> removeEntities = 
          all_output_graph_tuple.Where(e => !currentEntities.Contains(e)).ToList();

      // Iterating the snapshot rather than the live collection is what makes removal inside this
      // loop allowed.
      foreach (Entities.ProjectDB.Output_graph_tuple e in removeEntities)
      {
        this.all_output_graph_tuple.Remove(e);
      }

    }

    #endregion


    #region "Output_sequence:  EntityCollection"

    /// <summary>
    /// Applies the same prune to sequence results. The caller's list is only read and is never
    /// modified.
    /// </summary>
    private void imp_Remove_entity_with_unsaved_changes(List<Entities.ProjectDB.Output_sequence> currentEntities)
    {
      List<Entities.ProjectDB.Output_sequence> removeEntities = 
          all_output_sequence.Where(e => !currentEntities.Contains(e)).ToList();

      foreach (Entities.ProjectDB.Output_sequence e in removeEntities)
      {
        this.all_output_sequence.Remove(e);
      }

    }

    #endregion


    #region "Output_phase_mov_timing_path:  EntityCollection"

    /// <summary>
    /// Applies the same snapshot-then-remove pass to the phase movement timing path entities.
    /// </summary>
    private void imp_Remove_entity_with_unsaved_changes(List<Entities.ProjectDB.Output_phase_mov_timing_path> currentEntities)
    {
      List<Entities.ProjectDB.Output_phase_mov_timing_path> removeEntities = 
          all_output_phase_mov_timing_path.Where(e => !currentEntities.Contains(e)).ToList();

      foreach (Entities.ProjectDB.Output_phase_mov_timing_path e in removeEntities)
      {
        this.all_output_phase_mov_timing_path.Remove(e);
      }

    }

    #endregion


    #region "Output_leg:  EntityCollection"

    /// <summary>
    /// Entities that appear in currentEntities but not in all_output_leg are not added here, so the
    /// collection can only shrink.
    /// </summary>
    private void imp_Remove_entity_with_unsaved_changes(List<Entities.ProjectDB.Output_leg> currentEntities)
    {
      List<Entities.ProjectDB.Output_leg> removeEntities = 
          all_output_leg.Where(e => !currentEntities.Contains(e)).ToList();

      foreach (Entities.ProjectDB.Output_leg e in removeEntities)
      {
        this.all_output_leg.Remove(e);
      }

    }

    #endregion


    #region "Output_leg_person:  EntityCollection"

    /// <summary>
    /// Applies the same prune to leg person entities. If nothing is absent from currentEntities,
    /// the loop body never runs.
    /// </summary>
    private void imp_Remove_entity_with_unsaved_changes(List<Entities.ProjectDB.Output_leg_person> currentEntities)
    {
      List<Entities.ProjectDB.Output_leg_person> removeEntities = 
          all_output_leg_person.Where(e => !currentEntities.Contains(e)).ToList();

      foreach (Entities.ProjectDB.Output_leg_person e in removeEntities)
      {
        this.all_output_leg_person.Remove(e);
      }

    }

    #endregion


    #region "Output_movement_ped:  EntityCollection"

    /// <summary>
    /// Prunes pedestrian movement outputs, using the same equality-based membership test through
    /// Contains.
    /// </summary>
    private void imp_Remove_entity_with_unsaved_changes(List<Entities.ProjectDB.Output_movement_ped> currentEntities)
    {
      List<Entities.ProjectDB.Output_movement_ped> removeEntities = 
          all_output_movement_ped.Where(e => !currentEntities.Contains(e)).ToList();

      foreach (Entities.ProjectDB.Output_movement_ped e in removeEntities)
      {
        this.all_output_movement_ped.Remove(e);
      }

    }

    #endregion


    #region "Output_movement_person_od:  EntityCollection"

    /// <summary>
    /// Prunes person origin-destination movement entities against the list the caller supplies.
    /// </summary>
    private void imp_Remove_entity_with_unsaved_changes(List<Entities.ProjectDB.Output_movement_person_od> currentEntities)
    {
      List<Entities.ProjectDB.Output_movement_person_od> removeEntities = 
          all_output_movement_person_od.Where(e => !currentEntities.Contains(e)).ToList();

      foreach (Entities.ProjectDB.Output_movement_person_od e in removeEntities)
      {
        this.all_output_movement_person_od.Remove(e);
      }

    }

    #endregion


    #region "Output_movement_vehicle_od:  EntityCollection"

    /// <summary>
    /// Prunes vehicle origin-destination movement entities. The Where lambda captures
    /// currentEntities, so it reads the list as it stands when ToList runs.
    /// </summary>
    private void imp_Remove_entity_with_unsaved_changes(List<Entities.ProjectDB.Output_movement_vehicle_od> currentEntities)
    {
      List<Entities.ProjectDB.Output_movement_vehicle_od> removeEntities = 
          all_output_movement_vehicle_od.Where(e => !currentEntities.Contains(e)).ToList();

      foreach (Entities.ProjectDB.Output_movement_vehicle_od e in removeEntities)
      {
        this.all_output_movement_vehicle_od.Remove(e);
      }

    }

    #endregion


    #region "Output_multisequence_analysis:  EntityCollection"

    /// <summary>
    /// Prunes multisequence analysis entities by the same rule: whatever currentEntities lacks is
    /// dropped.
    /// </summary>
    private void imp_Remove_entity_with_unsaved_changes(List<Entities.ProjectDB.Output_multisequence_analysis> currentEntities)
    {
      List<Entities.ProjectDB.Output_multisequence_analysis> removeEntities = 
          all_output_multisequence_analysis.Where(e => !currentEntities.Contains(e)).ToList();

      foreach (Entities.ProjectDB.Output_multisequence_analysis e in removeEntities)
      {
        this.all_output_multisequence_analysis.Remove(e);
      }

    }

    #endregion


    #region "Output_detailedtable:  EntityCollection"

    /// <summary>
    /// Prunes detailed table entities. For example, with three entities held and an empty
    /// currentEntities list, all three are removed.
    /// </summary>
    private void imp_Remove_entity_with_unsaved_changes(List<Entities.ProjectDB.Output_detailedtable> currentEntities)
    {
      List<Entities.ProjectDB.Output_detailedtable> removeEntities = 
          all_output_detailedtable.Where(e => !currentEntities.Contains(e)).ToList();

      foreach (Entities.ProjectDB.Output_detailedtable e in removeEntities)
      {
        this.all_output_detailedtable.Remove(e);
      }

    }

    #endregion


    #region "Output_site_meteredroundabout:  EntityCollection"

    /// <summary>
    /// Prunes metered roundabout site entities using the same two-step filter-then-remove pass.
    /// </summary>
    private void imp_Remove_entity_with_unsaved_changes(List<Entities.ProjectDB.Output_site_meteredroundabout> currentEntities)
    {
      List<Entities.ProjectDB.Output_site_meteredroundabout> removeEntities = 
          all_output_site_meteredroundabout.Where(e => !currentEntities.Contains(e)).ToList();

      foreach (Entities.ProjectDB.Output_site_meteredroundabout e in removeEntities)
      {
        this.all_output_site_meteredroundabout.Remove(e);
      }

    }

    #endregion


    #region "Output_site_pedestrian:  EntityCollection"

    /// <summary>
    /// Prunes pedestrian site entities. The order of the entities that remain is the collection's
    /// own order, not the order of currentEntities.
    /// </summary>
    private void imp_Remove_entity_with_unsaved_changes(List<Entities.ProjectDB.Output_site_pedestrian> currentEntities)
    {
      List<Entities.ProjectDB.Output_site_pedestrian> removeEntities = 
          all_output_site_pedestrian.Where(e => !currentEntities.Contains(e)).ToList();

      foreach (Entities.ProjectDB.Output_site_pedestrian e in removeEntities)
      {
        this.all_output_site_pedestrian.Remove(e);
      }

    }

    #endregion


    #region "Output_site_pedestrian_annual:  EntityCollection"

    /// <summary>
    /// Prunes annual pedestrian site entities in the same way as the other overloads.
    /// </summary>
    private void imp_Remove_entity_with_unsaved_changes(List<Entities.ProjectDB.Output_site_pedestrian_annual> currentEntities)
    {
      List<Entities.ProjectDB.Output_site_pedestrian_annual> removeEntities = 
          all_output_site_pedestrian_annual.Where(e => !currentEntities.Contains(e)).ToList();

      foreach (Entities.ProjectDB.Output_site_pedestrian_annual e in removeEntities)
      {
        this.all_output_site_pedestrian_annual.Remove(e);
      }

    }

    #endregion


    #region "Output_site_person:  EntityCollection"

    /// <summary>
    /// Prunes person site entities. The snapshot holds references, so removal does not alter the
    /// entity objects themselves.
    /// </summary>
    private void imp_Remove_entity_with_unsaved_changes(List<Entities.ProjectDB.Output_site_person> currentEntities)
    {
      List<Entities.ProjectDB.Output_site_person> removeEntities = 
          all_output_site_person.Where(e => !currentEntities.Contains(e)).ToList();

      foreach (Entities.ProjectDB.Output_site_person e in removeEntities)
      {
        this.all_output_site_person.Remove(e);
      }

    }

    #endregion


    #region "Output_site_person_annual:  EntityCollection"

    /// <summary>
    /// Prunes annual person site entities. This is the last of the nineteen overloads, and it
    /// follows the same rule as the rest.
    /// </summary>
    private void imp_Remove_entity_with_unsaved_changes(List<Entities.ProjectDB.Output_site_person_annual> currentEntities)
    {
      List<Entities.ProjectDB.Output_site_person_annual> removeEntities = 
          all_output_site_person_annual.Where(e => !currentEntities.Contains(e)).ToList();

      foreach (Entities.ProjectDB.Output_site_person_annual e in removeEntities)
      {
        this.all_output_site_person_annual.Remove(e);
      }

    }

    #endregion
  }

  #endregion

}
