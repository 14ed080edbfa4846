using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Controls
{
  /// <summary>
  /// Base class to define an Assign Output Flow Document, a custom WPF control built on <see cref="BaseAssignFlowDocument"/>.
  /// </summary>
  public class BaseAssignOutputFlowDocument : BaseAssignFlowDocument
  {
    /// <summary>
    /// Inner method to draw the flow document; this base type draws nothing.
    /// </summary>
    private void CreateDocumentContent_Thread()
    {
    }

    /// <summary>
    /// Method overriden to draw the flowdocument; this base type draws nothing.
    /// </summary>
    protected override void CreateDocumentContent()
    {
    }
  }
}
