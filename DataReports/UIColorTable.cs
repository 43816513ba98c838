/*
 * Holds one set of public Color fields that describe how a bar and its items are painted. The
 * fields cover the bar background, separators, item text, and the background, border and text for
 * checked, disabled, hot and pressed items. Each Scheme method overwrites all nineteen colour
 * fields with a fixed palette, and no method reads the current values, so the last scheme called
 * wins. The constructor marks the style as StyleManagerControlled and loads the olive green 2003
 * palette. Style is only stored; nothing in this class reads it.
 */
using System.Drawing;

namespace DataReports
{
    public class UIColorTable
    {
        // Fields
        private UIStyle _style_pm;
        /// <summary>
        /// The colour fields are public and can be written directly. Changing one after a scheme
        /// call alters only that slot until the next scheme call replaces every slot.
        /// </summary>
        public Color m_BarBackground;
        public Color m_BarBackground2;
        public Color m_ItemCheckedBackground;
        public Color m_ItemCheckedBackground2;
        public Color m_ItemCheckedBorder;
        public Color m_ItemCheckedText;
        public Color m_ItemDisabledBackground;
        public Color m_ItemDisabledText;
        public Color m_ItemHotBackground;
        public Color m_ItemHotBackground2;
        public Color m_ItemHotBorder;
        public Color m_ItemHotText;
        public Color m_ItemPressedBackground;
        public Color m_ItemPressedBackground2;
        public Color m_ItemPressedBorder;
        public Color m_ItemPressedText;
        public Color m_ItemSeparator;
        public Color m_ItemSeparatorShade;
        public Color m_ItemText;

        public UIColorTable()
        {
            // Storing the style loads no palette. Changing Style later does not switch schemes, so
            // a caller that wants a different look must also call a Scheme method.
            this._style_pm = UIStyle.StyleManagerControlled;
            // Olive green 2003 is the starting palette. To begin from another, call a different
            // Scheme method after construction; since each one assigns every colour field, nothing
            // from this default survives.
            this.SchemeXpOliveGreen2003();
        }

        // Properties
        public UIStyle Style
        {
            get { return this._style_pm; }
            set { this._style_pm = value; }
        }

        // Methods
        public void SchemeDefault()
        {
            // Clears every slot to Color.Empty, so no palette colour remains. Code reading the
            // fields can tell an unset slot by IsEmpty rather than by comparing colour components.
            this.m_BarBackground = Color.Empty;
            this.m_BarBackground2 = Color.Empty;
            this.m_ItemCheckedBackground = Color.Empty;
            this.m_ItemCheckedBackground2 = Color.Empty;
            this.m_ItemCheckedBorder = Color.Empty;
            this.m_ItemCheckedText = Color.Empty;
            this.m_ItemDisabledBackground = Color.Empty;
            this.m_ItemDisabledText = Color.Empty;
            this.m_ItemHotBackground = Color.Empty;
            this.m_ItemHotBackground2 = Color.Empty;
            this.m_ItemHotBorder = Color.Empty;
            this.m_ItemHotText = Color.Empty;
            this.m_ItemPressedBackground = Color.Empty;
            this.m_ItemPressedBackground2 = Color.Empty;
            this.m_ItemPressedBorder = Color.Empty;
            this.m_ItemPressedText = Color.Empty;
            this.m_ItemSeparator = Color.Empty;
            this.m_ItemSeparatorShade = Color.Empty;
            this.m_ItemText = Color.Empty;
        }

