namespace DataReports.PDFExport
{
    using System;
    using System.Text;
    using System.Drawing;
    using System.Globalization;
    using System.Drawing.Drawing2D;
    using DataReports.PDFExport.Element;

    /// <summary>
    /// Converter_gm all C# type to type PDF object. The method to convert the object is static.
    /// </summary>
    public class Converter_gm
    {
        internal static char[] HexDigits_gm;
        private static float[] _scale_pm;
        private static string[] _reservedKeys_pm;
        #region Public Methods

        /// <summary>
        /// Returns a String that represents the double value_pm.
        /// </summary>
        public static  string  ToString_gm( double  value_pm, bool  precision = false )
        {
            if( !IsNumber_pm( value_pm ) )
            {
                return value_pm.ToString( precision ? "0.0000" : "0.000", CultureInfo.InvariantCulture );
            }

            return value_pm.ToString( "0", CultureInfo.InvariantCulture );
        }

        /// <summary>
        /// Returns a String that represents the double value_pm.
        /// </summary>
        public static  string  ToString_gm( float  value_pm, bool  precision = false )
        {
            // The float is widened to double for the whole-number test, so a float that is already
            // integral is printed without decimals.
            if( !IsNumber_pm( value_pm ) )
            {
                return value_pm.ToString( precision ? "0.0000" : "0.000", CultureInfo.InvariantCulture );
            }

            return value_pm.ToString( "0", CultureInfo.InvariantCulture );
        }


        /// <summary>
        /// True only for values with no fractional part. For example, 3.0 prints as "3", while 2.5
        /// prints as "2.500", or "2.5000" when precision is requested.
        /// </summary>
        private static  bool  IsNumber_pm( double  value_pm )
        {
            return Math.Round( value_pm, 0 ) - value_pm == 0;
        }

        /// <summary>
        /// Returns a String that represents the ushort value_pm.
        /// </summary>
        public static  string  ToString_gm( ushort  value_pm )
        {
            return value_pm.ToString( NumberFormatInfo.InvariantInfo );
        }

        /// <summary>
        /// Returns a String that represents the int value_pm.
        /// </summary>
        public static  string  ToString_gm( int  value_pm )
        {
            return value_pm.ToString( NumberFormatInfo.InvariantInfo );
        }

        #endregion Public Methods
        #region Internal Methods

        /// <summary>
        /// Convert the float value_pm to radian value.
        /// </summary>
        internal static  float  ToRadian_gm( float  value_pm )
        {
            // Degrees are multiplied by pi/180, so 180 becomes pi.
            return value_pm * ( float ) ( Math.PI / 180 );
        }

        /// <summary>
        /// Convert a DateTime value_pm to a pdf-standard date string.
        /// </summary>
        internal static  string  ToXmpDate_gm( DateTime  DT_pm )
        {
            // XMP form is YYYY-MM-DDThh:mm:ss followed by the offset with a colon.
            return
                DT_pm.Year.ToString( "0000", Helper_gm.InvariantCulture ) + "-" +
                DT_pm.Month.ToString( "00", Helper_gm.InvariantCulture ) + "-" +
                DT_pm.Day.ToString( "00", Helper_gm.InvariantCulture ) + "T" +
                DT_pm.Hour.ToString( "00", Helper_gm.InvariantCulture ) + ":" +
                DT_pm.Minute.ToString( "00", Helper_gm.InvariantCulture ) + ":" +
                DT_pm.Second.ToString( "00", Helper_gm.InvariantCulture ) +
                GMTOffset_pm( DT_pm, true );
        }

