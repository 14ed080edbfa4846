/*
 * Builds the pedestrian timing table of a network report as a flow document. For each network site
 * it writes a site header row, then a header row for each leg that has signalised pedestrian
 * movements, then one row of timing values for each pedestrian movement on that leg, and finally a
 * diagonal crossing block if the site's output has one. CreateDocumentContent does all of this and
 * rebuilds the table from scratch when the assigned scheme, the report template fragment or the
 * leg order setting changes. Footnote keys gathered while rows are filled go into a sorted
 * dictionary, which becomes the footnote table at the end if footnotes are visible.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;


namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
	public partial class AssignNetworkSiteCCGPedTimingDataFlowDoc : BaseNetworkCCGOutputFlowDocument
	{
		/// <summary>
		/// Number format string used for every timing value in the table; it is read once in the
		/// constructor and not updated anywhere else here.
		/// </summary>
		string _formatTimingResults;


		public AssignNetworkSiteCCGPedTimingDataFlowDoc( ) : base()
		{
			// The format is taken before InitializeComponent, so it is already set if any content
			// is built while the XAML loads.
			_formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

			InitializeComponent();
		}


		protected override void AssignSchemePropertyChanged( DependencyPropertyChangedEventArgs args )
		{
			// The handler is removed before the base class switches schemes, so reassigning a
			// scheme never leaves a second subscription behind. Without this, each change would
			// add another handler and the table would be rebuilt once per extra handler.
			if( args.OldValue != null )
			{
				UserSettingsManager.Options_LegOrder_Changed -= new System.EventHandler( UserSettingsManager_Show_Road_Names_Changed );
			}

			base.AssignSchemePropertyChanged( args );

			if( args.NewValue != null )
			{
				// The handler is only attached when a scheme is present, so a cleared scheme stops
				// rebuilds on leg order changes.
				UserSettingsManager.Options_LegOrder_Changed += new System.EventHandler( UserSettingsManager_Show_Road_Names_Changed );
			}
		}


		protected override void UserReportTemplateReportFragmentPropertyChanged( DependencyPropertyChangedEventArgs args )
		{
			base.UserReportTemplateReportFragmentPropertyChanged( args );
			// The base call runs first so that the template fragment is current when the rebuild
			// reads its FootnotesVisible value.
			CreateDocumentContent();
		}


		private void UserSettingsManager_Show_Road_Names_Changed( object sender, System.EventArgs e )
		{
			// Fires on leg order changes (see the subscription above) and rebuilds because legs
			// are sorted by those user settings.
			CreateDocumentContent();
		}


		private void UserSettingsManager_StandardReportFragmentSettingsChanged( object sender, System.EventArgs e )
		{
			CreateDocumentContent();
		}


		protected override void CreateDocumentContent()
		{
			const int columns = 14;

			// Without a scheme or its network output there is nothing to list, and the existing
			// rows are left as they were.
			if( AssignScheme == null || AssignScheme.NetworkOutput == null )
			{
				return;
			}

			// Collects footnote key to footnote text for this build. SortedDictionary orders the
			// footnotes by key string, so "1" is listed before "2" whatever order the rows raised
			// them in.
			var dict = new SortedDictionary<string, string>();

			// The crossing speed header unit follows the network's unit system, using the US
			// string for US networks and the metric string otherwise.
			if( NetworkCCG.Network.Units == (int)enumUnits.US )
				runCrossingSpeed.Text = TryFindResource( "unitstring_Ft_S" ) as string;
			else
				runCrossingSpeed.Text = TryFindResource( "unitstring_M_S" ) as string;

			// When every site is a signalised site that has running movement pedestrians and only
			// zebra movement pedestrians, there are no rows to show. This also holds when the site
			// list is empty, since All returns true on an empty sequence.
			if( NetworkCCG.SortedNetworkSites.All( s => s.Site.IsSignals &&
			                                            s.Site.HasRunningMovementPeds &&
			                                            s.Site.HasZebraMovementPedsOnly ) )
			{
				// Both the table block and its footnotes block are taken out of the document, and
				// the method returns before the rows are cleared.
				Blocks.Remove( PedestrianTimingData );
				Blocks.Remove( PedestrianTimingDataFootnotes );
				return;
			}

			// Refresh the table:
			tablerowgroupPedestrianTimingDataOutput.Rows.Clear();

			// If only some sites match the same condition, they are skipped one at a time here
			// rather than hiding the whole table.
			foreach( NetworkSite site in NetworkCCG.SortedNetworkSites )
			{
				if( site.Site.IsSignals && site.Site.HasRunningMovementPeds && site.Site.HasZebraMovementPedsOnly )
					continue;

				var siteRow = new TableRow();

				// The site header cell spans every column of the table, so it reads as a section
				// title above that site's rows.
				TableCell siteNameCell = createSiteNameCell( site.Site );
				siteNameCell.ColumnSpan = tablePedestrianTimingData.Columns.Count;
				siteNameCell.Padding = new Thickness( 0, 3, 0, 3 );
				siteRow.Cells.Add( siteNameCell );

				tablerowgroupPedestrianTimingDataOutput.Rows.Add( siteRow );

				// Holds the per-site results that the movement rows and the diagonal block are
				// read from.
				var myOutput = AssignScheme.GetNetworkSiteOutputset( site );

				// Legs come in the user's report order, starting leg and pairing choice, and legs
				// without a signalised pedestrian movement get no header row.
				foreach( var leg in site.Site.SortedLegs_Sort_By_User_Settings(
									    UserSettingsManager.Options_Interface
                                                           .LegOrderInReports,
									    UserSettingsManager.Options_Interface
									                       .StartingLegInReports,
									    UserSettingsManager.Options_Interface
									                       .PairLegsTogetherInReports )
									     .Where( leg => leg.HasSignalisedPedMov ) )
				{
					var legRow = new TableRow();
					// Leg header rows use the alternate row background to set them apart from the
					// movement rows beneath them.
					legRow.Background = TryFindResource( "outputReportBrushTableRowAlternBackground" ) as Brush;

					// The text is the orientation label found by resource key, then a colon, then
					// the leg name. If the key is not found, string.Format writes the null as
					// empty text, giving ": Name".
					TableCell legCell = new TableCell( new Paragraph(
						new Run(
							string.Format( "{0}: {1}",
							               TryFindResource( "enumLegOrientation_" +
							                             leg.Orientation.ToString() ),
							               leg.Name ) ) ) );

					legCell.Padding = new Thickness( 0, 3, 0, 3 );
					legCell.ColumnSpan = tablePedestrianTimingData.Columns.Count;

					legRow.Cells.Add( legCell );
					tablerowgroupPedestrianTimingDataOutput.Rows.Add( legRow );


					// Only output movements whose pedestrian movement belongs to this leg's set of
					// possible and existing signalised movements are listed under the leg.
					foreach( var outputPedMov in myOutput.SortedOutputMovementPeds
					                              .Where( o => leg.SortedPossibleAndExistingMovementPeds_ForSignalised
					                                              .Contains( o.Movement_ped ) ) )
					{
						var row = new TableRow();

						// Stays empty unless the second clearance is programmed, so normal values
						// get no superscript.
						string fnKey = "";

						// Cells are appended in the table's column order: id, crossing type,
						// speed, minimum walk, minimum clearance, clearance 1, clearance 2,
						// minimum green, maximum green, actuation, walk extension, high priority,
						// start loss and end gain.
						row.Cells.Add( createValueCell( outputPedMov.Movement_ped.Display_id, TextAlignment.Left ) );

						// Each crossing type value selects a label resource. Type 3 also uses
						// Stage_no to choose between the stage 1 label (0) and the stage 2 label
						// (1).
						if( (int)outputPedMov.Type == 1 )
						{
							row.Cells.Add( createValueCell(
								               TryFindResource( "reportPedestrianAnalysisCrossingTypeFull" ) as
									               string, TextAlignment.Center ) );
						}
						else if( (int)outputPedMov.Type == 2 )
						{
							row.Cells.Add( createValueCell(
								               TryFindResource( "reportPedestrianAnalysisCrossingTypeSlip" ) as
									               string, TextAlignment.Center ) );
						}
						else if( (int)outputPedMov.Type == 3 )
						{
							if( outputPedMov.Stage_no == 0 )
							{
								row.Cells.Add( createValueCell(
									               TryFindResource( "reportPedestrianAnalysisCrossingTypeStage1" ) as
										               string, TextAlignment.Center ) );
							}
							else if( outputPedMov.Stage_no == 1 )
							{
								row.Cells.Add( createValueCell(
									               TryFindResource( "reportPedestrianAnalysisCrossingTypeStage2" ) as
										               string, TextAlignment.Center ) );
							}
						}
						else if( (int)outputPedMov.Type == 4 )
						{
							row.Cells.Add( createValueCell(
								               TryFindResource( "reportPedestrianAnalysisCrossingTypeDiagonal" ) as
									               string, TextAlignment.Center ) );
						}

						// Speed always shows one decimal place, whatever the timing format; for
						// example 1.234 becomes "1.2".
						row.Cells.Add( createValueCell( outputPedMov.Movement_ped.Crossing_speed.ToString( "F1" ), TextAlignment.Center ) );
						row.Cells.Add( createValueCell( outputPedMov.Movement_ped.Minimum_walk_time.ToString(
							                               _formatTimingResults ), TextAlignment.Center ) );
						row.Cells.Add( createValueCell( outputPedMov.Movement_ped.Minimum_clearance_time.ToString(
							                               _formatTimingResults ), TextAlignment.Center ) );

						// Clearance 1 shows "Prog" unless it is user set. If the minimum green is
						// also user set, the cell shows the minimum green minus the minimum walk
						// instead. For example, a minimum green of 10 and a minimum walk of 6 show
						// 4 in the timing format.
						if( !outputPedMov.Movement_ped.Clearance1_time_user )
						{
							row.Cells.Add( createValueCell( "Prog", TextAlignment.Center ) );
						}
						else if( outputPedMov.Movement_ped.Minimum_green_time_user )
						{
							row.Cells.Add( createValueCell( (outputPedMov.Movement_ped.Minimum_green_time -
							                                 outputPedMov.Movement_ped.Minimum_walk_time).ToString(
								                               _formatTimingResults ), TextAlignment.Center ) );
						}
						else
						{
							row.Cells.Add( createValueCell( outputPedMov.Movement_ped.Clearance1_time.ToString(
								                               _formatTimingResults ), TextAlignment.Center ) );
						}

						// Options 1 and 2 show "Prog" with a superscript footnote marker matching
						// the option number, and they register that footnote once per build. Any
						// other option shows the stored value with no marker.
						if( outputPedMov.Movement_ped.Clearance2_time_option == 1 )
						{
							fnKey = "1";
							addFootnote( dict, fnKey );
							row.Cells.Add( createRightSuperscriptCell( fnKey, "Prog", TextAlignment.Center ) );
						}
						else if( outputPedMov.Movement_ped.Clearance2_time_option == 2 )
						{
							fnKey = "2";
							addFootnote( dict, fnKey );
							row.Cells.Add( createRightSuperscriptCell( fnKey, "Prog", TextAlignment.Center ) );
						}
						else
						{
							row.Cells.Add( createRightSuperscriptCell( fnKey,
							                                           outputPedMov.Movement_ped.Clearance2_time
							                                                       .ToString(
								                                                       _formatTimingResults ), TextAlignment.Center ) );
						}

						// Minimum and maximum green show their values only when user set, and
						// "Prog" otherwise.
						if( outputPedMov.Movement_ped.Minimum_green_time_user )
						{
							row.Cells.Add( createValueCell( outputPedMov.Movement_ped.Minimum_green_time.ToString(
								                               _formatTimingResults ), TextAlignment.Right ) );
						}
						else
						{
							row.Cells.Add( createValueCell( "Prog", TextAlignment.Right ) );
						}

						if( outputPedMov.Movement_ped.Maximum_green_time_user )
						{
							row.Cells.Add(
								createValueCell( outputPedMov.Movement_ped.Maximum_green_time.ToString(
									                 _formatTimingResults ), TextAlignment.Right ) );
						}
						else
						{
							row.Cells.Add( createValueCell( "Prog", TextAlignment.Right ) );
						}

						// Actuation shows "None" for option 0, "Prog" for option 1 and the
						// actuation percentage for option 2.
						if( outputPedMov.Movement_ped.Actuation_option == 0 )
						{
							row.Cells.Add( createValueCell( "None", TextAlignment.Right ) );
						}
						else if( outputPedMov.Movement_ped.Actuation_option == 1 )
						{
							row.Cells.Add( createValueCell( "Prog", TextAlignment.Right ) );
						}
						else if( outputPedMov.Movement_ped.Actuation_option == 2 )
						{
							row.Cells.Add(
								createValueCell( outputPedMov.Movement_ped.Actuation_percent.ToString(
									                 _formatTimingResults ), TextAlignment.Right ) );
						}

						// Walk extension and high priority are shown as "Y" when set and "-"
						// otherwise.
						if( outputPedMov.Movement_ped.Is_walk_time_extended )
						{
							row.Cells.Add( createValueCell( "Y", TextAlignment.Right ) );
						}
						else
						{
							row.Cells.Add( createValueCell( "-", TextAlignment.Right ) );
						}

						row.Cells.Add( outputPedMov.Movement_ped.Is_high_priority
							               ? createValueCell( "Y", TextAlignment.Right )
							               : createValueCell( "-", TextAlignment.Right ) );

						row.Cells.Add( createValueCell( outputPedMov.Movement_ped.Start_loss.ToString(
							                               _formatTimingResults ), TextAlignment.Right ) );
						row.Cells.Add( createValueCell( outputPedMov.Movement_ped.End_gain.ToString(
							                               _formatTimingResults ), TextAlignment.Right ) );

						tablerowgroupPedestrianTimingDataOutput.Rows.Add( row );
					}
				}


				{
					// After all of the site's legs, the diagonal crossing is given its own header
					// row and a single row. That row is built with the same column rules as the
					// leg movement rows, so a change to either copy needs the same change in the
					// other.
					Output_movement_ped outPedMov = myOutput.OutputMovementPed_DiagonalCrossing;
					if( outPedMov != null )
					{
						var diagonalMovementRow = new TableRow();
						diagonalMovementRow.Background =
							TryFindResource( "outputReportBrushTableRowAlternBackground" ) as Brush;
						TableCell diagonalMovementCell = new TableCell( new Paragraph(
							new Run(
								TryFindResource( "reportTimingAnalysisPedMovementsDiagonal" ) as
									string ) ) );

						diagonalMovementCell.Padding = new Thickness( 0, 3, 0, 3 );
						diagonalMovementCell.ColumnSpan = tablePedestrianTimingData.Columns.Count;

						diagonalMovementRow.Cells.Add( diagonalMovementCell );
						tablerowgroupPedestrianTimingDataOutput.Rows.Add( diagonalMovementRow );

						var row = new TableRow();

						// Marker for the second clearance cell, set only when a footnote applies.
						string fnKey = "";
						row.Cells.Add( createValueCell( outPedMov.Movement_ped.Display_id, TextAlignment.Left ) );

						if( (int)outPedMov.Type == 1 )
						{
							row.Cells.Add( createValueCell( TryFindResource( "reportPedestrianAnalysisCrossingTypeFull" ) as
								                                string, TextAlignment.Center ) );
						}
						else if( (int)outPedMov.Type == 2 )
						{
							row.Cells.Add( createValueCell( TryFindResource( "reportPedestrianAnalysisCrossingTypeSlip" ) as
								                                string, TextAlignment.Center ) );
						}
						else if( (int)outPedMov.Type == 3 )
						{
							if( outPedMov.Stage_no == 0 )
							{
								row.Cells.Add( createValueCell( TryFindResource( "reportPedestrianAnalysisCrossingTypeStage1" ) as
									                                string, TextAlignment.Center ) );
							}
							else if( outPedMov.Stage_no == 1 )
							{
								row.Cells.Add( createValueCell( TryFindResource( "reportPedestrianAnalysisCrossingTypeStage2" ) as
									                                string, TextAlignment.Center ) );
							}
						}
						else if( (int)outPedMov.Type == 4 )
						{
							row.Cells.Add( createValueCell( TryFindResource( "reportPedestrianAnalysisCrossingTypeDiagonal" ) as
								                                string, TextAlignment.Center ) );
						}

						row.Cells.Add( createValueCell( outPedMov.Movement_ped.Crossing_speed.ToString( "F1" ), TextAlignment.Center ) );
						row.Cells.Add( createValueCell( outPedMov.Movement_ped.Minimum_walk_time.ToString(
							                               _formatTimingResults ), TextAlignment.Center ) );
						row.Cells.Add( createValueCell( outPedMov.Movement_ped.Minimum_clearance_time.ToString(
							                               _formatTimingResults ), TextAlignment.Center ) );

						if( !outPedMov.Movement_ped.Clearance1_time_user )
						{
							row.Cells.Add( createValueCell( "Prog", TextAlignment.Center ) );
						}
						else if( outPedMov.Movement_ped.Minimum_green_time_user )
						{
							row.Cells.Add( createValueCell( (outPedMov.Movement_ped.Minimum_green_time -
							                                 outPedMov.Movement_ped.Minimum_walk_time).ToString(
								                               _formatTimingResults ), TextAlignment.Center ) );
						}
						else
						{
							row.Cells.Add( createValueCell(
								               outPedMov.Movement_ped.Clearance1_time.ToString(
									               _formatTimingResults ), TextAlignment.Center ) );
						}

						if( outPedMov.Movement_ped.Clearance2_time_option == 1 )
						{
							fnKey = "1";
							addFootnote( dict, fnKey );
							row.Cells.Add( createRightSuperscriptCell( fnKey, "Prog", TextAlignment.Center ) );
						}
						else if( outPedMov.Movement_ped.Clearance2_time_option == 2 )
						{
							fnKey = "2";
							addFootnote( dict, fnKey );
							row.Cells.Add( createRightSuperscriptCell( fnKey, "Prog", TextAlignment.Center ) );
						}
						else
						{
							row.Cells.Add( createRightSuperscriptCell( fnKey,
							                                           outPedMov.Movement_ped.Clearance2_time.ToString(
								                                                       _formatTimingResults ), TextAlignment.Center ) );
						}

						if( outPedMov.Movement_ped.Minimum_green_time_user )
						{
							row.Cells.Add( createValueCell(
								               outPedMov.Movement_ped.Minimum_green_time.ToString(
									               _formatTimingResults ), TextAlignment.Right ) );
						}
						else
						{
							row.Cells.Add( createValueCell( "Prog", TextAlignment.Right ) );
						}

						if( outPedMov.Movement_ped.Maximum_green_time_user )
						{
							row.Cells.Add( createValueCell(
								               outPedMov.Movement_ped.Maximum_green_time.ToString(
									               _formatTimingResults ), TextAlignment.Right ) );
						}
						else
						{
							row.Cells.Add( createValueCell( "Prog", TextAlignment.Right ) );
						}

						if( outPedMov.Movement_ped.Actuation_option == 0 )
						{
							row.Cells.Add( createValueCell( "None", TextAlignment.Right ) );
						}
						else if( outPedMov.Movement_ped.Actuation_option == 1 )
						{
							row.Cells.Add( createValueCell( "Prog", TextAlignment.Right ) );
						}
						else if( outPedMov.Movement_ped.Actuation_option == 2 )
						{
							row.Cells.Add(
								createValueCell( outPedMov.Movement_ped.Actuation_percent.ToString(
									                 _formatTimingResults ), TextAlignment.Right ) );
						}

						if( outPedMov.Movement_ped.Is_walk_time_extended )
						{
							row.Cells.Add( createValueCell( "Y", TextAlignment.Right ) );
						}
						else
						{
							row.Cells.Add( createValueCell( "-", TextAlignment.Right ) );
						}

						row.Cells.Add( outPedMov.Movement_ped.Is_high_priority
							               ? createValueCell( "Y", TextAlignment.Right )
							               : createValueCell( "-", TextAlignment.Right ) );

						row.Cells.Add( createValueCell( outPedMov.Movement_ped.Start_loss.ToString(
							                               _formatTimingResults ), TextAlignment.Right ) );
						row.Cells.Add( createValueCell( outPedMov.Movement_ped.End_gain.ToString(
							                               _formatTimingResults ), TextAlignment.Right ) );

						tablerowgroupPedestrianTimingDataOutput.Rows.Add( row );
					}
				}
			}


			// Padding is applied after every row exists, so the site, leg, movement and diagonal
			// rows all get it.
			applyRowLeftRightPadding( tablerowgroupPedestrianTimingDataOutput );


			// Add Footnotes Table: ///////////////////////
			bool footnotesVisible;
			// Visibility comes from the template fragment when one is assigned. Otherwise it comes
			// from the user's standard report settings, found by the report id and fragment id
			// used here.
			if( UserRepTemplateReportFragment != null )
				footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
			else
				footnotesVisible = UserSettingsManager.StandardReportSettings
				                                      .FirstOrDefault( s => s.ReportID == 131 )
				                                      .StandardReportFragmentSettings
				                                      .FirstOrDefault( s => s.ReportFragmentID == 13104 ).FootnotesVisible;

			// Clearing first stops a rebuild from stacking footnotes on top of the old ones, and
			// leaves the group empty when footnotes are hidden.
			tablerowgroupFootnote.Rows.Clear();
			if( footnotesVisible )
				PopulateFootnotes( tablerowgroupFootnote, dict );
		}


		/// <summary>
		/// Adds the footnote text for a key only the first time that key is seen. This lets many
		/// rows share one marker, such as three rows with option 1 all pointing to a single
		/// footnote "1". The text is looked up by a resource key built from the footnote key.
		/// </summary>
		private void addFootnote( SortedDictionary<string, string> fnDict, string key )
		{
			if( fnDict.ContainsKey( key ) ) return;

			fnDict.Add( key,
				TryFindResource( string.Format( "reportPedestrianAnalysisTimingDataFootnote_{0}", key ) ) as string );
		}
	}
}