        public void SchemeOffice2007()
        {
            // This scheme builds its colours through Helper.GetColor with a packed integer, unlike
            // the XP schemes, which use FromArgb. Its text slots take a fixed GetColor value
            // rather than SystemColors.ControlText, so they do not follow the system colour
            // settings.
            this.m_BarBackground = Helper.GetColor(0xe3efff);
            this.m_BarBackground2 = Helper.GetColor(0xa9cefe);
            this.m_ItemCheckedBackground = Helper.GetColor(0xfcd578);
            this.m_ItemCheckedBackground2 = Helper.GetColor(0xfbc84f);
            this.m_ItemCheckedBorder = Helper.GetColor(0xbb5503);
            this.m_ItemCheckedText = Helper.GetColor(0);
            this.m_ItemDisabledBackground = Color.Empty;
            this.m_ItemDisabledText = Helper.GetColor(0x8d8d8d);
            this.m_ItemHotBackground = Helper.GetColor(0xfff5cc);
            this.m_ItemHotBackground2 = Helper.GetColor(0xffdb75);
            this.m_ItemHotBorder = Helper.GetColor(0xffbd69);
            this.m_ItemHotText = Helper.GetColor(0);
            this.m_ItemPressedBackground = Helper.GetColor(0xfc973d);
            this.m_ItemPressedBackground2 = Helper.GetColor(0xffb85e);
            this.m_ItemPressedBorder = Helper.GetColor(0xfb8c3c);
            this.m_ItemPressedText = Helper.GetColor(0);
            // The FromArgb(alpha, baseColor) overload keeps the base colour's red, green and blue
            // and replaces only its alpha. Here 80 out of 255 leaves the separator about 31
            // percent opaque, while 250 on the next line keeps the shade nearly solid.
            this.m_ItemSeparator = Color.FromArgb(80, Helper.GetColor(0x9ac6ff));
            this.m_ItemSeparatorShade = Color.FromArgb(250, Helper.GetColor(0xffffff));
            this.m_ItemText = Helper.GetColor(0);
        }

        public void SchemeXpBlue()
        {
            // The three-argument FromArgb takes red, green and blue with alpha fixed at 255, and
            // each part must be 0 to 255 or it throws ArgumentException. Borders and text come
            // from SystemColors, so they follow the system colour settings rather than fixed
            // values.
            this.m_BarBackground = Color.FromArgb(0xef, 0xed, 0xde);
            this.m_ItemCheckedBackground = Color.FromArgb(0xe1, 230, 0xe8);
            this.m_ItemCheckedBorder = SystemColors.Highlight;
            this.m_ItemCheckedText = SystemColors.ControlText;
            this.m_ItemDisabledBackground = Color.Empty;
            this.m_ItemDisabledText = SystemColors.ControlDark;
            this.m_ItemHotBackground = Color.FromArgb(0xc1, 210, 0xee);
            this.m_ItemHotBorder = SystemColors.Highlight;
            this.m_ItemHotText = SystemColors.ControlText;
            this.m_ItemPressedBackground = Color.FromArgb(0x98, 0xb5, 0xe2);
            this.m_ItemPressedBorder = SystemColors.Highlight;
            this.m_ItemPressedText = Color.FromArgb(0x49, 0x49, 0x49);
            this.m_ItemSeparator = Color.FromArgb(0xc5, 0xc2, 0xb8);
            this.m_ItemText = SystemColors.ControlText;
            // This flat scheme has no second gradient colours and no separator shade, so it sets
            // those five slots to Empty last. All nineteen are still assigned, so nothing from an
            // earlier scheme is left behind.
            this.m_BarBackground2 = Color.Empty;
            this.m_ItemHotBackground2 = Color.Empty;
            this.m_ItemPressedBackground2 = Color.Empty;
            this.m_ItemCheckedBackground2 = Color.Empty;
            this.m_ItemSeparatorShade = Color.Empty;
        }

        /// <summary>
        /// This scheme has the same layout as SchemeXpBlue, including the bar background and
        /// separator values. Only the checked, hot and pressed fills and the pressed text differ.
        /// </summary>
        public void SchemeXpOliveGreen()
        {
            this.m_BarBackground = Color.FromArgb(0xef, 0xed, 0xde);
            this.m_ItemCheckedBackground = Color.FromArgb(0xea, 0xeb, 0xdf);
            this.m_ItemCheckedBorder = SystemColors.Highlight;
            this.m_ItemCheckedText = SystemColors.ControlText;
            this.m_ItemDisabledBackground = Color.Empty;
            this.m_ItemDisabledText = SystemColors.ControlDark;
            this.m_ItemHotBackground = Color.FromArgb(0xce, 0xd1, 0xc3);
            this.m_ItemHotBorder = SystemColors.Highlight;
            this.m_ItemHotText = SystemColors.ControlText;
            this.m_ItemPressedBackground = Color.FromArgb(0xc9, 0xd0, 0xb8);
            this.m_ItemPressedBorder = SystemColors.Highlight;
            this.m_ItemPressedText = Color.FromArgb(0x66, 0x66, 0x66);
            this.m_ItemSeparator = Color.FromArgb(0xc5, 0xc2, 0xb8);
            this.m_ItemText = SystemColors.ControlText;
            this.m_BarBackground2 = Color.Empty;
            this.m_ItemHotBackground2 = Color.Empty;
            this.m_ItemPressedBackground2 = Color.Empty;
            this.m_ItemCheckedBackground2 = Color.Empty;
            this.m_ItemSeparatorShade = Color.Empty;
        }

