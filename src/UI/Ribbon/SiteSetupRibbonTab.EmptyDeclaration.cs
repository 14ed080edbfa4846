using Newtonsoft.Json;

using Newtonsoft.Json.Linq;


using AlroVex.SI.Data;

using AlroVex.SI.Graphics.Layout;

using AlroVex.SI.Resources;


using AlroVex.SI.UI.Controls;





namespace AlroVex.SI.UI.Ribbon;

/// <summary>Interaction logic for SiteSetupTab.xaml</summary>
public partial class SiteSetupRibbonTab: BaseSIRibbonTab
{
}
