namespace AlroVex.SI.DataEngines
{
    /// <summary>
    /// The analysis engine as the data model calls it: it takes a site and writes the site's most
    /// recent output set from the site's own input.
    /// </summary>
    public interface ISiteEngine
    {
        void Process(AlroVex.SI.Data.Site site);
    }
}