        /// <summary>
        /// In this scheme the hot border is a fixed grey, while checked and pressed borders stay on
        /// SystemColors.Highlight. A maintainer who changes the system highlight colour will see
        /// only those two follow it.
        /// </summary>
        public void SchemeXpSilver()
        {
            this.m_BarBackground = Color.FromArgb(0xe5, 0xe4, 0xe8);
            this.m_ItemCheckedBackground = Color.FromArgb(0xe9, 0xea, 0xed);
            this.m_ItemCheckedBorder = SystemColors.Highlight;
            this.m_ItemCheckedText = SystemColors.ControlText;
            this.m_ItemDisabledBackground = Color.Empty;
            this.m_ItemDisabledText = SystemColors.ControlDark;
            this.m_ItemHotBackground = Color.FromArgb(0xc7, 0xc7, 0xca);
            this.m_ItemHotBorder = Color.FromArgb(0xa9, 0xab, 0xb5);
            this.m_ItemHotText = SystemColors.ControlText;
            this.m_ItemPressedBackground = Color.FromArgb(210, 0xd3, 0xd8);
            this.m_ItemPressedBorder = SystemColors.Highlight;
            this.m_ItemPressedText = SystemColors.ControlText;
            this.m_ItemSeparator = Color.FromArgb(0xba, 0xba, 0xbd);
            this.m_ItemText = SystemColors.ControlText;
            this.m_BarBackground2 = Color.Empty;
            this.m_ItemHotBackground2 = Color.Empty;
            this.m_ItemPressedBackground2 = Color.Empty;
            this.m_ItemCheckedBackground2 = Color.Empty;
            this.m_ItemSeparatorShade = Color.Empty;
        }

        /// <summary>
        /// The 2003 schemes give the bar and the checked, hot and pressed states both a first and a
        /// second colour. All three of them share the same checked, hot and pressed fills and
        /// differ in bar colours, borders and separators.
        /// </summary>
        public void SchemeXpBlue2003()
        {
            this.m_BarBackground = Color.FromArgb(0xdf, 0xed, 0xfe);
            this.m_BarBackground2 = Color.FromArgb(0x8e, 0xb3, 0xe7);
            this.m_ItemCheckedBackground = Color.FromArgb(0xff, 0xd5, 0x8c);
            this.m_ItemCheckedBackground2 = Color.FromArgb(0xff, 0xad, 0x55);
            // In this scheme one border colour serves checked, hot and pressed items. To change
            // item borders, all three assignments must change together.
            this.m_ItemCheckedBorder = Color.FromArgb(0, 0, 0x80);
            this.m_ItemCheckedText = SystemColors.ControlText;
            this.m_ItemDisabledBackground = Color.Empty;
            this.m_ItemDisabledText = Color.FromArgb(0x8d, 0x8d, 0x8d);
            this.m_ItemHotBackground = Color.FromArgb(0xff, 0xf4, 0xcc);
            this.m_ItemHotBackground2 = Color.FromArgb(0xff, 0xd0, 0x91);
            this.m_ItemHotBorder = Color.FromArgb(0, 0, 0x80);
            this.m_ItemHotText = SystemColors.ControlText;
            this.m_ItemPressedBackground = Color.FromArgb(0xfe, 0x8e, 0x4b);
            this.m_ItemPressedBackground2 = Color.FromArgb(0xff, 0xcf, 0x8b);
            this.m_ItemPressedBorder = Color.FromArgb(0, 0, 0x80);
            this.m_ItemPressedText = SystemColors.ControlText;
            this.m_ItemSeparator = Color.FromArgb(0x6a, 140, 0xcb);
            this.m_ItemSeparatorShade = Color.FromArgb(0xf1, 0xf9, 0xff);
            this.m_ItemText = SystemColors.ControlText;
        }

