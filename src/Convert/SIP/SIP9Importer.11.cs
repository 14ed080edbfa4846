using System;
using AlroVex.SI.Convert.SIP.DataV9;
using AlroVex.SI.Data;

namespace AlroVex.SI.Convert.SIP
{
    internal partial class SIP9Importer
    {
    }
}
