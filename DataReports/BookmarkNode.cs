using System;
using System.Collections.Generic;
using System.Drawing;

namespace DataReports
{
    /// <summary>
    /// One node of the generated bookmark tree (Document.BookmarkNode is the root).
    /// </summary>
    public class BookmarkNode
    {
        private int _index_pm;
        private string _text_pm;
        private int _pageIndex_pm;
        private RectangleF _bound_pm;
        private Bookmark _template_pm;
        private List<BookmarkNode> _nodes_pm;

        public BookmarkNode(int index, string text, int pageIndex, RectangleF bound, Bookmark template)
        {
            _index_pm = index;
            _text_pm = text;
            _pageIndex_pm = pageIndex;
            _bound_pm = bound;
            _template_pm = template;
            _nodes_pm = new List<BookmarkNode>();
        }

        public int Index { get { return _index_pm; } }
        public string Text { get { return _text_pm; } }
        public string Title { get { return _text_pm; } }
        /// <summary>1-based page number.</summary>
        public int PageIndex { get { return _pageIndex_pm; } }
        /// <summary>Place on the page in 96-dpi pixels; empty for a node made only as a parent.</summary>
        public RectangleF Bound { get { return _bound_pm; } }
        public Bookmark Template { get { return _template_pm; } }
        public List<BookmarkNode> Nodes { get { return _nodes_pm; } }
    }
}
