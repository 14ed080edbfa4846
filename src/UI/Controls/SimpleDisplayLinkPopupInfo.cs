/*
 * Captures, for a popup raised from a display canvas, which link or node it belongs to and where
 * it should appear. A SimpleDisplayLinkCanvas supplies start and end node ids and leg
 * orientations, while a SimpleDisplayNode supplies only its id as StartId. Any other
 * PopupCreatorCanvas leaves all four null.
 */
using System.Windows;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls
{
    public class SimpleDisplayLinkPopupInfo
    {
        public string StartId;
        public enumSILegOrientations? StartOrientation;

        public string EndId;
        public enumSILegOrientations? EndOrientation;

        public Point PopupLocRelToText;

        public int CanvasInfoPopUpZIndex;

        public SimpleDisplayLinkPopupInfo(PopupCreatorCanvas sLink, Point pPopupLocRelToText, int canvasInfoPopUpZIndex = 0)
        {
            if (sLink is SimpleDisplayLinkCanvas)
            {
                // A link may lack a node at either end; the id is then null rather than
                // dereferenced.
                StartId = ((SimpleDisplayLinkCanvas)sLink).StartNode != null ? ((SimpleDisplayLinkCanvas)sLink).StartNode.InternalId : null;
                StartOrientation = ((SimpleDisplayLinkCanvas)sLink).StartOrientation;

                EndId = ((SimpleDisplayLinkCanvas)sLink).EndNode != null ? ((SimpleDisplayLinkCanvas)sLink).EndNode.InternalId : null;
                EndOrientation = ((SimpleDisplayLinkCanvas)sLink).EndOrientation;
            }
            else if (sLink is SimpleDisplayNode)
            {
                StartId = ((SimpleDisplayNode)sLink).InternalId;
            }
            PopupLocRelToText = pPopupLocRelToText;
            CanvasInfoPopUpZIndex = canvasInfoPopUpZIndex;
        }

        /// <summary>
        /// True whenever StartOrientation is null: for a node, for any other canvas, or for a link
        /// whose start orientation is unset.
        /// </summary>
        public bool IsNode => !(StartOrientation.HasValue);
    }
}