        /// <summary>
        /// Convert a DateTime value_pm to a pdf-standard date string.
        /// </summary>
        internal static  string  Date_gm( DateTime  DT_pm )
        {
            // PDF form is D:YYYYMMDDhhmmss followed by the offset in hh'mm' form. FromPdfDate_gm
            // reads this layout back.
            return
                "D:" +
                DT_pm.Year.ToString( "0000", Helper_gm.InvariantCulture ) +
                DT_pm.Month.ToString( "00", Helper_gm.InvariantCulture ) +
                DT_pm.Day.ToString( "00", Helper_gm.InvariantCulture ) +
                DT_pm.Hour.ToString( "00", Helper_gm.InvariantCulture ) +
                DT_pm.Minute.ToString( "00", Helper_gm.InvariantCulture ) +
                DT_pm.Second.ToString( "00", Helper_gm.InvariantCulture ) +
                GMTOffset_pm( DT_pm, false );
        }

        #endregion Internal Methods
        #region Private Methods

        /// <summary>
        /// Gets the Universal Time offset of a given moment
        /// </summary>
        /// <param name="DT_pm">
        /// moment for acquiring the difference value_pm
        /// between this TimeZonee's standard time and UTC
        /// </param>
        private static  string  GMTOffset_pm( DateTime  DT_pm, bool  isXmpData )
        {
            // The offset comes from the machine's current time zone for that moment, not from the
            // DateTime's Kind. Daylight saving at that moment is therefore reflected.
            TimeSpan
                tmpTimeCOffset = System.TimeZone.CurrentTimeZone.GetUtcOffset( DT_pm );

            string
                ret = "";

            // A zero offset is written as "Z" in PDF and XMP dates.
            if( tmpTimeCOffset.Ticks == 0 )
            {
                return "Z";
            }
            else
            {
                if( tmpTimeCOffset.Ticks > 0 )
                {
                    ret = ret + "+";
                }
                // Negative offsets get their minus sign from Hours, which "D2" formats as for
                // example "-05". Minutes use Math.Abs so the sign is not repeated. An offset of
                // +5:30 gives "+05'30'" for PDF and "+05:30" for XMP.
                ret = ret + tmpTimeCOffset.Hours.ToString( "D2", CultureInfo.InvariantCulture ) + ( ( isXmpData ) ? ":" : "'" );
                ret = ret + Math.Abs( tmpTimeCOffset.Minutes ).ToString( "D2", CultureInfo.InvariantCulture ) + ( ( isXmpData ) ? "" : "'" );
            }
            return ret;
        }

