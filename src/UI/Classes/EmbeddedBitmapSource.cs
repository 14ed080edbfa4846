using System;
using System.Reflection;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;

namespace AlroVex.SI.UI.Classes
{
	public class EmbeddedBitmapSource : BitmapSource
    {
        //
        // A serialisable bitmap source that can be embedded within
        // a serialised document, as used e.g. for deep copy cloning.
        //

        BitmapSource m_bitmap;
        BitmapInfo m_bitmapInfo;

        public EmbeddedBitmapSource()
        {
            // This sets a private BitmapSource field by name. If the field is absent, GetField
            // returns null and this line throws.
            typeof(BitmapSource).GetField("_useVirtuals", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this, true);
        }

        public EmbeddedBitmapSource(BitmapSource source) : this()
        {
			// Initialises a new instance of an EmbeddedBitmapSource
			// using the specified bitmap source.
            if (source == null) throw new ArgumentNullException("source");

            // Base initialisation stays open while the bitmap, pixel info and WIC handle are set,
            // and closes only after all three.
            BeginInit();
            m_bitmap = source;

            SetBytes();
            InitWicInfo(m_bitmap);

            EndInit();
        }

        /// <summary>
        /// Kept visible to designer serialisation so the saved document carries size, format,
        /// palette and pixels. Setting it on load rebuilds the bitmap.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public BitmapInfo BitmapInfo
        {
            get { return m_bitmapInfo; }
            set
            {
                BeginInit();
                m_bitmapInfo = value;
                // Create needs Bytes to hold at least RawStride times PixelHeight bytes.
                m_bitmap = BitmapSource.Create(m_bitmapInfo.PixelWidth, m_bitmapInfo.PixelHeight, m_bitmapInfo.DpiX, m_bitmapInfo.DpiY, m_bitmapInfo.Format, m_bitmapInfo.Palette, m_bitmapInfo.Bytes, m_bitmapInfo.RawStride);

                // This replaces the assigned info with one read back from the rebuilt bitmap, so
                // the stored stride is always the packed one.
                SetBytes();
                InitWicInfo(m_bitmap);

                EndInit();
            }
        }

        void SetBytes()
        {
			// Copies pixels from the source bitmap to a new bitmap
			// with an adjusted stride, representing the current bitmap info.
            int stride = ((m_bitmap.PixelWidth * m_bitmap.Format.BitsPerPixel + 7) / 8);

            byte[] rawBitmapData = new byte[stride * m_bitmap.PixelHeight];
            m_bitmap.CopyPixels(rawBitmapData, stride, 0);

            m_bitmapInfo = new BitmapInfo();
            m_bitmapInfo.PixelWidth = m_bitmap.PixelWidth;
            m_bitmapInfo.PixelHeight = m_bitmap.PixelHeight;
            m_bitmapInfo.Palette = m_bitmap.Palette;
            m_bitmapInfo.Format = m_bitmap.Format;
            m_bitmapInfo.DpiX = m_bitmap.DpiX;
            m_bitmapInfo.DpiY = m_bitmap.DpiY;
            m_bitmapInfo.RawStride = stride;
            m_bitmapInfo.Bytes = rawBitmapData;
        }

        //// Methods mirror the logic of the same in the parent class, BitmapSource

        void BeginInit()
		{
			// Begins the initialisation of a bitmap.

			FieldInfo bitmapInitField = typeof(BitmapSource).GetField("_bitmapInit", BindingFlags.NonPublic | BindingFlags.Instance);
            bitmapInitField.FieldType.GetMethod("BeginInit", BindingFlags.Instance | BindingFlags.Public).Invoke(bitmapInitField.GetValue(this), null);
        }

        void EndInit()
		{
			// Ends the initialisation of a bitmap.

			FieldInfo bitmapInitField = typeof(BitmapSource).GetField("_bitmapInit", BindingFlags.NonPublic | BindingFlags.Instance);
            bitmapInitField.FieldType.GetMethod("EndInit", BindingFlags.Instance | BindingFlags.Public).Invoke(bitmapInitField.GetValue(this), null);
        }

        void InitWicInfo(BitmapSource source)
		{
			// Initialises the Windows Imaging Component (WIC) container and
			// information about the input source.

			PropertyInfo prop = typeof(BitmapSource).GetProperty("WicSourceHandle", BindingFlags.Instance | BindingFlags.NonPublic);
            MethodInfo getter = prop.GetGetMethod(true);
            MethodInfo setter = prop.GetSetMethod(true);
            // The source's WicSourceHandle value is assigned to this instance.
            object value = getter.Invoke(source, null);
            setter.Invoke(this, new [] { value });

        }

        void CopyFrom(EmbeddedBitmapSource source)
		{
			// Copies the raw bitmap data from the source bitmap into
			// this instance, initialising and ending with WIC information.
            BeginInit();

            // The bitmap reference, bitmap info and WIC handle are taken from the source.
            m_bitmap = source.m_bitmap;
            m_bitmapInfo = source.m_bitmapInfo;
            InitWicInfo(m_bitmap);

            EndInit();
        }

        //    Overrides ----------------------------------------------------------------


        protected override void CloneCore(Freezable sourceFreezable)
		{
			// Clone a new EmbeddedBitmapSource from the specified source,
			// and copy the bitmap data and WIC information from the ource.

			var source = (EmbeddedBitmapSource)sourceFreezable;
            // The cast throws if the source is not an EmbeddedBitmapSource. The base copy logic is
            // not called, so CopyFrom alone carries the state.
            CopyFrom(source);
        }

        protected override void CloneCurrentValueCore(Freezable sourceFreezable)
		{
			// Clone a new EmbeddedBitmapSource from the specified source,
			// and copy the bitmap data and WIC information from the ource.

			var source = (EmbeddedBitmapSource)sourceFreezable;
            CopyFrom(source);
        }

        protected override void GetAsFrozenCore(Freezable sourceFreezable)
		{
			// Clone a new EmbeddedBitmapSource from the specified source,
			// and copy the bitmap data and WIC information from the ource.

			var source = (EmbeddedBitmapSource)sourceFreezable;
            CopyFrom(source);
        }

        protected override void GetCurrentValueAsFrozenCore(Freezable sourceFreezable)
		{
			// Clone a new EmbeddedBitmapSource from the specified source,
			// and copy the bitmap data and WIC information from the ource.

			var source = (EmbeddedBitmapSource)sourceFreezable;
            CopyFrom(source);
        }

        /// <summary>
        /// Cloning starts from this bare instance, which stays without a bitmap until CopyFrom or
        /// BitmapInfo runs.
        /// </summary>
        protected override Freezable CreateInstanceCore()
		{
			// Creates a new instance of this object.
			return new EmbeddedBitmapSource();
        }
    }
}
