/*
 * Four filters for hard disk volume serials; NoFilter is 0, the default value.
 */
namespace com.garravan.Client.Licensing
{
    public enum HardDiskVolumeSerialFilterType
    {
        NoFilter = 0,
        OperatingSystemRootVolume = 1,
        StandardFixedOnly = 2,
        WmiFixedOnly = 3
    }
}