        /// <summary>
        /// Parses the PDF date form produced by Date_gm: "D:" prefix, then YYYYMMDDhhmmss, then an
        /// offset marker at index 14 and hours at 15-16, minutes at 18-19 (index 17 is skipped for
        /// the apostrophe). Missing trailing fields keep their defaults of month 1, day 1 and zero
        /// time. The result is always in local time.
        /// </summary>
        internal static  DateTime  FromPdfDate_gm( string  date_pm )
        {
            // This value is returned for empty input, and also if parsing throws before the
            // DateTime is built, because the catch block keeps whatever is already in it.
            DateTime
                val_l = DateTime.Now;

            // If the date value_pm is empty return the current date
            if( Helper_gm.IsNullString_gm( date_pm ) )
            {
                return val_l;
            }

            date_pm = date_pm.Trim();

            int
                year = 0,
                month = 1,
                day = 1,
                hour = 0,
                min = 0,
                sec = 0;

            try
            {
                if( date_pm.StartsWith( "D:" ) ) date_pm = date_pm.Substring( 2 );

                if( date_pm.Length >= 4 ) // Parse the year if long enough
                {
                    year = int.Parse( date_pm.Substring( 0, 4 ), CultureInfo.InvariantCulture );

                    if( date_pm.Length >= 6 ) // Parse the month if long enough
                    {
                        month = int.Parse( date_pm.Substring( 4, 2 ), CultureInfo.InvariantCulture );

                        if( date_pm.Length >= 8 ) // Parse the day if long enough
                        {
                            day = int.Parse( date_pm.Substring( 6, 2 ), CultureInfo.InvariantCulture );

                            if( date_pm.Length >= 10 ) // Parse the hour if long enough
                            {
                                hour = int.Parse( date_pm.Substring( 8, 2 ), CultureInfo.InvariantCulture );

                                if( date_pm.Length >= 12 ) // Parse the minute if long enough
                                {
                                    min = int.Parse( date_pm.Substring( 10, 2 ), CultureInfo.InvariantCulture );
                                    if( date_pm.Length >= 14 ) // Parse the second if long enough
                                    {
                                        sec = int.Parse( date_pm.Substring( 12, 2 ), CultureInfo.InvariantCulture );
                                    }
                                }
                            }
                        }
                    }
                }

                // Seconds are read only when at least 14 characters remain after the "D:" prefix;
                // a shorter string still yields a valid moment, for example "2024" alone gives the
                // first of January at midnight.
                val_l = new DateTime( year, month, day, hour, min, sec );

                char
                    rel = '\0';

                if( date_pm.Length >= 15 )
                {
                    rel = date_pm[ 14 ];

                    // A 'Z' marker means the parsed fields are already universal time.
                    if( rel == 'Z' )
                        return val_l.ToLocalTime();

                    if( date_pm.Length >= 17 )
                    {
                        int
                            hourOffset = 0,
                            minOffset  = 0;

                        // Get the offset value_pm in hours
                        hourOffset = int.Parse( date_pm.Substring( 15, 2 ), CultureInfo.InvariantCulture );
                        if( date_pm.Length >= 20 ) // Get the offset value_pm in minutes
                        {
                            minOffset = int.Parse( date_pm.Substring( 18, 2 ), CultureInfo.InvariantCulture );
                        }

                        // Create the offset
                        TimeSpan
                            tOffset = new TimeSpan( hourOffset, minOffset, 0 );

                        // Apply the offset according to the fact if it's negative or positive
                        if( rel == '-' )
                        {
                            val_l += tOffset;
                        }
                        else
                        {
                            val_l -= tOffset;
                        }
                    }
                }
            }
            catch
            { } // just ignore any conversion error

            // Get the local time of the calculated, universal date value_pm
            return val_l.ToLocalTime();
        }

        #endregion Private Methods
        #region Static Constructors

        static Converter_gm()
        {
            _reservedKeys_pm = new string[]
            {
                "Title",
                "Author",
                "Subject",
                "Keywords",
                "Creator",
                "Producer",
                "CreationDate",
                "ModDate",
                "Trapped"
            };

            HexDigits_gm = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

            // A 1x1 bitmap gives a Graphics object whose page-to-device transform, once PageUnit
            // is set to inches, maps one inch to the device pixel count. That count becomes
            // one_pixel.
            Bitmap
                image_l = new Bitmap( 1, 1 );

            using( System.Drawing.Graphics g = System.Drawing.Graphics.FromImage( image_l ) )
            {
                PointF[]
                    pts = { new PointF( 1, 1 ) };

                GraphicsContainer
                    gc = g.BeginContainer( new Rectangle( 0, 0, 1, 1 ), new Rectangle( 0, 0, 1, 1 ), GraphicsUnit.Pixel );

                g.PageUnit = GraphicsUnit.Inch;
                // After this call pts[0].X holds the number of device pixels in one inch.
                g.TransformPoints( CoordinateSpace.Device, CoordinateSpace.Page, pts );

                g.EndContainer( gc );

                float
                    one_pixel = pts[ 0 ].X;

                // The array is indexed by casting a GraphicsUnits value to int, so the entries
                // must stay in this exact order: Display, Document, Pixel, Millimeter, Centimeter,
                // Inch, Point. Each entry is the device pixels-per-inch factor divided by that
                // unit's count per inch.
                _scale_pm = new float[]
                {
                    one_pixel / 75,     // GraphicsUnit.Display
                    one_pixel / 300,    // GraphicsUnit.Document
                    1.0F,               // GraphicsUnit.Pixel
                    one_pixel / 25.4F,  // GraphicsUnit.Millimeter
                    one_pixel / 2.54F,  // GraphicsUnit.Centimeter
                    one_pixel,          // GraphicsUnit.Inch
                    one_pixel / 72      // GraphicsUnit.Point
                };
            }

            image_l.Dispose();
        }