        /// <summary>
        /// The constructor loads this scheme, so editing its values changes the look of every new
        /// instance that does not pick another scheme.
        /// </summary>
        public void SchemeXpOliveGreen2003()
        {
            this.m_BarBackground = Color.FromArgb(0xf4, 0xf7, 0xde);
            this.m_BarBackground2 = Color.FromArgb(0xb7, 0xc6, 0x91);
            this.m_ItemCheckedBackground = Color.FromArgb(0xff, 0xd5, 0x8c);
            this.m_ItemCheckedBackground2 = Color.FromArgb(0xff, 0xad, 0x55);
            this.m_ItemCheckedBorder = Color.FromArgb(0x3f, 0x5d, 0x38);
            this.m_ItemCheckedText = SystemColors.ControlText;
            this.m_ItemDisabledBackground = Color.Empty;
            this.m_ItemDisabledText = Color.FromArgb(0x8d, 0x8d, 0x8d);
            this.m_ItemHotBackground = Color.FromArgb(0xff, 0xf4, 0xcc);
            this.m_ItemHotBackground2 = Color.FromArgb(0xff, 0xd0, 0x91);
            this.m_ItemHotBorder = Color.FromArgb(0x3f, 0x5d, 0x38);
            this.m_ItemHotText = SystemColors.ControlText;
            this.m_ItemPressedBackground = Color.FromArgb(0xfe, 0x8e, 0x4b);
            this.m_ItemPressedBackground2 = Color.FromArgb(0xff, 0xcf, 0x8b);
            this.m_ItemPressedBorder = Color.FromArgb(0x3f, 0x5d, 0x38);
            this.m_ItemPressedText = SystemColors.ControlText;
            this.m_ItemSeparator = Color.FromArgb(0x60, 0x80, 0x58);
            // The separator shade repeats the first bar background colour, so the shade line
            // blends into the bar where the gradient starts.
            this.m_ItemSeparatorShade = Color.FromArgb(0xf4, 0xf7, 0xde);
            this.m_ItemText = SystemColors.ControlText;
        }

        /// <summary>
        /// This scheme uses the same checked, hot and pressed fills as the other 2003 schemes but
        /// grey-violet borders. Its separator shade is the named Color.White instead of a FromArgb
        /// value.
        /// </summary>
        public void SchemeXpSilver2003()
        {
            this.m_BarBackground = Color.FromArgb(0xf3, 0xf4, 250);
            this.m_BarBackground2 = Color.FromArgb(0x99, 0x97, 0xb5);
            this.m_ItemCheckedBackground = Color.FromArgb(0xff, 0xd5, 0x8c);
            this.m_ItemCheckedBackground2 = Color.FromArgb(0xff, 0xad, 0x55);
            this.m_ItemCheckedBorder = Color.FromArgb(0x4b, 0x4b, 0x6f);
            this.m_ItemCheckedText = SystemColors.ControlText;
            this.m_ItemDisabledBackground = Color.Empty;
            this.m_ItemDisabledText = Color.FromArgb(0x8d, 0x8d, 0x8d);
            this.m_ItemHotBackground = Color.FromArgb(0xff, 0xf4, 0xcc);
            this.m_ItemHotBackground2 = Color.FromArgb(0xff, 0xd0, 0x91);
            this.m_ItemHotBorder = Color.FromArgb(0x4b, 0x4b, 0x6f);
            this.m_ItemHotText = SystemColors.ControlText;
            this.m_ItemPressedBackground = Color.FromArgb(0xfe, 0x8e, 0x4b);
            this.m_ItemPressedBackground2 = Color.FromArgb(0xff, 0xcf, 0x8b);
            this.m_ItemPressedBorder = Color.FromArgb(0x4b, 0x4b, 0x6f);
            this.m_ItemPressedText = SystemColors.ControlText;
            this.m_ItemSeparator = Color.FromArgb(0x6e, 0x6d, 0x8f);
            this.m_ItemSeparatorShade = Color.White;
            this.m_ItemText = SystemColors.ControlText;
        }

