/*
 * Represents a reusable form XObject: a fixed-size piece of content with its own content stream
 * and resource lists, written as a self-contained PDF object. Write_gm first records the object's
 * position in the owning document's cross-reference table. It then writes the dictionary, the
 * resources through WriteResources_gm, any annotations, the length and filter, and finally the
 * stream. Close_gm writes the object at most once. Through IPageTemplate it exposes its size and
 * flips Y coordinates.
 */
using System;
using DataReports.PDFExport;
using DataReports.PDFExport.Element;
using System.Reflection;

namespace DataReports.PDFExport
{
    /// <summary>
    /// Summary description for PdfFormXObject.
    /// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class PdfFormXObject : Element.PdfObject, IFormXObject,IPageTemplate
	{
		/// <summary>
		/// Not assigned by the constructor. PageInfo_gm and cs_gm must be set before Write_gm,
		/// which reads resources and annotations from the first and the stream from the second.
		/// </summary>
		internal PageInfo_gm PageInfo_gm;
		internal ContentStream_gm cs_gm;
		internal float width_gm;
		internal float height_gm;
        internal float measuredScaleX_gm;
        internal float measuredScaleY_gm;
		internal bool isRTFGraphics_gm;

		internal bool emdedfont_gm;
		public bool UseClipping;
		string _pdfName_pm;


 #region IPageTemplate impl
		

		float IPageTemplate.Height
		{
			get
			{
				return height_gm;
			}
		}
		
		
		float IPageTemplate.Width
		{
			get
			{
				return width_gm;
			}
		}
		
		/// <summary>
		/// Gets Closed of the IPath.
		/// </summary>
		public bool Closed
		{
			
			get
			{
				
				return true;
			}
		}
		/// <summary>
		/// Gets UseColors of the IPath.
		/// </summary>
		public bool UseColors
		{
			
			get
			{
				
				return true;
			}
		}
		
		
		
		public DocumentBase Document
		{
			get
			{ 
				return GetDocument();
			}
		}
		
		/// <summary>
		/// Negates y: 20 becomes -20 and -5 becomes 5.
		/// </summary>
		public  virtual float InvertY(float y)
		{
			
			return ( -1.0f* y); 
		}		
		
#endregion IPath impl

	/// <summary>
	/// Gets MeasuredScaleX value of the image
	/// </summary>
    public float MeasuredScaleX
    {
        get
        {
            return measuredScaleX_gm;
        }
    }

    /// <summary>
    /// Gets MeasuredScaleY value of the image
    /// </summary>
    public float MeasuredScaleY
    {
        get
        {
            return measuredScaleY_gm;
        }
    }

  
     
		/// <summary>
		/// Scales start at 1, and _isNew_gm is set, which is what lets Close_gm write the object.
		/// </summary>
		public PdfFormXObject(float width, float height, DocumentBase document, bool emdedfont):base(document)
		{
			this.width_gm = width;
			this.height_gm = height;
			this.emdedfont_gm = emdedfont;
            this.measuredScaleX_gm = 1F;
			this.measuredScaleY_gm = 1F;
			_isNew_gm = true;
		}
		public override void Write_gm(ref  BufferStream_gm bs_pm)
		{
            // The position is taken before the obj header, so the cross-reference entry points at
            // the start of this object; Size_gm is narrowed to int for the table.
            this.Document.SetXRefByteOffset_gm(objIndex_gm, (int)bs_pm.Size_gm);
			bs_pm.Write13_gm(string.Format("{0} 0 obj", objIndex_gm));
			bs_pm.Write13_gm("<<");
			bs_pm.Write13_gm("/Type /XObject ");
			bs_pm.Write13_gm("/Subtype /Form ");
			bs_pm.Write13_gm("/FormType 1");
			bs_pm.Write13_gm("/Matrix [1 0 0 1 0 0]");

			float measuredScaleY_l_lm = this.measuredScaleY_gm;
			if (measuredScaleY_l_lm != 1 && isRTFGraphics_gm)
				measuredScaleY_l_lm = measuredScaleY_l_lm * 1.06f;

			// The bounding box always starts at the origin and spans width_gm by height_gm.
			bs_pm.Write13_gm(string.Format("/BBox {0} ", Converter_gm.Rect_gm(0, 0, width_gm, height_gm)));
			WriteResources_gm(ref PageInfo_gm, ref bs_pm);

			PdfObjects_gm pdfObjs_l_lm = PageInfo_gm.Annots_gm;
			if (pdfObjs_l_lm.Size_gm > 0)
			{
				bs_pm.Write_gm("/Annots [ ");
				for (int i = 0; i < pdfObjs_l_lm.Size_gm; i++)
				{
					bs_pm.Write10_gm(string.Format("{0} 0 R ", pdfObjs_l_lm[i].objIndex_gm));
				}
				bs_pm.Write10_gm("] ");
			}

			// Compression happens before the dictionary is finished, so /Length reports the stored
			// size. /Filter follows cs_gm.Compressed rather than Document.Compress, so a stream
			// compressed earlier is still declared as FlateDecode.
			if (Document.Compress)
				cs_gm.Compress_gm();
			if (cs_gm.Compressed)
			{
				bs_pm.Write_gm(string.Format("/Length {0} /Filter /FlateDecode ", cs_gm.Size_gm));
			}
			else
				bs_pm.Write_gm(string.Format("/Length {0} ", cs_gm.Size_gm));
			
			bs_pm.Write13_gm(">>");
			cs_gm.WriteStream_gm(bs_pm, objIndex_gm, GetDocument());
			
			bs_pm.Write13_gm("endobj");
		}
		/// <summary>
		/// Writes the /Resources dictionary for a page or form from its PageInfo_gm: /ProcSet
		/// always, and each other category only when it has entries. Each object is named by
		/// NameRef_gm and referred to by object number. Layers are named from their object number,
		/// so layer object 12 is listed as /L12 12 0 R. Spot and pattern colors share /ColorSpace,
		/// and shading and tiling patterns share /Pattern.
		/// </summary>
		internal static void WriteResources_gm(ref PageInfo_gm pageInfo_pm, ref BufferStream_gm bs_pm)
		{
			bs_pm.Write13_gm("/Resources <<");
            bs_pm.Write13_gm("/ProcSet[/PDF/Text/ImageC]");

			PdfObjects_gm objs_l_lm = pageInfo_pm.ExtGStates_gm;
			PdfObject pdfObj_l_lm;
			PDFLayers pdflayer_l_lm;
			if (objs_l_lm.Size_gm > 0)
			{
				bs_pm.Write13_gm("/ExtGState << ");
				for (int i = 0; i < objs_l_lm.Size_gm; i++)
				{
					pdfObj_l_lm = objs_l_lm[i];
					bs_pm.Write13_gm(string.Format("/{0} {1} 0 R ", pdfObj_l_lm.NameRef_gm, pdfObj_l_lm.objIndex_gm));
				}
				bs_pm.Write13_gm(">>");
			}
			objs_l_lm = pageInfo_pm.PDFImages_gm;
			if (objs_l_lm.Size_gm > 0)
			{
				bs_pm.Write13_gm("/XObject << ");
				for (int i = 0; i < objs_l_lm.Size_gm; i++)
				{
					pdfObj_l_lm = objs_l_lm[i];
					bs_pm.Write13_gm(string.Format("/{0} {1} 0 R ", pdfObj_l_lm.NameRef_gm, pdfObj_l_lm.objIndex_gm));
				}
				bs_pm.Write13_gm(">>");
			}

			objs_l_lm = pageInfo_pm.Fonts_gm;
			if (objs_l_lm.Size_gm > 0)
			{
				bs_pm.Write13_gm("/Font << ");
				for (int i = 0; i < objs_l_lm.Size_gm; i++)
				{
					pdfObj_l_lm = objs_l_lm[i];
					bs_pm.Write13_gm(string.Format("/{0} {1} 0 R ", pdfObj_l_lm.NameRef_gm, pdfObj_l_lm.objIndex_gm));
				}
				bs_pm.Write13_gm(">>");
			}
			pdflayer_l_lm = pageInfo_pm.Layers_gm;
			if (pdflayer_l_lm.Size > 0)
			{
				bs_pm.Write13_gm("/Properties << ");
				for (int i = 0; i < pdflayer_l_lm.Size; i++)
				{
					bs_pm.Write13_gm(string.Format("/L{0} {0} 0 R ", pdflayer_l_lm[i].objIndex_gm));
				}
				bs_pm.Write13_gm(">>");
			}

			if (pageInfo_pm.SpotColors_gm.Size_gm > 0 || pageInfo_pm.PatternColors_gm.Size_gm > 0)
			{
				bs_pm.Write13_gm("/ColorSpace << ");
				objs_l_lm = pageInfo_pm.SpotColors_gm;
				for (int i = 0; i < objs_l_lm.Size_gm; i++)
				{
					pdfObj_l_lm = objs_l_lm[i];
					bs_pm.Write13_gm(string.Format("/{0} {1} 0 R ", pdfObj_l_lm.NameRef_gm, pdfObj_l_lm.objIndex_gm));
				}
				objs_l_lm = pageInfo_pm.PatternColors_gm;

				for (int i = 0; i < objs_l_lm.Size_gm; i++)
				{
					pdfObj_l_lm = objs_l_lm[i];
					bs_pm.Write13_gm(string.Format("/{0} {1} 0 R ", pdfObj_l_lm.NameRef_gm, pdfObj_l_lm.objIndex_gm));
				}
				bs_pm.Write13_gm(">>");
			}

			objs_l_lm = pageInfo_pm.Shadings_gm;
			if (objs_l_lm.Size_gm > 0)
			{
				bs_pm.Write13_gm("/Shading << ");
				for (int i = 0; i < objs_l_lm.Size_gm; i++)
				{
					pdfObj_l_lm = objs_l_lm[i];
					bs_pm.Write13_gm(string.Format("/{0} {1} 0 R ", pdfObj_l_lm.NameRef_gm, pdfObj_l_lm.objIndex_gm));
				}
				bs_pm.Write13_gm(">>");
			}

			if (pageInfo_pm.ShadingPatterns_gm.Size_gm > 0 || pageInfo_pm.TilingPatterns_gm.Size_gm > 0)
			{
				bs_pm.Write13_gm("/Pattern << ");
				objs_l_lm = pageInfo_pm.ShadingPatterns_gm;
				for (int i = 0; i < objs_l_lm.Size_gm; i++)
				{
					pdfObj_l_lm = objs_l_lm[i];
					bs_pm.Write13_gm(string.Format("/{0} {1} 0 R ", pdfObj_l_lm.NameRef_gm, pdfObj_l_lm.objIndex_gm));
				}

				objs_l_lm = pageInfo_pm.TilingPatterns_gm;
				for (int i = 0; i < objs_l_lm.Size_gm; i++)
				{
					pdfObj_l_lm = objs_l_lm[i];
					bs_pm.Write13_gm(string.Format("/{0} {1} 0 R ", pdfObj_l_lm.NameRef_gm, pdfObj_l_lm.objIndex_gm));
				}
				bs_pm.Write13_gm(">>");
			}
			bs_pm.Write13_gm(">>");
		}
		/// <summary>
		/// Name other resource dictionaries use for this object; stays null until assigned.
		/// </summary>
		public override string NameRef_gm
		{
			get
			{
				return _pdfName_pm;
			}
			set
			{
				_pdfName_pm = value;
			}
		}
        /// <summary>
        /// Writes only on the first call and only for new objects. The object is marked closed
        /// either way, so a later call does nothing.
        /// </summary>
        public override void Close_gm(ref BufferStream_gm bs_pm)
        {
            if (IsClosed)
                return;
            if (_isNew_gm)
            {
                this.Write_gm(ref bs_pm);
            }
            closed_gm = true;
        }
	
	}
}
