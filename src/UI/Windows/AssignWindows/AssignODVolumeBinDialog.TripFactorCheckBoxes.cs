/*
 * Keeps the trip-factor input boxes in step with three checkboxes. Each method reads one checkbox
 * and writes the matching lock option to SelectedTripMatrix.FlowScaleGrowthRateApplyOption. It
 * then walks the ValidatedNumericBox controls found under listbox_TripFactors and enables or
 * disables the four boxes it knows by Name. The generation lock enables only the two generation
 * boxes, the attraction lock only the two attraction boxes, and Lockall enables all four. When its
 * own checkbox reads false, each of the first two methods falls back to whichever other checkbox
 * is checked, so the option and boxes follow the remaining selection.
 */
using AlroVex.SI.UI.Extension;
using System.Collections.Generic;
using System.Windows.Controls;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for AssignODVolumeBinDialog.xaml
    /// </summary>
    public partial class AssignODVolumeBinDialog : Controls.MasterVolumeStoreBasedDialog
    {
        /// <summary>
        /// Applies the generation checkbox state. A null IsChecked matches neither branch, so
        /// nothing changes. When it is unchecked, AttractionChkbox is tested before
        /// GenerationAndAttractionChkbox, so if both are checked the attraction lock wins. If
        /// neither is checked, the option and the boxes keep their previous values.
        /// </summary>
        private void UpdateGenerationChkBox()
        {
            bool? isGenerationChecked = GenerationChkbox.IsChecked;
            // The boxes are looked up on every call rather than cached, so the enable state
            // reaches only the boxes FindChildren returns at this moment. Boxes with any other
            // Name are left untouched.
            List<ValidatedNumericBox> childrenList = listbox_TripFactors.FindChildren<ValidatedNumericBox>(20, 0);
            List<ValidatedNumericBox>.Enumerator enumerator;
            ValidatedNumericBox child;

            if (isGenerationChecked == true)
            {
                // The option is written before the boxes are toggled. Only the generation flow
                // scale and growth rate boxes stay editable, and both attraction boxes are
                // disabled.
                SelectedTripMatrix.FlowScaleGrowthRateApplyOption = enumSITripMatrixFlowScaleGrowthRateApplyOption.LockGeneration;

                // The explicit enumerator with try/finally disposes it even if a property setter
                // throws, as a foreach loop would.
                enumerator = childrenList.GetEnumerator();
                try
                {

                    while (enumerator.MoveNext())
                    {
                        child = enumerator.Current;
                        if (child.Name == "GenerationFlowScaleTxtBox") child.IsEnabled = true;
                        else if (child.Name == "AttractionFlowScaleTxtBox") child.IsEnabled = false;
                        else if (child.Name == "GenerationGrowthRateTxtBox") child.IsEnabled = true;
                        else if (child.Name == "AttractionGrowthRateTxtBox") child.IsEnabled = false;
                    }
                }
                finally { enumerator.Dispose(); }
            }
            else if (isGenerationChecked == false)
            {
                // Falls back to the attraction lock when generation is cleared but attraction is
                // still checked. For example, generation false and attraction true yields
                // LockAttraction with only the two attraction boxes enabled.
                if (AttractionChkbox.IsChecked == true)
                {
                    SelectedTripMatrix.FlowScaleGrowthRateApplyOption = enumSITripMatrixFlowScaleGrowthRateApplyOption.LockAttraction;
                    enumerator = childrenList.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            child = enumerator.Current;
                            if (child.Name == "GenerationFlowScaleTxtBox") child.IsEnabled = false;
                            else if (child.Name == "AttractionFlowScaleTxtBox") child.IsEnabled = true;
                            else if (child.Name == "GenerationGrowthRateTxtBox") child.IsEnabled = false;
                            else if (child.Name == "AttractionGrowthRateTxtBox") child.IsEnabled = true;
                        }
                    }
                    finally { enumerator.Dispose(); }
                }
                else if (GenerationAndAttractionChkbox.IsChecked == true)
                {
                    // With only the combined checkbox left checked, Lockall is set and all four
                    // boxes are enabled.
                    SelectedTripMatrix.FlowScaleGrowthRateApplyOption = enumSITripMatrixFlowScaleGrowthRateApplyOption.Lockall;
                    enumerator = childrenList.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            child = enumerator.Current;
                            if (child.Name == "GenerationFlowScaleTxtBox") child.IsEnabled = true;
                            else if (child.Name == "AttractionFlowScaleTxtBox") child.IsEnabled = true;
                            else if (child.Name == "GenerationGrowthRateTxtBox") child.IsEnabled = true;
                            else if (child.Name == "AttractionGrowthRateTxtBox") child.IsEnabled = true;
                        }
                    }
                    finally { enumerator.Dispose(); }
                }
            }
        }

        /// <summary>
        /// Applies the attraction checkbox state. When it is checked, the attraction lock is set.
        /// When it is cleared, the generation checkbox is tried first and then the combined one. A
        /// null IsChecked, or no checkbox checked at all, leaves the option and boxes as they were.
        /// </summary>
        private void UpdateAttractionChkBox()
        {
            bool? isAttractionChecked = AttractionChkbox.IsChecked;
            List<ValidatedNumericBox> childrenList = listbox_TripFactors.FindChildren<ValidatedNumericBox>(20, 0);
            List<ValidatedNumericBox>.Enumerator enumerator;
            ValidatedNumericBox child;

            if (isAttractionChecked == true)
            {
                // Only the attraction flow scale and growth rate boxes stay editable, and the two
                // generation boxes are disabled.
                SelectedTripMatrix.FlowScaleGrowthRateApplyOption = enumSITripMatrixFlowScaleGrowthRateApplyOption.LockAttraction;
                enumerator = childrenList.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        child = enumerator.Current;
                        if (child.Name == "GenerationFlowScaleTxtBox") child.IsEnabled = false;
                        else if (child.Name == "AttractionFlowScaleTxtBox") child.IsEnabled = true;
                        else if (child.Name == "GenerationGrowthRateTxtBox") child.IsEnabled = false;
                        else if (child.Name == "AttractionGrowthRateTxtBox") child.IsEnabled = true;
                    }
                }
                finally { enumerator.Dispose(); }
            }
            else if (isAttractionChecked == false)
            {
                // As in UpdateGenerationChkBox, the other single checkbox is tested before the
                // combined one. For example, attraction false and generation true yields
                // LockGeneration.
                if (GenerationChkbox.IsChecked == true)
                {
                    SelectedTripMatrix.FlowScaleGrowthRateApplyOption = enumSITripMatrixFlowScaleGrowthRateApplyOption.LockGeneration;
                    enumerator = childrenList.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            child = enumerator.Current;
                            if (child.Name == "GenerationFlowScaleTxtBox") child.IsEnabled = true;
                            else if (child.Name == "AttractionFlowScaleTxtBox") child.IsEnabled = false;
                            else if (child.Name == "GenerationGrowthRateTxtBox") child.IsEnabled = true;
                            else if (child.Name == "AttractionGrowthRateTxtBox") child.IsEnabled = false;
                        }
                    }
                    finally { enumerator.Dispose(); }
                }
                else if (GenerationAndAttractionChkbox.IsChecked == true)
                {
                    // Reached only when attraction and generation are both unchecked and the
                    // combined checkbox is checked. All four boxes become editable.
                    SelectedTripMatrix.FlowScaleGrowthRateApplyOption = enumSITripMatrixFlowScaleGrowthRateApplyOption.Lockall;
                    enumerator = childrenList.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            child = enumerator.Current;
                            if (child.Name == "GenerationFlowScaleTxtBox") child.IsEnabled = true;
                            else if (child.Name == "AttractionFlowScaleTxtBox") child.IsEnabled = true;
                            else if (child.Name == "GenerationGrowthRateTxtBox") child.IsEnabled = true;
                            else if (child.Name == "AttractionGrowthRateTxtBox") child.IsEnabled = true;
                        }
                    }
                    finally { enumerator.Dispose(); }
                }
            }
        }

        /// <summary>
        /// Handles only the checked state of the combined checkbox. Unlike the other two methods
        /// there is no fallback, so an unchecked or null value leaves the option and boxes
        /// unchanged.
        /// </summary>
        private void UpdateGenerationAndAttractionChkBox()
        {
            bool? isGenerationAndAttractionChecked = GenerationAndAttractionChkbox.IsChecked;
            List<ValidatedNumericBox> childrenList = listbox_TripFactors.FindChildren<ValidatedNumericBox>(20, 0);

            if (isGenerationAndAttractionChecked == true)
            {
                SelectedTripMatrix.FlowScaleGrowthRateApplyOption = enumSITripMatrixFlowScaleGrowthRateApplyOption.Lockall;

                // Unlike the two methods above, this one uses a using block, which disposes the
                // enumerator on exit in the same way as their try/finally.
                using (List<ValidatedNumericBox>.Enumerator enumerator = childrenList.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        var child = enumerator.Current;
                        // Separate ifs give the same result as else-if here because each box has a
                        // single Name, so at most one test matches per child.
                        if (child.Name == "GenerationFlowScaleTxtBox") child.IsEnabled = true;
                        if (child.Name == "AttractionFlowScaleTxtBox") child.IsEnabled = true;
                        if (child.Name == "GenerationGrowthRateTxtBox") child.IsEnabled = true;
                        if (child.Name == "AttractionGrowthRateTxtBox") child.IsEnabled = true;
                    }
                }
            }
        }
    }
}
