/*
 * PDF/A rule checks. The abstract PdfAValidator lists Allow* flags and IsValid* tests,
 * Pdf1AValidator gives the strictest answers, and Pdf2AValidator inherits from it and relaxes some
 * of them. The IsValid* methods that inspect their input follow one pattern: null gives false, a
 * violation throws PdfAComformanceException whose message names the validator, and anything else
 * gives true. A false result therefore only means there was no object to check, while the reason
 * for a rejection travels in the exception.
 */
using System;
using System.Reflection;

namespace DataReports.PDFExport
{
	/// <summary>
	/// Thrown by the validators with a message that starts with the validator's className prefix.
	/// </summary>
	public class PdfAComformanceException : Exception
	{
		public PdfAComformanceException(string message)
			: base(message)
		{
		}
	}

	[Obfuscation(Exclude = true, Feature = "renaming")]
	public abstract class PdfAValidator
	{
		public abstract bool AllowEmbedFile
		{
			get;
		}

		public abstract bool AllowExternalFile
		{
			get;
		}


		public abstract bool AllowLayers
		{
			get;
		}


		public abstract bool AllowExtGState
		{
			get;
		}


		public abstract bool AllowEncrypt
		{
			get;
		}

		public abstract bool AllowJavaScript
		{
			get;
		}

		public abstract bool AllowNeedAppearance
		{
			get;
		}

		public abstract bool AllowMultiMedia
		{
			get;
		}

		public abstract bool AllowObjStream
		{
			get;
		}


		public abstract bool AllowXRefStream
		{
			get;
		}

		public abstract bool AllowJPEG2000
		{
			get;
		}

		public abstract bool IsValidPdfFont(PDFFont font);

		public abstract bool IsValidPdfAnnot(PdfAnnot annot);

		public abstract bool IsValidPdfForm(Form.PdfForm form);

		public abstract bool IsValidPdfField(Form.PdfField pdfField);

		public abstract bool AllowInterpolate
		{
			get;
		}

		public abstract bool AllowAlternates
		{
			get;
		}

		public abstract bool AllowSMask
		{
			get;
		}

		public abstract bool AllowOPI
		{
			get;
		}

		public abstract bool IsValidImage(PDFImage pdfImage);

		public abstract bool AllowStrokeOpacity
		{
			get;
		}


		public abstract bool AllowNonStrokeOpacity
		{
			get;
		}


		public abstract bool AllowTR
		{
			get;
		}


		public abstract bool AllowTR2
		{
			get;
		}

		public abstract bool IsValidBlendMode(BlendModes blendMode);

		public abstract bool IsValidRI(string renderingIntents);

		public abstract bool IsValidExtGState(ExtGState extGState);
	}

