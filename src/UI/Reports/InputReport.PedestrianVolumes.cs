/*
 * Builds the pedestrian volume table of the input report by clearing a named row group and
 * refilling it from the site model. Values come from the site and its legs when no volume bin is
 * selected. When SiteVolumeBin is set, they come from the bin's matching volume leg, with zero
 * placeholders where no match exists. Signalised sites get one diagonal crossing row first. Each
 * leg with pedestrian movements then gets a full-width header row, its main crossing rows chosen
 * by volume option and crossing type, and an optional slip lane row. A message row stands in for
 * an empty table, and padding is applied last.
 */
namespace AlroVex.SI.UI.Reports
{
	using System;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Media;

	using AlroVex.GUIResources;
	using AlroVex.SI.Data;
	using AlroVex.SI.Licensing;
	using AlroVex.SI.Resources;
	using AlroVex.SI.UI.Controls;

	public partial class InputReport : BaseSiteFlowDocument
	{
		/// <summary>
		/// Each data row it adds has six cells: label, volume, peak flow factor, flow scale, growth
		/// rate and a trailing option column. For example, a stage row is label + volume + peak
		/// flow factor + flow scale + growth rate + option text = 6. The zero fallback rows also
		/// reach six: label + four "0" cells + N/A. Keep new rows at six cells so they line up with
		/// the rest.
		/// </summary>
		void populatePedestriansTable()
		{
			TableRowGroup rowGroup = FindName("rowGroupPedestrians") as TableRowGroup;
			// The row group is cleared first so that calling this method again rebuilds the table
			// instead of appending a second copy of every row.
			rowGroup.Rows.Clear();

			// The column count of the table is read once and used as the column span of the leg
			// header rows and of the empty-table message row, so those rows stretch across every
			// column whatever the table defines.
			int totalCols = (FindName("tablePedestrians") as Table).Columns.Count;

			(FindName("runPedVolumeUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_volume_peds");
			(FindName("runPedPeakFlowFactorUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_peak_flow_factor");
			(FindName("runPedFlowScaleUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_flow_scale");
			(FindName("runPedGrowthRateUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_growth_rate");

			//Diagonals

			if (Site.IsSignals)
			{
				// Existence is judged from the site's own diagonal movement in both data modes,
				// including when a volume bin is selected.
				bool hasPedMovDiagonal = Site.MovementPedDiagonalCrossing != null && Site.MovementPedDiagonalCrossing.Exists;

				// With no volume bin selected, the site is the data source, so the site's
				// IsVolUnitTimeEqualPFP flag decides the peak flow factor cell.
				if (hasPedMovDiagonal && SiteVolumeBin == null)
				{
					TableRow rowPedMovDiagonal = new TableRow();
					rowPedMovDiagonal.Cells.Add(createValueCell((TryFindResource("enumSIPedMovTypeAlt_4") as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
					rowPedMovDiagonal.Cells.Add(createNumericValueCell(Site.MovementPedDiagonalCrossing.Volume, "numericdataitem_volume_peds"));

					//Peak flow factor

					if (Site.IsVolUnitTimeEqualPFP)
					{
						// When that flag is set, the peak flow factor cell shows N/A instead of a
						// number.
						rowPedMovDiagonal.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
					}
					else
					{
						rowPedMovDiagonal.Cells.Add(createNumericValueCell(Site.MovementPedDiagonalCrossing.Peak_flow_factor, "numericdataitem_peak_flow_factor"));
					}

					//Overrides

					rowPedMovDiagonal.Cells.Add(createNumericValueCell(Site.MovementPedDiagonalCrossing.Flow_scale, "numericdataitem_flow_scale"));
					rowPedMovDiagonal.Cells.Add(createNumericValueCell(Site.MovementPedDiagonalCrossing.Growth_rate, "numericdataitem_growth_rate"));
					// The diagonal row leaves the option column blank, because it is not tied to a
					// leg's Separate or Overall choice.
					rowPedMovDiagonal.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

					rowGroup.Rows.Add(rowPedMovDiagonal);
				}
				else if (hasPedMovDiagonal)
				{
					// A volume bin is selected, so the numbers come from the bin's diagonal
					// movement, which uses the bin's property names (PeakFlowFactor, FlowScale,
					// GrowthRate) rather than the site's underscore names. The existence test
					// above still came from the site.
					TableRow rowPedMovDiagonal = new TableRow();
					rowPedMovDiagonal.Cells.Add(createValueCell((TryFindResource("enumSIPedMovTypeAlt_4") as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
					rowPedMovDiagonal.Cells.Add(createNumericValueCell(SiteVolumeBin.MovementPedDiagonalCrossing.Volume, "numericdataitem_volume_peds"));

					//Peak flow factor

					if (SiteVolumeBin.IsVolUnitTimeEqualPFP)
					{
						// In bin mode the bin's own IsVolUnitTimeEqualPFP flag is checked, not the
						// site's, so the two modes can show N/A differently.
						rowPedMovDiagonal.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
					}
					else
					{
						rowPedMovDiagonal.Cells.Add(createNumericValueCell(SiteVolumeBin.MovementPedDiagonalCrossing.PeakFlowFactor, "numericdataitem_peak_flow_factor"));
					}

					//Overrides

					rowPedMovDiagonal.Cells.Add(createNumericValueCell(SiteVolumeBin.MovementPedDiagonalCrossing.FlowScale, "numericdataitem_flow_scale"));
					rowPedMovDiagonal.Cells.Add(createNumericValueCell(SiteVolumeBin.MovementPedDiagonalCrossing.GrowthRate, "numericdataitem_growth_rate"));
					rowPedMovDiagonal.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

					rowGroup.Rows.Add(rowPedMovDiagonal);
				}
				else
				{
					// A signalised site with no diagonal crossing still gets a diagonal row, with
					// N/A in all four value cells. Because of this, a signalised site always has
					// at least one row, and the empty-table message at the end can only appear for
					// other sites.
					TableRow rowPedMovDiagonal = new TableRow();
					rowPedMovDiagonal.Cells.Add(createValueCell((TryFindResource("enumSIPedMovTypeAlt_4") as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
					rowPedMovDiagonal.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
					rowPedMovDiagonal.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
					rowPedMovDiagonal.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
					rowPedMovDiagonal.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
					rowPedMovDiagonal.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

					rowGroup.Rows.Add(rowPedMovDiagonal);
				}
			}

			// Legs are visited in SortedLegs order, so leg blocks appear in that order. A null
			// SortedLegs list adds no leg rows at all.
			if (Site.SortedLegs != null)
			{
				foreach (Leg leg in Site.SortedLegs)
				{
					// Legs without any pedestrian movement get neither a header row nor data rows.
					if (!leg.HasPedMov)
					{
						continue;
					}

					TableRow rowLeg = new TableRow();
					// The header row holds one cell containing the leg's orientation and name
					// table. The cell spans every column and takes its style from a resource. If
					// that resource is missing, TryFindResource yields null and the cell keeps its
					// default style.
					TableCell cellLeg = new TableCell(createLegOrientNameTable(leg));
					cellLeg.ColumnSpan = totalCols;
					cellLeg.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;

					rowLeg.Cells.Add(cellLeg);
					rowGroup.Rows.Add(rowLeg);

					//Pedestrian volumes

					if (leg.PedMainCrossingVolumeOption == enumSIPedMovMainCrossingVolumeOptions.Separate)
					{
						//Single main crossing (full crossing)

						if (leg.PedMainCrossingType == (int)enumSIPedMovMainCrossingTypes.FullCrossing && SiteVolumeBin == null && leg.MovementPedFullCrossing != null)
						{
							// This branch needs the full crossing movement to be non-null. If it
							// is null with no bin selected, the other branches below do not match
							// either (one needs a bin, the other a type-change crossing). The leg
							// then shows only its header and, possibly, a slip row.
							TableRow rowPedMovFull = new TableRow();
							rowPedMovFull.Cells.Add(createValueCell((TryFindResource("enumSIPedMovTypeAlt_1") as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

							//Volume

							rowPedMovFull.Cells.Add(createNumericValueCell(leg.MovementPedFullCrossing.Volume, "numericdataitem_volume_peds"));

							//Peak flow factor

							if (Site.IsVolUnitTimeEqualPFP)
							{
								rowPedMovFull.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
							}
							else
							{
								rowPedMovFull.Cells.Add(createNumericValueCell(leg.MovementPedFullCrossing.Peak_flow_factor, "numericdataitem_peak_flow_factor"));
							}

							//Overrides

							rowPedMovFull.Cells.Add(createNumericValueCell(leg.MovementPedFullCrossing.Flow_scale, "numericdataitem_flow_scale"));
							rowPedMovFull.Cells.Add(createNumericValueCell(leg.MovementPedFullCrossing.Growth_rate, "numericdataitem_growth_rate"));

							// The option column carries the resource text for the Separate volume
							// option, which tells the reader how this leg's main crossing volume
							// was entered.
							rowPedMovFull.Cells.Add(createValueCell((TryFindResource("dialogtextPedMovFullCrossingOptionSeparate") as string), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

							rowGroup.Rows.Add(rowPedMovFull);
						}
						else if (leg.PedMainCrossingType == (int)enumSIPedMovMainCrossingTypes.FullCrossing && SiteVolumeBin != null)
						{
							//Volumes from day being evaluated (may or may not be volume unit)

							SiteVolumeLeg siteVolumeLegSelected = SiteVolumeBin.SortedVolumeLegs.FirstOrDefault(sgl => sgl.LegObjID == leg.LegObjID && sgl.LegLanesNum == leg.LegLanesNum);

							// The volume leg found above is the first bin leg whose LegObjID and
							// LegLanesNum both match this leg. For example, a leg with LegObjID 3
							// and 2 lanes skips a bin leg with LegObjID 3 and 1 lane. If two bin
							// legs match, only the first is used.
							TableRow rowPedMovFullSeparate = new TableRow();
							rowPedMovFullSeparate.Cells.Add(createValueCell((TryFindResource("enumSIPedMovTypeAlt_1") as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

							// This collapses two missing cases into one null: no matching volume
							// leg, or a matching leg with no full crossing movement.
							SiteVolumeMovPed siteVolumeMovPed = siteVolumeLegSelected != null ? siteVolumeLegSelected.MovementPedFullCrossing : null;

							if (siteVolumeMovPed != null)
							{
								rowPedMovFullSeparate.Cells.Add(createNumericValueCell(siteVolumeLegSelected.MovementPedFullCrossing.Volume, "numericdataitem_volume_peds"));

								//Peak flow factor

								if (SiteVolumeBin.IsVolUnitTimeEqualPFP)
								{
									rowPedMovFullSeparate.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
								}
								else
								{
									rowPedMovFullSeparate.Cells.Add(createNumericValueCell(siteVolumeLegSelected.MovementPedFullCrossing.PeakFlowFactor, "numericdataitem_peak_flow_factor"));
								}

								//Overrides

								rowPedMovFullSeparate.Cells.Add(createNumericValueCell(siteVolumeLegSelected.MovementPedFullCrossing.FlowScale, "numericdataitem_flow_scale"));
								rowPedMovFullSeparate.Cells.Add(createNumericValueCell(siteVolumeLegSelected.MovementPedFullCrossing.GrowthRate, "numericdataitem_growth_rate"));
								rowPedMovFullSeparate.Cells.Add(createValueCell((TryFindResource("dialogtextPedMovFullCrossingOptionSeparate") as string), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
							}
							else
							{
								// With nothing to show, the four value cells read "0" through the
								// overload without an alignment argument, and the option column
								// reads N/A instead of the Separate label.
								rowPedMovFullSeparate.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
								rowPedMovFullSeparate.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
								rowPedMovFullSeparate.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
								rowPedMovFullSeparate.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
								rowPedMovFullSeparate.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
							}

							rowGroup.Rows.Add(rowPedMovFullSeparate);
						}

						//Full crossing plus Type Change

						else if (leg.PedMainCrossingType == (int)enumSIPedMovMainCrossingTypes.FullCrossingPlusTypeChange)
						{
							// A type-change crossing is shown as up to two stage rows instead of
							// one full crossing row, each with its own volume and factors.
							if (SiteVolumeBin == null)
							{
								// Each stage row appears only if that stage exists on the site
								// leg. A leg whose stage 1 is missing but whose stage 2 exists
								// gets only the stage 2 row.
								if (leg.MovementPedStage1 != null && leg.MovementPedStage1.Exists)
								{
									TableRow rowPedMovStage = new TableRow();
									rowPedMovStage.Cells.Add(createValueCell((TryFindResource("enumSIPedMovTypeAlt_3_stage_0") as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
									rowPedMovStage.Cells.Add(createNumericValueCell(leg.MovementPedStage1.Volume, "numericdataitem_volume_peds"));

									//Peak flow factor

									if (Site.IsVolUnitTimeEqualPFP)
									{
										rowPedMovStage.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
									}
									else
									{
										rowPedMovStage.Cells.Add(createNumericValueCell(leg.MovementPedStage1.Peak_flow_factor, "numericdataitem_peak_flow_factor"));
									}

									//Overrides

									rowPedMovStage.Cells.Add(createNumericValueCell(leg.MovementPedStage1.Flow_scale, "numericdataitem_flow_scale"));
									rowPedMovStage.Cells.Add(createNumericValueCell(leg.MovementPedStage1.Growth_rate, "numericdataitem_growth_rate"));
									// Stage rows in the Separate option repeat the Separate label
									// in the option column, the same as a full crossing row.
									rowPedMovStage.Cells.Add(createValueCell((TryFindResource("dialogtextPedMovFullCrossingOptionSeparate") as string), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
									rowGroup.Rows.Add(rowPedMovStage);
								}

								if (leg.MovementPedStage2 != null && leg.MovementPedStage2.Exists)
								{
									TableRow rowPedMovStage = new TableRow();
									rowPedMovStage.Cells.Add(createValueCell((TryFindResource("enumSIPedMovTypeAlt_3_stage_1") as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
									rowPedMovStage.Cells.Add(createNumericValueCell(leg.MovementPedStage2.Volume, "numericdataitem_volume_peds"));

									//Peak flow factor

									if (Site.IsVolUnitTimeEqualPFP)
									{
										rowPedMovStage.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
									}
									else
									{
										rowPedMovStage.Cells.Add(createNumericValueCell(leg.MovementPedStage2.Peak_flow_factor, "numericdataitem_peak_flow_factor"));
									}

									//Overrides

									rowPedMovStage.Cells.Add(createNumericValueCell(leg.MovementPedStage2.Flow_scale, "numericdataitem_flow_scale"));
									rowPedMovStage.Cells.Add(createNumericValueCell(leg.MovementPedStage2.Growth_rate, "numericdataitem_growth_rate"));
									rowPedMovStage.Cells.Add(createValueCell((TryFindResource("dialogtextPedMovFullCrossingOptionSeparate") as string), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
									rowGroup.Rows.Add(rowPedMovStage);
								}
							}
							else
							{
								// In bin mode the volume leg is looked up once and shared by both
								// stage rows. Whether each stage row appears is still decided by
								// the site leg's stages, not by the bin.
								SiteVolumeLeg siteVolumeLegSelected = SiteVolumeBin.SortedVolumeLegs.FirstOrDefault(sgl => sgl.LegObjID == leg.LegObjID && sgl.LegLanesNum == leg.LegLanesNum);

								if (leg.MovementPedStage1 != null && leg.MovementPedStage1.Exists)
								{
									TableRow rowPedMovStage = new TableRow();
									rowPedMovStage.Cells.Add(createValueCell((TryFindResource("enumSIPedMovTypeAlt_3_stage_0") as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

									// A missing volume leg or a missing stage 1 movement in the
									// bin gives null here. The row is then still added, filled
									// with zeros.
									SiteVolumeMovPed siteVolumeMovPed1 = siteVolumeLegSelected != null ? siteVolumeLegSelected.MovementPedStage1 : null;

									if (siteVolumeMovPed1 != null)
									{
										rowPedMovStage.Cells.Add(createNumericValueCell(siteVolumeLegSelected.MovementPedStage1.Volume, "numericdataitem_volume_peds"));

										//Peak flow factor

										if (SiteVolumeBin.IsVolUnitTimeEqualPFP)
										{
											rowPedMovStage.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
										}
										else
										{
											rowPedMovStage.Cells.Add(createNumericValueCell(siteVolumeLegSelected.MovementPedStage1.PeakFlowFactor, "numericdataitem_peak_flow_factor"));
										}

										//Overrides

										rowPedMovStage.Cells.Add(createNumericValueCell(siteVolumeLegSelected.MovementPedStage1.FlowScale, "numericdataitem_flow_scale"));
										rowPedMovStage.Cells.Add(createNumericValueCell(siteVolumeLegSelected.MovementPedStage1.GrowthRate, "numericdataitem_growth_rate"));
										rowPedMovStage.Cells.Add(createValueCell((TryFindResource("dialogtextPedMovFullCrossingOptionSeparate") as string), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
									}
									else
									{
										// Zero placeholder: four "0" value cells and N/A in the
										// option column, matching the six-cell layout.
										rowPedMovStage.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
										rowPedMovStage.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
										rowPedMovStage.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
										rowPedMovStage.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
										rowPedMovStage.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
									}

									rowGroup.Rows.Add(rowPedMovStage);
								}

								if (leg.MovementPedStage2 != null && leg.MovementPedStage2.Exists)
								{
									TableRow rowPedMovStage = new TableRow();
									rowPedMovStage.Cells.Add(createValueCell((TryFindResource("enumSIPedMovTypeAlt_3_stage_1") as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

									// Stage 2 is looked up on its own, so one stage can show real
									// bin values while the other shows zeros.
									SiteVolumeMovPed siteVolumeMovPed2 = siteVolumeLegSelected != null ? siteVolumeLegSelected.MovementPedStage2 : null;

									if (siteVolumeMovPed2 != null)
									{
										rowPedMovStage.Cells.Add(createNumericValueCell(siteVolumeLegSelected.MovementPedStage2.Volume, "numericdataitem_volume_peds"));

										//Peak flow factor

										if (SiteVolumeBin.IsVolUnitTimeEqualPFP)
										{
											rowPedMovStage.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
										}
										else
										{
											rowPedMovStage.Cells.Add(createNumericValueCell(siteVolumeLegSelected.MovementPedStage2.PeakFlowFactor, "numericdataitem_peak_flow_factor"));
										}

										//Overrides

										rowPedMovStage.Cells.Add(createNumericValueCell(siteVolumeLegSelected.MovementPedStage2.FlowScale, "numericdataitem_flow_scale"));
										rowPedMovStage.Cells.Add(createNumericValueCell(siteVolumeLegSelected.MovementPedStage2.GrowthRate, "numericdataitem_growth_rate"));
										rowPedMovStage.Cells.Add(createValueCell((TryFindResource("dialogtextPedMovFullCrossingOptionSeparate") as string), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
									}
									else
									{
										rowPedMovStage.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
										rowPedMovStage.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
										rowPedMovStage.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
										rowPedMovStage.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
										rowPedMovStage.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
									}

									rowGroup.Rows.Add(rowPedMovStage);
								}
							}
						}
					}
					else if (leg.PedMainCrossingVolumeOption == enumSIPedMovMainCrossingVolumeOptions.Overall)
					{
						//Single main crossing (full crossing)

						if (leg.PedMainCrossingType == (int)enumSIPedMovMainCrossingTypes.FullCrossing)
						{
							// With the Overall option, a full crossing row shows the leg-level
							// PedMainCrossing totals and factors instead of a crossing movement
							// object. Unlike the Separate branch, it needs no movement object to
							// be non-null.
							if (SiteVolumeBin == null)
							{
								TableRow rowPedMovFull = new TableRow();
								rowPedMovFull.Cells.Add(createValueCell((TryFindResource("enumSIPedMovTypeAlt_1") as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

								//Volume

								rowPedMovFull.Cells.Add(createNumericValueCell(leg.PedMainCrossingVolume, "numericdataitem_volume_peds"));

								//Peak flow factor

								if (Site.IsVolUnitTimeEqualPFP)
								{
									rowPedMovFull.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
								}
								else
								{
									// Without the flag, the leg-level peak flow factor is shown.
									rowPedMovFull.Cells.Add(createNumericValueCell(leg.PedMainCrossingPeakFlowFactor, "numericdataitem_peak_flow_factor"));
								}

								//Overrides

								rowPedMovFull.Cells.Add(createNumericValueCell(leg.PedMainCrossingFlowScale, "numericdataitem_flow_scale"));
								rowPedMovFull.Cells.Add(createNumericValueCell(leg.PedMainCrossingGrowthRate, "numericdataitem_growth_rate"));

								// The option column carries the Overall label instead of the
								// Separate one.
								rowPedMovFull.Cells.Add(createValueCell((TryFindResource("dialogtextPedMovFullCrossingOptionOverall") as string), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

								rowGroup.Rows.Add(rowPedMovFull);
							}
							else
							{
								// The bin's volume leg is matched on the same LegObjID and
								// LegLanesNum pair. Its own PedMainCrossing values are then read,
								// so the bin can hold its own Overall totals per leg.
								SiteVolumeLeg siteVolumeLeg1 = SiteVolumeBin.SortedVolumeLegs.FirstOrDefault(sgl => sgl.LegObjID == leg.LegObjID && sgl.LegLanesNum == leg.LegLanesNum);

								TableRow rowPedMovFull = new TableRow();
								rowPedMovFull.Cells.Add(createValueCell((TryFindResource("enumSIPedMovTypeAlt_1") as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

								if (siteVolumeLeg1 != null)
								{
									//Pedestrians overall volume

									rowPedMovFull.Cells.Add(createNumericValueCell(siteVolumeLeg1.PedMainCrossingVolume, "numericdataitem_volume_peds"));

									//Peak flow factor

									if (SiteVolumeBin.IsVolUnitTimeEqualPFP)
									{
										rowPedMovFull.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
									}
									else
									{
										// In bin mode the factor comes from the matched volume
										// leg, and the bin's flag decides whether N/A is shown
										// instead.
										rowPedMovFull.Cells.Add(createNumericValueCell(siteVolumeLeg1.PedMainCrossingPeakFlowFactor, "numericdataitem_peak_flow_factor"));
									}

									//Overrides

									rowPedMovFull.Cells.Add(createNumericValueCell(siteVolumeLeg1.PedMainCrossingFlowScale, "numericdataitem_flow_scale"));
									rowPedMovFull.Cells.Add(createNumericValueCell(siteVolumeLeg1.PedMainCrossingGrowthRate, "numericdataitem_growth_rate"));
									rowPedMovFull.Cells.Add(createValueCell((TryFindResource("dialogtextPedMovFullCrossingOptionOverall") as string), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
								}
								else
								{
									// No matching volume leg in the bin: zeros in the four value
									// cells and N/A in the option column, so the row still appears
									// under its leg header.
									rowPedMovFull.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
									rowPedMovFull.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
									rowPedMovFull.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
									rowPedMovFull.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
									rowPedMovFull.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
								}

								rowGroup.Rows.Add(rowPedMovFull);
							}
						}

						//Full crossing plus Type Change

						else if (leg.PedMainCrossingType == (int)enumSIPedMovMainCrossingTypes.FullCrossingPlusTypeChange)
						{
							// For Overall with a type-change crossing, the stage rows are built
							// exactly as in the Separate case, from per-stage movements. Only the
							// option column text differs.
							if (SiteVolumeBin == null)
							{
								if (leg.MovementPedStage1 != null && leg.MovementPedStage1.Exists)
								{
									TableRow rowPedMovStage = new TableRow();
									rowPedMovStage.Cells.Add(createValueCell((TryFindResource("enumSIPedMovTypeAlt_3_stage_0") as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
									rowPedMovStage.Cells.Add(createNumericValueCell(leg.MovementPedStage1.Volume, "numericdataitem_volume_peds"));

									//Peak flow factor

									if (Site.IsVolUnitTimeEqualPFP)
									{
										rowPedMovStage.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
									}
									else
									{
										rowPedMovStage.Cells.Add(createNumericValueCell(leg.MovementPedStage1.Peak_flow_factor, "numericdataitem_peak_flow_factor"));
									}

									//Overrides

									rowPedMovStage.Cells.Add(createNumericValueCell(leg.MovementPedStage1.Flow_scale, "numericdataitem_flow_scale"));
									rowPedMovStage.Cells.Add(createNumericValueCell(leg.MovementPedStage1.Growth_rate, "numericdataitem_growth_rate"));
									// Overall label for stage 1. It marks the leg's volume option
									// even though the numbers shown are per stage.
									rowPedMovStage.Cells.Add(createValueCell((TryFindResource("dialogtextPedMovFullCrossingOptionOverall") as string), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
									rowGroup.Rows.Add(rowPedMovStage);
								}

								if (leg.MovementPedStage2 != null && leg.MovementPedStage2.Exists)
								{
									TableRow rowPedMovStage = new TableRow();
									rowPedMovStage.Cells.Add(createValueCell((TryFindResource("enumSIPedMovTypeAlt_3_stage_1") as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
									rowPedMovStage.Cells.Add(createNumericValueCell(leg.MovementPedStage2.Volume, "numericdataitem_volume_peds"));

									//Peak flow factor

									if (Site.IsVolUnitTimeEqualPFP)
									{
										rowPedMovStage.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
									}
									else
									{
										rowPedMovStage.Cells.Add(createNumericValueCell(leg.MovementPedStage2.Peak_flow_factor, "numericdataitem_peak_flow_factor"));
									}

									//Overrides

									rowPedMovStage.Cells.Add(createNumericValueCell(leg.MovementPedStage2.Flow_scale, "numericdataitem_flow_scale"));
									rowPedMovStage.Cells.Add(createNumericValueCell(leg.MovementPedStage2.Growth_rate, "numericdataitem_growth_rate"));
									rowPedMovStage.Cells.Add(createValueCell((TryFindResource("dialogtextPedMovFullCrossingOptionOverall") as string), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
									rowGroup.Rows.Add(rowPedMovStage);
								}
							}
							else
							{
								// The matched bin leg serves both stages below. A null result
								// turns every existing stage row into a zero row.
								SiteVolumeLeg siteVolumeLeg2 = SiteVolumeBin.SortedVolumeLegs.FirstOrDefault(sgl => sgl.LegObjID == leg.LegObjID && sgl.LegLanesNum == leg.LegLanesNum);

								if (leg.MovementPedStage1 != null && leg.MovementPedStage1.Exists)
								{
									TableRow rowPedMovStage = new TableRow();
									rowPedMovStage.Cells.Add(createValueCell((TryFindResource("enumSIPedMovTypeAlt_3_stage_0") as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

									// A missing bin leg and a bin leg without stage 1 are both
									// treated as "no data".
									SiteVolumeMovPed siteVolumeMovPed1 = siteVolumeLeg2 != null ? siteVolumeLeg2.MovementPedStage1 : null;

									if (siteVolumeMovPed1 != null)
									{
										rowPedMovStage.Cells.Add(createNumericValueCell(siteVolumeLeg2.MovementPedStage1.Volume, "numericdataitem_volume_peds"));

										//Peak flow factor

										if (SiteVolumeBin.IsVolUnitTimeEqualPFP)
										{
											rowPedMovStage.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
										}
										else
										{
											rowPedMovStage.Cells.Add(createNumericValueCell(siteVolumeLeg2.MovementPedStage1.PeakFlowFactor, "numericdataitem_peak_flow_factor"));
										}

										//Overrides

										rowPedMovStage.Cells.Add(createNumericValueCell(siteVolumeLeg2.MovementPedStage1.FlowScale, "numericdataitem_flow_scale"));
										rowPedMovStage.Cells.Add(createNumericValueCell(siteVolumeLeg2.MovementPedStage1.GrowthRate, "numericdataitem_growth_rate"));
										rowPedMovStage.Cells.Add(createValueCell((TryFindResource("dialogtextPedMovFullCrossingOptionOverall") as string), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
									}
									else
									{
										// Zero placeholder row, kept at six cells so the columns
										// stay aligned.
										rowPedMovStage.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
										rowPedMovStage.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
										rowPedMovStage.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
										rowPedMovStage.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
										rowPedMovStage.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
									}

									rowGroup.Rows.Add(rowPedMovStage);
								}

								if (leg.MovementPedStage2 != null && leg.MovementPedStage2.Exists)
								{
									TableRow rowPedMovStage = new TableRow();
									rowPedMovStage.Cells.Add(createValueCell((TryFindResource("enumSIPedMovTypeAlt_3_stage_1") as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

									// Stage 2 gets its own null check, separate from stage 1.
									SiteVolumeMovPed siteVolumeMovPed2 = siteVolumeLeg2 != null ? siteVolumeLeg2.MovementPedStage2 : null;

									if (siteVolumeMovPed2 != null)
									{
										rowPedMovStage.Cells.Add(createNumericValueCell(siteVolumeLeg2.MovementPedStage2.Volume, "numericdataitem_volume_peds"));

										//Peak flow factor

										if (SiteVolumeBin.IsVolUnitTimeEqualPFP)
										{
											rowPedMovStage.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
										}
										else
										{
											rowPedMovStage.Cells.Add(createNumericValueCell(siteVolumeLeg2.MovementPedStage2.PeakFlowFactor, "numericdataitem_peak_flow_factor"));
										}

										//Overrides

										rowPedMovStage.Cells.Add(createNumericValueCell(siteVolumeLeg2.MovementPedStage2.FlowScale, "numericdataitem_flow_scale"));
										rowPedMovStage.Cells.Add(createNumericValueCell(siteVolumeLeg2.MovementPedStage2.GrowthRate, "numericdataitem_growth_rate"));
										// The option column shows the Overall label only when real
										// bin values were shown. The zero row below shows N/A
										// instead.
										rowPedMovStage.Cells.Add(createValueCell((TryFindResource("dialogtextPedMovFullCrossingOptionOverall") as string), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
									}
									else
									{
										rowPedMovStage.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
										rowPedMovStage.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
										rowPedMovStage.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
										rowPedMovStage.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
										rowPedMovStage.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
									}

									rowGroup.Rows.Add(rowPedMovStage);
								}
							}
						}
					}

					//Slip lane crossing

					if (leg.HasPedMov_Slip && leg.MovementPedSlipLane != null && leg.MovementPedSlipLane.Exists)
					{
						// The slip lane row is added after the main crossing rows for any volume
						// option, including a value that matched neither branch above. It needs
						// the leg's slip flag and an existing slip movement on the site leg.
						if (SiteVolumeBin == null)
						{
							TableRow rowPedMovSlip = new TableRow();
							rowPedMovSlip.Cells.Add(createValueCell((TryFindResource("enumSIPedMovTypeAlt_2") as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
							rowPedMovSlip.Cells.Add(createNumericValueCell(leg.MovementPedSlipLane.Volume, "numericdataitem_volume_peds"));

							//Peak flow factor

							if (Site.IsVolUnitTimeEqualPFP)
							{
								rowPedMovSlip.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
							}
							else
							{
								rowPedMovSlip.Cells.Add(createNumericValueCell(leg.MovementPedSlipLane.Peak_flow_factor, "numericdataitem_peak_flow_factor"));
							}

							//Overrides

							rowPedMovSlip.Cells.Add(createNumericValueCell(leg.MovementPedSlipLane.Flow_scale, "numericdataitem_flow_scale"));
							rowPedMovSlip.Cells.Add(createNumericValueCell(leg.MovementPedSlipLane.Growth_rate, "numericdataitem_growth_rate"));
							// Slip rows leave the option column blank, because the Separate or
							// Overall choice covers only the main crossing.
							rowPedMovSlip.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
							rowGroup.Rows.Add(rowPedMovSlip);
						}
						else
						{
							// The slip lookup repeats the LegObjID and LegLanesNum match used for
							// the main crossing, so a leg with no bin counterpart gets a zero slip
							// row.
							SiteVolumeLeg siteVolumeLeg3 = SiteVolumeBin.SortedVolumeLegs.FirstOrDefault(sgl => sgl.LegObjID == leg.LegObjID && sgl.LegLanesNum == leg.LegLanesNum);

							TableRow rowPedMovSlip = new TableRow();
							rowPedMovSlip.Cells.Add(createValueCell((TryFindResource("enumSIPedMovTypeAlt_2") as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

							SiteVolumeMovPed siteVolumeMovPedSlip = siteVolumeLeg3 != null ? siteVolumeLeg3.MovementPedSlipLane : null;

							// The slip movement is read from the bin leg. Only its presence
							// decides between real values and zeros.
							if (siteVolumeMovPedSlip != null)
							{
								rowPedMovSlip.Cells.Add(createNumericValueCell(siteVolumeLeg3.MovementPedSlipLane.Volume, "numericdataitem_volume_peds"));

								//Peak flow factor

								if (SiteVolumeBin.IsVolUnitTimeEqualPFP)
								{
									rowPedMovSlip.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
								}
								else
								{
									rowPedMovSlip.Cells.Add(createNumericValueCell(siteVolumeLeg3.MovementPedSlipLane.PeakFlowFactor, "numericdataitem_peak_flow_factor"));
								}

								//Overrides

								rowPedMovSlip.Cells.Add(createNumericValueCell(siteVolumeLeg3.MovementPedSlipLane.FlowScale, "numericdataitem_flow_scale"));
								rowPedMovSlip.Cells.Add(createNumericValueCell(siteVolumeLeg3.MovementPedSlipLane.GrowthRate, "numericdataitem_growth_rate"));
							}
							else
							{
								// Only four cells are added here. The blank option cell is added
								// below after both branches, so this row also ends with six cells.
								rowPedMovSlip.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
								rowPedMovSlip.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
								rowPedMovSlip.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
								rowPedMovSlip.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
							}

							// This blank option cell is shared by the value and zero branches,
							// unlike the main crossing rows, which add their option cell inside
							// each branch.
							rowPedMovSlip.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
							rowGroup.Rows.Add(rowPedMovSlip);
						}
					}
				}
			}

			// Reached with zero rows only when the site is not signalised and every leg was
			// skipped or produced no rows. In that case a single full-width message row replaces
			// the empty table.
			if (rowGroup.Rows.Count == 0)
			{
				TableRow rowDiag = new TableRow();
				// The message row reuses the leg header cell style and spans all columns, using
				// totalCols worked out at the start.
				TableCell cellDiag = new TableCell(createMessageCellTable("No Ped Movements"));
				cellDiag.ColumnSpan = totalCols;
				cellDiag.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;

				rowDiag.Cells.Add(cellDiag);
				// Its foreground is set on the row, so it applies to the text of the message cell.
				rowDiag.Foreground = Brushes.DarkBlue;
				rowGroup.Rows.Add(rowDiag);
			}

			// Padding is applied once after every row has been added, so it also reaches the leg
			// header rows and the message row. Rows added after this call would miss it.
			applyRowLeftRightPadding(rowGroup);
		}
	}
}
