/*
 * Drives a UserDesigner hosted in a shown Form through its DesignerPanel, then checks both the
 * report model and the band layout. Mouse, key and drag input is fed by reflection into the
 * panel's protected handlers, and tools are picked through the IToolboxService of the report's
 * site. Each test gets a fresh form and designer from the constructor, and Dispose tears the form
 * down. Helpers pump the message loop after synthetic input, so posted messages are handled before
 * asserts. Sections compares the model's section names with the panel's bands, so every layout
 * check also proves the two agree, and Undo and Redo show whether each edit was recorded.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using DataReports;
using DataReports.Design;
using Xunit;

/// <summary>
/// Jobs of the report designer, driven through its panel the way the end-user designer joins it:
/// mouse and key events on the panel, the toolbox service, host transactions and undo.
/// </summary>
public class DesignerTests : IDisposable
{
    /// <summary>
    /// The form is shown in the constructor, so the docked designer has a real size and window
    /// handle before any event reaches its panel.
    /// </summary>
    readonly Form _form = new Form { Size = new Size(1100, 700) };
    readonly UserDesigner _ud = new UserDesigner { Dock = DockStyle.Fill };

    public DesignerTests()
    {
        _form.Controls.Add(_ud);
        _form.Show();
        // The margin is hidden before the first Pump, so the layout the tests measure is drawn
        // without it.
        _ud.Report.ShowMargin = false;
        Pump();
    }

    public void Dispose()
    {
        _form.Dispose();
    }

    DesignerPanel Panel { get { return _ud.DesignPanel; } }

    static void Pump()
    {
        // One Application.DoEvents call handles only the messages queued at that moment. Five
        // calls also handle messages posted while the earlier ones ran.
        for (int i = 0; i < 5; i++)
            Application.DoEvents();
    }

    void Mouse(string what, int x, int y)
    {
        // The protected handler, such as OnMouseDown, is looked up on Control and invoked on the
        // panel. MethodInfo.Invoke dispatches virtually, so the panel's overrides run without a
        // real mouse. Each event is one left-button click at panel client coordinates with no
        // wheel delta.
        typeof(Control).GetMethod("On" + what, BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(Panel, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
    }

    void Drag(int x1, int y1, int x2, int y2)
    {
        Mouse("MouseDown", x1, y1);
        // The midpoint move puts one move between the press and the final point, e.g. Drag(60, 12,
        // 150, 42) passes (105, 27).
        Mouse("MouseMove", (x1 + x2) / 2, (y1 + y2) / 2);
        Mouse("MouseMove", x2, y2);
        Mouse("MouseUp", x2, y2);
        Pump();
    }

    void Key(Keys key)
    {
        // 0x100 is WM_KEYDOWN, with the key code as wParam and an empty lParam.
        Message m = Message.Create(Panel.Handle, 0x100, (IntPtr)(int)key, IntPtr.Zero);
        // The message goes straight into the panel's WndProc, so the key is handled as the panel's
        // own key-down.
        typeof(DesignerPanel).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(Panel, new object[] { m });
        Pump();
    }

    void SelectTool(string name)
    {
        IToolboxService ts = (IToolboxService)_ud.Report.Site.GetService(typeof(IToolboxService));
        // Items are matched by DisplayName. If none matches, the selected tool stays as it was; if
        // several match, the last one wins.
        foreach (ToolboxItem ti in ts.GetToolboxItems())
            if (ti.DisplayName == name)
                ts.SetSelectedToolboxItem(ti);
    }

    DesignerSection Designer(string name) { return Panel.SectionDesigners[name]; }

    /// <summary>Clicks the band of the named section, as before its context menu.</summary>
    void ClickBand(string name)
    {
        // The click lands at x 200, 10 px below the band's top, so the following RemoveSection
        // acts on that band.
        DesignerSection ds = Designer(name);
        Mouse("MouseDown", 200, ds.Top + 10);
        Mouse("MouseUp", 200, ds.Top + 10);
    }

    /// <summary>Section names of the report, checked against the designer's bands.</summary>
    string Sections()
    {
        // Builds the two space-separated name lists in order. The assert fails any layout check
        // where the report's sections and the panel's bands disagree; callers compare the model
        // string that is returned.
        string model = "", view = "";
        foreach (Section s in _ud.Report.Sections)
            model += (model.Length > 0 ? " " : "") + s.Name;
        foreach (DesignerSection ds in Panel.SectionDesigners)
            view += (view.Length > 0 ? " " : "") + ds.Name;
        Assert.Equal(model, view);
        return model;
    }

    Section Section(string name) { return Designer(name).Section; }

    [Fact]
    public void InsertSectionPairs_AreNamedAndMirroredAroundDetail()
    {
        // Starting from "PageHeader Detail PageFooter", each header brings its footer. The report
        // footer goes just before PageFooter, and the second group nests inside the first, so
        // GroupFooter2 comes before GroupFooter1.
        Panel.AddSection(SectionType.GroupHeader);
        Panel.AddSection(SectionType.ReportHeader);
        Panel.AddSection(SectionType.GroupHeader);
        Assert.Equal("ReportHeader PageHeader GroupHeader1 GroupHeader2 Detail GroupFooter2 GroupFooter1 ReportFooter PageFooter", Sections());
        AssertStacked();
    }

    /// <summary>Each band starts where the one above it ends.</summary>
    void AssertStacked()
    {
        // Adjacent bands are compared in panel order; the first band has nothing to match.
        DesignerSection prev = null;
        foreach (DesignerSection ds in Panel.SectionDesigners)
        {
            if (prev != null)
                Assert.Equal(prev.Bottom, ds.Top);
            prev = ds;
        }
    }

    /// <summary>
    /// A step is "+" with a SectionType name to add, or "-" with a band name to click and remove.
    /// Only the last step is undone, so the expected text is the layout just before that step. In
    /// "-PageHeader +ReportHeader +PageHeader", undo takes the re-added page pair away and leaves
    /// "ReportHeader Detail ReportFooter".
    /// </summary>
    [Theory]
    [InlineData("+ReportHeader", "PageHeader Detail PageFooter")]
    [InlineData("+ReportHeader -PageHeader", "ReportHeader PageHeader Detail ReportFooter PageFooter")]
    [InlineData("+ReportHeader -ReportHeader", "ReportHeader PageHeader Detail ReportFooter PageFooter")]
    [InlineData("-PageHeader +ReportHeader +PageHeader", "ReportHeader Detail ReportFooter")]
    [InlineData("+GroupHeader +GroupHeader -GroupHeader1", "PageHeader GroupHeader1 GroupHeader2 Detail GroupFooter2 GroupFooter1 PageFooter")]
    public void UndoOfSectionPair_RestoresTheLayoutBeforeIt(string steps, string expected)
    {
        foreach (string step in steps.Split(' '))
        {
            // Only "+" steps parse the name as a SectionType, so "-" steps can name numbered bands
            // such as GroupHeader1.
            string name = step.Substring(1);
            if (step[0] == '+')
                Panel.AddSection((SectionType)Enum.Parse(typeof(SectionType), name));
            else
            {
                ClickBand(name);
                Panel.RemoveSection();
            }
        }
        _ud.Undo();
        Assert.Equal(expected, Sections());
    }

    [Fact]
    public void SavedLayout_OpensSitedAndAMissingFileGivesANewReport()
    {
        // GetTempFileName creates an empty file, which SaveLayout then writes. The same path is
        // loaded again after deletion to test the missing-file case.
        string file = System.IO.Path.GetTempFileName();
        Panel.AddSection(SectionType.GroupHeader);
        SelectTool("Label");
        DesignerSection g = Designer("GroupHeader1");
        Drag(60, g.BodyTop + 6, 150, g.BodyTop + 30);
        _ud.SaveLayout(file);
        _ud.NewReport();
        Assert.Equal("PageHeader Detail PageFooter", Sections());

        _ud.LoadLayout(file);
        Assert.Equal("PageHeader GroupHeader1 Detail GroupFooter1 PageFooter", Sections());
        // The label must come back sited, with its generated name and the bounds it was drawn
        // with. Panel x 60 is section x 42, the width is 150 - 60 = 90, and it sits 6 below
        // BodyTop with height 30 - 6 = 24.
        obtaDexControl c = Assert.Single(Section("GroupHeader1").Controls.Cast_pm());
        Assert.Equal("obtaDexLabel1", c.Site.Name);
        Assert.Equal(new RectangleF(42, 6, 90, 24), c.Bounds);
        System.IO.File.Delete(file);

        // Loading a path that no longer exists gives the default three sections, yet FileName
        // keeps that path.
        _ud.LoadLayout(file);
        Assert.Equal("PageHeader Detail PageFooter", Sections());
        Assert.Equal(file, _ud.FileName);
    }

    [Fact]
    public void DraggingTheSizer_ResizesTheSectionAndMovesTheNextBand()
    {
        DesignerSection ph = Designer("PageHeader");
        // One pixel below the band's bottom grabs the sizer. Moving it 24 px down takes the page
        // header from 36 to 60.
        int y = ph.Bottom + 1;
        Drag(200, y, 200, y + 24);
        Assert.Equal(60f, ph.Section.Height);
        Assert.Equal(ph.Bottom, Designer("Detail").Top);
        // Detail's top is 102, the written-out sum ending in the new height 60. After Undo the
        // height is 36 again, and Detail still starts at the page header's bottom.
        Assert.Equal(22 + 20 + 60, Designer("Detail").Top);
        _ud.Undo();
        Assert.Equal(36f, ph.Section.Height);
        Assert.Equal(ph.Bottom, Designer("Detail").Top);
    }

    [Fact]
    public void DrawMoveNudgeDeleteAndUndo_ALabel()
    {
        DesignerSection d = Designer("Detail");
        SelectTool("Label");
        // Drawing from (60, BodyTop+12) to (150, BodyTop+42) gives bounds (42, 12, 90, 30) and
        // leaves the new label selected.
        Drag(60, d.BodyTop + 12, 150, d.BodyTop + 42);
        obtaDexControl c = Assert.Single(d.Section.Controls.Cast_pm());
        Assert.IsType<obtaDexLabel>(c);
        Assert.Equal("obtaDexLabel1", c.Name);
        Assert.Equal(new RectangleF(42, 12, 90, 30), c.Bounds);
        Assert.Same(c, Panel.SelectionUI.ControlSelected);

        // This drag starts inside the label and moves 12 px each way, taking the location from
        // (42, 12) to (54, 24). Each arrow key then nudges it by one, to (55, 25).
        Drag(100, d.BodyTop + 25, 112, d.BodyTop + 37);
        Assert.Equal(new PointF(54, 24), c.Location);
        Key(Keys.Right);
        Key(Keys.Down);
        Assert.Equal(new PointF(55, 25), c.Location);

        Key(Keys.Delete);
        Assert.Equal(0, d.Section.Controls.Count);
        // Undo must bring back the same instance, reattached with the section as its parent.
        _ud.Undo();
        Assert.Same(c, Assert.Single(d.Section.Controls.Cast_pm()));
        Assert.Same(d.Section, c.Parent);
    }

    [Fact]
    public void DroppingADataField_AddsABoundTextBox()
    {
        DesignerSection d = Designer("Detail");
        // DragEventArgs takes screen coordinates, so the panel point is converted first. The
        // payload is a string "DataField." followed by the field name.
        Point screen = Panel.PointToScreen(new Point(100, d.BodyTop + 20));
        DataObject data = new DataObject("DataField.ItemName");
        DragEventArgs e = new DragEventArgs(data, 0, screen.X, screen.Y, DragDropEffects.All, DragDropEffects.None);
        // The same args go to OnDragOver and then OnDragDrop. The panel must accept with All
        // before the drop adds a text box bound to ItemName at 72 by 24.
        typeof(Control).GetMethod("OnDragOver", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Panel, new object[] { e });
        Assert.Equal(DragDropEffects.All, e.Effect);
        typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Panel, new object[] { e });
        obtaDexControl c = Assert.Single(d.Section.Controls.Cast_pm());
        Assert.IsType<obtaDexTextBox>(c);
        Assert.Equal("ItemName", c.DataField);
        Assert.Equal(new SizeF(72, 24), c.Size);
    }

    [Fact]
    public void ReorderGroups_MirrorsTheFootersAndUndoes()
    {
        Panel.AddSection(SectionType.GroupHeader);
        Panel.AddSection(SectionType.GroupHeader);
        // The headers are passed in their new outer-to-inner order, and the footers must follow in
        // mirror order. Both Undo and Redo must leave the bands stacked.
        _ud.ReOrderGroup(new Section[] { Section("GroupHeader2"), Section("GroupHeader1") });
        Assert.Equal("PageHeader GroupHeader2 GroupHeader1 Detail GroupFooter1 GroupFooter2 PageFooter", Sections());
        _ud.Undo();
        Assert.Equal("PageHeader GroupHeader1 GroupHeader2 Detail GroupFooter2 GroupFooter1 PageFooter", Sections());
        AssertStacked();
        _ud.Redo();
        AssertStacked();
    }

    [Fact]
    public void FormatBorder_IsUndoneAndRedone()
    {
        DesignerSection d = Designer("Detail");
        SelectTool("Label");
        Drag(60, d.BodyTop + 12, 150, d.BodyTop + 42);
        // The label just drawn is selected, so SetBorder applies to it.
        obtaDexControl c = Panel.SelectionUI.ControlSelected;
        Panel.SelectionUI.SetBorder(new Border { BorderTopStyle = BorderLineStyle.Solid });
        _ud.Undo();
        Assert.Equal(BorderLineStyle.None, c.Border.BorderTopStyle);
        _ud.Redo();
        Assert.Equal(BorderLineStyle.Solid, c.Border.BorderTopStyle);
    }

    [Fact]
    public void UndoOfDeletingTheTopControl_PutsItBackOnTop()
    {
        DesignerSection d = Designer("Detail");
        SelectTool("Label");
        Drag(60, d.BodyTop + 12, 150, d.BodyTop + 42);
        SelectTool("Shape");
        Drag(100, d.BodyTop + 24, 200, d.BodyTop + 60);
        // Controls[1] is the shape: drawn last, so it is selected and is the one Delete removes.
        // Undo must put it back at index 1, after the label.
        obtaDexControl top = d.Section.Controls[1];
        Key(Keys.Delete);
        _ud.Undo();
        Assert.Same(top, d.Section.Controls[1]);
    }

    [Fact]
    public void DeletingACrossSectionBox_IsUndone()
    {
        DesignerSection ph = Designer("PageHeader"), d = Designer("Detail");
        SelectTool("CrossSectionBox");
        // A drag from the page header's body into Detail's gives a CrossSectionBox. It is kept in
        // the report's CrossSectionControls, not in either section's Controls, and it records both
        // sections.
        Drag(60, ph.BodyTop + 12, 150, d.BodyTop + 52);
        CrossSectionBox box = (CrossSectionBox)Assert.Single(_ud.Report.CrossSectionControls.Cast_pm());
        Assert.Same(ph.Section, box.StartSection);
        Assert.Same(d.Section, box.EndSection);
        Panel.Refresh();

        // TranslatePoint.X + 42 hits the box's left edge at section x 42, 20 px into the page
        // header's body.
        Mouse("MouseDown", ph.TranslatePoint.X + 42, ph.BodyTop + 20);
        Mouse("MouseUp", ph.TranslatePoint.X + 42, ph.BodyTop + 20);
        Assert.Same(box, Panel.SelectionUI.ControlSelected);
        Key(Keys.Delete);
        Assert.Empty(_ud.Report.CrossSectionControls.Cast_pm());
        _ud.Undo();
        Assert.Same(box, Assert.Single(_ud.Report.CrossSectionControls.Cast_pm()));

        // A cross-section line drawn straight down on the 6-px grid is added too.
        SelectTool("CrossSectionLine");
        Drag(196, ph.BodyTop + 12, 196, d.BodyTop + 52);
        // Index 1 because the line comes after the restored box.
        Assert.IsType<CrossSectionLine>(_ud.Report.CrossSectionControls.Cast_pm()[1]);
    }
}

static class CollectionExtensions_pm
{
    /// <summary>
    /// Copies a non-generic collection into a list, so Assert.Single, Assert.Empty and indexing can
    /// be used. Every item is cast, so one that isn't an obtaDexControl throws
    /// InvalidCastException.
    /// </summary>
    public static System.Collections.Generic.List<obtaDexControl> Cast_pm(this System.Collections.IEnumerable items)
    {
        var list = new System.Collections.Generic.List<obtaDexControl>();
        foreach (obtaDexControl c in items)
            list.Add(c);
        return list;
    }
}
