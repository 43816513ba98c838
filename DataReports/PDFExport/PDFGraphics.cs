using System.Collections.Generic;
using DataReports.PDFExport.Graphics;

namespace DataReports.PDFExport
{
	/// <summary>The drawing surface of a page or form: elements under and over the report content.</summary>
	public class PDFGraphics
	{
		IPageTemplate _page_pm;
		GraphicsElements _under_pm = new GraphicsElements();
		GraphicsElements _over_pm = new GraphicsElements();
		bool _isOverlay_pm;

		public PDFGraphics(IPageTemplate page)
		{
			_page_pm = page;
		}

		public bool IsOverlay
		{
			get { return _isOverlay_pm; }
			set { _isOverlay_pm = value; }
		}

		public GraphicsElements GetElements(bool overlay)
		{
			return overlay ? _over_pm : _under_pm;
		}

		/// <summary>Adds an element to the list IsOverlay selects.</summary>
		public void Add(GraphicsElement element)
		{
			if (element != null)
				GetElements(_isOverlay_pm).Add(element);
		}

		internal void Generate_gm(ref PageInfo_gm info, ref ContentStream_gm cs)
		{
			GraphicsElements list = GetElements(_isOverlay_pm);
			for (int i = 0; i < list.Count; i++)
				list[i].Draw_gm(ref info, ref cs);
		}

		internal void Close_gm()
		{
			_under_pm.Clear();
			_over_pm.Clear();
		}
	}

	public class GraphicsElements
	{
		List<GraphicsElement> _items_pm = new List<GraphicsElement>();

		public int Count
		{
			get { return _items_pm.Count; }
		}

		public GraphicsElement this[int index]
		{
			get { return _items_pm[index]; }
		}

		public void Add(GraphicsElement element)
		{
			_items_pm.Add(element);
		}

		/// <summary>Puts all of other's elements at index, ahead of the ones there.</summary>
		public void Insert(GraphicsElements other, int index)
		{
			_items_pm.InsertRange(index, other._items_pm);
		}

		internal void Clear()
		{
			_items_pm.Clear();
		}
	}
}
