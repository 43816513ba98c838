using System;
using System.Collections;
using System.Drawing;

namespace DataReports
{
  internal class DocHelper
  {
    //***************************************************************************
    // Member variables
    //***************************************************************************
    private RenderSR _RenderSR_pm;
    private static System.Globalization.CultureInfo culInfo_pm;
    private ProcessText_zm _processText_pm;

    //***************************************************************************
    // Constructor
    //***************************************************************************
    static DocHelper()
    {
      culInfo_pm = System.Globalization.CultureInfo.CurrentCulture;
    }
    internal DocHelper(ProcessText_zm txtProcessor_pm)
    {
      _RenderSR_pm = new RenderSR(txtProcessor_pm);
      _processText_pm = txtProcessor_pm;
    }

    //***************************************************************************
    // Internal methods
    //***************************************************************************
    internal PageRow CreatePageRow(int rowId_pm, int colIdx_pm,
      ref PageRow curPRow_pm, ref mainPageRow mPRow_pm,
      ref PageBreaks PbTop_pm, float top_pm, bool IsGHD_pm)
    {
      float maxBottom_lm = 0f;
      float bottom_lm = 0f;
      float delta_lm = 0f;
      int FRIdx_lm = 0;
      int cFRIdx_lm = 0;
      ControlType cType;

      PageRow oPRow_lm = mPRow_pm.PRow;
      mainPageField[] mFields_lm = mPRow_pm.mPageFields;

      //-------------------------------
      // new PageRow
      //-------------------------------
      PageRow nPRow_lm = (colIdx_pm > 0) ? curPRow_pm
        : oPRow_lm.GetNew(rowId_pm, top_pm);

      PageFields PFields_lm = nPRow_lm.PFields;
      // In multi-column detail rows each column's fields go after those of the earlier columns.
      // Example: 4 fields per column put column 2's fields from index 8.
      int index_lm = (colIdx_pm > 0) ? colIdx_pm * mFields_lm.Length : 0;

      //-------------------------------
      // Create fields
      //-------------------------------
      if (mFields_lm.Length != 0)
        FRIdx_lm = mFields_lm[0].FRIndex;

      mainPageField mField_lm = null;
      int count_lm = mFields_lm.Length;

      for (int i = 0; i < count_lm; i++)
      {
        mField_lm = mFields_lm[i];
        cType = mField_lm.cType;
        if (cType == ControlType.TextBox)
        {
          TextBoxField tb_lm = TextBoxField.GetNew(ref mField_lm, colIdx_pm);
          cFRIdx_lm = mField_lm.FRIndex;
          if (tb_lm.Value != null
            && (int)tb_lm.textdata.Angle == 0)
          {
            bottom_lm = TextBoxInfo.sizeField(ref tb_lm, ref mField_lm.tbxField.bounddata);
          }
          else
            bottom_lm = tb_lm.Y + tb_lm.Height;

          // Delta carries forward between fields: when a field starts a new field row, the
          // previous row's recorded limit is compared with the tallest bottom so far, and every
          // later field is shifted down by the difference. Example: a limit of 1.0 and a grown
          // bottom of 1.4 give a delta of 0.4.
          delta_lm = SizeRow(FRIdx_lm, cFRIdx_lm, maxBottom_lm, ref oPRow_lm.Info.FieldRowLimit, delta_lm);
          if (delta_lm != 0f)
          {
            BoundData.SetY(ref tb_lm.bounddata, tb_lm.bounddata.Y + delta_lm);
            bottom_lm += delta_lm;
          }
          PFields_lm.AddToIndex(tb_lm, index_lm);
        }
        else if (cType == ControlType.Label)
        {
          LabelField lbl_lm = LabelField.GetNew(ref mField_lm, colIdx_pm);
          cFRIdx_lm = mField_lm.FRIndex;
          bottom_lm = lbl_lm.Y + lbl_lm.Height;

          delta_lm = SizeRow(FRIdx_lm, cFRIdx_lm, maxBottom_lm, ref oPRow_lm.Info.FieldRowLimit, delta_lm);
          if (delta_lm != 0f)
          {
            BoundData.SetY(ref lbl_lm.bounddata, lbl_lm.bounddata.Y + delta_lm);
            bottom_lm += delta_lm;
          }
          PFields_lm.AddToIndex(lbl_lm, index_lm);
        }
        else if (cType == ControlType.Line)
        {
          LineField ln_lm = LineField.GetNew(ref mField_lm, colIdx_pm);
          cFRIdx_lm = mField_lm.FRIndex;
          bottom_lm = ln_lm.Y + ln_lm.Height;

          delta_lm = SizeRow(FRIdx_lm, cFRIdx_lm, maxBottom_lm, ref oPRow_lm.Info.FieldRowLimit, delta_lm);
          if (delta_lm != 0f)
          {
            LineBaseData.SetY(ref ln_lm.linebasedata, delta_lm);
            bottom_lm += delta_lm;
          }
          PFields_lm.AddToIndex(ln_lm, index_lm);
        }
        else if (cType == ControlType.Picture)
        {
          PictureField pic_lm = PictureField.GetNew(ref mField_lm, colIdx_pm);
          cFRIdx_lm = mField_lm.FRIndex;
          bottom_lm = pic_lm.Y + pic_lm.Height;

          delta_lm = SizeRow(FRIdx_lm, cFRIdx_lm, maxBottom_lm, ref oPRow_lm.Info.FieldRowLimit, delta_lm);
          if (delta_lm != 0f)
          {
            BoundData.SetY(ref pic_lm.bounddata, pic_lm.bounddata.Y + delta_lm);
            bottom_lm += delta_lm;
          }
          PFields_lm.AddToIndex(pic_lm, index_lm);
        }
        else if (cType == ControlType.CheckBox)
        {
          CheckBoxField cbx_lm = CheckBoxField.GetNew(ref mField_lm, colIdx_pm);
          cFRIdx_lm = mField_lm.FRIndex;
          bottom_lm = cbx_lm.Y + cbx_lm.Height;

          delta_lm = SizeRow(FRIdx_lm, cFRIdx_lm, maxBottom_lm, ref oPRow_lm.Info.FieldRowLimit, delta_lm);
          if (delta_lm != 0f)
          {
            BoundData.SetY(ref cbx_lm.bounddata, cbx_lm.bounddata.Y + delta_lm);
            bottom_lm += delta_lm;
          }
          PFields_lm.AddToIndex(cbx_lm, index_lm);
        }
        else if (cType == ControlType.Shape)
        {
          ShapeField shp_lm = ShapeField.GetNew(ref mField_lm, colIdx_pm);
          cFRIdx_lm = mField_lm.FRIndex;
          bottom_lm = shp_lm.Y + shp_lm.Height;

          delta_lm = SizeRow(FRIdx_lm, cFRIdx_lm, maxBottom_lm, ref oPRow_lm.Info.FieldRowLimit, delta_lm);
          if (delta_lm != 0f)
          {
            BoundData.SetY(ref shp_lm.bounddata, shp_lm.bounddata.Y + delta_lm);
            bottom_lm += delta_lm;
          }
          PFields_lm.AddToIndex(shp_lm, index_lm);
        }
        else if (cType == ControlType.RichTextField)
        {
          RichTextField richTxt_lm = RichTextField.GetNew(ref mField_lm, colIdx_pm);
          cFRIdx_lm = mField_lm.FRIndex;

          if (!Helper.IsNullString(richTxt_lm.RTF))
            bottom_lm = RichTextInfo.sizeField(ref richTxt_lm, ref mField_lm.rtfField.bounddata);
          else
            bottom_lm = richTxt_lm.Y + richTxt_lm.Height;

          delta_lm = SizeRow(FRIdx_lm, cFRIdx_lm, maxBottom_lm, ref oPRow_lm.Info.FieldRowLimit, delta_lm);
          if (delta_lm != 0f)
          {
            BoundData.SetY(ref richTxt_lm.bounddata, richTxt_lm.bounddata.Y + delta_lm);
            bottom_lm += delta_lm;
          }
          PFields_lm.AddToIndex(richTxt_lm, index_lm);
        }
        else if (cType == ControlType.SubReport)
        {
          PageSRField sr_lm = PageSRField.GetNew(ref mField_lm, colIdx_pm);
          cFRIdx_lm = mField_lm.FRIndex;
          _RenderSR_pm.Render(ref sr_lm);
          bottom_lm = sr_lm.Y + sr_lm.Height;

          delta_lm = SizeRow(FRIdx_lm, cFRIdx_lm, maxBottom_lm, ref oPRow_lm.Info.FieldRowLimit, delta_lm);
          if (delta_lm != 0f)
          {
            BoundData.SetY(ref sr_lm.bounddata, sr_lm.bounddata.Y + delta_lm);
            bottom_lm += delta_lm;
          }
          PFields_lm.AddToIndex(sr_lm, index_lm);
        }
        else if (cType == ControlType.Barcode)
        {
          BarcodeField bar_lm = BarcodeField.GetNew(ref mField_lm, colIdx_pm);
          cFRIdx_lm = mField_lm.FRIndex;

          if (bar_lm.codeText != null)
            bottom_lm = BarcodeField.sizeField(ref bar_lm, ref mField_lm.barField.bounddata);
          else
            bottom_lm = bar_lm.Y + bar_lm.Height;

          delta_lm = SizeRow(FRIdx_lm, cFRIdx_lm, maxBottom_lm, ref oPRow_lm.Info.FieldRowLimit, delta_lm);
          if (delta_lm != 0f)
          {
            BoundData.SetY(ref bar_lm.bounddata, bar_lm.bounddata.Y + delta_lm);
            bottom_lm += delta_lm;
          }
          PFields_lm.AddToIndex(bar_lm, index_lm);
        }
        else if (cType == ControlType.Chart)
        {
          ChartField chart_lm = ChartField.GetNew(ref mField_lm, colIdx_pm);
          cFRIdx_lm = mField_lm.FRIndex;
          bottom_lm = chart_lm.Y + chart_lm.Height;

          delta_lm = SizeRow(FRIdx_lm, cFRIdx_lm, maxBottom_lm, ref oPRow_lm.Info.FieldRowLimit, delta_lm);
          if (delta_lm != 0f)
          {
            BoundData.SetY(ref chart_lm.bounddata, chart_lm.bounddata.Y + delta_lm);
            bottom_lm += delta_lm;
          }
          PFields_lm.AddToIndex(chart_lm, index_lm);
        }
        else if (cType == ControlType.PageBreak)
        {
          PageField pb_lm = mField_lm.pbField;
          if (((obtaDexPageBreak)pb_lm.control).Enabled)
          {
            cFRIdx_lm = mField_lm.FRIndex;
            delta_lm = SizeRow(FRIdx_lm, cFRIdx_lm, maxBottom_lm, ref oPRow_lm.Info.FieldRowLimit, delta_lm);
            // Break positions are stored relative to the row, shifted by the growth of the rows
            // above it.
            PbTop_pm.Add(pb_lm.bounddata.Y + delta_lm);
          }
          // The page-break field adds no content height of its own; its bottom only counts toward
          // maxBottom after the current delta is applied.
          bottom_lm = pb_lm.Y + pb_lm.Height + delta_lm;
        }
        FRIdx_lm = cFRIdx_lm;
        if (maxBottom_lm < bottom_lm)
          maxBottom_lm = bottom_lm;
      }

      //-------------------------------
      // Size PageRow
      //-------------------------------
      if (oPRow_lm.Info.FieldRowLimit.Count > 0)
        delta_lm = oPRow_lm.Height - (float)(oPRow_lm.Info.FieldRowLimit[oPRow_lm.Info.FieldRowLimit.Count - 1]);
      else
        delta_lm = 0f;

      // Growing or shrinking is applied only when the section allows it; otherwise the new row
      // keeps the height given by GetNew.
      if (oPRow_lm.Info.S.CanGrow && (maxBottom_lm + delta_lm) > oPRow_lm.Height)
        nPRow_lm.Height = maxBottom_lm + delta_lm;
      else if (oPRow_lm.Info.S.CanShrink && (maxBottom_lm + delta_lm) < oPRow_lm.Height)
        nPRow_lm.Height = maxBottom_lm + delta_lm;

      //-------------------------------
      // Set CrossSectionControl:
      //-------------------------------
      mainPageField[] mField_lm2 = mPRow_pm.mCrossSectionFields;
      if (mField_lm2 != null && mField_lm2.Length != 0)
      {
        count_lm = mField_lm2.Length;
        nPRow_lm.CrossSectionFields = new PageFields(count_lm);
        for (int i = 0; i < count_lm; i++)
        {
          mField_lm = mField_lm2[i];
          nPRow_lm.CrossSectionFields.Add(CrossSectionField.GetNew(ref mField_lm));
        }
      }

      nPRow_lm.Info.S.measuredHeight = nPRow_lm.Height;
      return nPRow_lm;
    }
    internal static void SetFRIndex(ref mainPageField omPF_pm, ref mainPageField mPF_pm,
      ref ArrayList FieldRowLimit_pm)
    {
      int i = FieldRowLimit_pm.Count - 1;
      float curBottom = (float)FieldRowLimit_pm[i];
      BoundData obnd = omPF_pm.PF.bounddata;
      BoundData bnd = mPF_pm.PF.bounddata;
      // A field joins the current field row if it starts level with the previous field or above
      // the row's current bottom; otherwise it opens a new row whose limit is its own bottom. This
      // assumes the controls are already sorted by top.
      if (bnd.Y == obnd.Y || curBottom >= bnd.Y)
      {
        mPF_pm.FRIndex = omPF_pm.FRIndex;
        if (curBottom < (bnd.Y + bnd.Height))
          FieldRowLimit_pm[i] = (bnd.Y + bnd.Height);
      }
      else
      {
        mPF_pm.FRIndex = omPF_pm.FRIndex + 1;
        FieldRowLimit_pm.Add(bnd.Y + bnd.Height);
      }
    }
    internal static float SizeRow(int prevIdx_pm, int curIdx_pm,
      float Height_pm, ref ArrayList FieldRowLimit_pm, float Delta_pm)
    {
      // Delta changes only when the field row changes; fields in the same row keep the delta
      // already in effect, so they all move by the same amount.
      if (prevIdx_pm != curIdx_pm)
      {
        // prevIdx_pm must be a valid index into FieldRowLimit_pm, which SetFRIndex fills while the
        // section is built.
        float limit = (float)FieldRowLimit_pm[prevIdx_pm];
        if (limit != Height_pm)
          Delta_pm = Height_pm - limit;
      }
      return Delta_pm;
    }
    internal static bool IsDetailOfGroup(ref GroupField[] groupFields_pm)
    {
      bool ret = false;
      // True only when the array is not empty and every entry is a group; a null or empty array
      // gives false.
      if (groupFields_pm != null)
      {
        for (int i = 0; i < groupFields_pm.Length; i++)
        {
          if (groupFields_pm[i].IsGroup)
            ret = true;
          else
            return false;
        }
      }
      return ret;
    }
    internal static bool IsOfGroup(ref SectionInfo GHInfo_pm)
    {
      bool ret = false;
      GroupField[] gfields_lm = GHInfo_pm.groupFields;
      if (gfields_lm != null)
      {
        for (int i = 0; i < gfields_lm.Length; i++)
        {
          if (gfields_lm[i].IsGroup)
            ret = true;
          else
            return false;
        }
      }
      return ret;
    }
    internal static string FormatValue(ref object data_pm, ref string format_pm)
    {
      // Strings are returned as they are. Other values are formatted with the culture captured at
      // type load, and any formatting error gives an empty string.
      if (data_pm == null)
        return string.Empty;

      try
      {
        string ret_lm;
        if (data_pm is string)
          return data_pm.ToString();

        if (data_pm is DateTime)
        {
          DateTime date_lm = Convert.ToDateTime(data_pm);
          if (!Helper.IsNullString(format_pm))
            ret_lm = date_lm.ToString(format_pm, culInfo_pm);
          else
            ret_lm = date_lm.ToString(culInfo_pm);
        }
        else if ((data_pm is int || data_pm is float || data_pm is double || data_pm is decimal
          || data_pm is long || data_pm is short))
        {
          // All numeric types are formatted through double, so long and decimal values can lose
          // precision.
          double num_lm = Convert.ToDouble(data_pm);
          if (!Helper.IsNullString(format_pm))
            ret_lm = num_lm.ToString(format_pm, culInfo_pm);
          else
            ret_lm = num_lm.ToString(culInfo_pm);
        }
        else
          ret_lm = data_pm.ToString();

        return ret_lm;
      }
      catch
      {
        return string.Empty;
      }
    }
    internal static bool IsNumber(string str_pm)
    {
      string str2_lm = str_pm;

      // An empty string counts as a number.
      for (int i = 0; i < str2_lm.Length; i++)
      {
        if (!Char.IsNumber(str2_lm[i]))
          return false;
      }
      return true;
    }
    internal void SplitPageRow(ref mainPageRow mPageRow_pm, ref PageRow oPRow_pm, out PageRow nPRow_pm,
      float PRTop_pm, float cutPos_pm)
    {
      float top_lm = 0f;
      PageFields PFields_lm = oPRow_pm.PFields;

      nPRow_pm = oPRow_pm.GetNew(PRTop_pm, true);
      PageRow.SaveSplitInfo(ref oPRow_pm);
      PageFields newFs_lm = new PageFields(PFields_lm.Count);
      PageFields splitFs_lm = nPRow_pm.PFields;
      PFields_lm.SortByIndex();
      PageField PField_lm;
      int count_lm = PFields_lm.Count;
      float maxKeepMargin_lm = 0f;
      // A small fixed margin, one thirty-sixth of an inch, keeps text from touching the cut line
      // on either side of a split.
      float adjustTop_lm = 1f / 36f;
      for (int i = 0; i < count_lm; i++)
      {
        PField_lm = PFields_lm[i];
        top_lm = oPRow_pm.Top + PField_lm.Y;
        // Only fields reaching past the cut, or starting at it, are moved or split; the rest stay
        // whole on the current page.
        if (top_lm + PField_lm.Height > cutPos_pm || top_lm >= cutPos_pm)
        {
          if (top_lm >= cutPos_pm)
          {
            PageField.SaveSplitInfo(ref PField_lm);
            // Fields that lie wholly below the cut move to the continuation row, offset by the
            // largest overflow that split text or subreports have pushed down.
            PField_lm.Y = top_lm - cutPos_pm + maxKeepMargin_lm;
            splitFs_lm.Add(PField_lm);
          }
          else if (top_lm < cutPos_pm)
          {
            PageField.SaveSplitInfo(ref PField_lm);
            if (PField_lm.Type == ControlType.TextBox)
            {
              TextBoxField sOldTf_lm = (TextBoxField)PField_lm;
              TextData sTbdata_lm = sOldTf_lm.textdata;
              PageField sNewTf_lm = TextBoxField.Clone(ref sOldTf_lm);
              if ((int)sTbdata_lm.Angle == 0)
              {
                float oldHeight = sOldTf_lm.Height;
                ProcessTextLines_pm(ref PField_lm, ref sNewTf_lm, ref sTbdata_lm.Font,
                  ref sTbdata_lm.OutputFormat, (cutPos_pm - top_lm), sTbdata_lm.RightToLeft);

                if (sNewTf_lm.TextLines != null)
                {
                  // When the remaining text needs more room than was left below the cut, the
                  // excess is kept as a margin so fields that move wholly below the cut clear it.
                  // Example: a cut 0.5 into a 1.0-high field whose remainder is 0.8 gives 1.3-1.0,
                  // minus the adjust margin.
                  float newMaxHeight_lm = (cutPos_pm - top_lm) + sNewTf_lm.Height;
                  if (newMaxHeight_lm > oldHeight)
                  {
                    newMaxHeight_lm -= (oldHeight + adjustTop_lm); // adjust on cut position
                    if (newMaxHeight_lm > maxKeepMargin_lm)
                      maxKeepMargin_lm = newMaxHeight_lm;
                  }
                }
                // Continued text starts just above the new row's top, because its lines are
                // already cut from the first part.
                sNewTf_lm.Y = -adjustTop_lm;
              }
              else
                sNewTf_lm.Y = -(cutPos_pm - top_lm);

              newFs_lm.Add(PField_lm);
              splitFs_lm.Add(sNewTf_lm);
              continue;
            }
            else if (PField_lm.Type == ControlType.Label)
            {
              LabelField sOldTf_lm = (LabelField)PField_lm;
              TextData sTbdata_lm = sOldTf_lm.textdata;
              PageField sNewTf_lm = LabelField.Clone(ref sOldTf_lm);
              if ((int)sTbdata_lm.Angle == 0)
              {
                float oldHeight = sOldTf_lm.Height;
                ProcessTextLines_pm(ref PField_lm, ref sNewTf_lm, ref sTbdata_lm.Font,
                  ref sTbdata_lm.OutputFormat, (cutPos_pm - top_lm), sTbdata_lm.RightToLeft);

                if (sNewTf_lm.TextLines != null)
                {
                  float newMaxHeight_lm = (cutPos_pm - top_lm) + sNewTf_lm.Height;
                  if (newMaxHeight_lm > oldHeight)
                  {
                    newMaxHeight_lm -= (oldHeight + adjustTop_lm); // adjust on cut position
                    if (newMaxHeight_lm > maxKeepMargin_lm)
                      maxKeepMargin_lm = newMaxHeight_lm;
                  }
                }
                sNewTf_lm.Y = -(adjustTop_lm);
              }
              else
                sNewTf_lm.Y = -(cutPos_pm - top_lm);

              newFs_lm.Add(PField_lm);
              splitFs_lm.Add(sNewTf_lm);
              continue;
            }
            else if (PField_lm.Type == ControlType.Line)
            {
              LineField sOldFd_lm = (LineField)PField_lm;
              LineField sNewFd_lm = LineField.Clone(ref sOldFd_lm);
              // Non-text fields are not cut. The clone is placed at a negative Y so its lower part
              // shows on the next page.
              sNewFd_lm.Y = -(cutPos_pm - top_lm);
              newFs_lm.Add(PField_lm);
              splitFs_lm.Add(sNewFd_lm);
              continue;
            }
            else if (PField_lm.Type == ControlType.Picture)
            {
              PictureField sOldFd_lm = (PictureField)PField_lm;
              PictureField sNewFd_lm = PictureField.Clone(ref sOldFd_lm);
              sNewFd_lm.Y = -(cutPos_pm - top_lm);
              newFs_lm.Add(PField_lm);
              splitFs_lm.Add(sNewFd_lm);
              continue;
            }
            else if (PField_lm.Type == ControlType.CheckBox)
            {
              CheckBoxField sOldFd_lm = (CheckBoxField)PField_lm;
              CheckBoxField sNewFd_lm = CheckBoxField.Clone(ref sOldFd_lm);
              sNewFd_lm.Y = -(cutPos_pm - top_lm);
              newFs_lm.Add(PField_lm);
              splitFs_lm.Add(sNewFd_lm);
              continue;
            }
            else if (PField_lm.Type == ControlType.Shape)
            {
              ShapeField sOldFd_lm = (ShapeField)PField_lm;
              ShapeField sNewFd_lm = ShapeField.Clone(ref sOldFd_lm);
              sNewFd_lm.Y = -(cutPos_pm - top_lm);
              newFs_lm.Add(PField_lm);
              splitFs_lm.Add(sNewFd_lm);
              continue;
            }
            else if (PField_lm.Type == ControlType.SubReport)
            {
              PageSRField sOldFd_lm = (PageSRField)PField_lm;
              float oldHeight_lm = sOldFd_lm.Height;
              PageSRField sNewFd_lm = _RenderSR_pm.SplitSRField(ref sOldFd_lm, (cutPos_pm - top_lm), this,
                (cutPos_pm - PRTop_pm));
              // A null result leaves the subreport only on the current page.
              if (sNewFd_lm != null)
              {
                float newMaxHeight_lm = (cutPos_pm - top_lm) + sNewFd_lm.Height;
                if (newMaxHeight_lm > oldHeight_lm)
                {
                  newMaxHeight_lm -= oldHeight_lm;
                  if (newMaxHeight_lm > maxKeepMargin_lm)
                    maxKeepMargin_lm = newMaxHeight_lm;
                }
                splitFs_lm.Add(sNewFd_lm);
              }
              newFs_lm.Add(PField_lm);
              continue;
            }
            else if (PField_lm.Type == ControlType.RichTextField)
            {
              RichTextField sOldFd_lm = (RichTextField)PField_lm;
              RichTextField sNewFd_lm = RichTextField.Split(ref sOldFd_lm, (cutPos_pm - top_lm));
              newFs_lm.Add(sOldFd_lm);
              splitFs_lm.Add(sNewFd_lm);
              continue;
            }
            else if (PField_lm.Type == ControlType.Barcode)
            {
              BarcodeField sOldFd_lm = (BarcodeField)PField_lm;
              BarcodeField sNewFd_lm = BarcodeField.Clone(ref sOldFd_lm);
              sNewFd_lm.Y = -(cutPos_pm - top_lm);
              newFs_lm.Add(PField_lm);
              splitFs_lm.Add(sNewFd_lm);
              continue;
            }
            else if (PField_lm.Type == ControlType.Chart)
            {
              ChartField sOldFd_lm = (ChartField)PField_lm;
              ChartField sNewFd_lm = ChartField.Clone(ref sOldFd_lm);
              sNewFd_lm.Y = -(cutPos_pm - top_lm);
              newFs_lm.Add(PField_lm);
              splitFs_lm.Add(sNewFd_lm);
              continue;
            }
          }
        }
        else
          newFs_lm.Add(PField_lm);
      }
      //-------------------
      oPRow_pm.PFields = newFs_lm;
      oPRow_pm.Height = cutPos_pm - oPRow_pm.Top;
      // The continuation row takes what the original row lost, plus the overflow margin.
      nPRow_pm.Height = nPRow_pm.Height - oPRow_pm.Height + maxKeepMargin_lm;
      nPRow_pm.Top = PRTop_pm;

      //-------------------
      PageFields CrossSectionFields_lm = oPRow_pm.CrossSectionFields;
      if (CrossSectionFields_lm != null && CrossSectionFields_lm.Count > 0)
      {
        CrossSectionFields_lm.SortByIndex();
        count_lm = CrossSectionFields_lm.Count;
        PageFields retainCSctFs_lm = new PageFields(count_lm);
        nPRow_pm.CrossSectionFields = new PageFields(count_lm);
        splitFs_lm = nPRow_pm.CrossSectionFields;
        for (int i = 0; i < count_lm; i++)
        {
          PField_lm = CrossSectionFields_lm[i];
          top_lm = oPRow_pm.Top + PField_lm.Y;
          if (top_lm + PField_lm.Height > cutPos_pm)
          {
            if (top_lm >= cutPos_pm)
            {
              PageField.SaveSplitInfo(ref PField_lm);
              PField_lm.Y = top_lm - cutPos_pm + maxKeepMargin_lm;
              splitFs_lm.Add(PField_lm);
            }
            else if (top_lm < cutPos_pm)
            {
              CrossSectionField sOldFd_lm = (CrossSectionField)PField_lm;
              CrossSectionField sNewFd_lm = CrossSectionField.Clone(ref sOldFd_lm);
              sNewFd_lm.Y = -(cutPos_pm - top_lm);
              // Cross-section fields that span the cut are lengthened by the same overflow margin,
              // so they still reach the bottom of the moved content.
              sNewFd_lm.Height += maxKeepMargin_lm;
              retainCSctFs_lm.Add(PField_lm);
              splitFs_lm.Add(sNewFd_lm);
              continue;
            }
          }
          else
            retainCSctFs_lm.Add(PField_lm);
        }
        oPRow_pm.CrossSectionFields = retainCSctFs_lm;
      }
    }

