/*
 * A WPF popup shows, for a site node, the popup title, a site subtitle, and the state of its
 * diagonal pedestrian crossing movement as a coloured icon backing and a text value.
 * Popup_Populate fills these named controls, using the host canvas to format the movement's colour
 * and text. The close button and the border's context menu pass their work to the base popup. A
 * separate struct holds a static table that maps each movement display value to an ID scale and
 * two bracket-visibility flags.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;

using AlroVex.SI.Resources;
using AlroVex.SI.Data;



namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Interaction logic for CanvasInfoPopupDiagonalPeds.xaml
    /// </summary>
    public partial class CanvasInfoPopupDiagonalPeds : CanvasInfoPopup
    {

        #region Constructor
        /// <summary>
        /// All four arguments go straight to the base constructor, which runs before
        /// InitializeComponent, so the XAML elements do not exist yet while the base constructor
        /// runs.
        /// </summary>
        public CanvasInfoPopupDiagonalPeds(PopupCreatorCanvas popupCreator, Point pLinkCanvasOffset,
            SimpleDisplay pHostCanvas, Button popupButton)
            : base(popupCreator, pLinkCanvasOffset, pHostCanvas, popupButton)
        {
            
            // Loads the XAML and creates the named elements (PopupTitle, PopupSubtitle,
            // DiagonalPedMovementIconBacking, DiagonalPedMovementValue, CanvasInfoPopupGrid), so
            // it must finish before Popup_Populate or the context menu handler touches them.
            InitializeComponent();
        }
        #endregion

        #region Popup_Populate
        /// <summary>
        /// Sets the title for every creator, but fills the subtitle and the movement fields only
        /// when the creator is a SimpleDisplayNode.
        /// </summary>
        public override void Popup_Populate()
        {
            PopupTitle.Content = cHostCanvas.GetPopupTitle();
            // A null or non-node creator fails this test, so the subtitle and movement controls
            // keep whatever content they already had.
            if (popupCreator is SimpleDisplayNode)
            {
                // The subtitle is built from the "Site" label and the node, limited by
                // MAX_SUBTITLE_LENGTH (23).
                FormatSiteText(PopupSubtitle,"Site",
                    popupCreator as SimpleDisplayNode, null, MAX_SUBTITLE_LENGTH);
                // The diagonal-crossing movement is read once, so the colour and the text below
                // come from the same movement object.
                Output_movement_ped theMovement = (popupCreator as SimpleDisplayNode).SiteOutputset.OutputMovementPed_DiagonalCrossing;

                // The host canvas turns the movement into the brush for the icon backing; the next
                // line uses the same movement for the label text.
                DiagonalPedMovementIconBacking.Background = cHostCanvas.GetPedMovementArrowColour(theMovement); 
                DiagonalPedMovementValue.Content = cHostCanvas.GetPedMovementTextValue(theMovement);
            }
        }
        #endregion

        /// <summary>
        /// This is a static, writable field rather than a const, so a change to it affects every
        /// instance of this popup.
        /// </summary>
        static int MAX_SUBTITLE_LENGTH = 23;

        #region Close button
        /// <summary>
        /// Forwards the close click to the base handler unchanged, with the same sender and event
        /// arguments.
        /// </summary>
        private void CloseDP_Click(object sender, RoutedEventArgs e)
        {
            closeButton_Click(sender, e);
        }
        #endregion

        #region Border     
        /// <summary>
        /// Runs before the context menu opens, so each menu command is aimed at this popup rather
        /// than at whatever element holds focus.
        /// </summary>
        private void Border_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The menu is taken from the inner grid, not from the border that raised the event.
            ContextMenu cm = CanvasInfoPopupGrid.ContextMenu;
            if (cm != null)
            {
                // Only top-level entries are visited; items inside submenus keep their own command
                // target.
                foreach (var item in cm.Items)
                {
                    // Entries that are not MenuItem, such as separators, are skipped.
                    if (item is MenuItem)
                    {
                        MenuItem mi = item as MenuItem;
                        // Items without a command are left alone, so setting a target never
                        // changes a plain click item.
                        if (mi.Command != null)
                            mi.CommandTarget = this;
                    }
                }
            }
            // Focusing the grid gives command routing a starting point inside this popup.
            CanvasInfoPopupGrid.Focus();
            // Asks WPF to re-run CanExecute for all commands, so menu items enable or disable
            // against the new target before the menu is shown.
            CommandManager.InvalidateRequerySuggested();
        }
        #endregion
    }

    /// <summary>
    /// The per-movement display settings are stored by value in a static dictionary keyed by
    /// movement display, with one entry for each listed key.
    /// </summary>
    struct DisplayIdSettings
    {
        /// <summary>
        /// Most entries use 0.75; the T_1U_2_SIGNAL, T_2U_3_SIGNAL, CS_2U_PHASE_RED_MARK_SIGNAL and
        /// P_2U1U_3U entries use 0.5.
        /// </summary>
        public double scale;
        /// <summary>
        /// Only CS_2U_PHASE_RED_MARK_SIGNAL sets this to true.
        /// </summary>
        public bool inBracketVisible;
        /// <summary>
        /// True only for CS_2U_PHASE_RED_MARK_SIGNAL and P_2U1U_3U, so P_2U1U_3U shows the out
        /// bracket without the in bracket. The dictionary below is static and writable, so any
        /// change to it is seen everywhere it is read. Reading a key that is not listed through the
        /// indexer throws KeyNotFoundException; TryGetValue avoids this.
        /// </summary>
        public bool outBracketVisible;

        // movementCode - > scale
        //  #, ID scale, displayingBrackets: Y / N
        public static IDictionary<enumSIResourcesMovementDisplays, DisplayIdSettings> displayIdSettingsDict =
            new Dictionary<enumSIResourcesMovementDisplays, DisplayIdSettings>
        {

            { enumSIResourcesMovementDisplays._LastDisplayedMovement,  new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.T_1U_2,  new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.T1_1U2U,  new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.T1_1U2,  new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.R_1U,  new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.T_2U_3,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.T2_1U2U,  new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.T2_2U3,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.R_2U,  new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.T_4U_1,  new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.T4_3U4U,  new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.T4_4U1,  new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.R_4U,  new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.T_5U_6,  new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.T5_4U5U,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.T5_5U6,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.R_5U,  new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.T_7U_8,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.T7_6U7U,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.T7_7U8,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.R_7U,  new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.T_8U_1,  new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.Total_Flow_Perpendicular,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.Total_Flow_Paired,  new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.Total_Flow_Diagonal,  new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.Total_Flow,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.T_1U_2_SIGNAL,   new DisplayIdSettings{ scale = 0.5, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.T_2U_3_SIGNAL,   new DisplayIdSettings{ scale = 0.5, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.CS_2U_PHASE_RED_MARK_SIGNAL,  new DisplayIdSettings{ scale = 0.5, inBracketVisible = true,outBracketVisible = true} },
            { enumSIResourcesMovementDisplays.A_1U_2U,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
            { enumSIResourcesMovementDisplays.P_2U1U_3U,   new DisplayIdSettings{ scale = 0.5, inBracketVisible = false,outBracketVisible = true} },
             { enumSIResourcesMovementDisplays.A_2U_3U,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
             { enumSIResourcesMovementDisplays.T_3U_4,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
             { enumSIResourcesMovementDisplays.T3_2U3U,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
             { enumSIResourcesMovementDisplays.T3_3U4,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
             { enumSIResourcesMovementDisplays.R_3U,  new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
             { enumSIResourcesMovementDisplays.A_3U_4U,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
             { enumSIResourcesMovementDisplays.A_4U_1U,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
             { enumSIResourcesMovementDisplays.A_1U_2U_C,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
             { enumSIResourcesMovementDisplays.P_4U3U_1U,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
             { enumSIResourcesMovementDisplays.A_2U_3U_C,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
             { enumSIResourcesMovementDisplays.P_1U4U_2U,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
             { enumSIResourcesMovementDisplays.A_3U_4U_C,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false, outBracketVisible = false} },
             { enumSIResourcesMovementDisplays.P_2U1U_3U_C,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
             { enumSIResourcesMovementDisplays.A_4U_1U_C,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
             { enumSIResourcesMovementDisplays.P_3U2U_4U_C,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
             { enumSIResourcesMovementDisplays.P_4U3U_1U_C,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
             { enumSIResourcesMovementDisplays.P_1U4U_2U_C,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
             { enumSIResourcesMovementDisplays.P_3U2U_4U,   new DisplayIdSettings{ scale = 0.75, inBracketVisible = false,outBracketVisible = false} },
             
        };
    }
}