        #endregion Static Constructors

        /// <summary>
        /// Every member is static, so no instance is ever needed.
        /// </summary>
        internal Converter_gm()
        {}

        #region PDF Convertors

        /// <summary>
        /// Convert a RectangleF structure to PDF array Rect value_pm
        /// </summary>
        public static  string  Rect_gm( RectangleF  rectF_pm )
        {
            // Values are written in the order left, top, right, bottom, each through ToString_gm,
            // so whole values carry no decimals.
            return string.Format( @"[ {0} {1} {2} {3} ]",
                ToString_gm( rectF_pm.Left ),
                ToString_gm( rectF_pm.Top ),
                ToString_gm( rectF_pm.Right ),
                ToString_gm( rectF_pm.Bottom ) );
        }

        /// <summary>
        /// Convert four float value_pm to PDF array Rect value_pm
        /// </summary>
        public static  string  Rect_gm( float  left_pm, float  top_pm, float  right_pm, float  bottom_pm )
        {
            return string.Format( @"[ {0} {1} {2} {3} ]",
                ToString_gm( left_pm ),
                ToString_gm( top_pm ),
                ToString_gm( right_pm ),
                ToString_gm( bottom_pm ) );
        }

        /// <summary>
        /// Convert four int value_pm to PDF array Rect value_pm
        /// </summary>
        internal static  string  Rect1_gm( int  lx_pm, int  ly_pm, int  Ux_pm, int  Uy_pm )
        {
            return string.Format( @"[ {0} {1} {2} {3} ]", lx_pm, ly_pm, Ux_pm, Uy_pm );
        }

        /// <summary>
        /// Convert a RectangleF structure to PDF rectangle pdf object.
        /// </summary>
        internal static  string  re_gm( RectangleF  rectF_pm )
        {
            // The second value is Y minus Height, so a rectangle with Y=100 and Height=20 is
            // written with 80 as its second value. The width and height follow unchanged.
            return string.Format( "{0} {1} {2} {3}",
                ToString_gm( rectF_pm.Left ),
                ToString_gm( rectF_pm.Y - rectF_pm.Height ),
                ToString_gm( rectF_pm.Width ),
                ToString_gm( rectF_pm.Height ) );
        }

        /// <summary>
        /// Convert four float value_pm to PDF rectangle pdf object.
        /// </summary>
        internal static  string  re_gm( float  x_pm, float  y_pm, float  width_pm, float  height_pm )
        {
            return string.Format( "{0} {1} {2} {3}",
                ToString_gm( x_pm ),
                ToString_gm( y_pm - height_pm ),
                ToString_gm( width_pm ),
                ToString_gm( height_pm ) );
        }

        /// <summary>
        /// Convert a PointF structure to a two-elements PDF array pdf object.
        /// </summary>
        internal static  string  Point_gm( PointF  P_pm )
        {
            return string.Format( @"{0} {1}", ToString_gm( P_pm.X ), ToString_gm( P_pm.Y ) );
        }

        /// <summary>
        /// Convert two float value_pm to a two-elements PDF array pdf object.
        /// </summary>
        internal static  string  Point_gm( float  x_pm, float  y_pm )
        {
            return string.Format( @"{0} {1}", ToString_gm( x_pm ), ToString_gm( y_pm ) );
        }

        /// <summary>
        /// Convert a bool value_pm to PDF standard bool value_pm
        /// </summary>
        internal static  string  Bool_gm( bool  b_pm )
        {
            return b_pm ? "true" : "false";
        }

