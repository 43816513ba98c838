/*
 * Base record for one control laid out on a report page: its bounds, visibility, border, source
 * control and column index, plus virtual size and content members that field types override. The
 * base TextLines and Value return null and ignore assignments. SaveSplitInfo fills a SplitInfoPF
 * through UpdateParent. RestoreSplitInfo writes the saved height or Y back to the parent and
 * clears the link.
 */
using System;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace DataReports
{
	//--------------------------------------------------------
	internal class PageField
	{
		internal BoundData		bounddata;
		
		internal bool			IsClone;

		internal obtaDexControl	control;
		internal bool			visible;
		internal Border			border;

		internal SplitInfoPF	SplitInfo;

		internal int			colIdx;
		//-------------------------------------------------------
		internal PageField() {}
		//-------------------------------------------------------
		internal PageField(ref obtaDexControl c_pm)
		{
			control				= c_pm;
			bounddata			= new BoundData(c_pm.Left, c_pm.Top,
												c_pm.Width, c_pm.Height,
												false);
			border				= c_pm.Border;
			
			visible				= c_pm.Visible;
		}
		//--------------------------------------------------------
		internal string Name		{ get { return control.Name + (colIdx > 0 ? colIdx.ToString() : String.Empty); } }
		internal ControlType Type	{ get { return control.Type; } }
		//--------------------------------------------------------	
		internal virtual float X		{ get { return bounddata.X; } }
		/// <summary>
		/// Y and Height write through BoundData helpers to the field's own bounddata, while X and
		/// Width are read-only here.
		/// </summary>
		internal virtual float Y		{ get { return bounddata.Y; }	set { BoundData.SetY(ref bounddata, value); } }
		internal virtual float Width	{ get { return bounddata.Width; } }
		//--------------------------------------------------------
		internal virtual float Height	{ get { return bounddata.Height;} set {BoundData.SetHeight(ref bounddata, value);} }
		//--------------------------------------------------------
		internal virtual TextLineBase[] TextLines
		{ 
			get	{return null;}
			set	{}
		}
		//--------------------------------------------------------
		internal virtual object Value
		{ 
			get	{return null;}
			set	{}
		}
		//--------------------------------------------------------
		internal static void SaveSplitInfo(ref PageField pf)
		{
			// Created on the first save and reused after that.
			if (pf.SplitInfo == null)
				pf.SplitInfo = new SplitInfoPF();

			pf.SplitInfo.UpdateParent(ref pf);
		}
		//--------------------------------------------------------
		internal static void RestoreSplitInfo(ref PageField pf)
		{
			SplitInfoPF info = pf.SplitInfo;

			if (info != null && info.Parent != null)
			{
				PageField parent = info.Parent;

				// A clone gives its parent back the saved height, except for lines, after dropping
				// a text box or label's cached lines or copying a rich text field's charTo. The
				// parent must be the clone's control type, or the cast throws. A non-clone
				// restores only the parent's Y.
				if (pf.IsClone)
				{
                    if (pf.Type == ControlType.TextBox)
                    {
                        ((TextBoxField)parent).TextLines = null;
                    }
                    else if (pf.Type == ControlType.Label)
                    {
                        ((LabelField)parent).TextLines = null;
                    }
					else if (pf.Type == ControlType.RichTextField)
                    {
                        ((RichTextField)parent).charTo = ((RichTextField)pf).charTo;
                    }


					if(parent.Type != ControlType.Line)
						parent.Height = info.Height;
				}
				else
				{
					parent.Y = info.Y;
				}
				
				// Both links are cleared, so a second restore does nothing.
				pf.SplitInfo = null;
				parent.SplitInfo = null;
			}
		}

    }
}
