using System.Drawing;

namespace DataReports
{
    /// <summary>
    /// 페이지 섬네일 정보를 나타낸다.
    /// </summary>
    public class PageThumbnailItem
    {
        /// <summary>
        /// 플랫폼에 독립적인 그림 형식인 페이지에 대한 이미지를 반환한다.
        /// </summary>
        public Image PageImage;
        
        /// <summary>
        /// 해당 페이지의 위치와 크기를 나타낸다.
        /// </summary>
        public RectangleF PageBound;

        /// <summary>
        /// 텍스트 위치를 나타낸다.
        /// </summary>
        public PointF TextLocation;
    }
}