        /// <summary>
        /// Convert a character to PDF standard string format
        /// </summary>
        internal static  string  PdfChar_gm( char  ch_pm )
        {
            string
                str = string.Empty;

            // Parentheses and backslash must be escaped inside a literal string, and control
            // characters are written as their escape sequences. Any other character is copied as
            // is.
            switch( ch_pm )
            {
                case '(':
                    str = "\\(";
                    break;

                case ')':
                    str = "\\)";
                    break;

                case '\\':
                    str = "\\\\";
                    break;

                case '\n':
                    str = "\\n";
                    break;

                case '\r':
                    str = "\\r";
                    break;

                case '\t':
                    str = "\\t";
                    break;

                case '\b':
                    str = "\\b";
                    break;

                case '\f':
                    str = "\\f";
                    break;

                default:
                    str = Convert.ToString( ch_pm, CultureInfo.InvariantCulture );
                    break;
            }

            return str;
        }

        /// <summary>
        /// Convert a String value_pm to PDF standard string format
        /// </summary>
        internal static  string  PdfString_gm( string  text_pm )
        {
            // Null or empty input is returned unchanged, so null stays null.
            if( Helper_gm.IsNullString_gm( text_pm ) )
            {
                return text_pm;
            }

            StringBuilder
                strBuilder = new StringBuilder( 2 * text_pm.Length ); // A decent guess of the total capacity value_pm

            for( int
                    i = 0,
                    length = text_pm.Length;
                i < length;
                i++ )
            {
                strBuilder.Append( PdfChar_gm( text_pm[ i ] ) );
            }
            return strBuilder.ToString();
        }

