/*
 * Builds the page fields for label controls. Each field holds text and color data, a value to
 * draw, and optionally lines that were already split. GetNew makes a copy for one column from the
 * template in mPField. It sets the value from the bound data field or from the label's text, and
 * reuses each data block unless its PropertiesChanged flag shows a change. Render draws either the
 * split lines or the value converted to a string.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace DataReports
{
	//--------------------------------------------------------------------
	internal class LabelField : PageField
	{
		internal TextData		textdata;
		internal ColorData		colordata;
		internal LabelInfo		Info;

		/// <summary>
		/// Any object. Render turns it into text with Convert.ToString, which gives an empty string
		/// for null.
		/// </summary>
		private object			_value_pm;
		/// <summary>
		/// When this holds at least one line, Render draws these lines instead of the value.
		/// </summary>
		private TextLineBase[]	_lines_pm;
		//--------------------------------------------------------	
		internal LabelField() {}
		//--------------------------------------------------------	
		internal LabelField(ref obtaDexControl c) : base(ref c)
		{
			obtaDexLabel lbl					= (obtaDexLabel)c;
			 
			// Unlike check boxes, labels take word wrap and angle from the control.
			textdata						= new TextData(lbl.TextFont, 
				lbl.TextAlign, lbl.WordWrap, 
				lbl.RightToLeft, lbl.Angle);
			colordata						= new ColorData(lbl.ForeColor, lbl.BackColor);
			Info							= new LabelInfo(ref lbl);
			 
			Info.template					= this; 
		}
		//--------------------------------------------------------
		internal override TextLineBase[] TextLines
		{ 
			get	{return	_lines_pm;}
			set	{_lines_pm	= value;}
		}
		//--------------------------------------------------------
		internal override object Value
		{ 
			get	{return _value_pm;}
			set	{_value_pm = value;}
		}
		//--------------------------------------------------------	
		internal static LabelField GetNew(ref mainPageField mPField, int colIdx_pm)
		{
			LabelField	lblfield	= mPField.lblField;
			PropertiesChanged	propertieschanged	= mPField.propertieschanged;
			obtaDexLabel lbl = lblfield.Info.Label;
			LabelField lbl2 = new LabelField();

			lbl2.colIdx = colIdx_pm;
			lbl2.control = lblfield.control;
			lbl2.visible = lbl.Visible;
			lbl2.border = lbl.Border;
			lbl2.Info = lblfield.Info;

			// A bound field takes its value from the data field; otherwise the label shows its
			// fixed text.
			obtaDexField fld = lblfield.Info.Field;
			// The value is read when the copy is made, so each column copy keeps the data field's
			// value from that moment.
			if (fld != null)
				lbl2.Value = fld.Value;
			else
				lbl2.Value = lbl.Text;

			// Column copies above 0 take their own bound from colBoundData when that list exists.
			if (propertieschanged.Bound == PropertiesChanged.NoChange)
				lbl2.bounddata = (colIdx_pm > 0) && (mPField.colBoundData != null) ? mPField.colBoundData[colIdx_pm] : lblfield.bounddata;
			else
			{
				lbl2.bounddata = new BoundData(lbl.Left,
					   lbl.Top, lbl.Width, lbl.Height, true);
			}

			if (propertieschanged.Text == PropertiesChanged.NoChange)
				lbl2.textdata = lblfield.textdata;
			else
				lbl2.textdata = new TextData(lbl.TextFont, 
					lbl.TextAlign, lbl.WordWrap, 
					lbl.RightToLeft, lbl.Angle);

			if (propertieschanged.Color == PropertiesChanged.NoChange)
				lbl2.colordata = lblfield.colordata;
			else
				lbl2.colordata = new ColorData(lbl.ForeColor, lbl.BackColor);

			return lbl2;
		}
		//--------------------------------------------------------	
		internal static LabelField Clone(ref LabelField lblField_pm)
		{
			// The clone is marked IsClone and carries over the Value. TextLines is not copied, so
			// a clone starts with no split lines and draws its value.
			return new LabelField 
			{   
				colIdx				= lblField_pm.colIdx,
				control				= lblField_pm.control,
				bounddata			= BoundData.Clone(ref lblField_pm.bounddata),
				textdata			= lblField_pm.textdata,
				colordata			= lblField_pm.colordata,
				visible				= lblField_pm.visible,
				border				= lblField_pm.border,
				IsClone				= true,
				Info				= lblField_pm.Info,
				Value				= lblField_pm.Value,
				SplitInfo			= lblField_pm.SplitInfo,
			};
		}
		//-------------------------------------------------------
		internal static void Render(Graphics g, LabelField lblField_pm, RectangleF bound_pm)
		{
			TextData textData = lblField_pm.textdata;

			string txt = String.Empty;
			// The lines come through the TextLines override, so they are whatever was last
			// assigned to this field.
			TextLineBase[] lines = lblField_pm.TextLines;

			// Lines that were already split take priority; the text is then passed as null so the
			// value is not drawn as well.
			if (lines != null && lines.Length > 0)
				txt = null;
			else
				txt = Convert.ToString(lblField_pm.Value);

			// RenderTextBox gets both the text and the lines; font and border are passed by ref.
			obtaDexGraphics_zm.RenderTextBox(ref g, bound_pm,
				lblField_pm.colordata.BackColor, txt, lines,
				lblField_pm.colordata.ForeColor,
				ref lblField_pm.textdata.Font,
				lblField_pm.textdata.StringFormat,
				textData.Angle,
				ref lblField_pm.border);

		}
	}
}
