/// <summary>
/// The obfuscator's start-up hook, which its output calls first in some constructors. Nothing
/// reads its result and it does nothing here.
/// </summary>
internal static class xVw1vhDQmfl6ZTHElN
{
    internal static class Vt2Q1bq14j2idewDJI
    {
        internal static void TmXi0qO2K()
        {
        }
    }
}