    private void ProcessTextLines_pm(
      ref PageField oField_pm, ref PageField nField_pm, ref Font font_pm, ref string outputFormat_pm,
      float cutH, bool isRightToLeft)
    {
      float adjustMargin_lm = 1f / 36f;
      // TextBox:
      TextLineBase[] textLines_lm = oField_pm.TextLines;
      if (textLines_lm == null)
      {
        object data_lm = oField_pm.Value;
        if (data_lm != null)
        {
          string val_lm = !Helper.IsNullString(outputFormat_pm)
            ? DocHelper.FormatValue(ref data_lm, ref outputFormat_pm) : data_lm.ToString();
          textLines_lm = _processText_pm.Process(ref font_pm, ref val_lm,
            (oField_pm.Width - 2f * adjustMargin_lm), isRightToLeft);
        }
      }
      if (textLines_lm != null)
      {
        TextLineBase sTl_lm;
        // Lines are fitted inside the cut height less the top and bottom margins. Lines that do
        // not fit move to the new field.
        float adjCutH_lm = cutH - 2f * adjustMargin_lm;
        float currentH_lm = 0f;
        int j;
        for (j = 0; j < textLines_lm.Length; j++)
        {
          sTl_lm = textLines_lm[j];
          if (currentH_lm + sTl_lm.Height > adjCutH_lm)
            break;
          currentH_lm += sTl_lm.Height;
        }
        // Set TextLines
        if (j > 0)
        {
          if (j < textLines_lm.Length)
          {
            oField_pm.TextLines = new TextLineBase[j];
            Array.Copy(textLines_lm, oField_pm.TextLines, j);

            nField_pm.TextLines = new TextLineBase[textLines_lm.Length - j];
            Array.Copy(textLines_lm, j, nField_pm.TextLines, 0, (textLines_lm.Length - j));

            currentH_lm = 0f;
            for (; j < textLines_lm.Length; j++)
              currentH_lm += textLines_lm[j].Height;

            // The continuation field keeps at least the part of the original height below the cut,
            // and it grows only when its lines need more.
            if (currentH_lm > oField_pm.Height - (cutH) - 2f * adjustMargin_lm)
              nField_pm.Height = currentH_lm + adjustMargin_lm;
            else
              nField_pm.Height = oField_pm.Height - (cutH);
          }
          else
          {
            // All lines fit above the cut, so the new field is left with an empty value and only
            // fills the height below the cut.
            oField_pm.TextLines = textLines_lm;
            nField_pm.Height = oField_pm.Height - (cutH);
            nField_pm.Value = string.Empty;
          }

          oField_pm.Height = (cutH) + adjustMargin_lm;
        }
        else
        {
          // No line fits above the cut, so the original field gets placeholder lines and all text
          // moves to the continuation field.
          oField_pm.TextLines = ProcessText_zm.DummyLines;

          currentH_lm = 0f;
          for (; j < textLines_lm.Length; j++)
            currentH_lm += textLines_lm[j].Height;

          nField_pm.TextLines = textLines_lm;
          nField_pm.Height = currentH_lm + adjustMargin_lm;
        }
      }
    }
    internal void AddSplitPageRow(ref PageRow oPRow, ref PageRow nPRow)
    {
      // SubReport field
      PageField f_lm;
      PageFields nFields_lm = oPRow.PFields;
      PageFields fields_lm = nPRow.PFields;
      foreach (PageField field_lm in fields_lm)
      {
        if (field_lm.Type == ControlType.SubReport)
        {
          PageSRField sr_lm = (PageSRField)field_lm;
          // A split subreport is merged through the renderer instead of being re-added whole.
          if (sr_lm.IsSplit)
          {
            DocHelper th_lm = this;
            _RenderSR_pm.AddSRField(ref sr_lm, ref th_lm);
          }
          else
          {
            f_lm = field_lm;
            PageField.RestoreSplitInfo(ref f_lm);
            nFields_lm.Add(field_lm);
          }
        }
        else
        {
          f_lm = field_lm;
          PageField.RestoreSplitInfo(ref f_lm);
          // Clones made for a split are dropped when the rows are merged back, and the originals
          // are restored in their place.
          if (!field_lm.IsClone)
            nFields_lm.Add(field_lm);
        }
      }

      PageFields nCSfields_lm = nPRow.CrossSectionFields;
      if (nCSfields_lm != null && nCSfields_lm.Count > 0)
      {
        PageFields fields2_lm = oPRow.CrossSectionFields;
        foreach (PageField field_lm in nCSfields_lm)
        {
          f_lm = field_lm;
          PageField.RestoreSplitInfo(ref f_lm);
          if (!field_lm.IsClone)
            fields2_lm.Add(field_lm);
        }
        fields2_lm.SortByIndex();
      }

      PageRow.RestoreSplitInfo(ref oPRow);
      nFields_lm.SortByIndex();
    }
    private void SetCrossSectionControls_pm(obtaDexReport rpt, ref mainPageRow mPRow_pm, Section section_pm)
    {
      mainPageField mainCtl_lm = null;
      CrossSectionControlCollection csctls_lm = rpt.CrossSectionControls;
      if (csctls_lm == null || csctls_lm.Count == 0)
        return;

      int j = csctls_lm.Count;
      mainPageField[] csft_lm = new mainPageField[j];
      j = 0;

      float startY = 0f, endY = 0f;
      CrossSectionVertex_zm cutVertex_lm = CrossSectionVertex_zm.None;
      for (int i = 0; i < csctls_lm.Count; i++)
      {
        obtaDexControl cctrl_lm = csctls_lm[i];
        startY = 0f; endY = 0f; cutVertex_lm = CrossSectionVertex_zm.None;
        CrossSectionControl ccrl_lm = cctrl_lm as CrossSectionControl;
        if (ccrl_lm.StartSection != null && ccrl_lm.EndSection != null
          && ccrl_lm.StartSection.index_zm <= section_pm.index_zm)
        {
          // A cross-section control reaches this section if it starts in an earlier section or in
          // this one; sections after its start are clipped from the top at 0 and at the bottom at
          // the section height.
          if (ccrl_lm.StartSection.index_zm < section_pm.index_zm)
            startY = 0f;
          else if (ccrl_lm.StartSection == section_pm)
          {
            cutVertex_lm = CrossSectionVertex_zm.Top;
            startY = ccrl_lm.StartPointY;
          }
          else
            continue;

          if (ccrl_lm.EndSection.index_zm > section_pm.index_zm)
            endY = section_pm.Height;
          else if (ccrl_lm.EndSection == section_pm)
          {
            // The vertex records which of the control's ends fall in this section: only the top,
            // only the bottom, or both.
            cutVertex_lm = ((int)cutVertex_lm == (int)CrossSectionVertex_zm.None) ?
              CrossSectionVertex_zm.Bottom : CrossSectionVertex_zm.Both;
            endY = ccrl_lm.EndPointY;
          }
          else
            continue;

          mainPageField.SetMainCrossSectionControl(ref mainCtl_lm, ref cctrl_lm);
          mainCtl_lm.crossSectionField.Info.Vertex = cutVertex_lm;
          mainCtl_lm.crossSectionField.bounddata = new BoundData(ccrl_lm.StartPointX,
            startY, ccrl_lm.Width, (endY - startY), false);
          csft_lm.SetValue(mainCtl_lm, j++);
        }
      }

      // The array is trimmed to the controls that actually reach this section. When none do,
      // mCrossSectionFields is left unchanged.
      if (j > 0)
      {
        mainPageField[] oldFields_lm = csft_lm;
        csft_lm = new mainPageField[j];
        Array.Copy(oldFields_lm, csft_lm, j);
        mPRow_pm.mCrossSectionFields = csft_lm;
      }
    }
    internal void SetPageRows(Document doc, PageSRField PSrField, bool IsSubReport)
    {
      SectionCollection Sections_lm;
      ArrayList groupFields_lm = new ArrayList(5);
      int prevGHIdx_lm = -1;
      FieldsCollection Fields_lm;
      FieldsCollection mFields_lm;
      FieldSR FSr_lm = null;

      mainPageRow mPRow_lm = null;
      mainPageRow mPRow2_lm = null;
      mainPageRow mPRow3_lm = null;
      mainPageRow mPRow4_lm = null;
      mainPageField[] mPRow5_lm = null;
      mainPageRows mPRows_lm;
      int prevDtlIdx_lm = 0;
      SectionType cType;
      mainPageRow sMPRow_lm = null;
      mainPageField mCntrl_lm = null;
      mainPageField prevCntrl_lm = null;

      obtaDexReport report_lm = null;

      if (IsSubReport)
      {
        FSr_lm = PSrField.FieldSR;
        Sections_lm = FSr_lm.Sections;
        Fields_lm = FSr_lm.Fields;
        mFields_lm = FSr_lm.Report.boundFields;
        //  pre render
        report_lm = FSr_lm.Report;
      }
      else
      {
        Sections_lm = doc.Sections;
        Fields_lm = doc.Fields;
        mFields_lm = doc.Report.boundFields;
        //  pre render
        report_lm = doc.Report;
      }

      mPRows_lm = new mainPageRows(Sections_lm.Count);
      for (int i = 0; i < Sections_lm.Count; i++)
      {
        Section sect_lm = Sections_lm[i];
        sect_lm.ConvertToInch_zm();
        int cidx_lm = sect_lm.Controls.Count;
        cType = sect_lm.Type;

        if (cType == SectionType.PageHeader || cType == SectionType.PageFooter)
        {
          obtaDexControlCollection Sctls_lm = sect_lm.Controls;
          Sctls_lm.SetIndex();

          sMPRow_lm = new mainPageRow(ref sect_lm, cidx_lm);
          if (cType == SectionType.PageHeader)
            mPRow_lm = sMPRow_lm;
          else
            mPRow2_lm = sMPRow_lm;

          int mIdx_lm = 0;
          for (int j = 0; j < cidx_lm; j++)
          {
            obtaDexControl sCntl_lm = Sctls_lm[j];
            sCntl_lm.ConvertToInch_zm();

            if (sCntl_lm.Type == ControlType.TextBox)
            {
              mainPageField.SetMainTextField(ref mCntrl_lm, ref sCntl_lm);
              sMPRow_lm.mPageFields.SetValue(mCntrl_lm, mIdx_lm);
              mIdx_lm++;
            }
            else if (sCntl_lm.Type == ControlType.Label)
            {
              mainPageField.SetMainLabel(ref mCntrl_lm, ref sCntl_lm);
              sMPRow_lm.mPageFields.SetValue(mCntrl_lm, mIdx_lm);
              mIdx_lm++;
            }
            else if (sCntl_lm.Type == ControlType.Line)
            {
              mainPageField.SetMainLine(ref mCntrl_lm, ref sCntl_lm);
              sMPRow_lm.mPageFields.SetValue(mCntrl_lm, mIdx_lm);
              mIdx_lm++;
            }
            else if (sCntl_lm.Type == ControlType.Picture)
            {
              mainPageField.SetMainPicture(ref mCntrl_lm, ref sCntl_lm);
              sMPRow_lm.mPageFields.SetValue(mCntrl_lm, mIdx_lm);
              mIdx_lm++;
            }
            else if (sCntl_lm.Type == ControlType.CheckBox)
            {
              mainPageField.SetMainCheck(ref mCntrl_lm, ref sCntl_lm);
              sMPRow_lm.mPageFields.SetValue(mCntrl_lm, mIdx_lm);
              mIdx_lm++;
            }
            else if (sCntl_lm.Type == ControlType.Shape)
            {
              mainPageField.SetMainShape(ref mCntrl_lm, ref sCntl_lm);
              sMPRow_lm.mPageFields.SetValue(mCntrl_lm, mIdx_lm);
              mIdx_lm++;
            }
            else if (sCntl_lm.Type == ControlType.RichTextField)
            {
              RichTextField field_lm = new RichTextField(ref sCntl_lm);
              mainPageField.SetMainRichText(ref mCntrl_lm, ref field_lm);
              sMPRow_lm.mPageFields.SetValue(mCntrl_lm, mIdx_lm);
              mIdx_lm++;
            }
            else if (sCntl_lm.Type == ControlType.Barcode)
            {
              mainPageField.SetMainBarcode(ref mCntrl_lm, ref sCntl_lm);
              sMPRow_lm.mPageFields.SetValue(mCntrl_lm, mIdx_lm);
              mIdx_lm++;
            }
            else if (sCntl_lm.Type == ControlType.Chart)
            {
              mainPageField.SetMainChart(ref mCntrl_lm, ref sCntl_lm);
              sMPRow_lm.mPageFields.SetValue(mCntrl_lm, mIdx_lm);
              mIdx_lm++;
            }
          }
          sMPRow_lm.Trim(mIdx_lm);
        }
        else
        {
          float leftLimit_lm = -1f;
          float rightLimit_lm = -1f;
          bool isMultiCol_lm = false;

          // MultiColumn filter
          if (cType == SectionType.Detail)
          {
            MultiColumn mcInfo_lm = ((Detail)sect_lm).MultiColumn;
            mcInfo_lm.ConvertToInch_zm();
            if (mcInfo_lm.ColumnCount > 1)
              isMultiCol_lm = true;
          }

          //--------------------------
          bool hasPageBreak_lm = false;
          obtaDexControl[] sNewCtls_lm = null;
          sect_lm.Controls.SortByTop(out sNewCtls_lm);
          sMPRow_lm = new mainPageRow(ref sect_lm, sNewCtls_lm.Length);
          PageRow sPRow_lm = sMPRow_lm.PRow;

          obtaDexField field_lm, nField_lm;

          int txtFieldIdx_lm = 0;
          int pFieldIdx_lm = 0;

          //--------------------------
              bool setGroupFields = true;
              if (cType == SectionType.GroupHeader)
              {
                string[] gfields_lm = ((GroupHeader)sect_lm).GroupFields;
                if (gfields_lm != null && gfields_lm.Length > 0)
                {
                  for (int ii = 0; ii < gfields_lm.Length; ii++)
                  {
                    field_lm = Fields_lm[gfields_lm[ii]];
                    if (field_lm != null)
                      groupFields_lm.Add(new GroupField(ref field_lm));
                  }
                  setGroupFields = false;
                }
                isMultiCol_lm = false;
              }

            for (int j = 0; j < cidx_lm; j++)
            {
              obtaDexControl sCntl_lm = sNewCtls_lm[j];
              sCntl_lm.ConvertToInch_zm();
                // For multi-column detail the horizontal extent of all controls is collected. For
                // lines the smaller X is used as the left edge.
                if(isMultiCol_lm)
                {
                  if (sCntl_lm.Type == ControlType.Line)
                  {
                    float sLeft_lm, sRight_lm;
                    obtaDexLine line_lm = (obtaDexLine)sCntl_lm;
                    if (line_lm.X1 < line_lm.X2)
                    {
                      sLeft_lm = line_lm.X1;
                      sRight_lm = line_lm.X2;
                    }
                    else
                    {
                      sLeft_lm = line_lm.X2;
                      sRight_lm = line_lm.X1;
                    }
                    if (leftLimit_lm == -1 || leftLimit_lm > sLeft_lm)
                      leftLimit_lm = sLeft_lm;

                    if (rightLimit_lm == -1 || rightLimit_lm < sRight_lm)
                      rightLimit_lm = sRight_lm;
                  }
                  else
                  {
                    if (leftLimit_lm == -1 || leftLimit_lm > sCntl_lm.Left)
                      leftLimit_lm = sCntl_lm.Left;

                    if (rightLimit_lm == -1 || rightLimit_lm < (sCntl_lm.Left + sCntl_lm.Width))
                      rightLimit_lm = (sCntl_lm.Left + sCntl_lm.Width);
                  }
                }
              if (sCntl_lm.Type == ControlType.TextBox)
              {
                mainPageField.SetMainTextField(ref mCntrl_lm, ref sCntl_lm);
                TextBoxField tb_lm = mCntrl_lm.tbxField;
                obtaDexTextBox TextBox_lm = tb_lm.Info.TextBox;
                if (!Helper.IsNullString(TextBox_lm.DataField))
                {
                  field_lm = Fields_lm[TextBox_lm.DataField];
                  if (field_lm != null)
                  {
                    nField_lm = new obtaDexField(sCntl_lm.Name + "." + field_lm.Name, field_lm);
                    mFields_lm.Add(nField_lm);
                    TextBoxInfo tbInfo_lm = tb_lm.Info;
                    tbInfo_lm.Field = nField_lm;

                    if (cType == SectionType.GroupHeader)
                    {
                      // Explicit group field names on the header take the place of the header's
                      // bound text boxes as group keys.
                      if (setGroupFields)
                        groupFields_lm.Add(new GroupField(ref nField_lm));

                      TextBox_lm.Field = nField_lm;
                    }
                    else if (cType == SectionType.GroupFooter || cType == SectionType.ReportFooter)
                    {
                      // Footer text boxes with an aggregate have their field values stored so
                      // totals can be computed across the records.
                      if (TextBox_lm.SummaryFunc != AggregateType.None)
                      {
                        tbInfo_lm.Field.Stored = true;
                        sPRow_lm.FxTextFields.SetValue(tb_lm, txtFieldIdx_lm);
                        txtFieldIdx_lm++;
                      }
                    }
                    else
                    {
                      if(TextBox_lm.SummaryRunning != SummaryRunning.None)
                      {
                        sPRow_lm.FxTextFields.SetValue(tb_lm, txtFieldIdx_lm);
                        txtFieldIdx_lm++;
                      }
                      TextBox_lm.Field = nField_lm;
                    }
                  }
                }
                sMPRow_lm.mPageFields.SetValue(mCntrl_lm, pFieldIdx_lm);
                pFieldIdx_lm++;
              }
              else if (sCntl_lm.Type == ControlType.Label)
              {
                mainPageField.SetMainLabel(ref mCntrl_lm, ref sCntl_lm);
                sMPRow_lm.mPageFields.SetValue(mCntrl_lm, pFieldIdx_lm);
                pFieldIdx_lm++;
              }
              else if (sCntl_lm.Type == ControlType.Line)
              {
                mainPageField.SetMainLine(ref mCntrl_lm, ref sCntl_lm);
                sMPRow_lm.mPageFields.SetValue(mCntrl_lm, pFieldIdx_lm);
                pFieldIdx_lm++;
              }
              else if (sCntl_lm.Type == ControlType.Picture)
              {
                mainPageField.SetMainPicture(ref mCntrl_lm, ref sCntl_lm);
                PictureInfo pInfo_lm = mCntrl_lm.picField.Info;
                obtaDexPicture Picture_lm = pInfo_lm.Picture;
                if (Picture_lm.DataField != null)
                {
                  field_lm = Fields_lm[Picture_lm.DataField];
                  if (field_lm != null)
                  {
                    nField_lm = new obtaDexField(sCntl_lm.Name + "." + field_lm.Name, field_lm);
                    mFields_lm.Add(nField_lm);
                    pInfo_lm.Field = nField_lm;
                    Picture_lm.Field = nField_lm;
                  }
                }
                sMPRow_lm.mPageFields.SetValue(mCntrl_lm, pFieldIdx_lm);
                pFieldIdx_lm++;
              }
              else if (sCntl_lm.Type == ControlType.CheckBox)
              {
                mainPageField.SetMainCheck(ref mCntrl_lm, ref sCntl_lm);
                CheckBoxInfo cbInfo_lm = mCntrl_lm.cbxField.Info;
                obtaDexCheckBox CheckBox_lm = cbInfo_lm.CheckBox;
                if (CheckBox_lm.DataField != null)
                {
                  field_lm = Fields_lm[CheckBox_lm.DataField];
                  if (field_lm != null)
                  {
                    nField_lm = new obtaDexField(sCntl_lm.Name + "." + field_lm.Name, field_lm);
                    mFields_lm.Add(nField_lm);
                    cbInfo_lm.Field = nField_lm;
                    CheckBox_lm.Field = nField_lm;
                  }
                }
                sMPRow_lm.mPageFields.SetValue(mCntrl_lm, pFieldIdx_lm);
                pFieldIdx_lm++;
              }
              else if (sCntl_lm.Type == ControlType.Shape)
              {
                mainPageField.SetMainShape(ref mCntrl_lm, ref sCntl_lm);
                sMPRow_lm.mPageFields.SetValue(mCntrl_lm, pFieldIdx_lm);
                pFieldIdx_lm++;
              }
              else if (sCntl_lm.Type == ControlType.PageBreak)
              {
                hasPageBreak_lm = true;
                // Page breaks inside a subreport are ignored, but they still stop the group header
                // from repeating on every page.
                if (IsSubReport)
                  continue;

                mainPageField.SetMainPageBreak(ref mCntrl_lm, ref sCntl_lm);
                sMPRow_lm.mPageFields.SetValue(mCntrl_lm, pFieldIdx_lm);
                if (sPRow_lm.Type == SectionType.Detail)
                {
                  doc.IsPageBreakDetail = true;
                  isMultiCol_lm = false;
                }
                else if (sPRow_lm.Type == SectionType.GroupHeader || sPRow_lm.Type == SectionType.GroupFooter)
                  doc.IsPageBreakGroup = true;

                pFieldIdx_lm++;
              }
              else if (sCntl_lm.Type == ControlType.SubReport)
              {
                PageSRField psr_lm = new PageSRField(ref sCntl_lm);
                mainPageField.SetMainSubReport(ref mCntrl_lm, ref psr_lm);
                sMPRow_lm.mPageFields.SetValue(mCntrl_lm, pFieldIdx_lm);
                pFieldIdx_lm++;
              }
              else if (sCntl_lm.Type == ControlType.RichTextField)
              {
                RichTextField RichTextBox = new RichTextField(ref sCntl_lm, ref Fields_lm);
                mainPageField.SetMainRichText(ref mCntrl_lm, ref RichTextBox);
                RichTextInfo RTInfo_lm = RichTextBox.Info;
                obtaDexRichText rtControl_lm = RTInfo_lm.RichText;
                if (rtControl_lm.DataField != null)
                {
                  field_lm = Fields_lm[rtControl_lm.DataField];
                  if (field_lm != null)
                  {
                    nField_lm = new obtaDexField(sCntl_lm.Name + "." + field_lm.Name, field_lm);
                    mFields_lm.Add(nField_lm);
                    RTInfo_lm.Field = nField_lm;
                    rtControl_lm.Field = nField_lm;
                  }
                }
                sMPRow_lm.mPageFields.SetValue(mCntrl_lm, pFieldIdx_lm);
                pFieldIdx_lm++;
              }
              else if (sCntl_lm.Type == ControlType.Barcode)
              {
                mainPageField.SetMainBarcode(ref mCntrl_lm, ref sCntl_lm);
                BarcodeInfo bInfo_lm = mCntrl_lm.barField.Info;
                obtaDexBarcode Barcode_lm = bInfo_lm.Barcode;
                if (Barcode_lm.DataField != null)
                {
                  field_lm = Fields_lm[Barcode_lm.DataField];
                  if (field_lm != null)
                  {
                    nField_lm = new obtaDexField(sCntl_lm.Name + "." + field_lm.Name, field_lm);
                    mFields_lm.Add(nField_lm);
                    bInfo_lm.Field = nField_lm;
                    Barcode_lm.Field = nField_lm;
                  }
                }
                sMPRow_lm.mPageFields.SetValue(mCntrl_lm, pFieldIdx_lm);
                pFieldIdx_lm++;
              }
              else if (sCntl_lm.Type == ControlType.Chart)
              {
                mainPageField.SetMainChart(ref mCntrl_lm, ref sCntl_lm);
                ChartInfo ciInfo_lm = mCntrl_lm.chartField.Info;
                obtaDexChart Chart_lm = ciInfo_lm.Chart;
                if (Chart_lm.DataField != null)
                {
                  field_lm = Fields_lm[Chart_lm.DataField];
                  if (field_lm != null)
                  {
                    nField_lm = new obtaDexField(sCntl_lm.Name + "." + field_lm.Name, field_lm);
                    mFields_lm.Add(nField_lm);
                    ciInfo_lm.Field = nField_lm;
                    Chart_lm.Field = nField_lm;
                  }
                }
                sMPRow_lm.mPageFields.SetValue(mCntrl_lm, pFieldIdx_lm);
                pFieldIdx_lm++;
              }
              
              // The first control opens field row 0. Each later control is placed relative to the
              // previous one, which relies on SortByTop.
              if (j == 0)
              {
                sPRow_lm.Info.FieldRowLimit.Add(mCntrl_lm.PF.bounddata.Y + mCntrl_lm.PF.bounddata.Height);
                prevCntrl_lm = mCntrl_lm;
              }
              else
              {
                DocHelper.SetFRIndex(ref prevCntrl_lm, ref mCntrl_lm, ref sPRow_lm.Info.FieldRowLimit);
                prevCntrl_lm = mCntrl_lm;
              }
            }

            sMPRow_lm.TrimFxTextField(txtFieldIdx_lm);

            // The array is trimmed when some controls were skipped, such as page breaks in a
            // subreport.
            if (pFieldIdx_lm != sNewCtls_lm.Length)
              sMPRow_lm.Trim(pFieldIdx_lm);
          //-----------------------

          if (cType == SectionType.GroupHeader)
          {
            mPRows_lm.Add(sMPRow_lm);
            // Each group header takes the group fields added since the previous header.
            sPRow_lm.Info.AddGroupField(groupFields_lm, prevGHIdx_lm);
            prevGHIdx_lm = groupFields_lm.Count - 1;
            //------------------------------
            if (!hasPageBreak_lm)
            {
              GroupHeader gh_lm = sPRow_lm.Info.GH;
              if (gh_lm.RepeatAllPages)
              {
                doc.groupRepeatList.UpdateKey(gh_lm.Name);
                doc.isGroupRepeatAllPage = true;
              }
            }
          }
          else if (cType == SectionType.GroupFooter)
          {
            mPRows_lm.Add(sMPRow_lm);
            // The parent group header is found by mirroring around the last detail row: the k-th
            // footer after the detail pairs with the k-th header before it. Example: with the
            // detail at index 3 and the first footer added at index 4, it pairs with index
            // 3-(4-3)=2. This relies on headers and footers nesting symmetrically around one
            // detail section.
            PageRow par_lm = mPRows_lm[prevDtlIdx_lm - (mPRows_lm.Count - 1 - prevDtlIdx_lm)].PRow;
            sPRow_lm.Info.ParentGHInfo = par_lm.Info;
          }
          else if (cType == SectionType.ReportHeader)
            mPRow3_lm = sMPRow_lm;
          else if (cType == SectionType.ReportFooter)
            mPRow4_lm = sMPRow_lm;
          else if (cType == SectionType.Detail)
          {
            mPRow5_lm = sMPRow_lm.mPageFields;

            mPRows_lm.Add(sMPRow_lm);
            prevDtlIdx_lm = mPRows_lm.Count - 1;

            if (isMultiCol_lm)
              sMPRow_lm.SetMutliColFields(rightLimit_lm - leftLimit_lm);
          }
          else
          {
            mPRows_lm.Add(sMPRow_lm);
          }
        }

        SetCrossSectionControls_pm(report_lm, ref sMPRow_lm, sect_lm);
      }

      // set fxTextFieldPF
      if (mPRow5_lm != null && mPRow2_lm != null
        && mPRow2_lm.mPageFields.Length != 0)
        SetFxTextFieldPF(ref mPRow2_lm, ref mPRow5_lm, Fields_lm);

      if (IsSubReport == false)
      {
        doc.mPageHeader = mPRow_lm;
        doc.mPageFooter = mPRow2_lm;
        doc.mReportHeader = mPRow3_lm;
        doc.mReportFooter = mPRow4_lm;
        doc.mPageRows = mPRows_lm;
        doc.GroupFields = SetGroupFields_pm(groupFields_lm);
      }
      else
      {
        FSr_lm.mPageHeader = mPRow_lm;
        FSr_lm.mPageFooter = mPRow2_lm;
        FSr_lm.mReportHeader = mPRow3_lm;
        FSr_lm.mReportFooter = mPRow4_lm;
        FSr_lm.mPageRows = mPRows_lm;
        FSr_lm.GroupFields = SetGroupFields_pm(groupFields_lm);
      }
    }
    private GroupField[] SetGroupFields_pm(ArrayList groupFields_pm)
    {
      if (groupFields_pm != null && groupFields_pm.Count > 0)
      {
        GroupField[] ret = new GroupField[groupFields_pm.Count];
        for (int i = 0; i < groupFields_pm.Count; i++)
          ret[i] = (GroupField)groupFields_pm[i];
        return ret;
      }
      else
        return null;
    }
    internal void SetFxTextFieldPF(ref mainPageRow mPFRow_pm, ref mainPageField[] mDetailFields_pm, FieldsCollection fields_pm)
    {
      obtaDexField field_lm;
      obtaDexField dtField_lm;
      TextBoxInfo tInfo_lm;
      string db_field_lm;
      int j = 0;

      mainPageField[] mFields_lm = mPFRow_pm.mPageFields;

      FxTextFieldPF[] fTF_lm = new FxTextFieldPF[mFields_lm.Length];

      foreach (mainPageField mf_lm in mFields_lm)
      {
        if (mf_lm.cType == ControlType.TextBox)
        {
          tInfo_lm = mf_lm.tbxField.Info;
          obtaDexTextBox tbx_lm = tInfo_lm.TextBox;
          // for TextBoxFxFunc
          db_field_lm = tbx_lm.DataField;
          if (tbx_lm.SummaryFunc != AggregateType.None
            && Helper.IsNullString(db_field_lm) == false)
          {
            field_lm = fields_pm[db_field_lm];
            if (field_lm != null)
            {
              foreach (mainPageField mf2_lm in mDetailFields_pm)
              {
                // Only the field's reference identity counts: the footer aggregate is tied to the
                // detail text box bound to the same data field object.
                dtField_lm = (mf2_lm.cType == ControlType.TextBox && mf2_lm.tbxField.Info.Field != null) ? mf2_lm.tbxField.Info.Field.dbField : null;
                if (mf2_lm.cType == ControlType.TextBox
                  && (object)field_lm == (object)dtField_lm)
                {
                  dtField_lm.Stored = true;
                  tInfo_lm.Field = dtField_lm;
                  FxTextFieldPF textPF_lm = new FxTextFieldPF();
                  textPF_lm.tbxField = mf_lm.tbxField;
                  textPF_lm.DetailControl = mf2_lm.tbxField.control;
                  fTF_lm.SetValue(textPF_lm, j++);
                  break;
                }
              }
            }
          }
        }
      }

      if (j > 0)
      {
        if (j < mFields_lm.Length)
        {
          FxTextFieldPF[] oldFields_lm = fTF_lm;
          fTF_lm = new FxTextFieldPF[j];
          Array.Copy(oldFields_lm, fTF_lm, j);
        }
        mPFRow_pm.fxTextFieldPF = fTF_lm;
      }
    }
    internal static void CalSummaryRunning(ref mainPageRow mPageRow, bool reset_pm)
    {
      object nValue_lm;
      foreach (TextBoxField tbx_lm in mPageRow.FxTextFields)
      {
        obtaDexTextBox tb_lm = tbx_lm.Info.TextBox;
        SummaryRunning rt_lm = tb_lm.SummaryRunning;
        AggregateType af_lm = tb_lm.SummaryFunc;
        obtaDexField Field_lm = tbx_lm.Info.Field;
        if (rt_lm != SummaryRunning.None)
        {
          if (af_lm == AggregateType.Sum
            || af_lm == AggregateType.Count)
          {
            // A group running total restarts on the first detail of each group. A Count adds 1 per
            // record, or 0 for a null value when nulls are ignored.
            if (rt_lm == SummaryRunning.Group && mPageRow.IsFirstDetail == true)
            {
              //  first record of group
              if (af_lm == AggregateType.Count)
                nValue_lm = tb_lm.IgnoreNullValue && Field_lm.Value == null ? 0 : 1;
              else
                nValue_lm = Field_lm.Value;
            }
            else
            {
              //  second record or over of group
              object oValue_lm = tbx_lm.Info.memValue;
              object VAL_lm = Field_lm.Value;
              // String and date fields are not summed; the running value is the current value.
              if ((af_lm != AggregateType.Count)
                && (Field_lm.Typecode == TypeCode.String || Field_lm.Typecode == TypeCode.DateTime))
              {
                nValue_lm = VAL_lm;
              }
              else
              {
                try
                {
                  // A type mismatch in the casts falls back to the current value instead of
                  // failing the render.
                  if (af_lm == AggregateType.Count)
                    nValue_lm = ((oValue_lm == null) ? 0 : (int)oValue_lm)
                      + (tb_lm.IgnoreNullValue && Field_lm.Value == null ? 0 : 1);
                  else if (Field_lm.Typecode == TypeCode.Int32)
                    nValue_lm = (int)oValue_lm + (int)VAL_lm;
                  else if (Field_lm.Typecode == TypeCode.Single)
                    nValue_lm = (float)oValue_lm + (float)VAL_lm;
                  else if (Field_lm.Typecode == TypeCode.Decimal)
                    nValue_lm = (decimal)oValue_lm + (decimal)VAL_lm;
                  else if (Field_lm.Typecode == TypeCode.Double)
                    nValue_lm = (double)oValue_lm + (double)VAL_lm;
                  else
                    nValue_lm = VAL_lm;
                }
                catch
                {
                  nValue_lm = VAL_lm;
                }
              }
            }
            Field_lm.Value = nValue_lm;
            // With reset the stored running value goes back to 0, so the next record starts a new
            // total.
            tbx_lm.Info.memValue = reset_pm ? 0 : nValue_lm;
          }
        }
      }
    }
    internal void RunFx(ref TextBoxField[] fxTextFields_pm, int index_pm, int endIndex_pm)
    {
      TextBoxInfo info_lm;
      foreach (TextBoxField f in fxTextFields_pm)
      {
        if (f.Type == ControlType.TextBox)
        {
          info_lm = f.Info;
          obtaDexTextBox tb_lm = info_lm.TextBox;
          tb_lm.Value = info_lm.Field.Aggregate(index_pm, endIndex_pm, tb_lm.SummaryFunc);
        }
      }
    }
    internal void Dispose()
    {
      _RenderSR_pm = null;
    }
  }
}
