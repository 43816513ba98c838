/*
 * Builds the page fields for picture controls. Each field holds alignment, size mode and back
 * color in imagedata, plus the image object and its file name. GetNew makes a copy for one column
 * from the template in mPField, with the per-column bound as for other fields, and reads the image
 * from the control each time. Rendering is left to the picture control's own Render_zm.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace DataReports
{
	//--------------------------------------------------------------
	internal class PictureField : PageField
	{
		internal PictureInfo	Info;
		/// <summary>
		/// Alignment, size mode and back color, passed to Render_zm.
		/// </summary>
		internal ImageData	imagedata;
		
		internal Image	image;
		/// <summary>
		/// File name handed to Render_zm together with the image.
		/// </summary>
		internal string			imageFile;
		//--------------------------------------------------------	
		internal PictureField() {}
		//--------------------------------------------------------	
		internal PictureField(ref obtaDexControl c) : base(ref c)
		{
			obtaDexPicture pic					= (obtaDexPicture)c;
		
			imagedata						= new ImageData(pic.PictureAlignment,
																	pic.SizeMode,
																	pic.BackColor);

			// The image object is taken from the control and shared with every column copy and
			// clone; no field owns or disposes it.
			this.image						= pic.Image;
			imageFile						= pic.ImageFile;
			Info				= new PictureInfo(ref pic);
			
			Info.template		= this;
		}
		//--------------------------------------------------------	
		internal static PictureField GetNew(ref mainPageField mPField, int colIdx_pm)
		{
			PictureField	picfield			= mPField.picField;
			PropertiesChanged	propertieschanged	= mPField.propertieschanged;
			obtaDexPicture pic = picfield.Info.Picture;
			PictureField pic2 = new PictureField();

			pic2.colIdx = colIdx_pm;
			pic2.control = picfield.control;
			pic2.visible = pic.Visible;
			pic2.border = pic.Border;
			// Image and file name come from the control at copy time, not from the template field.
			pic2.image = pic.Image;
			pic2.imageFile = pic.ImageFile;
			pic2.Info = picfield.Info;

			// Changed bounds are rebuilt from the control; otherwise column copies share the
			// per-column bound or the template bound.
			if (propertieschanged.Bound == PropertiesChanged.NoChange)
				pic2.bounddata = (colIdx_pm > 0) && (mPField.colBoundData != null) ? mPField.colBoundData[colIdx_pm] : picfield.bounddata;
			else
				pic2.bounddata = new BoundData(pic.Left, pic.Top, pic.Width, pic.Height, true);

			// Alignment, size mode and back color are read again only when the Image flag shows a
			// change.
			if (propertieschanged.Image == PropertiesChanged.NoChange)
				pic2.imagedata = picfield.imagedata;
			else
				pic2.imagedata = new ImageData(pic.PictureAlignment, pic.SizeMode, pic.BackColor);

			return pic2;
		}
		//--------------------------------------------------------	
		internal static PictureField Clone(ref PictureField picField_pm)
		{
			// The bound is cloned so the copy can move on its own. The image object and the data
			// blocks are taken from the source.
			return new PictureField 
			{   
				colIdx			= picField_pm.colIdx,
				control			= picField_pm.control,
				bounddata		= BoundData.Clone(ref picField_pm.bounddata),
				imagedata		= picField_pm.imagedata,
				visible			= picField_pm.visible,
				border			= picField_pm.border,
				IsClone			= true,
				Info			= picField_pm.Info,
				image			= picField_pm.image,
				imageFile		= picField_pm.imageFile,
				SplitInfo		= picField_pm.SplitInfo,
			};
		}
		//-------------------------------------------------------
		internal static void Render(Graphics g, PictureField picField_pm, RectangleF bound_pm)
		{
			ImageData imagedata = picField_pm.imagedata;

			// The picture control paints itself; the image is passed by ref, so the renderer can
			// replace the field's image.
			picField_pm.Info.Picture.Render_zm(g, bound_pm,
				ref picField_pm.image, picField_pm.imageFile,
				imagedata.PictureAlignment,
				imagedata.SizeMode,
				imagedata.BackColor);
		}
	}
}
