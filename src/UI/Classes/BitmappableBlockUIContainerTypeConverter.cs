using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Markup;

using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Classes {

    /// <summary>
    /// Converter for class BitmappableBlockUIContainer to allow WPF to save several instances of it
    /// within a resource dictionary using x:Key="bitmap-id-here". In WPF it saves it with the format:
    /// x:Key=":AlroVex.SI.UI.Controls.BitmappableBlockUIContainer:".
    /// </summary>
    /// <validated>29-02-2020</validated>
    internal class BitmappableBlockUIContainerTypeConverter: TypeConverter {

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
            return sourceType == typeof(string);
        }

        /// <summary>
        /// The string is XAML for an EmbeddedBitmapSource, so the container is restored as a fixed
        /// bitmap and not as live content.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
            var Container = new BitmappableBlockUIContainer();
            // BeginInit is paired with EndInit once the content is set.
            Container.BeginInit();
            using (var StringReader = new StringReader(value as string))
            using (var XmlReader = System.Xml.XmlReader.Create(StringReader)) {
                Container.ContentBitmap.Source = (EmbeddedBitmapSource)XamlReader.Load(XmlReader);
                // Set after the source is assigned so bitmap mode shows the loaded image.
                Container.IsContentAsBitmap = true;
            }
            Container.EndInit();
            return Container;
        }
    }
}
