using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Graphics.Layout.Network;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using MessageBox = System.Windows.MessageBox;

namespace AlroVex.SI.UI.Classes
{
    // Enumerates the occupied cells of a network configuration table, column by column
    internal struct NetworkConfigurationEnumerator : IEnumerator<NetworkConfigurationItem>
    {
        /// <summary>
        /// Cells are read by index on each call, so the enumerator walks the table it was given
        /// rather than a copy of its cells.
        /// </summary>
        private NetworkConfigurationTable2 Sites;

        // Track the current location
        private int currentX;
        private int currentY;

        private NetworkConfigurationItem current;

        // Constructor does very little
        public NetworkConfigurationEnumerator(NetworkConfigurationTable2 sites)
        {
            // As a struct, copies of this enumerator keep separate positions, so advancing one
            // copy does not move another.
            this.Sites = sites;

            currentX = 0;
            currentY = 0;
            current = null;
        }

        // Current property just returns the value of the current cell
        public NetworkConfigurationItem Current => current;

        object IEnumerator.Current => Current;

        // Move to the next occupied cell
        public bool MoveNext()
        {
            // Column-major order: every row of column X is visited before X advances. An empty or
            // zero-sized table returns false on the first call.
            while (currentX < Sites.XSize)
            {
                while (currentY < Sites.YSize)
                {
                    current = Sites[currentX, currentY];
                    // Advancing before the null test lets the next call resume on the following
                    // cell instead of returning the same one again.
                    currentY++;

                    // Return the current cell if it exists
                    if (current != null)
                        return true;
                }

                // Reset the row and move to the next column
                currentY -= Sites.YSize;
                currentX++;
            }

            return false;
        }

        // Reset the current value
        public void Reset()
        {
            currentX = 0;
            currentY = 0;
            current = null;
        }

        public void Dispose()
        {
        }
    
    }//END CLASS

}//END NAMESPACE
