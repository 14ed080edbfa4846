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

        /// <summary>
        /// Removes the schemes (with their outputs) from the folder.
        /// </summary>
        public void DeleteAssignSchemes(List<AssignScheme> schemes)
        {
            foreach (AssignScheme scheme in schemes)
            {
                Network?.RemoveSchemeOutputs(scheme);
                scheme.VolumeBin = null;
                scheme.SchemeFolder = null;
            }
            int position = 0;
            foreach (AssignScheme scheme in SortedAssignSchemes)
                scheme.Position = position++;
            Network?.NotifyAssignSchemeChanged();
        }
    }
}
