/*
 * Groups network sites into horizontal bands: sites are sorted by LayoutY, the largest vertical
 * gaps of at least 220 become split points, and each band is returned ordered by LayoutX.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class CommonControlPhasingTimingDialog : MasterNetworkBasedDialog, INotifyPropertyChanged
    {
        #region Private methods

        #region Common control

        private IEnumerable<IEnumerable<NetworkSite>> ClusterByMaxDistance(IEnumerable<NetworkSite> networkSites, int maxClusters)
        {
            // Fewer than two sites yield no bands at all, not one band.
            if (networkSites.Count() < 2)
            {
                yield break;
            }

            NetworkSite[] cms = networkSites.OrderBy(ns => ns.LayoutY).ToArray();

            double[] gaps = new double[cms.Length - 1];

            for (int i = 0; i < cms.Length - 1; i++)
            {
                gaps[i] = cms[i + 1].LayoutY - cms[i].LayoutY;
            }

            // At most maxClusters - 1 gaps are kept; gaps 300, 50, 250 with maxClusters 2 keep
            // only 300.
            double[] largestGaps = gaps
            .Where(g => g >= 220)
            .OrderByDescending(g => g)
            .Take(maxClusters - 1)
            .ToArray();

            int[] splitIndices = gaps
            .Select(
                (g, i) => new {g, i}
            )
            .Where(gi => largestGaps.Contains(gi.g))
            .Select(gi => gi.i)
            .ToArray();

            int start = 0;
            int nextGap = 0;

            while (nextGap < splitIndices.Count()) 
            {
                int end = splitIndices[nextGap];
                nextGap++;

                // Gap end lies between sites end and end + 1, so the band includes site end.
                yield return cms.Skip(start).Take(end - start + 1).OrderBy(c => c.LayoutX);
                start = end + 1;
            }

            // Sites after the last split form the final band.
            yield return cms.Skip(start).OrderBy(c => c.LayoutX);
        }
        #endregion
        #endregion
    }
}
