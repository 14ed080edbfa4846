/*
 * Declares a public class with no fields, methods or behavior.
 */
namespace AlroVex.SI.Convert.SIP
{
    public class SIPExporter
    {
    }
}
