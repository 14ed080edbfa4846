namespace AlroVex.SI.Data
{
    public partial class Site
    {
        /// <summary>
        /// What the site's most recent network run leaves for graphs and variable runs, numbered as
        /// an output set's flag: 0 none of the network's; 3 the network ran it under its demand and
        /// sensitivity analysis, so its runs are the network's (the Network Output tab's Graphs and
        /// Variable Run open them for 3 or 4). Set by the network run, and from the stored
        /// output of the site's networks when the project is read.
        /// </summary>
        public int Analysis_method_flag { get; set; }
    }
}
