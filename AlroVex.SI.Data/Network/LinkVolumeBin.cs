namespace AlroVex.SI.Data
{
    /// <summary>
    /// A volume bin of the links of one network: its ID need only be unique within its network,
    /// so the duplicate ID dialog renames the repeats network by network. The project database
    /// holds no such bins, so none is among the IDs the dialog is given.
    /// </summary>
    public class LinkVolumeBin
    {
        public Network Network { get; set; }
    }
}