	/// <summary>
	/// Every Allow* property here returns false. Pdf2AValidator turns some of them on and inherits
	/// the rest unchanged.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class Pdf1AValidator : PdfAValidator
	{
		const string className = "Pdf1AValidator- ";

		public override bool AllowAlternates
		{
			get { return false; }
		}

		public override bool AllowEmbedFile
		{
			get { return false; }
		}

		public override bool AllowEncrypt
		{
			get { return false; }
		}

		public override bool AllowExternalFile
		{
			get { return false; }
		}

		public override bool AllowExtGState
		{
			get { return false; }
		}

		public override bool AllowInterpolate
		{
			get { return false; }
		}

		public override bool AllowJavaScript
		{
			get { return false; }
		}

		public override bool AllowJPEG2000
		{
			get { return false; }
		}

		public override bool AllowLayers
		{
			get { return false; }
		}

		public override bool AllowMultiMedia
		{
			get { return false; }
		}

		public override bool AllowNeedAppearance
		{
			get { return false; }
		}

		public override bool AllowNonStrokeOpacity
		{
			get { return false; }
		}

		public override bool AllowObjStream
		{
			get { return false; }
		}

		public override bool AllowOPI
		{
			get { return false; }
		}

		public override bool AllowSMask
		{
			get { return false; }
		}

		public override bool AllowStrokeOpacity
		{
			get { return false; }
		}

		public override bool AllowTR
		{
			get { return false; }
		}

		public override bool AllowTR2
		{
			get { return false; }
		}

		public override bool AllowXRefStream
		{
			get { return false; }
		}

		public override bool IsValidPdfAnnot(PdfAnnot annot)
		{
			if (annot == null)
			{
				return false;
			}

			// The annotation must be printable and must not be hidden, invisible or no-view. Any
			// one failing flag rejects it before the other checks run.
			if (!annot.IsPrint || annot.IsHidden || annot.IsInvisible || annot.IsNoView)
			{
				throw new PdfAComformanceException(className + " Annot Flag Should be visible, not hidden, printable");
			}

			if (annot.Opacity != 1.0f)
			{
				throw new PdfAComformanceException(className + " Annot.Opacity should be 1");
			}

			// Only the Normal appearance key is accepted. Any other key in the dictionary fails
			// even when a Normal entry is also present.
			if (annot.appStream_gm != null)
			{
				foreach (AppearanceType appType in annot.appStream_gm.Keys)
				{
					if (appType != AppearanceType.Normal)
					{
						throw new PdfAComformanceException(className + "AppearanceType.Normal allowed");
					}
				}
			}

			if (annot.Layers != null && annot.Layers.Count > 0)
			{
				throw new PdfAComformanceException(className + " Layers Not allowed");
			}

			// File attachments are refused here. The Pdf2AValidator override drops this test along
			// with the opacity one.
			if (annot is PdfFileAttachment)
			{
				throw new PdfAComformanceException(className + " PdfFileAttachment Not allowed");
			}

			return true;
		}

		public override bool IsValidBlendMode(BlendModes blendMode)
		{
			// Only Normal and Compatible pass; any other blend mode throws rather than returning
			// false.
			if (blendMode == BlendModes.Normal || blendMode == BlendModes.Compatible)
			{
				return true;
			}

			throw new PdfAComformanceException(className + "doesnot support " + blendMode.ToString());
		}

		public override bool IsValidExtGState(ExtGState extGState)
		{
			if (extGState == null)
			{
				return false;
			}
			BlendModes blendMode = extGState.BlendMode;
			if (blendMode != BlendModes.Normal && blendMode != BlendModes.Compatible)
			{
				throw new PdfAComformanceException(className + "doesnot support " + blendMode.ToString());
			}

			// Both opacities must be exactly 1.0f. The comparison is exact, so a value such as
			// 0.999f fails.
			if (extGState.NoneStrokeOpacity != 1.0f || extGState.StrokeOpacity != 1.0f)
			{
				throw new PdfAComformanceException(className + " Opacity should be 1");
			}

			return true;
		}

		public override bool IsValidPdfFont(DataReports.PDFExport.PDFFont pdffont)
		{
			if (pdffont == null)
			{
				return false;
			}

			// Only fonts with IsNew set are checked for embedding; other fonts pass as they are.
			if (pdffont.IsNew && !pdffont.IsEmbedded)
			{
				throw new PdfAComformanceException(className + "requires Font Embedded.");
			}

			return true;
		}

		public override bool IsValidImage(PDFImage pdfImage)
		{
			if (pdfImage == null)
			{
				return false;
			}

			// AllowSMask is false in this class, so a new image with either mask is rejected.
			// Pdf2AValidator replaces this method entirely.
			if (pdfImage.IsNew && !AllowSMask)
			{
				if (pdfImage.ImageMask != null || pdfImage.TransparentMask != null)
				{
					throw new PdfAComformanceException(className + "SMask Not Allowed.");
				}
			}

			return true;
		}

		public override bool IsValidRI(string renderingIntents)
		{
			// The string must equal one of the four enum names exactly, case included. Any other
			// string, null included, throws.
			if (renderingIntents == RenderingIntents.AbsoluteColorimetric.ToString() ||
				renderingIntents == RenderingIntents.Perceptual.ToString() ||
				renderingIntents == RenderingIntents.RelativeColorimetric.ToString() ||
				renderingIntents == RenderingIntents.Saturation.ToString())
			{
				return true;
			}

			throw new PdfAComformanceException(className + "doesnot support " + renderingIntents);

		}

		public override bool IsValidPdfForm(Form.PdfForm form)
		{
			// Accepts every form, null included.
			return true;
		}

		public override bool IsValidPdfField(Form.PdfField pdfField)
		{
			if (pdfField == null)
			{
				return false;
			}
			// A field with any additional action is rejected; a null or empty collection passes.
			if (pdfField.AdditionalActions != null && pdfField.AdditionalActions.Count > 0)
			{
				throw new PdfAComformanceException(className + " AdditionalActions Not allowed");
			}

			return true;
		}
	}

	/// <summary>
	/// Nine Allow* flags become true. The ones not overridden here, such as encryption, JavaScript
	/// and layers, stay false as in Pdf1AValidator. This className constant is seen only by code in
	/// this class, so inherited checks such as IsValidBlendMode still report the "Pdf1AValidator- "
	/// prefix.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class Pdf2AValidator : Pdf1AValidator
	{
		const string className = "Pdf2AValidator- ";

		public override bool AllowEmbedFile
		{
			get { return true; }
		}

		public override bool AllowExternalFile
		{
			get { return true; }
		}

		public override bool AllowExtGState
		{
			get { return true; }
		}

		public override bool AllowJPEG2000
		{
			get { return true; }
		}

		public override bool AllowNonStrokeOpacity
		{
			get { return true; }
		}

		public override bool AllowObjStream
		{
			get { return true; }
		}

		public override bool AllowSMask
		{
			get { return true; }
		}

		public override bool AllowStrokeOpacity
		{
			get { return true; }
		}

		public override bool AllowXRefStream
		{
			get { return true; }
		}

		/// <summary>
		/// Same flag, appearance and layer checks as Pdf1AValidator, but opacity is not checked and
		/// file attachments are accepted.
		/// </summary>
		public override bool IsValidPdfAnnot(PdfAnnot annot)
		{
			if (annot == null)
			{
				return false;
			}

			if (!annot.IsPrint || annot.IsHidden || annot.IsInvisible || annot.IsNoView)
			{
				throw new PdfAComformanceException(className + " Annot Flag Should be visible, not hidden, printable");
			}


			if (annot.appStream_gm != null)
			{
				foreach (AppearanceType appType in annot.appStream_gm.Keys)
				{
					if (appType != AppearanceType.Normal)
					{
						throw new PdfAComformanceException(className + "AppearanceType.Normal allowed");
					}
				}
			}

			if (annot.Layers != null && annot.Layers.Count > 0)
			{
				throw new PdfAComformanceException(className + " Layers Not allowed");
			}

			return true;
		}

		public override bool IsValidExtGState(ExtGState extGState)
		{
			// Blend mode and opacity are not checked here; every ExtGState, null included, returns
			// true.
			return true;
		}

		public override bool IsValidImage(PDFImage pdfImage)
		{
			// Every image passes, masks and null included.
			return true;
		}
	}
}
