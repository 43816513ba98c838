/*
 * Lays out and paints one report section on a designer surface as a stack of strips: a 20-pixel
 * band with the section name, a slider to its left, a side ruler, the body, and a 4-pixel
 * horizontal sizer below the body. The constructor derives every rectangle from the given top,
 * left and width and from the report and section sizes, then renders the ruler and body once into
 * offscreen bitmaps through DoSide and DoBody. OnPaint only copies those bitmaps under clipping.
 * Changes to height, top, width or scroll first update the rectangles, then replace and redraw the
 * bitmaps. Mouse input is hit-tested against the rectangles and passed on through the events at
 * the end.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Windows.Forms.Design;
using System.Resources;
using DataReports;

namespace DataReports.Design
{
	internal class DesignerSection : IDisposable
	{
		/// <summary>
		/// Position of this section among its siblings; the slider reacts to the mouse only when
		/// this is above zero.
		/// </summary>
		int _Index_pm = 0;

		Section _Section_pm;
		obtaDexReport _report_pm;

		Color _BandBackColor_pm = SystemColors.Control;
		Color _BodyBackColor_pm = SystemColors.Window;

		Rectangle _BandRect_pm;				// Band rectangle
		Rectangle _SliderRect_pm;			// Slider (left) rectangle
		Rectangle _RulerRect_pm;			// Side ruler rectangle
		Rectangle _BodyRect_pm;				// Body rectangle
		Rectangle _HSizerRect_pm;			// Horizontal sizer rectangle

		/// <summary>
		/// Pixel step of the ruler and grid in inch mode; in cm mode it is divided by 2.54, giving
		/// about 4.72 pixels.
		/// </summary>
		int _GridSize_pm = 12;				// Grid size in x, y

		Font _FntRuler_pm;
		Font _FntBand_pm;

		Image _SideImg_pm;
		Image _BodyImg_pm;
		/// <summary>
		/// Stays null except for Detail sections; PaintBand_pm uses the null check to choose where
		/// to draw the name.
		/// </summary>
		Image _dbIcon_pm;

		//===============================================================
		internal DesignerSection(int top_pm, int left_pm,
								int designerwidth_pm, ref obtaDexReport report_pm, ref Section section_pm,
								ref Font fntRuler_pm, ref Font fntBand_pm, Image dbIcon_pm)
		{
			_FntRuler_pm = fntRuler_pm;
			_FntBand_pm = fntBand_pm;

			_Section_pm	= section_pm;
			_report_pm = report_pm;

			// The band and slider start at the given top and are 20 pixels tall; the band begins
			// at x 22, right of the 22-pixel ruler column. The body, ruler and sizer stack below
			// them. The report width is truncated to int, so 600.9 gives 600.
			_BandRect_pm = new Rectangle(22, top_pm, designerwidth_pm, 20);
			_SliderRect_pm = new Rectangle(4, top_pm, 14, 20);

			_BodyRect_pm = new Rectangle(left_pm, _BandRect_pm.Bottom, (int)report_pm.ReportWidth, (int)_Section_pm.Height);

			_RulerRect_pm = new Rectangle(0, _BandRect_pm.Bottom, 22, (int)_Section_pm.Height);
			_HSizerRect_pm = new Rectangle(22, _BodyRect_pm.Bottom, _BodyRect_pm.Width, 4);

			// The side bitmap is 20 pixels taller than the ruler because it also holds the slider
			// drawn above the ruler.
			SetSideImage_pm(_RulerRect_pm.Width, _RulerRect_pm.Height + 20);
			SetBodyImage_pm(_BodyRect_pm.Width, _BodyRect_pm.Height);

			if (section_pm.Type == SectionType.Detail)
			{
				_dbIcon_pm = dbIcon_pm;
			}

			// Both bitmaps must exist before these calls, because DoSide and DoBody draw into
			// them.
			DoSide();
			DoBody();
		}

		//===============================================================
		// Get the name of the section
		internal string Name
		{
			get
			{
				return _Section_pm.Name;
			}
		}

		//===============================================================
		// Set/Get item index
		internal int Index
		{
			get
			{
				return _Index_pm;
			}
			set
			{
				_Index_pm = value;
			}
		}

		//===============================================================
		// Set band width
		internal int BandWidth
		{
			set
			{
				_BandRect_pm.Width = value;
			}
		}

		//===============================================================
		// Set report width
		internal int ReportWidth
		{
			set
			{
				_BodyRect_pm.Width = value;
			}
		}

		//===============================================================
		// Set background color override
		internal Color BandBackColor
		{
			set
			{
				_BandBackColor_pm = value;
			}
		}

		//===============================================================
		// Get top location
		internal int Top
		{
			get
			{
				return _BandRect_pm.Top;
			}
		}

		//===============================================================
		// Get right location
		internal int Right
		{
			get
			{
				return _BodyRect_pm.Right;
			}
		}

		//===============================================================
		// Get bottom location
		internal int Bottom
		{
			get
			{
				return _BodyRect_pm.Bottom;
			}
		}

		//===============================================================
		// Get the section
		internal Section Section
		{
			get
			{
				return _Section_pm;
			}
		}

		//===============================================================
		// Translate point to designer
		internal Point TranslatePoint
		{
			get
			{
				return _BodyRect_pm.Location;
			}
		}

		//===============================================================
		// Get top location for body
		internal int BodyTop
		{
			get
			{
				return _BodyRect_pm.Y;
			}
		}

		//===============================================================
		// Get top location for horizontal sizer
		internal int HSizerTop
		{
			get
			{
				return _HSizerRect_pm.Y;
			}
		}

		//===============================================================
		// Limit the painting area
		internal Rectangle ClipBody
		{
			get
			{
				// The left edge is pinned at 22 so that a body scrolled left does not paint over
				// the ruler. For example, body X -100 and width 500 give Right 400 and a clip of
				// (22, Y, 378, height).
				return new Rectangle(22, _BodyRect_pm.Y, _BodyRect_pm.Right - 22, _BodyRect_pm.Height);
			}
		}

		//===============================================================
		// Get the band area
		internal Rectangle BoundBand
		{
			get
			{
				return _BandRect_pm;
			}
		}

		//===============================================================
		// Get the section body area
		internal Rectangle BoundSection
		{
			get
			{
				return new Rectangle(22, _BodyRect_pm.Y, _BodyRect_pm.Right - 22, _BodyRect_pm.Height);
			}
		}

		//===============================================================
		// Get the band and body area
		internal Rectangle Bound
		{
			get
			{
				// Spans from x 0 and covers the band plus the body, but not the 4-pixel sizer.
				return new Rectangle(0, _BandRect_pm.Y, _BandRect_pm.Width, _BodyRect_pm.Height + _BandRect_pm.Height);
			}
		}

		//===============================================================
		// Check the mouse event for visible areas
		internal bool RaiseMouseEvents(MouseEventArgs e, MouseState MouseState_pm)
		{
			Point p = new Point(e.X, e.Y);
			// The checks run in a fixed order, and the first rectangle that contains the point
			// wins. The body comes before the ruler, so a body scrolled left over the ruler column
			// takes the event. A true result means some strip of this section handled the point.
			if ((_Index_pm > 0) && (_SliderRect_pm.Contains(p)))
			{
				if (MouseState_pm == MouseState.Move)
				{
					MouseOverSlider(this, e);
				}
				else if (MouseState_pm == MouseState.Down)
				{
					MouseDownSlider(this, e);
				}
				return true;
			}
			else if (_BandRect_pm.Contains(p))
			{
				if (MouseState_pm == MouseState.Move)
				{
					MouseMoveBand(this, e);
				}
				else if (MouseState_pm == MouseState.Down)
				{
					MouseDownBand(this, e);
				}
				return true;
			}
			else if (_BodyRect_pm.Contains(p))
			{
				if (MouseState_pm == MouseState.Down)
				{
					MouseDownBody(this, e);
				}
				else if (MouseState_pm == MouseState.Move)
				{
					MouseMoveBody(this, e);
				}
				else if (MouseState_pm == MouseState.DoubleClick)
				{
					DoubleClickBody(this, e);
				}
				return true;
			}
			else if (_RulerRect_pm.Contains(p))
			{
				// The ruler raises its event for every mouse state, not only for moves.
				MouseMoveRuler(this, e);
				return true;
			}
			else if (_HSizerRect_pm.Contains(p))
			{
				if (MouseState_pm == MouseState.Move)
				{
					MouseOverHSizer(this, e);
				}
				else if (MouseState_pm == MouseState.Down)
				{
					MouseDownHSizer(this, e);
				}
				return true;
			}
			return false;
		}

		//===============================================================
		// Locked mouse move event over body
		internal bool LockedMouseMoveEvent(MouseEventArgs e)
		{
			// Checks only the body and raises only MouseMoveBody, so the band, ruler, slider and
			// sizer are ignored.
			Point p = new Point(e.X, e.Y);
			if (_BodyRect_pm.Contains(p))
			{
				MouseMoveBody(this, e);
				return true;
			}
			return false;
		}

		//===============================================================
		// Paint side, band and body
		internal void OnPaint(Graphics g)
		{
			PaintSideRuler_pm(g);
			PaintBand_pm(g);
			PaintBody_pm(g);
		}

		//===============================================================
		// Draw the ruler
		private void PaintSideRuler_pm(Graphics g)
		{
			// The caller's clip is saved and put back, so the narrower clip set here does not
			// limit the band and body painting that follows.
			Region reg = g.Clip;
			Rectangle r = new Rectangle(0, _SliderRect_pm.Y, _RulerRect_pm.Width, _RulerRect_pm.Height + 20);
			g.SetClip(r, CombineMode.Intersect);
			g.DrawImage(_SideImg_pm, 0, _SliderRect_pm.Y);
			g.Clip = reg;
		}

		//===============================================================
		// Draw the band
		private void PaintBand_pm(Graphics g)
		{
			using (Brush br = new SolidBrush(_BandBackColor_pm))
				g.FillRectangle(br, 22, _BandRect_pm.Y, _BandRect_pm.Width, _BandRect_pm.Height);
			g.DrawLine(SystemPens.GrayText,
						22, _BandRect_pm.Y,
						_BandRect_pm.Right, _BandRect_pm.Y);

			Brush fbrush;
			// The default Control color keeps ControlText for the name; any other band color gets
			// Window-colored text.
			if (_BandBackColor_pm == SystemColors.Control)
			{
				fbrush = SystemBrushes.ControlText;
			}
			else
			{
				fbrush = SystemBrushes.Window;
			}

			if (_dbIcon_pm != null)
			{
				// The icon sits at x 22, so the name moves to x 42 to clear it.
				g.DrawImage(_dbIcon_pm, 22, _BandRect_pm.Y + 3);
				g.DrawString(_Section_pm.Name, _FntBand_pm, fbrush, 42, _BandRect_pm.Y + 5);
			}
			else
			{
				g.DrawString(_Section_pm.Name, _FntBand_pm, fbrush, 22, _BandRect_pm.Y + 2);
			}
		}

		//===============================================================
		// Draw the body
		private void PaintBody_pm(Graphics g)
		{
			Region reg = g.Clip;
			g.SetClip(ClipBody, CombineMode.Intersect);
			g.DrawImage(_BodyImg_pm, _BodyRect_pm.X, _BodyRect_pm.Y);
			g.Clip = reg;
		}			

		//===============================================================
		// Draw the part of ruler that includes the slider
		internal void DoSide()
		{
			Graphics g = Graphics.FromImage(_SideImg_pm);
			// Draws a raised slider: light top-left edges and gray bottom-right edges in the first
			// 20 rows, then white fill for the ruler below.
			Point [] pTop = {new Point(17, 0),
							 new Point(4, 0),
							 new Point(4, 20)};
			Point [] pBottom = {new Point(4, 19),
							 new Point(17, 19),
							 new Point(17 , 0)};
			using (Pen pn = new Pen(Color.OldLace))
				g.DrawLines(pn, pTop);
			g.DrawLines(SystemPens.GrayText, pBottom);
			g.FillRectangle(SystemBrushes.Window, 4, 20, 14, _RulerRect_pm.Height);

			//Draw ruler, cm, inches... 
			int m = 1;
			int x = 11;
			int X = 0;

			//Inches or cm
			float gSide = (_GridSize_pm / (_report_pm.ReportUnits == ReportUnits.cm_Units? 2.54f : 1f));

			// Half-length of the longer tick: 3 pixels for inches and 1 pixel for cm.
			int lngad = _report_pm.ReportUnits == ReportUnits.cm_Units ? 1 : 3;
			// Tick k sits at 20 + k*gSide. Every 4th step gets a longer tick, and every 8th step
			// shows the next number and restarts the count. In inches, 8 x 12 = 96 pixels per
			// number; in cm, 8 x 4.72 is about 37.8 pixels. Short ticks on the other steps appear
			// only in inch mode.
			for (float y = gSide + 20; y <= _RulerRect_pm.Height + 20; y += gSide)
			{
				X++;
				Brush brh = System.Drawing.Brushes.Black;
				if (X == 4)
				{
					g.DrawLine(SystemPens.ControlText, x - lngad, y, x + lngad, y);
				}
				else if (X == 8)
				{
					float h1 = g.MeasureString(m.ToString(), _FntRuler_pm).Height;
					float w1 = g.MeasureString(m.ToString(), _FntRuler_pm).Width;
					g.DrawString(m.ToString(), _FntRuler_pm, brh, x - w1 / 2.2f, y - h1 / 2.2f);
					m++;
					X = 0;
				}
				else
				{
					if (_report_pm.ReportUnits == ReportUnits.inch_Units)
						g.DrawLine(SystemPens.ControlText, x - 1, y, x + 1, y);
				}
			}
			g.Dispose();
		}

		//===============================================================
		// Draw the body of the section
		internal void DoBody()
		{
			Graphics g = Graphics.FromImage(_BodyImg_pm);
			// A transparent section still gets a white body so it shows on the designer.
			if (_Section_pm.BackColor == Color.Transparent)
			{
				using (Brush br = new SolidBrush(Color.White))
					g.FillRectangle(br, 0, 0, _BodyRect_pm.Width, _BodyRect_pm.Height);
			}
			else
			{
				using (Brush br = new SolidBrush(_Section_pm.BackColor))
					g.FillRectangle(br, 0, 0, _BodyRect_pm.Width, _BodyRect_pm.Height);
			}
			if (_report_pm.ShowGrid)
			{
				// The grid is drawn before the section's own content, so that content lies on top
				// of it.
				DrawGrid_pm(g);
			}

			//--- Create graphics state, for translate ruler
			GraphicsState gs = g.Save();
			// When margins are shown, the section content is shifted right by Margins.Left times
			// 96 pixels. The ruler and grid above are not shifted.
			if(_report_pm.ShowMargin)
				g.TranslateTransform(_report_pm.Margins.Left * 96f, 0);

			// The section paints itself into the body bitmap with this designer section as sender,
			// and the whole bitmap as the clip rectangle.
			_Section_pm.OnPaint_zm(this, 
				new PaintEventArgs(g, new Rectangle(0, 0, _BodyImg_pm.Width, _BodyImg_pm.Height)));
			
			g.Restore(gs);
			g.Dispose();
		}

		//===============================================================
		// Draw the grid of every section. The grid of a section depends on
		// the sections under its
		private void DrawGrid_pm(Graphics g)
		{
			//To show grid
			float Gap = _GridSize_pm / (_report_pm.ReportUnits == ReportUnits.cm_Units? 2.54f : 1f);

			float x, y;

			float width = 1f / g.DpiX;
			// The row step is half the grid gap: 6 pixels for inches and about 2.36 for cm. Note
			// that x walks downward here, as a vertical coordinate.
			float size = Gap / 2;

			int i = 1;
			using (Pen p = new Pen(Color.Gray, width))
			{
				//Draw horizontal grid lines
				x = size;
				while (x <= _BodyRect_pm.Height)
				{
					// Every 16th row draws a solid light line and resets the counter. In inches
					// that is every 96 pixels; the rows between get dots every 6 pixels across. In
					// cm the line also appears on the 8th row, which gives a line about every 18.9
					// pixels.
					if (i == 16)
					{
						i = 1;
						g.DrawLine(SystemPens.ControlLight,
									0, x, _BodyRect_pm.Width, x);
					}
					else
					{
						if (_report_pm.ReportUnits == ReportUnits.cm_Units)
						{
							if (i == 8)
								g.DrawLine(SystemPens.ControlLight,
											0, x, _BodyRect_pm.Width, x);
						}
						else
						{
							using (Brush brs = new SolidBrush(Color.Gray))
								for (y = size; y <= _BodyRect_pm.Width; y += size)
									g.FillRectangle(brs, y, x, 1, 1);
						}
						i++;
					}
					x += size;
				}

				//Draw vertical grid lines
				size = Gap * 4; y = size;
				i = 1;
				bool lngF = false;
				while (y <= _BodyRect_pm.Width)
				{
					if (lngF)
					{
						g.DrawLine(SystemPens.ControlLight,
									y, 0, y, _BodyRect_pm.Height);
						lngF = false;
					}
					else
					{
						lngF = true;
						if (_report_pm.ReportUnits == ReportUnits.cm_Units)
							g.DrawLine(SystemPens.ControlLight,
										y, 0, y, _BodyRect_pm.Height);
					}
					y += size;
				}
			}
		}

		//===============================================================
		// Check if mouse is into section
		internal bool IsMouseOnSection(Point pt_pm)
		{
			return _BodyRect_pm.Contains(pt_pm);
		}

		//===============================================================
		// Reposition mouse point to section
		internal Point PointToSection(int x_pm, int y_pm)
		{
			// Converts designer coordinates into body-relative coordinates. A body at (22, 140)
			// maps the point (50, 150) to (28, 10).
			return new Point(x_pm - _BodyRect_pm.X, y_pm - _BodyRect_pm.Y);
		}

		//===============================================================
		// On drag ruler, changed ruler height
		internal void OnDragHsizerRulerHeight(int bottom_pm)
		{
			// Stretches only the ruler to the dragged bottom and rebuilds its bitmap. The body and
			// the section height are left unchanged here.
			_RulerRect_pm.Height = bottom_pm - _RulerRect_pm.Top;
			SetSideImage_pm(_RulerRect_pm.Width, _RulerRect_pm.Height + 20);
			DoSide();
		}

		//===============================================================
		// On drag slider, reset top param
		internal int OnDragHSizerSliderTop(int top_pm)
		{
			// Moves only the slider, and the ruler 20 pixels below it. The returned ruler bottom
			// gives the position reached by the drag, while the band and body stay put.
			_SliderRect_pm.Y = top_pm;
			_RulerRect_pm.Y = _SliderRect_pm.Bottom;
			return _RulerRect_pm.Bottom;
		}

		//===============================================================
		// Has to set the new size for each section image and invoke
		// the new paint operation
		internal void OnChangedSectionHeight(bool IsShowGrid_pm)
		{
			//Body Sizes
			_BodyRect_pm.Height = (int)_Section_pm.Height;
			_RulerRect_pm.Height = _BodyRect_pm.Height;
			_HSizerRect_pm.Y = _BodyRect_pm.Bottom;

			//Body Image Bitmaps
			SetBodyImage_pm(_BodyImg_pm.Width, _BodyRect_pm.Height);
			DoBody();

			//Side ruler Image Bitmaps
			SetSideImage_pm(_SideImg_pm.Width, _RulerRect_pm.Height + 20);
			DoSide();
		}

		//===============================================================
		// Move the section to a new top and return its new bottom
		internal int OnChangedTop(int top_pm)
		{
			// Restacks slider, band, ruler, body and sizer from the new top. The returned value is
			// the body bottom, which is also the sizer's top.
			_SliderRect_pm.Y = top_pm;

			_BandRect_pm.Y = top_pm;
			_RulerRect_pm.Y = _BandRect_pm.Bottom;
			_BodyRect_pm.Y = _BandRect_pm.Bottom;
			_HSizerRect_pm.Y = _BodyRect_pm.Bottom;

			return _BodyRect_pm.Bottom;
		}

		//===============================================================
		// Has to set the new size for each section image and invoke
		// the new paint operation
		internal void OnChangedSectionWidth(int ReportWidth_pm, bool IsShowGrid_pm)
		{
			//bodys Sizes
			_BodyRect_pm.Width = Math.Max(ReportWidth_pm, 1);
			_HSizerRect_pm.Width = _BodyRect_pm.Width;
			//BodyImage Bitmaps
			SetBodyImage_pm(_BodyRect_pm.Width, _BodyRect_pm.Height);
			DoBody();
		}

		//===============================================================
		// Set the horizontal scroll position of body and sizer
		internal void OnHScroll(int xscroll_pm)
		{
			// Only the body and sizer move with the horizontal scroll. The band, slider and ruler
			// stay fixed.
			_BodyRect_pm.X = xscroll_pm;
			_HSizerRect_pm.X = xscroll_pm;
		}

		//===============================================================
		// Set the body image
		private void SetBodyImage_pm(int width_pm, int height_pm)
		{
			Image img = _BodyImg_pm;
			// Both sides are floored at 1 because a Bitmap cannot have a zero or negative size.
			// The new image is assigned before the old one is disposed, so the field never holds a
			// disposed image.
			_BodyImg_pm = new Bitmap(Math.Max(width_pm, 1), Math.Max(height_pm, 1));
			if (img != null)
				img.Dispose();
		}

		//===============================================================
		// Set the ruler image
		private void SetSideImage_pm(int width_pm, int height_pm)
		{
			Image img = _SideImg_pm;
			_SideImg_pm = new Bitmap(Math.Max(width_pm, 1), Math.Max(height_pm, 1));
			if (img != null)
				img.Dispose();
		}

		public void Dispose()
		{
			// Releases the two offscreen bitmaps. The fonts and icon came from the caller and are
			// not disposed here.
			_BodyImg_pm.Dispose();
			_SideImg_pm.Dispose();
		}
		//===============================================================
		// Events for interaction with editor
		internal event MouseEventHandler MouseDownBand;
		/// <summary>
		/// These events are raised with this section as the sender, from RaiseMouseEvents and
		/// LockedMouseMoveEvent.
		/// </summary>
		internal event MouseEventHandler MouseMoveBand;
		internal event MouseEventHandler MouseMoveRuler;
		internal event MouseEventHandler MouseOverHSizer;
		internal event MouseEventHandler MouseDownHSizer;
		internal event MouseEventHandler MouseOverSlider;
		internal event MouseEventHandler MouseDownSlider;
		internal event MouseEventHandler MouseMoveBody;
		internal event MouseEventHandler MouseDownBody;
		internal event MouseEventHandler DoubleClickBody;
	}
}
