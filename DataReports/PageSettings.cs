/*
 * Holds a report's paper size, orientation and margins. Setting PaperKind to one of the kinds in
 * PaperInfos overwrites PaperWidth and PaperHeight with that paper's portrait size, while
 * Orientation only decides which of the two runs across the page when GetReportWidth computes the
 * usable width. The class expands in property grids, and its properties carry the report's XML
 * serialization attribute.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;

namespace DataReports
{
    /// <summary>
    /// Paper and margins of a report. PaperWidth and PaperHeight are the portrait size in
    /// hundredths of an inch; margins are in inches.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PageSettings
    {
        /// <summary>Size of a standard paper kind.</summary>
        public class PaperInfo
        {
            private SizeF _sizeInInch_pm;

            public PaperInfo(float widthInInch, float heightInInch)
            {
                _sizeInInch_pm = new SizeF(widthInInch, heightInInch);
            }

            public SizeF SizeInInch { get { return _sizeInInch_pm; } }
        }

        /// <summary>
        /// Portrait sizes in inches per supported kind; a kind missing here, Custom included,
        /// leaves the size untouched when set.
        /// </summary>
        public static readonly Dictionary<PaperKind, PaperInfo> PaperInfos = new Dictionary<PaperKind, PaperInfo>
        {
            { PaperKind.Letter, new PaperInfo(8.5f, 11f) },
            { PaperKind.Legal, new PaperInfo(8.5f, 14f) },
            { PaperKind.Executive, new PaperInfo(7.25f, 10.5f) },
            { PaperKind.Statement, new PaperInfo(5.5f, 8.5f) },
            { PaperKind.Tabloid, new PaperInfo(11f, 17f) },
            { PaperKind.Ledger, new PaperInfo(17f, 11f) },
            { PaperKind.Folio, new PaperInfo(8.5f, 13f) },
            { PaperKind.A3, new PaperInfo(11.69f, 16.54f) },
            { PaperKind.A4, new PaperInfo(8.27f, 11.69f) },
            { PaperKind.A5, new PaperInfo(5.83f, 8.27f) },
            { PaperKind.B4, new PaperInfo(10.12f, 14.33f) },
            { PaperKind.B5, new PaperInfo(7.17f, 10.12f) },
            { PaperKind.Number10Envelope, new PaperInfo(4.13f, 9.5f) },
            { PaperKind.DLEnvelope, new PaperInfo(4.33f, 8.66f) },
            { PaperKind.C5Envelope, new PaperInfo(6.38f, 9.02f) },
        };

        private Margins _margins_pm;
        private PageOrientation _orientation_pm;
        private PaperKind _paperKind_pm;
        private float _paperWidth_pm;
        private float _paperHeight_pm;

        public PageSettings()
        {
            _margins_pm = new Margins();
            _orientation_pm = PageOrientation.Portrait;
            // Set through the property, after the margins exist, so the A4 size of 827 by 1169 is
            // filled in as well.
            PaperKind = PaperKind.A4;
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Margins Margins
        {
            get { return _margins_pm; }
            set { _margins_pm = value; }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        public PageOrientation Orientation
        {
            get { return _orientation_pm; }
            // Orientation does not swap the stored sizes; readers such as GetReportWidth pick the
            // dimension that runs across.
            set { _orientation_pm = value; }
        }

        /// <summary>
        /// A standard kind sets the paper size; Custom keeps the size as it is.
        /// </summary>
        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        public PaperKind PaperKind
        {
            get { return _paperKind_pm; }
            set
            {
                _paperKind_pm = value;
                PaperInfo info_pm;
                if (PaperInfos.TryGetValue(value, out info_pm))
                {
                    // Inches become hundredths, rounded: A4's 8.27 by 11.69 gives 827 by 1169,
                    // Letter 850 by 1100.
                    _paperWidth_pm = (float)Math.Round(info_pm.SizeInInch.Width * 100f);
                    _paperHeight_pm = (float)Math.Round(info_pm.SizeInInch.Height * 100f);
                }
            }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        public float PaperWidth
        {
            get { return _paperWidth_pm; }
            // Setting a size directly leaves PaperKind as it was; a later assignment of a listed
            // kind overwrites the size.
            set { _paperWidth_pm = value; }
        }

        [XmlSerializeAttribute_zm(XmlSerializationVisibility_zm.Visible_zm)]
        public float PaperHeight
        {
            get { return _paperHeight_pm; }
            set { _paperHeight_pm = value; }
        }

        /// <summary>
        /// Printable width (paper across, as oriented, less the side margins) in 96-dpi pixels.
        /// </summary>
        public float GetReportWidth()
        {
            // Landscape turns the portrait height into the width across.
            float across_pm = _orientation_pm == PageOrientation.Landscape ? _paperHeight_pm : _paperWidth_pm;
            // Hundredths to inches, less both side margins, times 96: A4 portrait with 1-inch
            // margins gives (8.27 - 2) * 96 = 601.92, landscape (11.69 - 2) * 96 = 930.24.
            return (across_pm / 100f - _margins_pm.Left - _margins_pm.Right) * 96f;
        }

        public override string ToString()
        {
            // The kind's name is the text shown for the collapsed object.
            return _paperKind_pm.ToString();
        }
    }
}
