/*
 * Defines one rendered section row and the per-section info its copies share. PageRow holds
 * position, height, type, appearance, fields and optional split data; the GetNew variants build
 * rows of the same section with fresh field lists, while Clone shares the field list. SectionInfo
 * stores the Section once under its typed field plus group state used in rendering: the group
 * fields and the data row where the group header printed.
 */
using System;
using System.Drawing;
using System.Collections;

namespace DataReports
{
    internal class PageRow 
	{
        internal float Top;
        internal float Height;

		internal int PageIndex;
		internal int RowIndex;

		internal SectionType Type;

		internal PageFields PFields;
		
		internal SectionInfo Info;

		//primitive properties
		internal Color BackColor;
		internal bool Visible;

		internal PageFields CrossSectionFields;
		internal SplitInfoPR SplitInfo;
		internal TextBoxField[] FxTextFields;

		internal PageRow(int len_pm)
		{
			this.PFields = new PageFields(len_pm);
		}

		/// <summary>
		/// Leaves PFields unset; rows used by GetNew or Clone need one, since those read its
		/// Capacity.
		/// </summary>
		internal PageRow(ref Section s)
		{
			this.BackColor = s.BackColor;
			this.Height = s.Height;
			this.Type = s.Type;
			this.Info = new SectionInfo(ref s);
		}

		/// <summary>
		/// Shares this row's PFields object with the copy, so field changes show in both rows.
		/// </summary>
		internal PageRow Clone(float top_pm)
		{
			PageRow nPRow = GetNew(top_pm, true);
			nPRow.PFields = this.PFields;
			return nPRow;
		}

		/// <summary>
		/// The new row gets an empty field list of the same capacity and shares Info; clone_pm
		/// copies visibility and back color from this row, otherwise they come from the section.
		/// </summary>
		internal PageRow GetNew(float top_pm, bool clone_pm)
		{
			PageRow prow_pm = new PageRow(this.PFields.Capacity);
			prow_pm.RowIndex = this.RowIndex;
			prow_pm.Top = top_pm;
			prow_pm.Height = this.Height;
			prow_pm.Type = this.Type;
			prow_pm.Info = this.Info;
			
			if (clone_pm)
			{
				prow_pm.Visible = this.Visible;
				prow_pm.BackColor = this.BackColor;
			}
			else
			{
				prow_pm.Visible = this.Info.S.Visible;
				prow_pm.BackColor = this.Info.S.BackColor;
			}
			
			return prow_pm;
		}

		internal PageRow GetNew(int rowIndex_pm, float top_pm)
		{
			return new PageRow(this.PFields.Capacity)
						{	RowIndex = rowIndex_pm, Top = top_pm, Height = this.Height, Type = this.Type, Info = this.Info,
							Visible = this.Info.S.Visible, BackColor = this.Info.S.BackColor};
		}

		internal PageRow GetNew(int rowIndex_pm)
		{
			return new PageRow(this.PFields.Capacity)
						{RowIndex = rowIndex_pm, Top = this.Top, 
							Height = this.Height, Type = this.Type, Info = this.Info,
							Visible = this.Info.S.Visible, BackColor = this.Info.S.BackColor};
		}

		internal string Name
		{
			get
			{
				// Joins the section name and row index, so section D at RowIndex 3 gives D3.
				return string.Format("{0}{1}", this.Info.Name, this.RowIndex);
			}
		}

