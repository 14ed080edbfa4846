/*
 * Lists project file operations: new, open, save, save as, and an open that adds to system
 * templates.
 */
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes
{
    #region UI ENUMERATIONS

    public enum enumSIBackgroundProjectFileOperations
    {
        New, Open, SaveAs, OpenAddToSystemTemplates, Save
    }


    #endregion
}
