using System;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
  /// <summary>
  /// This class implements a flow document for comparision analysis
  /// </summary>
  public abstract class BaseNetworkComparisonFlowDocument : BaseNetworkFlowDocument
  {
    /// <summary>
    /// Dependency property for Network2 property
    /// </summary>
    public static DependencyProperty Network2Property = DependencyProperty.Register("Network2", typeof(Network), typeof(BaseNetworkComparisonFlowDocument), new PropertyMetadata((s, e) => { ((BaseNetworkComparisonFlowDocument)s).Network2PropertyChanged(e); }));

    /// <summary>
    /// Empty constructor
    /// </summary>
    public BaseNetworkComparisonFlowDocument()
    {
      ColumnWidth = double.PositiveInfinity;
    }


    /// <summary>
    /// Network object to define charts and tables
    /// </summary>
    public Network Network2
    {
      get => (Network)GetValue(Network2Property);
      set => SetValue(Network2Property, value);
    }

    /// <summary>
    /// Routine called when Network2 property is changed
    /// </summary>
    /// <param name="e"></param>
    protected virtual void Network2PropertyChanged(DependencyPropertyChangedEventArgs e) { }

    /// <summary>
    /// Dispose the framework element
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();
      // Cleared after base disposal so the second network is no longer referenced.
      Network2 = null;
    }

    /// <summary>
    /// Adds the network title to the given paragraph.
    /// </summary>
    /// <param name="paragTitle">The paragraph to add the title to.</param>
    protected override void AddNetworkTitle(Paragraph paragTitle)
    {
      // Cleared first so a repeat call or a null Network leaves no stale title lines from an
      // earlier network.
      paragTitle.Inlines.Clear();

      if (Network == null)
        return;

      // Both "\r\n" and "\n" line endings are split; "\r\n" is listed first so it is matched whole
      // rather than leaving a trailing "\r".
      var arrTxt = Network.Title.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);

      // An empty title splits into one empty string; "NA" is added, then the loop still appends
      // that empty Run and a LineBreak.
      if (arrTxt.Length == 1 && arrTxt[0] == "")
      {
        paragTitle.Inlines.Add(new Run("NA"));
      }

      // At most three title lines are written, each ending with a LineBreak, so "A\nB\nC\nD" shows
      // A, B and C.
      for (int i = 0; i < arrTxt.Length && i < 3; i++)
      {
        paragTitle.Inlines.Add(new Run(arrTxt[i]));
        paragTitle.Inlines.Add(new LineBreak());
      }
    }
  }
}
