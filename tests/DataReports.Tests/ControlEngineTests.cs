using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DataReports;
using Xunit;

namespace DataReports.Tests
{
    /// <summary>
    /// Control changes as the engine's per-row copies see them (J11), and the slips of the control
    /// family's page fields and barcode control.
    /// </summary>
    public class ControlEngineTests
    {
        public static IEnumerable<object[]> RunTimeChanges()
        {
            // control, a change a script makes during generation, the change undone
            yield return Case(new obtaDexTextBox { Size = new SizeF(96, 24) }, c => ((obtaDexTextBox)c).ForeColor = Color.Red, c => ((obtaDexTextBox)c).ForeColor = Color.Black);
            yield return Case(new obtaDexLine { X2 = 96 }, c => ((obtaDexLine)c).X2 = 2f, c => ((obtaDexLine)c).X2 = 1f);
            yield return Case(new obtaDexShape { Size = new SizeF(96, 48) }, c => ((obtaDexShape)c).Style = ShapeStyle.Ellipse, c => ((obtaDexShape)c).Style = ShapeStyle.Rectangle);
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
            c.ConvertToInch_zm();
            mainPageField m = null;
            switch (c.Type)
            {
                case ControlType.TextBox: mainPageField.SetMainTextField(ref m, ref c); break;
                case ControlType.Line: mainPageField.SetMainLine(ref m, ref c); break;
                case ControlType.Shape: mainPageField.SetMainShape(ref m, ref c); break;
                default: mainPageField.SetMainCheck(ref m, ref c); break;
            }
            object before = RowCopy(m);

            change(c);
            Assert.NotEqual(before, RowCopy(m));

            back(c);
            Assert.Equal(before, RowCopy(m));
        }

        [Fact]
        public void Lines_in_later_columns_are_shifted_by_the_column_width()
        {
            obtaDexControl c = new obtaDexLine { X1 = 96, Y1 = 0, X2 = 192, Y2 = 0 };
            c.ConvertToInch_zm();
            mainPageField m = null;
            mainPageField.SetMainLine(ref m, ref c);
            m.SetMutliColBounds(3, 2.5f);

            Assert.Equal(6f, LineField.GetNew(ref m, 2).linebasedata.X1);
        }

        [Fact]
        public void Code_text_changes_are_raised_as_BarText()
        {
            var bc = new obtaDexBarcode();
            var seen = new List<PropertyChangeType>();
            bc.OnPropertyChanged += (s, e) => seen.Add(e.Type);

            bc.CodeTextVisible = true;
            bc.CodeTextSpace = 1f;

            Assert.Equal(new[] { PropertyChangeType.BarText, PropertyChangeType.BarText }, seen.ToArray());
        }

        [Fact]
        public void Design_view_draws_a_high_dpi_barcode_at_its_printed_size()
        {
            var bc = new obtaDexBarcode { AutoSize = false, DpiX = 300, DpiY = 300, CodeText = "ABC", Width = 500, Height = 100 };
            int printedWidth;
            using (Bitmap b = new Barcodes.Code39ExtendedGraphics().SaveAsBitmap("ABC", 300, 300))
                printedWidth = (int)(b.Width / 300f * 96);
            using (var bmp = new Bitmap(600, 120))
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                bc.OnPaint_zm(null, new PaintEventArgs(g, new Rectangle(0, 0, 600, 120)));
                int right = 0;
                for (int x = 0; x < 600; x++)
                    for (int y = 0; y < 100; y++)
                        if (bmp.GetPixel(x, y).R < 128) right = x;
                Assert.InRange(right, printedWidth / 2, printedWidth); // bars end inside the 96-dpi size (before: ~3x wider)
            }
        }
    }
}
