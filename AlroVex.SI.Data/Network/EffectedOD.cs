using System;
using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    public class EffectedOD
    {
    }
}