        /// <summary>
        /// Among the item states, only the checked, hot and pressed fills are set, with their
        /// second colours left Empty. Only the bar keeps a second colour, so a bar gradient is
        /// possible but item gradients are not.
        /// </summary>
        public void SchemeXpBlueVS2005()
        {
            this.m_BarBackground = Color.FromArgb(0xfb, 250, 0xf7);
            this.m_BarBackground2 = Color.FromArgb(0xb5, 0xb5, 0x9a);
            this.m_ItemCheckedBackground = Color.FromArgb(0xe1, 230, 0xe8);
            this.m_ItemCheckedBackground2 = Color.Empty;
            this.m_ItemCheckedBorder = Color.FromArgb(0x31, 0x6a, 0xc5);
            this.m_ItemCheckedText = SystemColors.ControlText;
            this.m_ItemDisabledBackground = Color.Empty;
            this.m_ItemDisabledText = Color.FromArgb(180, 0xb1, 0xa3);
            this.m_ItemHotBackground = Color.FromArgb(0xc1, 210, 0xee);
            this.m_ItemHotBackground2 = Color.Empty;
            this.m_ItemHotBorder = Color.FromArgb(0x31, 0x6a, 0xc5);
            this.m_ItemHotText = SystemColors.ControlText;
            this.m_ItemPressedBackground = Color.FromArgb(0x98, 0xb5, 0xe2);
            this.m_ItemPressedBackground2 = Color.Empty;
            this.m_ItemPressedBorder = Color.FromArgb(0x4b, 0x4b, 0x6f);
            this.m_ItemPressedText = SystemColors.ControlText;
            this.m_ItemSeparator = Color.FromArgb(0xc5, 0xc2, 0xb8);
            this.m_ItemSeparatorShade = Color.Empty;
            this.m_ItemText = SystemColors.ControlText;
        }

        /// <summary>
        /// The checked and hot items share one fill here. The pressed fill equals the pressed
        /// border, so the border does not stand out, and pressed text is fixed to white against it.
        /// </summary>
        public void SchemeXpOliveGreenVS2005()
        {
            this.m_BarBackground = Helper.GetColor(0xfafaf6);
            this.m_BarBackground2 = Helper.GetColor(0xedeadb);
            this.m_ItemCheckedBackground = Helper.GetColor(0xb6c68d);
            this.m_ItemCheckedBackground2 = Color.Empty;
            this.m_ItemCheckedBorder = Helper.GetColor(0x93a070);
            this.m_ItemCheckedText = SystemColors.ControlText;
            this.m_ItemDisabledBackground = Color.Empty;
            this.m_ItemDisabledText = Helper.GetColor(0xb4b1a3);
            this.m_ItemHotBackground = Helper.GetColor(0xb6c68d);
            this.m_ItemHotBackground2 = Color.Empty;
            this.m_ItemHotBorder = Helper.GetColor(0x93a070);
            this.m_ItemHotText = SystemColors.ControlText;
            this.m_ItemPressedBackground = Helper.GetColor(0x93a070);
            this.m_ItemPressedBackground2 = Color.Empty;
            this.m_ItemPressedBorder = Helper.GetColor(0x93a070);
            this.m_ItemPressedText = Color.White;
            this.m_ItemSeparator = Helper.GetColor(0xc5c2b8);
            this.m_ItemSeparatorShade = Color.Empty;
            this.m_ItemText = SystemColors.ControlText;
        }

        /// <summary>
        /// Like the 2003 schemes, this one sets second colours for the bar and each item state,
        /// through Helper.GetColor. Pressed text is fixed to Color.Black, while the other text
        /// slots follow SystemColors.ControlText.
        /// </summary>
        public void SchemeXpSilverVS2005()
        {
            this.m_BarBackground = Helper.GetColor(0xf3f4fa);
            this.m_BarBackground2 = Helper.GetColor(0x9997b5);
            this.m_ItemCheckedBackground = Helper.GetColor(0xffd58c);
            this.m_ItemCheckedBackground2 = Helper.GetColor(0xffad55);
            this.m_ItemCheckedBorder = Helper.GetColor(0x4b4b6f);
            this.m_ItemCheckedText = SystemColors.ControlText;
            this.m_ItemDisabledBackground = Color.Empty;
            this.m_ItemDisabledText = Helper.GetColor(0x8d8d8d);
            this.m_ItemHotBackground = Helper.GetColor(0xfff4cc);
            this.m_ItemHotBackground2 = Helper.GetColor(0xffd091);
            this.m_ItemHotBorder = Helper.GetColor(0x4b4b6f);
            this.m_ItemHotText = SystemColors.ControlText;
            this.m_ItemPressedBackground = Helper.GetColor(0xfe914e);
            this.m_ItemPressedBackground2 = Helper.GetColor(0xffd38e);
            this.m_ItemPressedBorder = Helper.GetColor(0x4b4b6f);
            this.m_ItemPressedText = Color.Black;
            this.m_ItemSeparator = Helper.GetColor(0x6e6d8f);
            this.m_ItemSeparatorShade = Color.Empty;
            this.m_ItemText = SystemColors.ControlText;
        }
    }
}
