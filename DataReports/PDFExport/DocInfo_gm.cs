/*
 * Collects the resources a PDF document needs (fonts, graphics states, images, XObjects,
 * annotations, form fields, layers, colours, shadings and patterns) and returns an
 * already-collected instance when an equal one exists. Each Add method first searches its list for
 * that kind, by reference or by an equality check. Only a new object is registered with the owning
 * document, given a name reference taken from the list's current size, and appended both to that
 * list and to the shared sequence list. The sequence list is the write order that Resources_gm
 * exposes and Dispose_gm walks. In single-pass mode, images and XObjects go straight to the
 * document's output stream instead. When the document has a PDF/A validator, it can veto graphics
 * states, annotations, fields and layers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using DataReports.PDFExport.Form;
using DataReports.PDFExport.Graphics;
using DataReports.PDFExport.Element;
using DataReports.PDFExport.Security;
using DataReports.PDFExport.Effects;

namespace DataReports.PDFExport {
  internal class DocInfo_gm {
    #region Private Fields
    private PDFFonts_gm _Fonts_pm;
    private ExtGStates_gm _ExtGStates_pm;
    private PDFImages_gm _PdfImages_pm;
    private Annotations_gm _Annots_pm;
    private PdfFields _fields_pm;
    private PDFLayers _layers_pm;
    private PdfSpotColors_gm _spotColors_pm;
    private PdfPatternColors_gm _patternColors_pm;
    private PdfShadings_gm _shadings_pm;
    private PdfShadingPatterns_gm _shadingPatterns_pm;
    private PdfTilingPatterns_gm _tilingPatterns_pm;
    private PdfObjects_gm _xobjects_pm;
    /// <summary>
    /// Registered objects of all kinds, in the order they were added; Resources_gm exposes this
    /// order and Dispose_gm walks it.
    /// </summary>
    private PdfObjects_gm _seqList_pm;
    private DocumentBase _doc_pm;
    private PDFFont _defaultFont_pm;
    private PDFFont _defaultBarcodeFont_pm;
    private PDFFont _defaultCheckBoxFont_pm;
    internal Dictionary<int, int> jbig2GlobalObjIdList_gm = new Dictionary<int, int>();
    #endregion

    #region Private Properties
    /// <summary>
    /// The constructor leaves _fields_pm null, so the field list is fetched from the document's
    /// form on first use; it stays null while the document has no form.
    /// </summary>
    private PdfFields PdfFields_pm {
      get {
        if (_fields_pm == null && _doc_pm.form_gm != null) {
          _fields_pm = _doc_pm.form_gm.Fields;
        }
        return _fields_pm;
      }
    }
    #endregion

    #region Internal methods and properties

    internal PdfObjects_gm Resources_gm {
      get { return _seqList_pm; }
    }

    /// <summary>
    /// Returns a collected font equal to font_pm, otherwise builds one. Under UseLocalFont or
    /// partial trust, the file must be found in FontFileInfoList. A missing list, entry or file
    /// yields the document's default font instead, which is returned without being collected here.
    /// </summary>
    internal PDFFont AddFonts_gm(Font font_pm) {
      PDFFont font = null;
      for (int i = 0; i < _Fonts_pm.Size_gm; i++) {
        font = _Fonts_pm[i];
        if (PDFFont.IsEqual_gm(font, font_pm)) return font;
      }
      font = null;
      if (_doc_pm.UseLocalFont || _doc_pm.IsPartialTrust) {
        if (_doc_pm.FontFileInfoList != null) {
          string fontfile = _doc_pm.FontFileInfoList.GetFontFile(font_pm);
          if (fontfile != null) {
            // Plain concatenation with no separator inserted, so "fonts/" + "arial.ttf" gives
            // "fonts/arial.ttf" only if ResourcePath already ends with one.
            fontfile = _doc_pm.ResourcePath + fontfile;
            if (File.Exists(fontfile))
              font = new PDFFont(font_pm.Name, fontfile, font_pm.Style, _doc_pm.EmbedFont);
            else
              return _doc_pm.GetDefaultFont_gm();
          }
          else return _doc_pm.GetDefaultFont_gm();
        }
        else return _doc_pm.GetDefaultFont_gm();
      }
      else font = new PDFFont(font_pm, _doc_pm.EmbedFont);
      AddFonts_pm(ref font);
      return font;
    }

    /// <summary>
    /// A null font returns the default font. DefaultFontType_gm values 1, 2 and 3 map a placeholder
    /// to the cached default text, barcode and check-box fonts; any other value falls through to
    /// normal lookup.
    /// </summary>
    internal PDFFont AddFonts_gm(PDFFont font_pm) {
      PDFFont font = font_pm;
      if (font == null)
        return GetDefaultFont_pm();
      if (font.DefaultFontType_gm > 0) {
        if (font.DefaultFontType_gm == 1)
          return GetDefaultFont_pm();
        if (font.DefaultFontType_gm == 2)
          return GetDefaultBarcodeFont_pm();
        if (font.DefaultFontType_gm == 3)
          return GetDefaultCheckFont_pm();
      }
      // Validate PDFA
      if (_doc_pm.PdfAValidator != null)
        _doc_pm.PdfAValidator.IsValidPdfFont(font);

      for (int i = 0; i < _Fonts_pm.Size_gm; i++) {
        if (PDFFont.IsEqual_gm(_Fonts_pm[i], font)) return _Fonts_pm[i];
      }
      AddFonts_pm(ref font);
      return font;
    }

    /// <summary>
    /// Shared registration step. The name reference is the list size before insertion, so the first
    /// font gets 0 and the second 1. The font then joins the write order after its kind list.
    /// </summary>
    void AddFonts_pm(ref PDFFont font_pm) {
      font_pm.Register_gm(_doc_pm);
      font_pm.SetNameRef_gm(_Fonts_pm.Size_gm);
      _Fonts_pm.Add_gm(font_pm);
      _seqList_pm.Add_gm(font_pm);
    }

    /// <summary>
    /// Matches on family name, ignoring case, and on exact style. A new font is built from a
    /// System.Drawing Font with 8 passed as the size.
    /// </summary>
    public PDFFont AddFonts_gm(string fontFamily_pm, FontStyle fontStyle_pm, bool embeded_pm) {
      PDFFont font = null;
      for (int i = 0; i < _Fonts_pm.Size_gm; i++) {
        font = _Fonts_pm[i];
        if (fontFamily_pm.Equals(font.FontName_gm, System.StringComparison.InvariantCultureIgnoreCase)
          && font.Style_gm == fontStyle_pm) return font;
      }
      font = new PDFFont(new Font(fontFamily_pm, 8f, fontStyle_pm), embeded_pm);
      AddFonts_pm(ref font);
      return font;
    }

    /// <summary>
    /// Cached on this instance. The font is collected again when it was never registered
    /// (objIndex_gm 0) or is attached to a different document, so it always ends up registered with
    /// this one.
    /// </summary>
    PDFFont GetDefaultFont_pm() {
      if (_defaultFont_pm == null) _defaultFont_pm = DocumentBase.defaultFont_gm(_doc_pm.ComformanceLevel);
      if (_defaultFont_pm.objIndex_gm == 0 || (object)_defaultFont_pm.doc_gm != (object)_doc_pm) AddFonts_pm(ref _defaultFont_pm);
      return _defaultFont_pm;
    }

    PDFFont GetDefaultBarcodeFont_pm() {
      if (_defaultBarcodeFont_pm == null) _defaultBarcodeFont_pm = DocumentBase.defaultBarFont_gm(_doc_pm.ComformanceLevel);
      if (_defaultBarcodeFont_pm.objIndex_gm == 0 || (object)_defaultBarcodeFont_pm.doc_gm != (object)_doc_pm) AddFonts_pm(ref _defaultBarcodeFont_pm);
      return _defaultBarcodeFont_pm;
    }

    PDFFont GetDefaultCheckFont_pm() {
      if (_defaultCheckBoxFont_pm == null) _defaultCheckBoxFont_pm = DocumentBase.defaultCheckFont_gm(_doc_pm.ComformanceLevel);
      if (_defaultCheckBoxFont_pm.objIndex_gm == 0 || (object)_defaultCheckBoxFont_pm.doc_gm != (object)_doc_pm) AddFonts_pm(ref _defaultCheckBoxFont_pm);
      return _defaultCheckBoxFont_pm;
    }

    internal ExtGState AddExtGState_gm(float sopacity_pm, float nsopacity_pm) {
      ExtGState gState = new ExtGState(sopacity_pm, nsopacity_pm, _doc_pm);
      return AddExtGState_gm(gState);
    }

    /// <summary>
    /// A validator rejection returns null and collects nothing. Equal states are shared; a new
    /// state is named by its index as a string, e.g. "0" for the first.
    /// </summary>
    internal ExtGState AddExtGState_gm(ExtGState gs) {
      // Validate PDFA
      if (_doc_pm.PdfAValidator != null && !_doc_pm.PdfAValidator.IsValidExtGState(gs))
        return null;

      if (gs != null) {
        int count = _ExtGStates_pm.Size_gm;
        for (int i = 0; i < count; i++) {
          if (ExtGState.IsEqual_gm(_ExtGStates_pm[i], gs)) return _ExtGStates_pm[i];
        }
        gs.Register_gm(_doc_pm);
        gs.SetNameRef_gm(_ExtGStates_pm.Size_gm.ToString());
        _ExtGStates_pm.Add_gm(gs);
        _seqList_pm.Add_gm(gs);
      }
      return gs;
    }

    /// <summary>
    /// Deduplication key: a supplied stream is keyed by its own hash code. Otherwise the URL, which
    /// takes precedence over the path, or the path is lower-cased and hashed, so paths differing
    /// only in case share one image.
    /// </summary>
    internal PDFImage AddPDFImage_gm(Uri url_pm, string path_pm, Stream inputStream_pm, ColorSpace cspace_pm, bool mask_pm, PDFImage imageMask_pm, int frameindex_pm, bool measureMode_pm) {
      if (Helper_gm.IsNullString_gm(path_pm) && url_pm == null && inputStream_pm == null) return null;
      string path = url_pm != null ? url_pm.AbsoluteUri : path_pm;
      int hashCode = inputStream_pm != null ? inputStream_pm.GetHashCode() : path.ToLower().GetHashCode();
      PDFImage pdfImage = null;
      for (int i = 0; i < _PdfImages_pm.Size_gm; i++) {
        pdfImage = _PdfImages_pm[i];
        if (pdfImage.IsEqual_gm(hashCode, mask_pm, imageMask_pm, frameindex_pm)) return pdfImage;
      }
      pdfImage = null;

      Stream inputStream = null;
      // Marks streams opened here; only those are closed in finally, and a caller's stream is left
      // open.
      bool createNewStream = false;
      try {
        ImageType_gm isType = ImageType_gm.UNSUPPORTED_gm;
        if (inputStream_pm != null)
          inputStream = inputStream_pm;
        else if (url_pm != null) {
          inputStream = Helper_gm.GetResponseStream_gm(url_pm);
          createNewStream = true;
        }
        else {
          // A missing file leaves inputStream null, so the method returns null below; finally
          // still runs.
          if (File.Exists(path))
            inputStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
          createNewStream = true;
        }
        if (inputStream == null) return null;

        // Detect image type
        // Check in PNG
        if (_doc_pm.UseNativeImageProcessor && PngReader_gm.IsValid_gm(ref inputStream, true)) isType = ImageType_gm.PNG_gm;

        if(isType == ImageType_gm.PNG_gm) pdfImage = PngReader_gm.Create_gm(hashCode, _PdfImages_pm.Size_gm, _doc_pm, mask_pm, imageMask_pm, frameindex_pm, ref inputStream, false);
        if (pdfImage != null)
          AddPDFImage_pm(ref pdfImage, measureMode_pm);
        else if (pdfImage == null) {
          pdfImage = AddPDFImage_pm(Image.FromStream(inputStream), hashCode, cspace_pm, mask_pm, imageMask_pm, frameindex_pm, measureMode_pm);
        }
      }
      catch {
        // Any failure while opening, reading or decoding yields null rather than an exception.
        pdfImage = null;
      }
      finally
      {
        if (createNewStream && inputStream != null)
        {
          inputStream.Close();
          inputStream.Dispose();
        }
      }

      return pdfImage;
    }

    /// <summary>
    /// Searches collected images, comparing the Image together with hash, colour space, mask, image
    /// mask and frame; a null image returns null.
    /// </summary>
    internal PDFImage AddPDFImage_gm(Image image_pm, int hashCode_pm, ColorSpace cspace_pm, bool mask_pm, PDFImage imageMask_pm, int frameindex_pm, bool measureMode_pm) {
      if (image_pm != null) {
        PDFImage img = null;
        for (int i = 0; i < _PdfImages_pm.Size_gm; i++) {
          img = _PdfImages_pm[i];
          if (img.IsEqual_gm(image_pm, hashCode_pm, cspace_pm, mask_pm, imageMask_pm, frameindex_pm)) return img;
        }
        return AddPDFImage_pm(image_pm, hashCode_pm, cspace_pm, mask_pm, imageMask_pm, frameindex_pm, measureMode_pm);
      }
      return null;
    }

    PDFImage AddPDFImage_pm(Image image_pm, int hashCode_pm, ColorSpace cspace_pm, bool mask_pm, PDFImage imageMask_pm, int frameindex_pm, bool measureMode_pm) {
      if (image_pm == null) return null;
      PDFImage img = new PDFImage(image_pm, hashCode_pm, _PdfImages_pm.Size_gm, _doc_pm, cspace_pm, mask_pm, imageMask_pm, frameindex_pm);
      AddPDFImage_pm(ref img, measureMode_pm);
      return img;
    }

    /// <summary>
    /// No search is made for an equal image; each call creates and collects a new one, with frame
    /// index -1.
    /// </summary>
    public PDFImage AddPDFImage_gm(int width_pm, int height_pm, ContentStream_gm imageData_pm, byte[] imageMask_pm, 
                                    int maskColorIndex_pm, string csLookup, ColorSpace colorspace_pm) 
    {
      PDFImage img = new PDFImage(width_pm, height_pm, imageData_pm, imageMask_pm, maskColorIndex_pm, csLookup, colorspace_pm, -1, _PdfImages_pm.Size_gm, _doc_pm);
      AddPDFImage_pm(ref img, false);
      return img;
    }

    /// <summary>
    /// Like the raw-data overload, this always creates and collects a new image without searching
    /// for an equal one.
    /// </summary>
    internal PDFImage AddPDFImage_gm(bool mask_pm, int width, int height, int components, int bpc, byte[] data, int[] transparency, bool measureMode_pm) {
      PDFImage img = new NativeImage_gm(-1, _PdfImages_pm.Size_gm, _doc_pm, mask_pm, width, height, components, bpc, data, transparency);
      AddPDFImage_pm(ref img, measureMode_pm);
      return img;
    }

    /// <summary>
    /// Returns the collected instance when this exact object, or one with the same hash, mask,
    /// image mask and frame, is already present.
    /// </summary>
    internal PDFImage AddPDFImage_gm(PDFImage pdfImage_pm) {
      if (pdfImage_pm == null) return pdfImage_pm;
      // Validate PDFA
      if (_doc_pm.PdfAValidator != null)
        _doc_pm.PdfAValidator.IsValidImage(pdfImage_pm);

      for (int i = 0; i < _PdfImages_pm.Size_gm; i++) {
        PDFImage img = _PdfImages_pm[i];
        if ((object)img == (object)pdfImage_pm || img.IsEqual_gm(pdfImage_pm._hashCode_gm, pdfImage_pm._mask_gm, pdfImage_pm._imageMask_gm, pdfImage_pm._frameindex_gm)) return img;
      }
      AddPDFImage_pm(ref pdfImage_pm, false);
      return pdfImage_pm;
    }

    void AddPDFImage_pm(ref PDFImage pdfImage, bool measureMode_pm) {
      // In measure mode nothing is registered or stored, so a later call outside measure mode will
      // not find this image among collected ones.
      if (measureMode_pm || pdfImage == null) return;
      pdfImage.Register_gm(_doc_pm);
      pdfImage.SetNameRef_gm(_PdfImages_pm.Size_gm);
      _PdfImages_pm.Add_gm(pdfImage);
      // Single-pass mode writes the image to the output stream at once instead of queuing it in
      // the write order.
      if (_doc_pm.IsSinglePassMode)
        pdfImage.Write_gm(ref _doc_pm.spOutStream_gm);
      else
        _seqList_pm.Add_gm(pdfImage);
    }

    /// <summary>
    /// Matched by reference only. The name joins "X", the document's timeStamp_gm and the XObject
    /// list's current size.
    /// </summary>
    public PdfObject AddXObject_gm(PdfObject xobject_pm) {
      for (int i = 0; i < _xobjects_pm.Size_gm; i++) {
        if ((object)_xobjects_pm[i] == (object)xobject_pm) return xobject_pm;
      }
      xobject_pm.Register_gm(_doc_pm);
      xobject_pm.NameRef_gm = string.Format("X{0}{1}", _doc_pm.timeStamp_gm, _xobjects_pm.Size_gm);
      _xobjects_pm.Add_gm(xobject_pm);
      if (_doc_pm.IsSinglePassMode)
        xobject_pm.Write_gm(ref _doc_pm.spOutStream_gm);
      else
        this._seqList_pm.Add_gm(xobject_pm);
      _xobjects_pm.Add_gm(xobject_pm);
      return xobject_pm;
    }

    /// <summary>
    /// A validator rejection returns null; otherwise each annotation object is collected once,
    /// matched by reference.
    /// </summary>
    internal PdfAnnot AddAnnots_gm(PdfAnnot annot_pm) {
      if (annot_pm != null) {
        // Validate PDFA
        if (_doc_pm.PdfAValidator != null && !_doc_pm.PdfAValidator.IsValidPdfAnnot(annot_pm))
          return null;

        for (int i = 0; i < _Annots_pm.Size_gm; i++) {
          if ((object)_Annots_pm[i] == (object)annot_pm) return _Annots_pm[i];
        }
        annot_pm.Register_gm(_doc_pm);
        _Annots_pm.Add_gm(annot_pm);
        _seqList_pm.Add_gm(annot_pm);
      }
      return annot_pm;
    }

    /// <summary>
    /// Fields are not deduplicated. Each accepted field joins the write order, but only parentfield
    /// entries go into the form's field list, and only when the document has a form.
    /// </summary>
    internal void AddPdfFields_gm(PdfField pdffield_pm, bool parentfield) {
      if (pdffield_pm != null) {
        // Validate PDFA
        if (_doc_pm.PdfAValidator != null && !_doc_pm.PdfAValidator.IsValidPdfField(pdffield_pm))
          return;
        
        pdffield_pm.Register_gm(_doc_pm);
        // Reading PdfFields_pm triggers the lazy load before _fields_pm is used directly.
        if (parentfield && PdfFields_pm != null) _fields_pm.Add_gm(pdffield_pm);
        _seqList_pm.Add_gm(pdffield_pm);
      }
    }

    /// <summary>
    /// Nothing is added when the validator forbids layers. Layers are tracked by the root of their
    /// tree, so any layer of an already-known tree is ignored. Layers are not queued in the write
    /// order here.
    /// </summary>
    internal void AddPDFLayer_gm(PDFLayerBase layer_pm) {
      if (layer_pm != null) {
        // Validate PDFA
        if (_doc_pm.PdfAValidator != null && !_doc_pm.PdfAValidator.AllowLayers)
          return;

        bool result = true;
        PDFLayerBase root = layer_pm.GetRoot_gm();
        for (int i = 0; i < _layers_pm.Size; i++) {
          if ((object)_layers_pm[i] == (object)root) { result = false; break; }
        }
        if (result) {
          root.RegisterLayer_gm(_doc_pm);
          _layers_pm.Add(root);
        }
      }
    }

    /// <summary>
    /// Matched by the wrapped SpotColor reference; the list size at creation becomes the new
    /// colour's index. Null input returns null.
    /// </summary>
    internal PdfSpotColor_gm AddSpotColors_gm(SpotColor spotColor_pm) {
      PdfSpotColor_gm obj = null;
      if (spotColor_pm != null) {
        for (int i = 0; i < _spotColors_pm.Size_gm; i++) {
          if ((object)_spotColors_pm[i].SpotColor_gm == (object)spotColor_pm) return _spotColors_pm[i];
        }
        obj = new PdfSpotColor_gm(spotColor_pm, _spotColors_pm.Size_gm);
        obj.Register_gm(_doc_pm);
        _spotColors_pm.Add_gm(obj);
        _seqList_pm.Add_gm(obj);
      }
      return obj;
    }

    /// <summary>
    /// The result is cached on the PatternColor itself, so a colour already linked to this document
    /// returns immediately. Otherwise the list is searched by reference and the link is refreshed.
    /// </summary>
    internal PdfPatternColor_gm AddPatternColors_gm(PatternColor color_pm) {
      PdfPatternColor_gm obj = null;
      if (color_pm != null) {
        if (color_pm.patternColor_gm != null && (object)color_pm.patternColor_gm.doc_gm == (object)_doc_pm) return color_pm.patternColor_gm;
        for (int i = 0; i < _patternColors_pm.Size_gm; i++) {
          if ((object)_patternColors_pm[i].Color_gm == (object)color_pm) {
            color_pm.patternColor_gm = _patternColors_pm[i];
            return color_pm.patternColor_gm;
          }
        }
        obj = new PdfPatternColor_gm(color_pm.Color, _patternColors_pm.Size_gm);
        obj.Register_gm(_doc_pm);
        _patternColors_pm.Add_gm(obj);
        _seqList_pm.Add_gm(obj);
        PDFColor c = color_pm.Color;
        // A separation base colour also collects its spot colour and attaches it to the pattern
        // colour.
        if (c != null && c.ColorType_gm == ColorType_gm.Seperation_gm)
          obj.SpotColor_gm = AddSpotColors_gm((SpotColor)c);
        color_pm.patternColor_gm = obj;
      }
      return obj;
    }

    internal PDFShading AddPdfShadings_gm(PDFShading shading_pm) {
      if (shading_pm != null) {
        for (int i = 0; i < _shadings_pm.Size_gm; i++) {
          if ((object)_shadings_pm[i] == (object)shading_pm) return _shadings_pm[i];
        }
        shading_pm.Register_gm(_doc_pm);
        shading_pm.SetNameRef_gm(_shadings_pm.Size_gm);
        _shadings_pm.Add_gm(shading_pm);
        _seqList_pm.Add_gm(shading_pm);
      }
      return shading_pm;
    }

    /// <summary>
    /// Matched by the wrapped shading. A new pattern first collects the shading, or reuses the
    /// collected one, so the shading precedes the pattern in the write order.
    /// </summary>
    internal PDFShadingPattern AddPdfShadingPatterns_gm(PDFShading shading_pm) {
      PDFShadingPattern pattern = null;
      if (shading_pm != null) {
        for (int i = 0; i < _shadingPatterns_pm.Size_gm; i++) {
          if ((object)_shadingPatterns_pm[i].shading_gm == (object)shading_pm) return _shadingPatterns_pm[i];
        }
        shading_pm = AddPdfShadings_gm(shading_pm);
        pattern = new PDFShadingPattern(shading_pm);
        pattern.Register_gm(_doc_pm);
        pattern.SetNameRef_gm(_shadingPatterns_pm.Size_gm);
        _shadingPatterns_pm.Add_gm(pattern);
        _seqList_pm.Add_gm(pattern);
      }
      return pattern;
    }

    internal PDFTilingPattern AddPdfTilingPatterns_gm(PDFTilingPattern tilingPattern_pm) {
      if (tilingPattern_pm != null) {
        for (int i = 0; i < _tilingPatterns_pm.Size_gm; i++) {
          if ((object)_tilingPatterns_pm[i] == (object)tilingPattern_pm) return _tilingPatterns_pm[i];
        }
        tilingPattern_pm.Register_gm(_doc_pm);
        tilingPattern_pm.SetNameRef_gm(_tilingPatterns_pm.Size_gm);
        _tilingPatterns_pm.Add_gm(tilingPattern_pm);
        _seqList_pm.Add_gm(tilingPattern_pm);
      }
      return tilingPattern_pm;
    }

    #endregion

    #region Constructor
    /// <summary>
    /// Creates empty lists for every resource kind except form fields, which come lazily from the
    /// document's form.
    /// </summary>
    internal DocInfo_gm(DocumentBase doc_pm) {
      _doc_pm = doc_pm;

      _seqList_pm = new PdfObjects_gm();

      _Fonts_pm = new PDFFonts_gm();
      _ExtGStates_pm = new ExtGStates_gm();
      _PdfImages_pm = new PDFImages_gm();
      _Annots_pm = new Annotations_gm();
      
      _layers_pm = new PDFLayers();
      _spotColors_pm = new PdfSpotColors_gm();
      _patternColors_pm = new PdfPatternColors_gm();
      _shadings_pm = new PdfShadings_gm();
      _shadingPatterns_pm = new PdfShadingPatterns_gm();
      _tilingPatterns_pm = new PdfTilingPatterns_gm();
      _xobjects_pm = new PdfObjects_gm();
    }

    #endregion

    #region Methods to support save as PDF order.
    /// <summary>
    /// Empties the font, graphics-state, image and annotation lists and the write order.
    /// </summary>
    internal void Clear_gm() {
      _Fonts_pm.Clear_gm();
      _ExtGStates_pm.Clear_gm();
      _PdfImages_pm.Clear_gm();
      _Annots_pm.Clear_gm();

      this._seqList_pm.Clear_gm();
    }
    #endregion


    #region Dispose

    /// <summary>
    /// Disposes each object in the write order, skipping null entries.
    /// </summary>
    public void Dispose_gm() {
      int size = _seqList_pm.Size_gm;
      for (int i = 0; i < size; i++) {
        PdfObject po = _seqList_pm[i];
        if (po != null) po.Dispose();
      }
    }

    #endregion
  }
}
