/*
 * Builds the page fields for check box controls. The constructor reads the control into color,
 * text and check data and links the control's info back to itself. GetNew makes a copy for one
 * column from the template held in mPField: each data block is taken from the template unless its
 * PropertiesChanged flag says it changed, in which case it is read again from the control. Clone
 * copies a field with its own bound. Render hands every setting to the shared check box painter.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace DataReports
{
	//----------------------------------------------------------------
	internal class CheckBoxField : PageField
	{
		/// <summary>
		/// Fore and back colors, passed to the painter as back color first, then fore color.
		/// </summary>
		internal ColorData		colordata;
		/// <summary>
		/// Font and string format for the caption text.
		/// </summary>
		internal TextData		textdata;
		/// <summary>
		/// Check and string layouts plus the caption text. Render reads StringBound and CheckBound
		/// from it.
		/// </summary>
		internal CheckData		checkdata;	

		internal CheckBoxInfo	Info;

		/// <summary>
		/// Check state shown by this copy. GetNew reads it from the control when the copy is made,
		/// so each column shows the state at that moment.
		/// </summary>
		internal bool			Checked;
		//--------------------------------------------------------	
		internal CheckBoxField() {}
		//--------------------------------------------------------	
		internal CheckBoxField(ref obtaDexControl c) : base(ref c)
		{
			obtaDexCheckBox cbx	= (obtaDexCheckBox)c;
			
			// Check boxes never wrap and are never rotated: wrap is fixed to true and the angle to
			// 0.
			colordata			= new ColorData(cbx.ForeColor, cbx.BackColor);
			textdata			= new TextData(cbx.TextFont, 
				cbx.CheckAlignment, true, 
				cbx.RightToLeft, Angle.Angle0);
			checkdata			= new CheckData(cbx.CheckLayout_zm, cbx.StringLayout_zm, cbx.Text);
			Info				= new CheckBoxInfo(ref cbx);
			
			// Points the shared info back to this field as its template.
			Info.template		= this;
		}
		//--------------------------------------------------------	
		internal static CheckBoxField GetNew(ref mainPageField mPField, int colIdx_pm)
		{
			CheckBoxField	cbxfield	= mPField.cbxField;
			PropertiesChanged	propertieschanged	= mPField.propertieschanged;
			obtaDexCheckBox cbx			= cbxfield.Info.CheckBox;
			CheckBoxField cbx2			= new CheckBoxField();

			cbx2.colIdx					= colIdx_pm;
			cbx2.control				= cbxfield.control;
	
			cbx2.Info					= cbxfield.Info;
			cbx2.visible				= cbx.Visible;
			cbx2.border					= cbx.Border;
			cbx2.Checked				= cbx.Checked;

			// With unchanged bounds, column 0 or a missing per-column list uses the template
			// bound; for example, colIdx 2 with colBoundData present takes colBoundData[2].
			if (propertieschanged.Bound == PropertiesChanged.NoChange)
				cbx2.bounddata			= (colIdx_pm > 0) && (mPField.colBoundData != null) ? mPField.colBoundData[colIdx_pm] : cbxfield.bounddata;
			else
			{
				// Changed bounds are read again from the control, with the final flag set to true,
				// unlike the template's own bound.
				cbx2.bounddata			= new BoundData(cbx.Left,
					   cbx.Top, cbx.Width, cbx.Height, true);
			}

			if (propertieschanged.Color == PropertiesChanged.NoChange)
				cbx2.colordata			= cbxfield.colordata;
			else
				cbx2.colordata			= new ColorData(cbx.ForeColor, cbx.BackColor);

			if (propertieschanged.Text == PropertiesChanged.NoChange)
				cbx2.textdata			= cbxfield.textdata;
			else
				cbx2.textdata			= new TextData(cbx.TextFont, 
					cbx.CheckAlignment, true, 
					cbx.RightToLeft, Angle.Angle0);
			
			// Check layout and text are read again only when the Check flag shows a change.
			if (propertieschanged.Check == PropertiesChanged.NoChange)
				cbx2.checkdata			= cbxfield.checkdata;
			else
				cbx2.checkdata			= new CheckData(
					   cbx.CheckLayout_zm, cbx.StringLayout_zm, cbx.Text);
			
			return		cbx2; 
		}
		//--------------------------------------------------------	
		internal static CheckBoxField Clone(ref CheckBoxField cbxField_pm)
		{
			// The bound is cloned and the other data blocks are taken from the source. Visible and
			// border come from the control, not from the source field.
			return new CheckBoxField 
			{   
				colIdx				= cbxField_pm.colIdx,
				control				= cbxField_pm.control,
				bounddata			= BoundData.Clone(ref cbxField_pm.bounddata),
				colordata			= cbxField_pm.colordata,
				textdata			= cbxField_pm.textdata,
				checkdata			= cbxField_pm.checkdata, 
				visible				= cbxField_pm.control.Visible,
				border				= cbxField_pm.control.Border,
				Checked				= cbxField_pm.Checked,
				Info				= cbxField_pm.Info,
				SplitInfo			= cbxField_pm.SplitInfo,
			};
		}
		//--------------------------------------------------------
		internal static void Render(Graphics g, CheckBoxField checkField_pm, RectangleF bound_pm)
		{
			// Font and border are passed by ref to the painter.
			obtaDexGraphics_zm.RenderCheckBox_zm(ref g, bound_pm, 
				ref checkField_pm.textdata.Font,
				checkField_pm.textdata.StringFormat,
				checkField_pm.colordata.BackColor,
				checkField_pm.colordata.ForeColor,
				checkField_pm.checkdata.Text,
				checkField_pm.Checked, 
				checkField_pm.checkdata.StringBound, 
				checkField_pm.checkdata.CheckBound, 
				ref checkField_pm.border,
				false);
		}
	}
}
