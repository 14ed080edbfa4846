namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Report numbers the ribbon passes when it opens standard report tabs.
    /// </summary>
    public static class Using_SIResourceManager
    {
        /// <summary>
        /// The standard report IDs of the network layout, intersection layout and multi-network
        /// movement class display reports (the 200 range holds the network reports).
        /// </summary>
        public static class FileResources
        {
            public const int tu_networklayout = 201;

            public const int tu_intersectionlayout = 202;

            public const int tu_propnetworks = 203;
        }
    }
}