        /// <summary>
        /// Gets the string contained in a stream until a specific length
        /// </summary>
        internal static  string  GetString_gm( byte[] bytes, int length )
        {
            // A null array, or one shorter than length, gives an empty string instead of a partial
            // one.
            if( bytes != null && bytes.Length >= length )
            {
                StringBuilder strBuilder = new StringBuilder( 2 * length ); // A decent guess of the total capacity value_pm
                for( int i = 0; i < length; i++ )
                {
                    // Each byte becomes the character with the same code, in the range 0 to 255.
                    strBuilder.Append( ( char ) ( bytes[ i ] & 0xff ) );
                }
                return strBuilder.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Check if the name is pdf safe
        /// </summary>
        ///
        /// <returns>true when safe</returns>
        internal static  bool  IsPdfSafeCustomKey_gm( string  text_pm )
        {
            if( Helper_gm.IsNullString_gm( text_pm ) )
            {
                return false;
            }

            int
                i,
                count = _reservedKeys_pm.Length;

            for( i = 0; i < count; i++ )
            {
                // The standard document information keys are refused, so a custom entry cannot
                // replace them.
                if( Helper_gm.strCompare_gm( text_pm, _reservedKeys_pm[ i ], true ) )
                {
                    return false;
                }
            }

            count = text_pm.Length;
            char
                key;
            for( i = 0; i < count; i++ )
            {
                key = text_pm[ i ];
                // Only letters, digits and underscore pass. Char.IsLetterOrDigit also accepts
                // non-ASCII letters and digits.
                if( ( key != '_' ) && !Char.IsLetterOrDigit( key ) )
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Code page 1252 is used for single-byte text in ToHex_gm.
        /// </summary>
        internal static  Encoding
            encoding_gm = Encoding.GetEncoding( 1252 );

        /// <summary>
        /// Generate a hex strings in PDF format of specified text.
        /// </summary>
        ///
        /// <returns>copletely hexadecimal string</returns>
        internal static  string  ToHex_gm( string  text_pm )
        {
            // Ansi string format
            return ToHex_gm( encoding_gm.GetBytes( text_pm ) );
        }

        /// <summary>
        /// Generate a hex strings in PDF format of a sequence of bytes.
        /// </summary>
        ///
        /// <returns>copletely hexadecimal string</returns>
        internal static  string  ToHex_gm( byte[] b )
        {
            string
                s = string.Empty;

            for( int
                    i = 0;
                i < b.Length;
                i++ )
            {
                // The high nibble is written first and the digits are uppercase, so byte 0x3C
                // becomes "3C". The result is wrapped in angle brackets.
                s += HexDigits_gm[ b[ i ] >> 4 ].ToString();
                s += HexDigits_gm[ b[ i ] & 0x0F ].ToString();
            }

            return string.Format( "{0}{1}{2}",
                "<", // the start mark of unicode string
                s,
                ">"); // the stop mark of unicode string
        }

        /// <summary>
        /// Return a hexstring respset from unicode format text.
        /// </summary>
        internal static  string  ToUnicode_gm( string  text_pm )
        {
            StringBuilder
                hexString = new StringBuilder( "" );

            byte[] bitsBuffer = Encoding.Unicode.GetBytes( text_pm );
            // loop on all bits
            for( int i = 0; i < bitsBuffer.Length; i += 2 )
            {
                // Encoding.Unicode yields little-endian UTF-16, so each pair is written high byte
                // first to give big-endian hex. For example, "A" becomes "<0041>". No byte order
                // mark is added.
                hexString.AppendFormat( ( "{0:X2}{1:X2}" ), bitsBuffer[ i + 1 ], bitsBuffer[ i ] );
            }

            return string.Format( "{0}{1}{2}",
                "<", // the start mark of unicode string
                hexString.ToString(),
                ">" ); // the stop mark of unicode string
        }

        /// <summary>
        /// Convert a sequence of float value_pm to a PDF array object string.
        /// </summary>
        internal static  string  PdfArray_gm( float[] value_pm )
        {
            int
                count = value_pm.Length;

            string
                str = "[";

            for( int
                    i = 0;
                i < count;
                i++ )
            {
                if( i > 0 ) str += " ";

                str += ToString_gm( value_pm[ i ] );
            }

            str += "]";

            return str;
        }

        /// <summary>
        /// Convert a sequence of integer value_pm to a PDF array object string.
        /// </summary>
        internal static  string  PdfArray_gm( int[] value_pm )
        {
            int
                count = value_pm.Length;

            string
                str = "[";

            for( int
                    i = 0;
                i < count;
                i++ )
            {
                if( i > 0 ) str += " ";

                str += ToString_gm( value_pm[ i ] );
            }

            str += "]";

            return str;
        }

        /// <summary>
        /// Convert a sequence of pdf object to a PDF array object string.
        /// </summary>
        internal static  string  PdfArray_gm( PdfObject[] value_pm )
        {
            int
                count = value_pm.Length;

            string
                str = "[";

            for( int
                    i = 0;
                i < count;
                i++ )
            {
                if( i > 0 ) str += " ";

                // Each element is written as an indirect reference with generation number 0, for
                // example "12 0 R".
                str += string.Format( "{0} 0 R", value_pm[ i ].objIndex_gm );
            }

            str += "]";

            return str;
        }

        #endregion PDF Convertors
        #region Unit  Convertors

        #region Private Methods

        /// <summary>
        /// convert point unit value_pm to a point display in a graphics unit.
        /// </summary>
        private static  float  ConvertFromPixel_pm( float  value, GraphicsUnits  to )
        {
            return ( value / _scale_pm[ ( int ) to ] );
        }

        private static  float  ConvertToPixels_pm( float  value, GraphicsUnits  from )
        {
            return value * _scale_pm[ ( int ) from ];
        }

        #endregion Private Methods
        #region Internal Methods

        /// <summary>
        /// Converts through a common intermediate: value * _scale_pm[from] / _scale_pm[to]. The
        /// device factor cancels for physical units, so 10 millimetres to centimetres gives 10 *
        /// (dpi / 25.4) / (dpi / 2.54) = 1.
        /// </summary>
        internal static  float  GraphicsUnits_gm( float  value, GraphicsUnits  from, GraphicsUnits  to )
        {
            return ConvertFromPixel_pm( ConvertToPixels_pm( value, from ), to );
        }

        #endregion Internal Methods

        #endregion Unit  Convertors
        #region Internal Methods

        internal static  string  FormatFileName_gm( string  fileName_pm )
        {
            // Format the path
            if( fileName_pm != null && fileName_pm.Length > 0 )
            {
                // Backslashes become forward slashes and colons are removed, so "C:\dir\f.pdf"
                // becomes "/C/dir/f.pdf".
                fileName_pm = fileName_pm.Replace( @"\", @"/" ).Replace( @":", string.Empty );

                // handles UNC names
                if( fileName_pm.StartsWith( @"//", StringComparison.Ordinal ) )
                {
                    // A UNC path such as "\\srv\share" has become "//srv/share"; one slash is
                    // dropped to give "/srv/share".
                    fileName_pm = fileName_pm.Remove( 1, 1 );
                }

                if( !fileName_pm.StartsWith( @"/", StringComparison.Ordinal ) )
                {
                    fileName_pm = @"/" + fileName_pm;
                }
            }

            return fileName_pm;
        }

        /// <summary>
        /// Convert a stream to the array of bytes
        /// </summary>
        internal static  byte[]  ToBytes_gm( System.IO.Stream  stream_pm, bool  bigEndian_pm )
        {
            byte[] bytes_pm = null;
            if( stream_pm != null )
            {
                // The stream is rewound and read in full from the start, whatever its current
                // position. Its length must fit in an int.
                stream_pm.Position = 0;
                bytes_pm = new byte[ stream_pm.Length ];
                stream_pm.Read( bytes_pm, 0, ( int ) stream_pm.Length );
                if( bigEndian_pm )
                {
                    // The big-endian conversion assumes the stream holds little-endian UTF-16
                    // text.
                    bytes_pm = Encoding.Convert( Encoding.Unicode, Encoding.BigEndianUnicode, bytes_pm );
                }
            }

            return bytes_pm;
        }

        /// <summary>
        /// Converts the hex color code to R, G, and B representations
        /// </summary>
        ///
        /// <param name="htmlColor">The html color.</param>
        /// <param name="R">The red value_pm.</param>
        /// <param name="G">The green value_pm.</param>
        /// <param name="B">The blue value_pm.</param>
        ///
        /// <returns><c>true</c> if the hex color code was correctly converted; otherwise <c>false</c></returns>
        internal static  bool  FromHtml_gm( string  htmlColor, out byte  R, out byte  G, out byte  B )
        {
            // All channels default to white so the out values are defined even when false is
            // returned.
            R = B = G = 255;
            if( htmlColor == null || htmlColor.Length == 0 )
                return false;

            // Only the "#RRGGBB" and "#RGB" forms are accepted; anything else returns false with
            // white.
            if( htmlColor[ 0 ] == '#' && ( htmlColor.Length == 7 || htmlColor.Length == 4 ) )
            {
                if( htmlColor.Length == 7 )
                {
                    R = ( byte ) Convert.ToInt32( htmlColor.Substring( 1, 2 ), 16 );
                    G = ( byte ) Convert.ToInt32( htmlColor.Substring( 3, 2 ), 16 );
                    B = ( byte ) Convert.ToInt32( htmlColor.Substring( 5, 2 ), 16 );
                    return true;
                }
                else
                {
                    string
                        s_R = char.ToString( htmlColor[ 1 ] ),
                        s_G = char.ToString( htmlColor[ 2 ] ),
                        s_B = char.ToString( htmlColor[ 3 ] );

                    // Short form doubles each digit, so "#abc" gives R=0xAA, G=0xBB, B=0xCC. A
                    // non-hex digit makes Convert.ToInt32 throw instead of returning false.
                    R = ( byte ) Convert.ToInt32( s_R + s_R, 16 );
                    G = ( byte ) Convert.ToInt32( s_G + s_G, 16 );
                    B = ( byte ) Convert.ToInt32( s_B + s_B, 16 );
                    return true;
                }
            }
            return false;
        }

        #endregion Internal Methods
    }
}
