/*
 * Rebuilds the network diagram for a movement or assignment display and rearranges the report's
 * FlowDocument sections around it. The old display's popup state is captured. SimpleDisplayFactory
 * makes a new display, which is configured from this fragment's properties and wrapped in a
 * BitmappableBlockUIContainer. Named sections for diagnostic notes, legend footnotes, footnotes,
 * the signal coordination reference, short-lane and movement-class notes are looked up with
 * FindName and inserted, moved or removed through the Blocks of their parent FlowDocument. Unless
 * a user report template already holds the fragments, the old diagram container is swapped for the
 * new one after sectionContainer. Footnotes, legend and signal coordination tables are then
 * filled, the diagram draws its movement classes, the page width grows to fit, and the captured
 * popups are restored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.ReportFragments.AssignReportFragments
{
    /// <summary>
    /// Interaction logic for AssignMovementDisplayFlowDoc.xaml
    /// </summary>
    public partial class AssignMovementDisplayFlowDoc
    {
        #region Create / Refresh Display

        /// <summary>
        /// Can be called again on the same fragment; the diagram is replaced each time and the
        /// section layout is worked out again from the current state of the document.
        /// </summary>
        public void CreateOrRefreshDisplay()
        {
            // Stays null on the first build, so popup restoration at the end is skipped when there
            // was no earlier diagram.
            List < SimpleDisplayLinkPopupInfo > popups = null;

            if ( display != null )
            {
                // Captured before the factory call below overwrites the display field, after which
                // the old diagram is no longer reachable from here.
                popups = display.CapturePopupState();
            }
            else
            {
                // With no current diagram there is no popup state to keep, and
                // DisposeNetworkDisplay is called before a new one is built.
                DisposeNetworkDisplay();
            }


            // True when footnotes and the versions legend are both present or both empty; for
            // example, footnotes present with no legend entries gives false. It is used by the
            // Method column test and by the removal of the footnotes row.
            bool footnotesLegendSameSource;

            if ( IsMovementDisplay )
            {
                // The query is picked from the display's own id, cast to the resource enum.
                query = SimpleDisplayFactory.CreateQueryFunction( (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id );

                footnotesLegendSameSource = MovementDisplayInfo.GetFootnotes(ShowFootnotes: true, movementName: false,routeName: false).Any() == MovementDisplayInfo.GetVersionsLegendSortedDictionary().Any();
                
           
            }
             
            else
            {
                // Non-movement displays always use the queue storage ratio query, and the
                // same-source flag is forced false, so the later tests turn on their other
                // conditions.
                query = SimpleDisplayFactory.CreateQueryFunction( enumSIResourcesMovementDisplays.Movementdisplay_queuestorageratio );
                footnotesLegendSameSource = false;
            }

            // A new display is built on every call, refresh included, from the same id for both
            // kinds; the IsMovementDisplay argument tells the factory which kind to build.
            display = SimpleDisplayFactory.CreateNetworkDisplay( (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, IsMovementDisplay );
            display.HorizontalAlignment = HorizontalAlignment.Left;
            display.MCClass = MCClass;

            // A movement display with a scheme takes its route-as-network choice from the user's
            // route output options. Every other case gets the assignment settings, with the route
            // forced off the network and no sub-network.
            if(IsMovementDisplay && AssignScheme != null)
            {
                display.MovementDisplayInfo = MovementDisplayInfo;
                display.ShowArrivalValues = ShowArrivalValues;
                display.ShowInputValues = ShowInputValues;
                display.ShowRouteAsPartOfNetwork = UserSettingsManager.Options_RouteOutput.IsRouteShownAsPartOfNetwork;
            }
            else
            {
                display.MovementDisplayInfo = MovementDisplayInfo;
                display.ShowArrivalValues = ShowArrivalValues;
                display.ShowInputValues = ShowInputValues;
                display.ForceShowRouteAsPartOfNetwork = false;
                display.NetworkSitesSubNetwork = null;
                display.IsAssignDisplay = true;
                display.isMovementDisplay = IsMovementDisplay;
                
                // Scheme and Network are handed to the display only in this branch, which also
                // covers movement displays that have no scheme.
                display.AssignScheme = AssignScheme;
                display.Network = Network; 
            }       

            // The preferred copy size is taken from the display's size at this point.
            var displayContainer = new BitmappableBlockUIContainer( display )
            {
                PreferredCopySourceWidth = display.Width,
                PreferredCopySourceHeight = display.Height
            };

            #region Diagnostic Notes

            {
                #region diagnostic note

                bool showFootnotesColumn=false;
                // Set whenever a branch below inserts sectionLegendFootnotes, so that section is
                // populated once it has been placed.
                bool showlegendFootnotes = false;
                // Is there a footnote?
                if (IsMovementDisplay == false || MovementDisplayHelper.GetShowFootnotes( (enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id ) == false)
                {
                    // Reached for non-movement displays, or for movement displays whose id has
                    // footnotes turned off. Here the diagnostic notes section is disabled and
                    // hidden, not removed, when it sits in the container's document.
                    if (((FlowDocument)((Section)FindName( "sectionContainer" )).Parent).Blocks.Contains( sectionDiagnosticNotes ))
                    {
                        sectionDiagnosticNotes.IsEnabled = false;
                        sectionDiagnosticNotes.IsVisible = false;
                    }
                    // When the diagnostic column may sit at the right, legend footnotes go after
                    // the legend, or after the container when there is no legend. Otherwise a
                    // cascade of cases further down decides where they go.
                    if (AllowDiagnosticColumnToBeShownAtTheRight())
                    {
                        if ( ((FlowDocument)((Section)FindName( "sectionContainer" )).Parent).Blocks.Contains( sectionLegend ) )
                        {
                            // Diagnostic notes are taken out of the legend's document before
                            // legend footnotes are inserted after sectionLegend.
                            if ( ((FlowDocument)((Section)FindName( "sectionLegend" )).Parent).Blocks.Contains( sectionDiagnosticNotes ) )
                            {
                                 ((FlowDocument)((Section)FindName( "sectionLegend" )).Parent).Blocks.Remove( sectionDiagnosticNotes );
                            }
                            ((FlowDocument) ((Section) FindName( "sectionLegend" )).Parent).Blocks.InsertAfter(this.FindName("sectionLegend") as Block, sectionLegendFootnotes);
                            showlegendFootnotes = true;
                        }
                        else
                        {
                            // With no legend in the container's document, legend footnotes go
                            // after sectionContainer only if diagnostic notes are not already
                            // there. Otherwise nothing is inserted and the flag stays false.
                            if (((FlowDocument)((Section)FindName( "sectionLegendFootnotes" )).Parent).Blocks.Contains( sectionDiagnosticNotes ) == false)
                            {
                                ((FlowDocument)((Section)FindName( "sectionLegendFootnotes" )).Parent).Blocks.InsertAfter( this.FindName( "sectionContainer" ) as Block, sectionLegendFootnotes );
                                showlegendFootnotes = true;
                            }
                        }
                    }
                    else
                    {
                        // If the legend sits in the same document as legend footnotes, only the
                        // signal coordination reference is moved to follow it, and the flag stays
                        // false.
                        if (((FlowDocument)((Section)FindName("sectionLegendFootnotes")).Parent).Blocks.Contains(this.FindName("sectionLegend") as Block))
                        {
                            ((FlowDocument)((Section)FindName("sectionLegendFootnotes")).Parent).Blocks.InsertAfter(this.FindName("sectionLegend") as Block, this.FindName("SignalCoordinationReference") as Block);
                        }
                        else
                        {
                            // The first matching case wins. Footnotes present puts legend
                            // footnotes after diagnostic notes. Failing that, diagnostic notes
                            // present puts them after the container without setting the flag.
                            // Failing that, they go after the legend if there is one, and after
                            // the container if not.
                            if (MovementDisplayInfo.GetFootnotes(ShowFootnotes:true, movementName: false, routeName: false).Any())
                            {
                                ((FlowDocument)((Section)FindName("sectionContainer")).Parent).Blocks.InsertAfter(this.FindName("sectionDiagnosticNotes") as Block, sectionLegendFootnotes);
                                showlegendFootnotes = true;
                            }
                            else if (((FlowDocument)((Section)FindName("sectionContainer")).Parent).Blocks.Contains(sectionDiagnosticNotes))
                            {
                                ((FlowDocument)((Section)FindName("sectionContainer")).Parent).Blocks.InsertAfter(this.FindName("sectionContainer") as Block, sectionLegendFootnotes);
                            }
                            else if (((FlowDocument)((Section)FindName("sectionContainer")).Parent).Blocks.Contains(sectionLegend))
                            {
                                ((FlowDocument)((Section)FindName("sectionLegend")).Parent).Blocks.InsertAfter(this.FindName("sectionLegend") as Block, sectionLegendFootnotes);
                                showlegendFootnotes = true;
                            }
                            else
                            {
                                ((FlowDocument)((Section)FindName("sectionContainer")).Parent).Blocks.InsertAfter( this.FindName( "sectionContainer" ) as Block, sectionLegendFootnotes );
                                showlegendFootnotes = true;
                            }
                        }

                       
                    }
                }
                else
                {

                    // Reached only for movement displays whose id shows footnotes. The same
                    // cascade runs, but every inserting case sets the flag, and diagnostic notes
                    // are removed afterwards. In the first test of the cascade, && binds before
                    // ||, and IsMovementDisplay is true here, so that case turns on whether any
                    // footnotes are returned.
                    if (((FlowDocument)((Section)FindName( "sectionLegendFootnotes" )).Parent).Blocks.Contains( this.FindName( "sectionLegend" )  as Block ))
                    {
                        ((FlowDocument)((Section)FindName( "sectionLegendFootnotes" )).Parent).Blocks.InsertAfter( this.FindName( "sectionLegend" ) as Block, this.FindName( "SignalCoordinationReference" ) as Block );
                    }
                    else
                    {
                        // Show the Method 1, Method 2 ... column if Footnotes are Visible
                        if (!footnotesLegendSameSource && IsMovementDisplay == false || MovementDisplayInfo.GetFootnotes(ShowFootnotes:true,movementName:false,routeName:false).Any())
                        {
                            ((FlowDocument)((Section)FindName( "sectionLegendFootnotes" )).Parent).Blocks.InsertAfter( this.FindName( "sectionDiagnosticNotes" ) as Block, sectionLegendFootnotes );
                            showlegendFootnotes = true;
                        }
                        else if (((FlowDocument)((Section)FindName( "sectionLegendFootnotes" )).Parent).Blocks.Contains( sectionDiagnosticNotes ))
                        {
                            ((FlowDocument)((Section)FindName( "sectionLegendFootnotes" )).Parent).Blocks.InsertAfter( this.FindName( "sectionContainer" ) as Block, sectionLegendFootnotes );
                            showlegendFootnotes = true;
                        }
                        else if (((FlowDocument)((Section)FindName( "sectionLegendFootnotes" )).Parent).Blocks.Contains( sectionLegend ))
                        {
                            ((FlowDocument)((Section)FindName( "sectionLegend" )).Parent).Blocks.InsertAfter( this.FindName( "sectionLegend" ) as Block, sectionLegendFootnotes );
                            showlegendFootnotes = true;
                        }
                        else
                        {
                            ((FlowDocument)((Section)FindName( "sectionLegendFootnotes" )).Parent).Blocks.InsertAfter( this.FindName( "sectionContainer" ) as Block, sectionLegendFootnotes );
                            showlegendFootnotes = true;
                        }
                    }


                    // In this branch diagnostic notes are removed entirely, not just hidden as in
                    // the first branch. The null check covers a section that an earlier refresh
                    // already detached.
                    if (((FlowDocument)((Section)FindName( "sectionDiagnosticNotes" )).Parent) != null)
                    {
                        ((FlowDocument)((Section)FindName( "sectionDiagnosticNotes" )).Parent).Blocks.Remove( sectionDiagnosticNotes );
                    }
                }

                

                if (showlegendFootnotes)
                {
                    // Filled here as soon as it is placed; it is filled again near the end, after
                    // its enabled and visible flags are set.
                    populateLegendFootnotes();
                }

                #endregion

                #region Footnotes

                // Is the Footnotes Row added but we no longer need it. If so, remove it.
                if (((FlowDocument)((Section)FindName("sectionLegendFootnotes")).Parent) != null)
                {
                    // Given the same-source flag from the top, the footnotes row stays only for a
                    // movement display that has footnotes but no versions legend entries; every
                    // other case removes it.
                    if (footnotesLegendSameSource || IsMovementDisplay == false || MovementDisplayInfo.GetFootnotes(ShowFootnotes:true, movementName: false, routeName: false).Any() == false)
                    {
                        // Remove the row
                        ((FlowDocument)((Section)FindName("sectionLegendFootnotes")).Parent).Blocks.Remove(sectionFootnotes); 
                    }
                } 
                #endregion

                #region Constant Notes

                // The signal coordination reference is removed and then inserted right after
                // legend footnotes, so it follows them wherever the steps above placed them.
                if (((FlowDocument)((Section)FindName( "sectionLegendFootnotes" )).Parent) != null)
                {
                    if (((FlowDocument)((Section)FindName( "sectionLegendFootnotes" )).Parent).Blocks.Contains( SignalCoordinationReference ))
                    {
                        ((FlowDocument)((Section)FindName( "sectionLegendFootnotes" )).Parent).Blocks.Remove( SignalCoordinationReference );
                    }
                    ((FlowDocument)((Section)FindName("sectionLegendFootnotes" )).Parent).Blocks.InsertAfter(
                        sectionLegendFootnotes,
                        SignalCoordinationReference);
                }

                
                #endregion

                #region Short Lane

                // The short-lane note applies only to non-movement displays on a network that
                // includes short lanes in the queue storage ratio. The section is added after
                // sectionMCInfo if not already there and gets the "included" text.
                bool showShortLaneNote = Network.IsShortlaneQueueStorageRatioIncl && IsMovementDisplay == false;
                if (showShortLaneNote)
                    {
                        if (((FlowDocument) ((Section) FindName( "sectionMCInfo" )).Parent).Blocks.Contains( this.FindName( "shortLaneSection" ) as Block ) == false)
                        {
                            ((FlowDocument) ((Section) FindName( "sectionMCInfo" )).Parent).Blocks.InsertAfter( this.FindName( "sectionMCInfo" ) as Block, this.FindName( "shortLaneSection" ) as Block );
                        }
                        ((Run) FindName( "shortLaneIncluded" )).Text = TryFindResource( "movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio" ) as String;
                    }
                    else
                    {
                        // When the test above fails but the display's resource is the queue
                        // storage ratio, the section is still shown, with the "not included" text;
                        // any other display has it removed if present.
                        if (MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratio")
                        {
                            // A null parent means the section is detached, so only then is it
                            // inserted after sectionMCInfo.
                            if (((FlowDocument) ((Section) FindName( "shortLaneSection" )).Parent) == null)
                            {
                                //Part of layout for 'big' display
                                ((FlowDocument) ((Section) FindName( "sectionMCInfo" )).Parent).Blocks.InsertAfter( this.FindName( "sectionMCInfo" ) as Block, this.FindName( "shortLaneSection" ) as Block );
                            }
                            ((Run) FindName( "shortLaneIncluded" )).Text = TryFindResource( "movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio" ) as String;
                        }
                        else if (((FlowDocument) ((Section) FindName( "sectionMCInfo" )).Parent).Blocks.Contains( this.FindName( "shortLaneSection" ) as Block ))
                        {
                            ((FlowDocument) ((Section) FindName( "sectionMCInfo" )).Parent).Blocks.Remove( this.FindName( "shortLaneSection" ) as Block );
                        }
                    }

                


                #endregion
            }


            #endregion

            // The not-applicable movement class note is added only when the new display reports
            // such a class and this is a movement display; otherwise it is removed if present.
            if (display.HasNAMovClass && IsMovementDisplay)
            {
                if (((FlowDocument) ((Section) FindName( "sectionMCInfo" )).Parent).Blocks.Contains( this.FindName( "sectionNAMCInfo" ) as Block ) == false)
                {
                    ((FlowDocument) ((Section) FindName( "sectionMCInfo" )).Parent).Blocks.InsertAfter( this.FindName( "sectionMCInfo" ) as Block, this.FindName( "sectionNAMCInfo" ) as Block );
                }
            }
            else if (((FlowDocument) ((Section) FindName( "sectionMCInfo" )).Parent).Blocks.Contains( this.FindName( "sectionNAMCInfo" ) as Block ))
            {
                ((FlowDocument) ((Section) FindName( "sectionMCInfo" )).Parent).Blocks.Remove( this.FindName( "sectionNAMCInfo" ) as Block );
            }

             

                   



            // Runs after the sections are placed and before the diagram container is inserted.
            CreateLegend();
           


            // Insert the changes into the sectionContainer. [but (v.Important!), only if we don't have a UserReportTemplate, in
            // which case the fragments will already be in the tree]
            if (UserRepTemplateReportFragment == null)
            {
                // The container of the previous diagram is taken out before the new one is added.
                var previousContainer = insertedDisplayContainer;
                // The old container can sit directly in a FlowDocument or inside a Section,
                // depending on which path below inserted it, so both parent types are checked.
                if (previousContainer != null)
                {
                    var previousDocument = previousContainer.Parent as FlowDocument;
                    var previousSection = previousContainer.Parent as Section;
                    if (previousDocument != null)
                    {
                        previousDocument.Blocks.Remove( previousContainer );
                    }
                    else if (previousSection != null)
                    {
                        previousSection.Blocks.Remove( previousContainer );
                    }
                }

                // If sectionContainer is attached to a document, the diagram goes after it as a
                // sibling; if it is detached, the diagram goes inside it.
                if (((Section)FindName("sectionContainer")).Parent != null)
                {
                    ((FlowDocument)((Section)FindName("sectionContainer")).Parent).Blocks.InsertAfter((Block)FindName("sectionContainer"), displayContainer);
                }
                else
                {
                    sectionContainer.Blocks.Add( displayContainer );
                }
                // Remembered so the next refresh can take this container out before adding its
                // replacement.
                insertedDisplayContainer = displayContainer;

                // The assignment sets IsEnabled to true and yields true, so IsVisible also ends up
                // true.
                sectionContainer.IsVisible |=
                sectionContainer.IsEnabled = true;
            }

            // Set visibility of components. Some may override the flags just set.
            EnableSummaryTables();


            #region Legend

            // The legend is hidden when a user template turns it off while it is visible, or when
            // there is neither an assigned nor a fixed OD route scheme. For example, a template
            // with LegendVisible true but no route schemes still hides it.
            bool hideLegend = false;

            // if the user has setup display flow doc, use UserSettings for Legend
            hideLegend = UserRepTemplateReportFragment != null
                      && UserRepTemplateReportFragment.LegendVisible == false && sectionLegend.IsVisible;

            // Hide legend if no route scheme used
            hideLegend |= AssignSchemeODAssignedRoutes == null && AssignSchemeODFixedRoutes == null;

            if (hideLegend)
            {
                // Removal goes through the legend-footnotes section's document, so nothing is
                // removed while that section is detached.
                if (((FlowDocument)((Section)FindName("sectionLegendFootnotes")).Parent) != null)
                {
                    ((FlowDocument) ((Section) FindName( "sectionLegendFootnotes" )).Parent).Blocks.Remove(sectionLegend); 
                }
            }
            
            // True when footnotes are shown inline rather than as endnotes and the new display
            // collected at least one footnote.
            bool legendFootnoteUsingNonAssignSource = UserSettingsManager.Options_Report.ShowFootnotesInDiagramsAsEndnotes == false && display.fnDict.Any();
            // Footnotes need legend-and-footnotes on and endnotes off; non-movement displays also
            // need footnotes of their own. Visibility also needs at least one entry, so an empty
            // fnDict leaves the section enabled but hidden.
            sectionFootnotes.IsEnabled = UserSettingsManager.Options_Report.IncludeLegendAndFootnotes && UserSettingsManager.Options_Report.ShowFootnotesInDiagramsAsEndnotes == false && (IsMovementDisplay || legendFootnoteUsingNonAssignSource);
            sectionFootnotes.IsVisible = sectionFootnotes.IsEnabled && display.fnDict.Count > 0;
          

            // Legend footnotes depend only on the legend-and-footnotes option and are visible
            // exactly when enabled.
            sectionLegendFootnotes.IsEnabled = UserSettingsManager.Options_Report.IncludeLegendAndFootnotes;
            sectionLegendFootnotes.IsVisible = sectionLegendFootnotes.IsEnabled;
            #endregion

            // Both are filled after the enabled and visible flags above are set.
            populateFootnotes();
            populateLegendFootnotes();

            #region SignalCoordinationReference

            // For movement displays the reference block is taken out of the container's document
            // and the table is built against this fragment. Then, if legend footnotes are
            // attached, their document is tried first. Failing that, the first of the legend,
            // diagnostic notes, constant notes and container sections that has a document parent
            // decides, and the table is built into that document only if it holds
            // SignalCoordinationReference.
            if (IsMovementDisplay)
            {
                ((FlowDocument)((Section)FindName("sectionContainer")).Parent).Blocks.Remove( SignalCoordinationReference );
                AlroVex.SI.Data.MovementDisplayHelper.CreateSignalCoordRefTable(this);

                if (((FlowDocument)((Section)FindName("sectionLegendFootnotes")).Parent) != null)
                {
                    if (((FlowDocument)((Section)FindName("sectionLegendFootnotes")).Parent).Blocks.Contains(SignalCoordinationReference))
                    {
                        AlroVex.SI.Data.MovementDisplayHelper.CreateSignalCoordRefTable(((FlowDocument)((Section)FindName("sectionLegendFootnotes")).Parent));
                    }
                    else if (((FlowDocument)((Section)FindName("sectionLegend")).Parent) != null)
                    {
                        if (((FlowDocument)((Section)FindName("sectionLegend")).Parent).Blocks.Contains(SignalCoordinationReference))
                        {
                            AlroVex.SI.Data.MovementDisplayHelper.CreateSignalCoordRefTable(((FlowDocument)((Section)FindName("sectionLegend")).Parent));
                        }
                    }
                    else if (((FlowDocument)((Section)FindName("sectionDiagnosticNotes")).Parent) != null)
                    {
                        if (((FlowDocument)((Section)FindName("sectionDiagnosticNotes")).Parent).Blocks.Contains(SignalCoordinationReference))
                        {
                            AlroVex.SI.Data.MovementDisplayHelper.CreateSignalCoordRefTable(((FlowDocument)((Section)FindName("sectionDiagnosticNotes")).Parent));
                        }
                    }
                    else if (((FlowDocument)((Section)FindName("sectionConstantNotes")).Parent) != null)
                    {
                        if (((FlowDocument)((Section)FindName("sectionConstantNotes")).Parent).Blocks.Contains(SignalCoordinationReference))
                        {
                            AlroVex.SI.Data.MovementDisplayHelper.CreateSignalCoordRefTable(((FlowDocument)((Section)FindName("sectionConstantNotes")).Parent));
                        }
                    }
                    else if (((FlowDocument)((Section)FindName("sectionContainer")).Parent) != null)
                    {
                        if (((FlowDocument)((Section)FindName("sectionContainer")).Parent).Blocks.Contains(SignalCoordinationReference))
                        {
                            AlroVex.SI.Data.MovementDisplayHelper.CreateSignalCoordRefTable(((FlowDocument)((Section)FindName("sectionContainer")).Parent));
                        }
                    }
                    else if (((FlowDocument)((Section)FindName("sectionLegendFootnotes")).Parent) != null)
                    {
                        if (((FlowDocument)((Section)FindName("sectionLegendFootnotes")).Parent).Blocks.Contains(SignalCoordinationReference))
                        {
                            AlroVex.SI.Data.MovementDisplayHelper.CreateSignalCoordRefTable(((FlowDocument)((Section)FindName("sectionLegendFootnotes")).Parent));
                        }
                    }
                }
                else
                {
                    // With legend footnotes detached, the table is built only against this
                    // fragment.
                    AlroVex.SI.Data.MovementDisplayHelper.CreateSignalCoordRefTable(this);
                }
            }


            #endregion


            // Called after every section is in place and the footnotes are filled.
            display.DisplayMC( this );

            // A NaN minimum means none is set yet, so the diagram width is used as is. Otherwise
            // 50 is added for margins; for example, a minimum of 600 with a 700-wide diagram gives
            // 750, while a minimum of 800 stays 800.
            MinPageWidth = double.IsNaN(MinPageWidth) ? display.Width : Math.Max( MinPageWidth, display.Width + 50 ); // 50 counting margins in diagram/table/legend sections
            // MCClass 0 selects the midblock flows note; any other value selects the approach
            // flows note.
            movementClassMessage.Text = (MCClass == 0) ? TryFindResource("noteMCClassMidblockFlows") as string : TryFindResource("noteMCClassApproachFlows") as string;

            // Restore popup states
            if ( popups != null && display != null)
            {
                // Popups captured from the old diagram are recreated on the new one.
                display.CreatePopupDisplayBlueText(this, popups, true);
            }

           
        }


        #endregion
    }
}