		internal bool IsSplit
		{
			get
			{
				if (this.SplitInfo == null)
				{
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Creates SplitInfo on first use; IsSplit stays true until RestoreSplitInfo clears it.
		/// </summary>
		internal static void SaveSplitInfo(ref PageRow pr)
		{
			if (pr.SplitInfo == null)
			{
				pr.SplitInfo = new SplitInfoPR();
			}

			pr.SplitInfo.UpdateParent(ref pr);
		}

		/// <summary>
		/// Puts back the height saved in SplitInfo, then clears it so IsSplit becomes false.
		/// </summary>
		internal static void RestoreSplitInfo(ref PageRow pr)
		{
			if (pr.SplitInfo != null)
			{
				pr.Height = pr.SplitInfo.Height;
			}

			pr.SplitInfo = null;
		}
	}

	internal class SectionInfo
	{
		internal ReportHeader RH;
		internal ReportFooter RF;
		internal PageHeader PH;
		internal PageFooter PF;
		internal Detail D;
		internal GroupHeader GH;
		internal GroupFooter GF;
		
		internal Section S;
		internal SectionType Type;

		internal int PageIndex;
		internal int DataRowIndex; //only meant for groupheader

		internal float StartPoint;
	
		internal PageRow GHInstance;
		internal SectionInfo ParentGHInfo;
		internal GroupField[] groupFields;

		internal ArrayList FieldRowLimit;

		/// <summary>
		/// Only the typed field that matches the section's type is set; the others stay null.
		/// </summary>
		internal SectionInfo(ref Section s)
		{
		    this.FieldRowLimit = new ArrayList();
			this.Type = s.Type;
			this.S = s;

			if (this.Type == SectionType.Detail)
			{
				this.D = (Detail)s;
			}
			else if (this.Type == SectionType.GroupHeader)
			{
				this.GH = (GroupHeader)s;
			}
			else if (this.Type == SectionType.GroupFooter)
			{
				this.GF = (GroupFooter)s;
			}
			else if (this.Type == SectionType.PageHeader)
			{
				this.PH = (PageHeader)s;
			}
			else if (this.Type == SectionType.PageFooter)
			{
				this.PF = (PageFooter)s;
			}
			else if (this.Type == SectionType.ReportHeader)
			{
				this.RH = (ReportHeader)s;
			}
			else if (this.Type == SectionType.ReportFooter)
			{
				this.RF = (ReportFooter)s;
			}
		}

		/// <summary>
		/// Fills groupFields in reverse list order, sharing entries above curIdx_pm and cloning the
		/// rest. Example: three entries with curIdx_pm 1 put entry 2 (shared) at slot 0 and clones
		/// of entries 1 and 0 at slots 1 and 2.
		/// </summary>
		internal void AddGroupField(ArrayList ghlist_pm, int curIdx_pm)
		{
			if (ghlist_pm != null && ghlist_pm.Count > 0)
			{
				this.groupFields = new GroupField[ghlist_pm.Count];
				int index = 0;
				
				for (int idx_pm = ghlist_pm.Count -1 ; idx_pm > -1 ; idx_pm--)
				{
					if (idx_pm > curIdx_pm)
					{ 
						this.groupFields[index] = (GroupField)ghlist_pm[idx_pm];
					}
					else
					{
						this.groupFields[index] = ((GroupField)ghlist_pm[idx_pm]).Clone();
					}

					index++;
				}	
			}
		}

		/// <summary>
		/// Captures the current value of each group field; Render calls it when a group header
		/// starts a new group.
		/// </summary>
		internal void UpdateGroupFields()
		{	
			if (this.groupFields != null)
			{
				for (int idx_pm = 0 ; idx_pm < this.groupFields.Length ; idx_pm++)
				{
					this.groupFields[idx_pm].SetValue();
				}	
			}
		}

		/// <summary>
		/// Only detail, group header, group footer and report footer sections report keep-together;
		/// all other types give false.
		/// </summary>
		internal bool KeepTogether
		{
			get
			{
				if (this.Type == SectionType.Detail)
				{
					return this.D.KeepTogether;
				}
				else if (this.Type == SectionType.GroupHeader)
				{
					return this.GH.KeepTogether;
				}
				else if (this.Type == SectionType.GroupFooter)
				{
					return this.GF.KeepTogether;
				}
				else if (this.Type == SectionType.ReportFooter)
				{
					return this.RF.KeepTogether;
				}
				return false;				
			}
		}

		internal bool PrintAtBottom
		{
			get
			{
				if (this.Type == SectionType.GroupFooter)
				{
					return this.GF.PrintAtBottom;
				}
				else if (this.Type == SectionType.ReportFooter)
				{
					return this.RF.PrintAtBottom;
				}
				return false;				
			}
		}
		
		internal string Name
		{
			get
			{
				return this.S.Name;
			}
		}

		/// <summary>
		/// Returns null for report and page headers as well as for unknown types.
		/// </summary>
		internal object GetSection
		{
			get
			{
				if (this.Type == SectionType.Detail)
				{
					return this.D;
				}
				else if (this.Type == SectionType.GroupHeader)
				{
					return this.GH;
				}
				else if (this.Type == SectionType.GroupFooter)
				{
					return this.GF;
				}
				else if (this.Type == SectionType.PageFooter)
				{
					return this.PF;
				}
				else if (this.Type == SectionType.ReportFooter)
				{
					return this.RF;
				}
				return null;
			}
		}
	}
}
