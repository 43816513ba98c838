/*
 * Models one node of a PDF outline tree: a title, an opened flag and a Destination, plus a
 * Bookmarks collection of child nodes owned by this node. Each constructor builds the Destination
 * from the page and whichever of top, left and zoom it receives. Register_gm numbers this node
 * first and then its children recursively, depth first. Attaching a node to a parent through
 * Parent_gm copies the parent's document reference. Write_gm writes nothing, and Close_gm only
 * records the closed state.
 */
using DataReports.PDFExport.Element;

namespace DataReports.PDFExport
{
	public class Bookmark:PdfObject
	{
		private string _title_pm ;
		private bool _opened_pm;
		private PdfObject _parent_pm;
		private Bookmarks _bookmarks_pm;
		private Destination _dest_pm;



		public Bookmark(string title, PDFPage page)
		{
			// Destination(page) gives a Fit destination that shows the whole page. Every
			// constructor marks the node new, and all but the last start it opened.
			_dest_pm = new Destination(page);
			_title_pm = title;
			_opened_pm = true;
			// The child collection receives this node as its owner, so bookmarks added to Nodes
			// get this node as their Parent_gm.
			_bookmarks_pm = new Bookmarks(this);
			this._isNew_gm = true;
		}

		public Bookmark(string title, PDFPage page, float top)
		{
			// Zoom 0 is passed together with an explicit top, so the destination is XYZ rather
			// than Fit.
			_dest_pm = new Destination(page, top,0,0);
			_title_pm = title;
			_opened_pm = true;
			_bookmarks_pm = new Bookmarks(this);
			this._isNew_gm = true;
		}

		public Bookmark(string title,PDFPage page,float top,float left)
		{
			_dest_pm = new Destination(page, top,left,0);
			_title_pm = title;
			_opened_pm = true;
			_bookmarks_pm = new Bookmarks(this);
			this._isNew_gm = true;
		}

		public Bookmark(string title, PDFPage page, float top,float left, float zoom)
		{
			_dest_pm = new Destination(page, top,left,zoom);
			_title_pm =title;
			_opened_pm = true;
			_bookmarks_pm = new Bookmarks(this);
			this._isNew_gm = true;
		}

		public Bookmark(string title, PDFPage page, float top,float left,float zoom,bool opened)
		{
			_dest_pm = new Destination(page, top,left,zoom);
			_title_pm =title;
			_opened_pm = opened;
			_bookmarks_pm = new Bookmarks(this);
			this._isNew_gm = true;
		}

		public string Title
		{
			get
			{
				return _title_pm;
			}
			set
			{
				_title_pm = value;
			}
		}

		public PDFPage Page
		{
			get
			{
				// _dest_pm is assigned in every constructor and has no setter, so the null
				// branches here and in Left, Top and Zoom are only fallbacks.
				if(Destination != null)
				{
					return Destination.Page;
				}
				else 
				{
					return null;
				}
			}
		}
		
		public float Left
		{
			get
			{
				if(Destination != null)
				{
					return Destination.Left;
				}
				else
				{
					return 0;
				}
				
			}
		}

		public float Top
		{
			get
			{
				if(Destination != null)
				{
					return Destination.Top;
				}
				else
				{
					return 0;
				}
				
			}
		}

		public float Zoom
		{
			get
			{
				if(Destination != null)
				{
					return Destination.Zoom;
				}
				else
				{
					return 0;
				}
			}
		}
		
		public bool Opened
		{
			get
			{
				return _opened_pm;
			}
		}

		public Destination Destination
		{
			get
			{
				return _dest_pm;
			}
		}

		internal PdfObject Parent_gm
		{
			get
			{
				return _parent_pm;
			}
			set
			{
				_parent_pm = value;
				// Setting the parent to null keeps the previous doc_gm. A non-null parent passes
				// its document down, which is how Bookmarks.Add ties a child to the owner's
				// document.
				if(_parent_pm != null)
				{
					doc_gm = _parent_pm.doc_gm;
				}
			}
		}

		public Bookmarks Nodes
		{
			get
			{
				return _bookmarks_pm;
			}
		}
		internal override void Register_gm(DocumentBase doc)
		{
			CheckDocument_gm(doc);
			// An objIndex_gm above zero means this node already has a number, so a repeat call
			// allocates no second object and does not walk the children again.
			if(objIndex_gm > 0)
			{
				return;
			}
			objIndex_gm = doc_gm.RegisterNewObject_gm();
			// The parent takes its number before any child, and each child numbers its own subtree
			// before the next sibling.
			for(int i=0;i<_bookmarks_pm.Count;i++)
			{
				_bookmarks_pm[i].Register_gm(doc);
			}
		}

		public override void Write_gm(ref BufferStream_gm bs_pm)
		{
		}

		public override bool IsModified
		{
			get
			{
				return _modified_gm;
			}
			set
			{
				_modified_gm = value;
			}
		}

		public override void Close_gm(ref BufferStream_gm bs_pm)
		{
			if(IsClosed)
			{
				return;
			}

			// Nothing is written to bs_pm; closing only sets the flag that the check above reads.
			closed_gm = true;
		}
	}
}
