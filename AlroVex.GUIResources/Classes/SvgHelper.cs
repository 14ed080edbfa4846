using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.GUIResources.Classes
{
    /// <summary>
    /// Loads the program's SVG icons as WPF images and picks the icons of sites, networks,
    /// routes, zones and volume bins. The loader draws the plain shapes the icons use (path,
    /// rect, circle, ellipse, line, polyline, polygon, with fill, stroke and group transforms).
    /// </summary>
    public static class SvgHelper
    {
        private const string VectorsUri = "pack://application:,,,/AlroVex.GUIResources;component/Vectors/";

        private static readonly Dictionary<string, ImageSource> _cache = new Dictionary<string, ImageSource>();

        /// <summary>
        /// The image of the SVG file at uri (a pack URI or a file path), or null when the file
        /// can't be read.
        /// </summary>
        public static ImageSource LoadSvgImage(string uri)
        {
            if (string.IsNullOrEmpty(uri)) return null;
            if (_cache.TryGetValue(uri, out ImageSource cached)) return cached;

            ImageSource image;
            try
            {
                using Stream stream = uri.StartsWith("pack:", StringComparison.OrdinalIgnoreCase)
                    ? Application.GetResourceStream(new Uri(uri, UriKind.Absolute))?.Stream
                    : File.OpenRead(uri);
                image = stream == null ? null : Load(XDocument.Load(stream).Root);
            }
            catch (Exception ex) when (ex is IOException || ex is System.Xml.XmlException || ex is UriFormatException || ex is FormatException)
            {
                image = null;
            }

            _cache[uri] = image;
            return image;
        }

        public static ImageSource GetSiteTypeIcon(enumSIIntersectionTypes siteType)
        {
            string name = siteType switch
            {
                enumSIIntersectionTypes.Signalised => "Signals",
                enumSIIntersectionTypes.Roundabout or enumSIIntersectionTypes.SINGLELANEROUNDABOUT => "Roundabout",
                enumSIIntersectionTypes.MeteredRoundabout => "Roundabout Metering",
                enumSIIntersectionTypes.GivewayYield => "Give Way",
                enumSIIntersectionTypes.TwoWayStop => "Two-Way Stop",
                enumSIIntersectionTypes.AllWayStop => "All-Way Stop",
                enumSIIntersectionTypes.SinglePointInterchange => "Single Point Interchange",
                enumSIIntersectionTypes.PedestrianCrossingSignalised => "Pedestrian Signals",
                enumSIIntersectionTypes.PedestrianCrossingUnsignalised => "Pedestrian Crossing",
                enumSIIntersectionTypes.FreewayOnRamp or enumSIIntersectionTypes.FreewayOffRamp
                    or enumSIIntersectionTypes.FreewayLaneDrop or enumSIIntersectionTypes.FreewayLaneAdd => "Freeway Segment",
                _ => "Site"
            };
            return LoadSvgImage(VectorsUri + "Site Types/SITETYPE_" + name + " 16.svg");
        }

        public static ImageSource GetNetworkTypeIcon(enumSINetworkTypes networkType)
        {
            return LoadSvgImage(VectorsUri + (networkType == enumSINetworkTypes.Assign ? "Project Pane/PANE_Assign Network 16.svg" : "Project Pane/PANE_Network 16.svg"));
        }

        public static ImageSource GetRouteTypeIcon(enumSIRouteTypes routeType)
        {
            return LoadSvgImage(VectorsUri + (routeType == enumSIRouteTypes.AssignG ? "Project Pane/PANE_Assign Route 16.svg" : "Project Pane/PANE_Route 16.svg"));
        }

        public static ImageSource GetAssignZoneIcon() => LoadSvgImage(VectorsUri + "Project Pane/PANE_Zone 16.svg");

        public static ImageSource GetAssignVolumeBinIcon() => LoadSvgImage(VectorsUri + "Volumes Input Dialogs/PANE_Assign Volumes 16.svg");

        public static ImageSource GetSiteVolumeBinIcon() => LoadSvgImage(VectorsUri + "Volumes Input Dialogs/PANE_Volumes 16.svg");

        private static ImageSource Load(XElement svg)
        {
            var group = new DrawingGroup();
            foreach (XElement child in svg.Elements())
                Draw(child, group, new Style(null, null, 1));

            double width = Length(svg, "width"), height = Length(svg, "height");
            string[] viewBox = ((string)svg.Attribute("viewBox"))?.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            Rect bounds = viewBox?.Length == 4
                ? new Rect(Number(viewBox[0]), Number(viewBox[1]), Number(viewBox[2]), Number(viewBox[3]))
                : new Rect(0, 0, width > 0 ? width : 16, height > 0 ? height : 16);

            // A transparent frame keeps the image at the size of its view box.
            group.Children.Insert(0, new GeometryDrawing(Brushes.Transparent, null, new RectangleGeometry(bounds)));
            group.ClipGeometry = new RectangleGeometry(bounds);
            var image = new DrawingImage(group);
            image.Freeze();
            return image;
        }

        private record Style(Brush Fill, Brush Stroke, double StrokeWidth);

        private static void Draw(XElement element, DrawingGroup parent, Style inherited)
        {
            Style style = new Style(
                Paint(element, "fill", inherited.Fill ?? Brushes.Black),
                Paint(element, "stroke", inherited.Stroke),
                Attribute(element, "stroke-width") is string w ? Number(w) : inherited.StrokeWidth);

            Geometry geometry = element.Name.LocalName switch
            {
                "path" => Geometry.Parse((string)element.Attribute("d") ?? ""),
                "rect" => new RectangleGeometry(new Rect(Number(element, "x"), Number(element, "y"), Number(element, "width"), Number(element, "height")), Number(element, "rx"), Number(element, "ry")),
                "circle" => new EllipseGeometry(new Point(Number(element, "cx"), Number(element, "cy")), Number(element, "r"), Number(element, "r")),
                "ellipse" => new EllipseGeometry(new Point(Number(element, "cx"), Number(element, "cy")), Number(element, "rx"), Number(element, "ry")),
                "line" => new LineGeometry(new Point(Number(element, "x1"), Number(element, "y1")), new Point(Number(element, "x2"), Number(element, "y2"))),
                "polyline" => Geometry.Parse("M" + (string)element.Attribute("points")),
                "polygon" => Geometry.Parse("M" + (string)element.Attribute("points") + "Z"),
                _ => null
            };

            if (element.Name.LocalName == "g")
            {
                var group = new DrawingGroup { Transform = Transform(element) };
                foreach (XElement child in element.Elements())
                    Draw(child, group, style);
                parent.Children.Add(group);
            }
            else if (geometry != null)
            {
                geometry.Transform = Transform(element);
                parent.Children.Add(new GeometryDrawing(element.Name.LocalName is "line" or "polyline" ? null : style.Fill,
                    style.Stroke == null ? null : new Pen(style.Stroke, style.StrokeWidth), geometry));
            }
        }

        private static string Attribute(XElement element, string name)
        {
            string value = (string)element.Attribute(name);
            if (value != null) return value;

            // The style attribute holds the same settings as "name: value" pairs.
            return ((string)element.Attribute("style"))?.Split(';')
                .Select(p => p.Split(':'))
                .Where(p => p.Length == 2 && p[0].Trim() == name)
                .Select(p => p[1].Trim())
                .FirstOrDefault();
        }

        private static Brush Paint(XElement element, string name, Brush inherited)
        {
            string value = Attribute(element, name);
            if (value == null) return inherited;
            if (value == "none") return null;
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(value));
        }

        private static Transform Transform(XElement element)
        {
            string value = (string)element.Attribute("transform");
            if (string.IsNullOrEmpty(value)) return null;

            var group = new TransformGroup();
            foreach (string part in value.Split(')', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] nameAndArgs = part.Split('(');
                if (nameAndArgs.Length != 2) continue;
                double[] a = nameAndArgs[1].Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(Number).ToArray();
                switch (nameAndArgs[0].Trim())
                {
                    case "translate": group.Children.Add(new TranslateTransform(a[0], a.Length > 1 ? a[1] : 0)); break;
                    case "scale": group.Children.Add(new ScaleTransform(a[0], a.Length > 1 ? a[1] : a[0])); break;
                    case "rotate": group.Children.Add(a.Length == 3 ? new RotateTransform(a[0], a[1], a[2]) : new RotateTransform(a[0])); break;
                    case "matrix": group.Children.Add(new MatrixTransform(a[0], a[1], a[2], a[3], a[4], a[5])); break;
                }
            }
            return group;
        }

        private static double Length(XElement element, string name) => Number(((string)element.Attribute(name))?.Replace("px", ""));

        private static double Number(XElement element, string name) => Number((string)element.Attribute(name));

        private static double Number(string value) =>
            double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number) ? number : 0;
    }
}
