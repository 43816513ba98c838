/*
 * Represents a drawn shape on a report page. It is built from a control, copied per record by
 * GetNew, cloned by Clone, and drawn by passing its ShapeData to
 * obtaDexGraphics_zm.RenderShape_zm. Bounds and shape settings are shared with the template unless
 * the record's changed-properties flags say they differ.
 */
using System.Drawing;

namespace DataReports
{
    internal class ShapeField : PageField
    {
        internal ShapeData shapedata;
        internal ShapeInfo Info;

        internal ShapeField()
        {

        }

        internal ShapeField(ref obtaDexControl c)
            : base(ref c)
        {
            var shape = (obtaDexShape)c;
            shapedata = new ShapeData(ref shape);

            Info = new ShapeInfo(ref shape);
            Info.template = this;
        }

        /// <summary>
        /// Shares the template's Info and control. Bounds and shape data are new only when flagged
        /// as changed; otherwise they come from the column bounds for columns after the first, or
        /// from the template.
        /// </summary>
        internal static ShapeField GetNew(ref mainPageField mPField, int colIdx_pm)
        {
            ShapeField ret_zr = new ShapeField();

            ShapeField shapeField = mPField.shpField;
            PropertiesChanged propertieschanged = mPField.propertieschanged;
            obtaDexShape dbShape = shapeField.Info.Shape;

            ret_zr.colIdx = colIdx_pm;
            ret_zr.control = shapeField.control;
            ret_zr.visible = dbShape.Visible;
            ret_zr.border = dbShape.Border;
            ret_zr.Info = shapeField.Info;

            if (propertieschanged.Bound != PropertiesChanged.NoChange)
            {
                ret_zr.bounddata = new BoundData(dbShape.Left, dbShape.Top, dbShape.Width, dbShape.Height, true);
            }
            else
            {
                ret_zr.bounddata = ((colIdx_pm > 0) && (mPField.colBoundData != null))
                    ? mPField.colBoundData[colIdx_pm]
                    : shapeField.bounddata;
            }

            if (propertieschanged.Shape != PropertiesChanged.NoChange)
            {
                ret_zr.shapedata = new ShapeData(ref dbShape);
            }
            else
            {
                ret_zr.shapedata = shapeField.shapedata;
            }

            return ret_zr;
        }

        /// <summary>
        /// The copy gets its own bounds object but shares shape data, Info and SplitInfo.
        /// Visibility and border are read from the control rather than from shField_pm, and IsClone
        /// is left unset.
        /// </summary>
        internal static ShapeField Clone(ref ShapeField shField_pm)
        {
            var ret_zr = new ShapeField();

            ret_zr.colIdx = shField_pm.colIdx;
            ret_zr.control = shField_pm.control;
            ret_zr.bounddata = BoundData.Clone(ref shField_pm.bounddata);
            ret_zr.shapedata = shField_pm.shapedata;
            ret_zr.visible = shField_pm.control.Visible;
            ret_zr.border = shField_pm.control.Border;
            ret_zr.Info = shField_pm.Info;
            ret_zr.SplitInfo = shField_pm.SplitInfo;

            return ret_zr;
        }

        internal static void Render(Graphics g, ShapeField shapeField_pm, RectangleF bound_pm)
        {
            var data = shapeField_pm.shapedata;

            obtaDexGraphics_zm.RenderShape_zm(ref g, bound_pm, data.ShapeStyle, data.BackColor, data.LineColor,
                                                    data.LineStyle, data.LineWeight);
        }
    }
}
