using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class AssignSchemeFolder
    {
        public IEnumerable<AssignScheme> SortedAssignSchemes
        {
            get { return AssignSchemes.OrderBy(s => s.Position).ToList(); }
        }
    }
}
