using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.Classes
{

	public class DocumentPaginatorWrapper : DocumentPaginator
	{
        //
        // Implements a decorator pattern for DocumentPaginator, as a wrapper that
        // Allows doc content to be offset by a fixed margin on each page.
        //
        // Methods re-targeted
        //      Move (beween the wrapper and wrapped) [new]
        //      ComputePageCount
        //      GetPage
        //


        //    Fields -------------------------------------------------------------------


        Size m_PageSize;
        Thickness m_Margin;
        DocumentPaginator m_Paginator;


        //    Constructor --------------------------------------------------------------


        public DocumentPaginatorWrapper(DocumentPaginator paginator, Size pageSize, Thickness margin)
		{
			// Initialises this instance.
			m_PageSize = pageSize;
			m_Margin = margin;
			m_Paginator = paginator;
            // The inner paginator lays out only the area inside the margins. For example, an
            // 816x1056 page with 48 on every side leaves 720x960. If the margins exceed the page,
            // the Size constructor throws on the negative result.
            m_Paginator.PageSize = new Size(m_PageSize.Width - margin.Left - margin.Right, m_PageSize.Height - margin.Top - margin.Bottom);
        }


        //    Methods ------------------------------------------------------------------


        Rect Move(Rect rect)
        {
			// Adjusts the bounding box of the graphical elements of the layout of the document
			// to accommodate the margins of the paginated document.
			if (!rect.IsEmpty)
                return new Rect(rect.Left + m_Margin.Left, rect.Top + m_Margin.Top, rect.Width, rect.Height);

            // Rect.Empty has an infinite position and negative-infinite width, so it is passed
            // back as it is rather than rebuilt.
            return rect;
        }

        public override void ComputePageCount()
        {
            m_Paginator.ComputePageCount();
        }

        public override DocumentPage GetPage(int pageNumber)
		{
			// Gets the element of the document to paginate.
			DocumentPage page = m_Paginator.GetPage(pageNumber);
            ContainerVisual cv = new ContainerVisual();
            cv.Children.Add(page.Visual);
            // Only the left and top margins move the content. The right and bottom margins come
            // from the smaller inner page size.
            cv.Transform = new TranslateTransform(m_Margin.Left, m_Margin.Top);
            // The page reports the full outer size, and both boxes shift by the same offset as the
            // visual so they stay aligned with it.
            return new DocumentPage(cv, m_PageSize, Move(page.BleedBox), Move(page.ContentBox));
        }

        public override bool IsPageCountValid
        {
            get { return m_Paginator.IsPageCountValid; }
        }

        public override int PageCount
        {
            get { return m_Paginator.PageCount; }
        }

        /// <summary>
        /// This reads and writes the inner content size, not the outer page size given to the
        /// constructor.
        /// </summary>
        public override Size PageSize
        {
            get { return m_Paginator.PageSize; }
            set { m_Paginator.PageSize = value; }
        }

        public override IDocumentPaginatorSource Source
        {
            get { return m_Paginator.Source; }
        }
    }
}
