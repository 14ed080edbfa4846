namespace AlroVex.SI.UI.Reports
{
    using AlroVex.SI;
    using AlroVex.SI.Data;
    using AlroVex.SI.UI.Controls;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using Wpf = System.Windows.Controls;

    public partial class NetworkInputComparison : BaseNetwork2FlowDocument
    { }
}
