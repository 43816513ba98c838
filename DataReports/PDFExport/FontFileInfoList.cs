/*
 * Maps font family names to font files per style, so DocInfo_gm can find a file for a
 * System.Drawing Font when fonts are loaded locally. FontFileInfo holds one family's four style
 * slots. FontFileInfos keeps these in a growable array and merges style registrations into one
 * entry per exact name. GetFontFile reduces a Font's style to its bold and italic part and returns
 * the matching slot, or null.
 */
using System;
using System.Drawing;

namespace DataReports.PDFExport {
  public class FontFileInfo {
    public string FontName;
    public string Regular;
    public string Bold;
    public string Italic;
    public string BoldItalic;
    public FontFileInfo(string fontname) {
      FontName = fontname;
    }
  }

  /// <summary>
  /// Array-backed list that starts at capacity 10 and doubles when full.
  /// </summary>
  public class FontFileInfos {
    private FontFileInfo[] _items_pm;
    private int _size_pm;

    public FontFileInfos() {
      _size_pm = 0;
      _items_pm = new FontFileInfo[10];
    }

    public FontFileInfo this[int index] {
      get {
        return _items_pm[index];
      }
    }

    public int Count_zm {
      get {
        return _size_pm;
      }
    }

    /// <summary>
    /// Appends without checking for an existing entry with the same name; lookups return the first
    /// match. Null is ignored.
    /// </summary>
    public void Add_zm(FontFileInfo fontInfo) {
      if (fontInfo == null) return;
      CheckCapacity_pm();
      _items_pm[_size_pm] = fontInfo;
      _size_pm++;
    }

    /// <summary>
    /// Finds or creates the entry for fontname, then fills one slot. Exactly Regular goes to
    /// Regular; with Bold set, Bold|Italic goes to BoldItalic and other Bold styles go to Bold;
    /// exactly Italic goes to Italic.
    /// </summary>
    public void Add_zm(string fontname, FontStyle fontstyle, string fontfile) {
      FontFileInfo fontInfo = GetFontFileInfo_pm(fontname);
      if (fontInfo == null) {
        fontInfo = new FontFileInfo(fontname);
        CheckCapacity_pm();
        _items_pm[_size_pm] = fontInfo;
        _size_pm++;
      }
      if (fontstyle == FontStyle.Regular) { fontInfo.Regular = fontfile; return; }
      if ((fontstyle & FontStyle.Bold) == FontStyle.Bold) {
        if ((fontstyle & FontStyle.Italic) == FontStyle.Italic)
          fontInfo.BoldItalic = fontfile;
        else 
          fontInfo.Bold = fontfile;
        return;
      }
      if (fontstyle == FontStyle.Italic) { fontInfo.Italic = fontfile; return; }
    }

    /// <summary>
    /// Example: Bold|Underline masks to Bold and returns the Bold slot. An unknown name, or a slot
    /// never set, returns null.
    /// </summary>
    public string GetFontFile(Font font) {
      FontFileInfo fontInfo = GetFontFileInfo_pm(font.Name);
      if (fontInfo != null) {
        // Underline and strikeout are drawn lines, not font files.
        FontStyle style = font.Style & (FontStyle.Bold | FontStyle.Italic);
        if (style == FontStyle.Regular) return fontInfo.Regular;
        if ((font.Style & FontStyle.Bold) == FontStyle.Bold) {
          if ((font.Style & FontStyle.Italic) == FontStyle.Italic)
            return fontInfo.BoldItalic;
          else {
            return fontInfo.Bold;
          }
        }
        if (style == FontStyle.Italic) return fontInfo.Italic;
      }
      return null;
    }

    /// <summary>
    /// Example: the 11th add finds size 10 equal to the length and copies the 10 entries into a new
    /// 20-slot array.
    /// </summary>
    private void CheckCapacity_pm() {
      if (_size_pm < this._items_pm.Length)
        return;
      FontFileInfo[] destinationArray = this._items_pm;
      int targetCapacity = (2 * this._items_pm.Length);
      _items_pm = new FontFileInfo[targetCapacity];
      Array.Copy(destinationArray, 0, _items_pm, 0, _size_pm);
    }

    /// <summary>
    /// Exact, case-sensitive name comparison.
    /// </summary>
    private FontFileInfo GetFontFileInfo_pm(string fontname_pm) {
      for (int i = 0; i < _size_pm; i++) {
        FontFileInfo fontInfo = this._items_pm[i];
        if (fontInfo.FontName == fontname_pm) return fontInfo;
      }
      return null;
    }
  }

}
