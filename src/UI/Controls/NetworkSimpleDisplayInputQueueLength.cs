/*
 * Shows the input queue space of the currently selected movement class on the network display's
 * links, in place of modelled output results. For each leg, the code gathers the class's possible
 * and existing OD entries from movements that start at that leg. A single shared queue space is
 * shown with up to two decimals, differing values show "...", and a leg with none of the class
 * shows "NA". Internal links handle two legs at once and external links handle one. Both kinds
 * register any superscript text as a footnote, while movement output text is left blank and arrows
 * are gray.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;

using CommunityToolkit.Mvvm.ComponentModel;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;

using System.Windows.Media;
using AlroVex.SI.UI.Resources;

namespace AlroVex.SI.UI.Controls
{
	class NetworkSimpleDisplayInputQueueLength : NetworkDisplay
  {
    #region Properties

    public override bool ShowPedMovements => false;

    #endregion


    #region Methods

    public NetworkSimpleDisplayInputQueueLength()
    {
    }

    /// <summary>
    /// Leg1's value goes to exitLinkControl and Leg2's value goes to approachLinkControl; the
    /// movement and leg output arguments are not read here.
    /// </summary>
    protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl,
                                                       SimpleDisplayNodeCurvedLink exitLinkControl,
                                                       object movement1Output,
                                                       object movement2Output,
                                                       Output_leg leg1Output,
                                                       Output_leg leg2Output,
                                                       NetworkLegConnection connection,
                                                       object movementMC1Output,
                                                       object movementMC2Output
                                                      )
    {
      Leg Leg1 = connection.NetworkLeg1.Leg;
      Leg Leg2 = connection.NetworkLeg2.Leg;
      bool leg1AllEqual = true;
      bool leg2AllEqual = true;
      // HasMC starts from whether the leg has any movements at all and is cleared below when none
      // of them has an entry for MCClass. AllEqual starts true, so a leg without movements falls
      // through to "NA" rather than "...".
      bool leg1HasMC = Leg1.SortedExistingMovVehODs.Count() > 0;
      bool leg2HasMC = Leg2.SortedExistingMovVehODs.Count() > 0;
      float leg1QueueSpace = 0f;
      float leg2QueueSpace = 0f;

      // When the leg has no movements at all, it has no class either, so the link shows "NA".
      if (Leg1.SortedExistingMovVehODs.Count() > 0)
      {
        // Sorting by descending Queue_space makes the first element the largest value; the query
        // is deferred, so FirstOrDefault and All each run it again.
        var mov1s = Leg1.SortedExistingMovVehODs.Where(m => m.Origin == Leg1.Orientation)
                        .SelectMany(mov => mov.CurrentVersionMovementVehicleODMCs)
                        .Where(i => i.MC_class == MCClass && i.IsPossibleAndExisting)
                        .OrderByDescending(o => o.Queue_space);
        var movementMC1OutputData = mov1s is null ? null : mov1s.FirstOrDefault(m => m.MC_class == MCClass);
        if (movementMC1OutputData is not null)
        {
          // Every entry is compared with the largest value: 12.5 and 12.5 show "12.5", while 12
          // and 8 clear leg1AllEqual and the link shows "...".
          if (mov1s.All(mv => mv.Queue_space == movementMC1OutputData.Queue_space))
          {
            leg1QueueSpace = movementMC1OutputData.Queue_space;
          }
          else
          {
            leg1AllEqual = false;
          }
        }
        else
        {
          leg1HasMC = false;
        }
      }

      if (Leg2.SortedExistingMovVehODs.Count() > 0)
      {
        var mov2s = Leg2.SortedExistingMovVehODs.Where(m => m.Origin == Leg2.Orientation)
                        .SelectMany(mov => mov.CurrentVersionMovementVehicleODMCs)
                        .Where(i => i.MC_class == MCClass && i.IsPossibleAndExisting)
                        .OrderByDescending(o => o.Queue_space);
        var movementMC2OutputData = mov2s is null ? null : mov2s.FirstOrDefault(m => m.MC_class == MCClass);
        if (movementMC2OutputData is not null)
        {
          // Same rule as for Leg1, applied to the approach side.
          if (mov2s.All(mv => mv.Queue_space == movementMC2OutputData.Queue_space))
          {
            leg2QueueSpace = movementMC2OutputData.Queue_space;
          }
          else
          {
            leg2AllEqual = false;
          }
        }
        else
        {
          leg2HasMC = false;
        }
      }

      // With differing values no single number applies, so the text is not offered as a button.
      if (!leg1AllEqual)
      {
        exitLinkControl.Text = "...";
        exitLinkControl.IsTextButton = false;
      }
      else
      {
        // The "0.0#" format keeps at least one decimal and at most two, so 12 gives "12.0" and
        // 3.456 gives "3.46". The popup is enabled only when a value exists.
        exitLinkControl.Text = leg1HasMC ? leg1QueueSpace.ToString("0.0#") : "NA";
        exitLinkControl.IsTextButton = exitLinkControl.PopupButtonEnabled = leg1HasMC;
      }

      if (!leg2AllEqual)
      {
        approachLinkControl.Text = "...";
        approachLinkControl.IsTextButton = false;
      }
      else
      {
        approachLinkControl.Text = leg2HasMC ? leg2QueueSpace.ToString("0.0#") : "NA";
        approachLinkControl.IsTextButton = approachLinkControl.PopupButtonEnabled = leg2HasMC;
      }

      // Superscript text on either link is added to fnDict so that the display's footnotes match
      // the marks shown.
      if (!string.IsNullOrEmpty(approachLinkControl.SuperRunText))
      {
        addFootnote(fnDict, approachLinkControl.SuperRunText);
      }

      if (!string.IsNullOrEmpty(exitLinkControl.SuperRunText))
      {
        addFootnote(fnDict, exitLinkControl.SuperRunText);
      }
    }

    protected override void SetExternalLinkControlText(NetworkLeg networkLeg,
                                                       object movement2Output,
                                                       SimpleDisplayLinkCanvas approachLinkControl,
                                                       object movementMC2Output
                                                      )
    {
      // Links flagged NotInRoute are skipped and keep whatever text they already have.
      if (!approachLinkControl.NotInRoute)
      {
        // Same selection as for internal links, taken from the one leg that feeds this approach.
        var legMovementMCs = networkLeg.Leg.SortedExistingMovVehODs.Where(m => m.Origin == networkLeg.Leg.Orientation)
                                       .SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs)
                                       .Where(i => i.MC_class == MCClass && i.IsPossibleAndExisting)
                                       .OrderByDescending(o => o.Queue_space);
        var movementMC1Output = legMovementMCs is null ? null : legMovementMCs.FirstOrDefault(m => m.MC_class == MCClass);

        // All entries share one queue space, so that value is shown; PopupButtonEnabled is left as
        // it was.
        if (movementMC1Output is not null && legMovementMCs.All(mv => mv.Queue_space == movementMC1Output.Queue_space))
        {
          approachLinkControl.Text = movementMC1Output is null ? "NA" : movementMC1Output.Queue_space.ToString("0.0#");
          approachLinkControl.IsTextButton = true;
        }
        else if (movementMC1Output is null)
        {
          approachLinkControl.Text = "NA";
          approachLinkControl.IsTextButton = true;
          approachLinkControl.PopupButtonEnabled = false;
        }
        else
        {
          // Entries differ, so "..." is shown and is not clickable.
          approachLinkControl.Text = "...";
          approachLinkControl.IsTextButton = false;
        }

        if (!string.IsNullOrEmpty(approachLinkControl.SuperRunText))
        {
          addFootnote(fnDict, approachLinkControl.SuperRunText);
        }
      }
    }

    public override bool PopupsEnabled()
    {
      return true;
    }

    public override bool HighlightsEnabled()
    {
      return false;
    }

    /// <summary>
    /// Block 1 is used only when neither Route nor Routes is set; any route selection uses block 2.
    /// </summary>
    public override void DisplayMC(FlowDocument doc)
    {
      if (Route == null)
      {
        if (Routes == null)
        {
          AddMCTextBlock(1, doc);
        }
        else
        {
          AddMCTextBlock(2, doc);
        }
      }
      else
      {
        AddMCTextBlock(2, doc);
      }
    }

    public override string GetInputMovementODMCTextValue(Movement_vehicle_od_mc movementODMCInput)
    {
      // Input movement-class entries show their queue space in the same "0.0#" format as the
      // links.
      return movementODMCInput.Queue_space.ToString("0.0#");
    }

    /// <summary>
    /// Output values are blanked so that only the input queue data appears.
    /// </summary>
    public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
    {
      return "";
    }

    public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
    {
      return "";
    }

    /// <summary>
    /// All arrows share one neutral colour because no result is being graded.
    /// </summary>
    public override System.Windows.Media.Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
    {
      return System.Windows.Media.Brushes.Gray;
    }

    public override System.Windows.Media.Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
    {
      return System.Windows.Media.Brushes.Gray;
    }
    #endregion


    #region Properties

    public override string GetPopupTitle()
    {
      // TryFindResource gives null when the key is missing, so the title would then be null.
      return (string)TryFindResource("reportSimpleDisplayPopupTitleQueueLength");
    }

    #endregion
  }
}
