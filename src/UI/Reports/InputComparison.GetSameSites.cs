/*
 * Treats the two report sites as the same unless both their control types and their site types
 * differ.
 */
using GongSolutions.Wpf.DragDrop.Utilities;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.UI.Controls;
using System.Windows;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : BaseSite2FlowDocument
    {
        private bool getSameSites()
        {
            if (_site1.Sitecontroltype != _site2.Sitecontroltype)
            {
                // A control-type mismatch alone still returns true when the site types match.
                if (_site1.Sitetype != _site2.Sitetype)
                {
                    return false;
                }
            }

            return true;
        }

    }
}
