/*
 * Tests the report controls on their own and through the engine's per-row copies. Theories pass in
 * a fresh control and a setter action, then check the change events it raises, its geometry after
 * conversion to inches, check-box and picture layout, border drawing, the design-time margin
 * converter and the string-list editor. The engine tests build a mainPageField from a control
 * already converted to inches, then read new row copies through each field type's GetNew to see a
 * later change arrive there. Several tests paint into in-memory bitmaps and compare single pixels,
 * so they need working GDI+ drawing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using DataReports;
using Xunit;

namespace DataReports.Tests
{
    public class ControlTests
    {
        // ---- setters raise the property group the engine's per-row copies listen to ----

        public static IEnumerable<object[]> Changes()
        {
            // Each row holds a new control, one setter call, and the property, change group and
            // boxed value the event should carry. The check-box row is reported under
            // TextAlign_zm, not under a property of its own, and the cross-section row sets
            // LineStyle through the CrossSectionControl type.
            yield return Row(new obtaDexTextBox(), c => ((obtaDexTextBox)c).Size = new SizeF(30, 40), Properties_zm.Size_zm, PropertyChangeType.Bound, new SizeF(30, 40));
            yield return Row(new obtaDexTextBox(), c => ((obtaDexTextBox)c).OutputFormat = "N2", Properties_zm.OutputFormat_zm, PropertyChangeType.TextFormat, "N2");
            yield return Row(new obtaDexLine(), c => ((obtaDexLine)c).LineWeight = 3f, Properties_zm.LineWeight_zm, PropertyChangeType.Line, 3f);
            yield return Row(new obtaDexPicture(), c => ((obtaDexPicture)c).BackColor = Color.Red, Properties_zm.BackColor_zm, PropertyChangeType.Image, Color.Red);
            yield return Row(new obtaDexShape(), c => ((obtaDexShape)c).Style = ShapeStyle.Ellipse, Properties_zm.ShapeStyle_zm, PropertyChangeType.Shape, ShapeStyle.Ellipse);
            yield return Row(new obtaDexCheckBox(), c => ((obtaDexCheckBox)c).CheckAlignment = ContentAlignment.TopRight, Properties_zm.TextAlign_zm, PropertyChangeType.Check, ContentAlignment.TopRight);
            yield return Row(new CrossSectionLine(), c => ((CrossSectionControl)c).LineStyle = LineStyle.Dot, Properties_zm.LineStyle_zm, PropertyChangeType.CrossSection, LineStyle.Dot);
            yield return Row(new obtaDexRichText(), c => ((obtaDexRichText)c).ForeColor = Color.Blue, Properties_zm.ForeColor_zm, PropertyChangeType.Color, Color.Blue);
        }

        /// <summary>
        /// Packs the five theory arguments in the order of the test method's parameters, because
        /// MemberData hands them over by position.
        /// </summary>
        private static object[] Row(obtaDexControl c, Action<obtaDexControl> change, Properties_zm p, PropertyChangeType t, object newValue)
        {
            return new object[] { c, change, p, t, newValue };
        }

        [Theory]
        [MemberData(nameof(Changes))]
        public void Setter_raises_its_group_with_the_boxed_new_value(obtaDexControl c, Action<obtaDexControl> change, Properties_zm property, PropertyChangeType type, object newValue)
        {
            // Records every event as a tuple, so the assertion checks the property, the group and
            // the value together.
            var seen = new List<(Properties_zm, PropertyChangeType, object)>();
            c.OnPropertyChanged += (s, e) => seen.Add((e.Property, e.Type, e.NewValue));

            change(c);
            // The second call sets the same value, so `seen` must still hold exactly one entry.
            change(c); // an equal value raises nothing

            // The expected array and the list are compared item by item. The boxed value is
            // compared with Equals, so a SizeF or Color with equal fields matches.
            Assert.Equal(new[] { (property, type, newValue) }, seen);
        }

        [Fact]
        public void Moving_a_line_moves_both_end_points_and_keeps_its_direction()
        {
            // The line runs from (50,10) to (20,40), so Left is 20 and Width is 30, and X1 is the
            // right-hand end.
            var line = new obtaDexLine { X1 = 50, Y1 = 10, X2 = 20, Y2 = 40 };
            var seen = new List<Properties_zm>();
            // Every event from a line's position setters must belong to the LineBase group.
            line.OnPropertyChanged += (s, e) => { Assert.Equal(PropertyChangeType.LineBase, e.Type); seen.Add(e.Property); };

            // Left 0 moves both ends by -20, to X1 30 and X2 0, and raises X1_zm and then X2_zm.
            // Width 10 then moves only the right-hand end, from 30 to 10, and raises X1_zm again.
            // X1 stays to the right of X2.
            line.Left = 0;
            line.Width = 10;

            Assert.Equal(new[] { 10f, 10f, 0f, 40f }, new[] { line.X1, line.Y1, line.X2, line.Y2 });
            Assert.Equal(new[] { Properties_zm.X1_zm, Properties_zm.X2_zm, Properties_zm.X1_zm }, seen.ToArray());
        }

        [Fact]
        public void ConvertToInch_divides_once()
        {
            // At 96 units per inch, 96, 192 and 288 become 1, 2 and 3. The second call must leave
            // these values as they are.
            var line = new obtaDexLine { X1 = 96, Y1 = 192, X2 = 288, Y2 = 192 };
            line.ConvertToInch_zm();
            line.ConvertToInch_zm();
            Assert.Equal(new[] { 1f, 2f, 3f, 2f }, new[] { line.X1, line.Y1, line.X2, line.Y2 });

            // The box goes from (48,96) and 192 by 24 to (0.5,1) and 2 by 0.25 inch.
            var box = new obtaDexTextBox { Location = new PointF(48, 96), Size = new SizeF(192, 24) };
            box.ConvertToInch_zm();
            box.ConvertToInch_zm();
            Assert.Equal(new RectangleF(0.5f, 1f, 2f, 0.25f), box.Bounds);
        }

        // ---- check-box layout follows CheckAlignment and the control's units ----

        [Theory]
        [InlineData(ContentAlignment.MiddleLeft, 2, 14, 16, 84)]
        [InlineData(ContentAlignment.BottomRight, 86, 26, 0, 84)]
        [InlineData(ContentAlignment.TopCenter, 44, 2, 0, 100)]
        public void Check_box_layout_places_box_and_caption(ContentAlignment a, float boxX, float boxY, float textX, float textW)
        {
            // The box is 12 by 12 with a 2-unit inset. MiddleLeft puts it at x 2 and y (40-12)/2 =
            // 14, with the caption from 16 across 84. BottomRight puts it at 100-12-2 = 86 and
            // 40-12-2 = 26, with the caption from 0 across 84. TopCenter puts it at (100-12)/2 =
            // 44 and 2, with the caption across the full 100.
            var cbx = new obtaDexCheckBox { Size = new SizeF(100, 40), CheckAlignment = a };
            Assert.Equal(new RectangleF(boxX, boxY, 12, 12), cbx.CheckLayout_zm);
            Assert.Equal(new RectangleF(textX, 0, textW, 40), cbx.StringLayout_zm);

            // After conversion both layouts are in inches, so 2 becomes 2/96, compared to 4
            // decimals.
            cbx.ConvertToInch_zm();
            Assert.Equal(boxX / 96, cbx.CheckLayout_zm.X, 4);
            Assert.Equal(12f / 96, cbx.CheckLayout_zm.Width, 4);
        }

        [Fact]
        public void Collection_sorts_by_top_stably_and_by_index()
        {
            // a and c share top 20 and b is above them at 10.
            var a = new obtaDexLabel("a") { Top = 20 };
            var b = new obtaDexLabel("b") { Top = 10 };
            var c = new obtaDexLabel("c") { Top = 20 };
            var coll = new obtaDexControlCollection();
            coll.Add(a); coll.Add(b); coll.Add(c);
            // Indexes are set from the collection before either sort runs.
            coll.SetIndex();

            // SortByTop returns a new array: b first, then a before c in the order they were
            // added, since their tops are equal.
            coll.SortByTop(out obtaDexControl[] sorted);
            Assert.Equal(new[] { b, a, c }, sorted);

            // SortByIndex reorders the collection itself. The expected b, c, a means that index 5
            // is above those SetIndex gave the other two.
            a.Index = 5;
            coll.SortByIndex();
            Assert.Equal(new obtaDexControl[] { b, c, a }, new[] { coll[0], coll[1], coll[2] });
        }

        // ---- picture placement; Border sides ----

        [Theory]
        [InlineData(SizeMode.Clip, "BottomRight", 35, 5)]
        [InlineData(SizeMode.Zoom, "TopLeft", 20, 1)]
        public void Picture_is_aligned_and_sized(SizeMode mode, string align, int inside, int outside)
        {
            // A 10 by 5 red image is drawn onto a 40 by 40 white page. With Clip at BottomRight it
            // fills x 30 to 40 and y 35 to 40, so (35,37) is red and (5,5) stays white. With Zoom
            // it is scaled to 40 by 20, so (20,20) is red and (1,1) stays white.
            using (var img = new Bitmap(10, 5))
            using (var page = new Bitmap(40, 40))
            using (var g = Graphics.FromImage(page))
            {
                // Pins the image's resolution, so its drawn size does not depend on the machine's
                // default bitmap resolution.
                img.SetResolution(96, 96);
                using (var gi = Graphics.FromImage(img)) gi.Clear(Color.Red);
                g.Clear(Color.White);
                Image image = img;
                // The image goes in by ref and the target rectangle is the whole page. The
                // alignment arrives as its name from InlineData and is parsed to the enum here.
                new obtaDexPicture().Render_zm(g, new RectangleF(0, 0, 40, 40), ref image, null,
                    (PictureAlignment)Enum.Parse(typeof(PictureAlignment), align), mode, Color.Transparent);

                // Clip: 10x5 in the bottom-right corner. Zoom: 40x20 centred vertically.
                Assert.Equal(Color.Red.ToArgb(), page.GetPixel(inside, mode == SizeMode.Zoom ? 20 : 37).ToArgb());
                Assert.Equal(Color.White.ToArgb(), page.GetPixel(outside, outside).ToArgb());
            }
        }

        [Fact]
        public void Border_draws_only_sides_with_a_style_and_a_colour()
        {
            // The top is Solid with no colour set, the left has no style, the right is Solid but
            // Transparent, and the bottom is red ThickSolid. Only the top and the bottom must
            // show.
            var border = new Border
            {
                BorderTopStyle = BorderLineStyle.Solid,
                BorderLeftStyle = BorderLineStyle.None,
                BorderRightStyle = BorderLineStyle.Solid,
                BorderRightColor = Color.Transparent,
                BorderBottomStyle = BorderLineStyle.ThickSolid,
                BorderBottomColor = Color.Red,
            };
            using (var bmp = new Bitmap(40, 40))
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                // The rectangle's edges lie at 5 and 35. Each pixel below sits on one edge: the
                // top in black, the left and right still white, the bottom in red.
                border.Render(g, new RectangleF(5, 5, 30, 30));
                Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(20, 5).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(5, 20).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(35, 20).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(20, 35).ToArgb());
            }
        }

        // ---- margins shown in the report's units ----

        public class RootDesigner : ComponentDesigner, IRootDesigner
        {
            /// <summary>
            /// Just enough of a root designer for DesignSurface to load CentimetreReport as its
            /// root component. GetView returns null because no view is shown.
            /// </summary>
            public ViewTechnology[] SupportedTechnologies => new[] { ViewTechnology.Default };
            public object GetView(ViewTechnology t) => null;
        }

        [Designer(typeof(RootDesigner), typeof(IRootDesigner))]
        public class CentimetreReport : Component
        {
            /// <summary>
            /// The root component exposes only ReportUnits, as Centimeter. The converter must read
            /// it through the services of the hosting surface.
            /// </summary>
            public ReportUnits ReportUnits => ReportUnits.Centimeter;
        }

        private class HostContext : ITypeDescriptorContext
        {
            /// <summary>
            /// Null in the inch case, so every service lookup returns null there.
            /// </summary>
            public IServiceProvider Services;
            public IContainer Container => null;
            public object Instance => null;
            public PropertyDescriptor PropertyDescriptor => null;
            /// <summary>
            /// Forwards service requests to the design surface, through which the converter reaches
            /// the designed root.
            /// </summary>
            public object GetService(Type t) => Services?.GetService(t);
            public bool OnComponentChanging() => true;
            public void OnComponentChanged() { }
        }

        [Theory]
        [InlineData(true, "2.54 cm")]
        [InlineData(false, "1 in")]
        public void Margin_is_shown_and_read_in_the_designed_report_units(bool centimetres, string text)
        {
            // No surface is created in the inch case. A using on a null reference disposes
            // nothing.
            using (var surface = centimetres ? new DesignSurface(typeof(CentimetreReport)) : null)
            {
                var ctx = new HostContext { Services = surface };
                var conv = new TypeConverterMargin_zm();
                // One unit converts to "2.54 cm" on the centimetre surface and to "1 in" without
                // one.
                Assert.Equal(text, conv.ConvertTo(ctx, System.Globalization.CultureInfo.InvariantCulture, 1f, typeof(string)));
                // Parsing the shown text must give 1 again within 4 decimals, so the stored margin
                // stays in inches whichever unit is shown.
                Assert.Equal(1f, (float)conv.ConvertFrom(ctx, System.Globalization.CultureInfo.InvariantCulture, text), 4);
            }
        }

        // ---- string[] editor ----

        private class FakeListDialog : IListEditorDialog
        {
            /// <summary>
            /// Keeps the caption the editor set, for the assertion that it names the edited
            /// property.
            /// </summary>
            public string CaptionSeen;
            public DialogResult Result;
            public string Caption { set { CaptionSeen = value; } }
            public string[] ListData { get; set; }
            /// <summary>
            /// Replaces the list only when the result is OK, like a dialog whose edits are thrown
            /// away on Cancel.
            /// </summary>
            public DialogResult ShowDialogEx() { if (Result == DialogResult.OK) ListData = new[] { "System.Data.dll" }; return Result; }
        }

        private class GridContext : ITypeDescriptorContext, IServiceProvider
        {
            public IContainer Container => null;
            public object Instance => new object();
            /// <summary>
            /// Makes the edited property Margins.Left, whose name the editor's caption must end
            /// with.
            /// </summary>
            public PropertyDescriptor PropertyDescriptor => TypeDescriptor.GetProperties(typeof(Margins))["Left"];
            public object GetService(Type t) => null;
            public bool OnComponentChanging() => true;
            public void OnComponentChanged() { }
        }

        [Theory]
        [InlineData(DialogResult.OK)]
        [InlineData(DialogResult.Cancel)]
        public void List_editor_returns_the_edited_list_only_on_OK(DialogResult result)
        {
            var dlg = new FakeListDialog { Result = result };
            var old = new[] { "a.dll" };
            // The dialog is held in a static field, so the test sets it here and clears it in
            // finally for the tests that follow.
            UITypeEditorList.frmListEditor = dlg;
            try
            {
                var ctx = new GridContext();
                object edited = new UITypeEditorList().EditValue(ctx, ctx, old);
                // On OK the editor returns the dialog's new list. On Cancel it returns the same
                // old array.
                Assert.Equal(result == DialogResult.OK ? new[] { "System.Data.dll" } : old, edited);
                Assert.EndsWith("Left", dlg.CaptionSeen);
            }
            finally
            {
                UITypeEditorList.frmListEditor = null;
            }
        }

        [Fact]
        public void List_editor_form_keeps_one_trimmed_item_per_non_blank_line()
        {
            using (var form = new frmUIListEditor())
            {
                // Items go in through the setter with padding and an empty entry. They come back
                // trimmed, with the blank one dropped.
                form.ListData = new[] { " System.dll ", "", "System.Xml.dll" };
                Assert.Equal(new[] { "System.dll", "System.Xml.dll" }, form.ListData);
            }
        }

        // ---- themed button ----

        private class HoverButton : obtaDexButton
        {
            /// <summary>
            /// A subclass gives the test access to the protected mouse and paint handlers.
            /// </summary>
            public HoverButton() : base("b", "tip", new Size(24, 24)) { }
            public Bitmap PaintHovered()
            {
                // A move to (5,5), inside the 24 by 24 button, puts it into its hovered state
                // before it is painted.
                OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, 5, 5, 0));
                var bmp = new Bitmap(24, 24);
                using (var g = Graphics.FromImage(bmp))
                    OnPaint(new PaintEventArgs(g, ClientRectangle));
                return bmp;
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Hovered_button_uses_the_theme_unless_its_colours_are_empty(bool themed)
        {
            var table = new UIColorTable();
            // The Office 2007 scheme fills the theme's colours. The default scheme leaves the ones
            // this check depends on empty.
            if (themed) table.SchemeOffice2007(); else table.SchemeDefault();
            using (var button = new HoverButton { ColorTable = table, ControlStyle = FlatStyle.Standard, ColorSelected = Color.Lime })
            using (Bitmap bmp = button.PaintHovered())
            {
                // With a theme the hovered fill comes from the table. Without one it falls back to
                // the button's own ColorSelected.
                Color expected = themed ? table.m_ItemHotBackground : Color.Lime;
                // The sample is near the top middle of the button.
                Color got = bmp.GetPixel(12, 2);
                // A summed channel difference below 30 lets shading near the edge pass.
                Assert.True(Math.Abs(got.R - expected.R) + Math.Abs(got.G - expected.G) + Math.Abs(got.B - expected.B) < 30, got + " vs " + expected);
            }
        }

        // ---- through the engine: per-row copies; slips of the page fields and the barcode control ----

        public static IEnumerable<object[]> RunTimeChanges()
        {
            // control, a change a script makes during generation, the change undone
            yield return Case(new obtaDexTextBox { Size = new SizeF(96, 24) }, c => ((obtaDexTextBox)c).ForeColor = Color.Red, c => ((obtaDexTextBox)c).ForeColor = Color.Black);
            // X2 of 96 becomes 1 inch after conversion. The change moves it to 2 and the undo sets
            // 1 again.
            yield return Case(new obtaDexLine { X2 = 96 }, c => ((obtaDexLine)c).X2 = 2f, c => ((obtaDexLine)c).X2 = 1f);
            yield return Case(new obtaDexShape { Size = new SizeF(96, 48) }, c => ((obtaDexShape)c).Style = ShapeStyle.Ellipse, c => ((obtaDexShape)c).Style = ShapeStyle.Rectangle);
            // Moving the check to the right changes CheckBound in the row copy. MiddleLeft then
            // restores the layout from setup.
            yield return Case(new obtaDexCheckBox { Size = new SizeF(96, 24) }, c => ((obtaDexCheckBox)c).CheckAlignment = ContentAlignment.MiddleRight, c => ((obtaDexCheckBox)c).CheckAlignment = ContentAlignment.MiddleLeft);
        }

        private static object[] Case(obtaDexControl c, Action<obtaDexControl> change, Action<obtaDexControl> back)
        {
            return new object[] { c, change, back };
        }

        /// <summary>
        /// The changed property as the next row's copy holds it.
        /// </summary>
        private static object RowCopy(mainPageField m)
        {
            // Reads the changed property from a new copy of row 0, taking the copy's type from the
            // control type recorded in the field. The default branch serves the check box.
            switch (m.cType)
            {
                case ControlType.TextBox: return TextBoxField.GetNew(ref m, 0).colordata.ForeColor;
                case ControlType.Line: return LineField.GetNew(ref m, 0).linebasedata.X2;
                case ControlType.Shape: return ShapeField.GetNew(ref m, 0).shapedata.ShapeStyle;
                default: return CheckBoxField.GetNew(ref m, 0).checkdata.CheckBound;
            }
        }

        [Theory]
        [MemberData(nameof(RunTimeChanges))]
        public void Run_time_change_reaches_the_row_copies_until_it_is_undone(obtaDexControl c, Action<obtaDexControl> change, Action<obtaDexControl> back)
        {
            // Converts first, so the main field and every row copy hold inches, as the changes in
            // the cases expect.
            c.ConvertToInch_zm();
            mainPageField m = null;
            // Picks the setup call that matches the control kind and fills m, which starts as
            // null.
            switch (c.Type)
            {
                case ControlType.TextBox: mainPageField.SetMainTextField(ref m, ref c); break;
                case ControlType.Line: mainPageField.SetMainLine(ref m, ref c); break;
                case ControlType.Shape: mainPageField.SetMainShape(ref m, ref c); break;
                default: mainPageField.SetMainCheck(ref m, ref c); break;
            }
            object before = RowCopy(m);

            change(c);
            // A change made after setup must show up in copies made afterwards.
            Assert.NotEqual(before, RowCopy(m));

            back(c);
            // Undoing the change must give back exactly the first copy's value.
            Assert.Equal(before, RowCopy(m));
        }

        [Fact]
        public void Lines_in_later_columns_are_shifted_by_the_column_width()
        {
            // After conversion the line runs from x 1 to x 2 inches.
            obtaDexControl c = new obtaDexLine { X1 = 96, Y1 = 0, X2 = 192, Y2 = 0 };
            c.ConvertToInch_zm();
            mainPageField m = null;
            mainPageField.SetMainLine(ref m, ref c);
            // Three columns of 2.5 inches each. Column 2 is shifted by 2 times 2.5, so its X1 is 1
            // + 5 = 6.
            m.SetMutliColBounds(3, 2.5f);

            Assert.Equal(6f, LineField.GetNew(ref m, 2).linebasedata.X1);
        }

        [Fact]
        public void Design_view_paints_the_bound_fields_text()
        {
            // The barcode is bound to a field holding "AB", while its own CodeText is "XYZW".
            var field = new obtaDexField("bc.X", new obtaDexField("X", -1, TypeCode.String, false)) { Value = "AB" };
            var bound = new obtaDexBarcode { CodeText = "XYZW" };
            bound.Field = field;
            // Both bitmaps must match pixel for pixel. The bound barcode therefore paints the
            // field's "AB" in design view, and not its own text.
            using (Bitmap expected = PaintBarcode(new obtaDexBarcode { CodeText = "AB" }))
            using (Bitmap got = PaintBarcode(bound))
                for (int x = 0; x < got.Width; x++)
                    for (int y = 0; y < got.Height; y++)
                        Assert.Equal(expected.GetPixel(x, y), got.GetPixel(x, y));
        }

        private static Bitmap PaintBarcode(obtaDexBarcode bc)
        {
            var bmp = new Bitmap(300, 100);
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                // Paints through OnPaint_zm with no sender, onto a white 300 by 100 bitmap.
                bc.OnPaint_zm(null, new PaintEventArgs(g, new Rectangle(0, 0, 300, 100)));
            }
            return bmp;
        }
    }
}
