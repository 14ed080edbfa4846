/*
 * Carries one popup entry's text, flag, orientation difference and arrow and text brushes; the two
 * constructors differ only in taking the value as a number or as ready text.
 */
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    partial class CanvasInfoPopupIOFlowsODStruct
    {
        public string value;
        public bool isODMCInputVolumesZero;
        public int OrientationDiff;
        public System.Windows.Media.Brush arrowColour;
        public System.Windows.Media.Brush textColour;

        public CanvasInfoPopupIOFlowsODStruct(double dValParam, int OrientationDiffParam,
            System.Windows.Media.SolidColorBrush arrowColour, bool isInputVolumesZero,
            System.Windows.Media.Brush textColour = null)
        {
            // F0 rounds to a whole number using the current culture, so 12.6 is stored as "13".
            value = string.Format("{0:F0}", dValParam);
            OrientationDiff = OrientationDiffParam;
            this.arrowColour = arrowColour;
            isODMCInputVolumesZero = isInputVolumesZero;
            // A null text brush falls back to black, so either constructor leaves textColour
            // non-null.
            this.textColour = textColour ?? Brushes.Black;
        }

        public CanvasInfoPopupIOFlowsODStruct(string sValParam, int OrientationDiffParam,
            System.Windows.Media.Brush arrowColour, bool isInputVolumesZero,
            System.Windows.Media.Brush textColour = null)
        {
            value = sValParam;
            OrientationDiff = OrientationDiffParam;
            this.arrowColour = arrowColour;
            isODMCInputVolumesZero = isInputVolumesZero;
            this.textColour = textColour ?? Brushes.Black;
        }
    }
}
