using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Resources;
using System.Windows.Controls.Primitives;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Mapping;
using AlroVex.SI.Graphics.Layout;
using Microsoft.Extensions.Logging;

namespace AlroVex.SI.UI.Controls
{
    public partial class NetworkDisplay : SimpleDisplay, IDisposable
    {
    }
}
