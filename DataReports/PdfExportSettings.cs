/*
 * Holds PDF export options: document title, content compression, font embedding, user and owner
 * passwords, and four permission flags for copy, edit, print and form filling. The constructor
 * calls Reset, which gives every field the value its property's DefaultValue attribute or
 * ShouldSerialize method treats as default. That way a new instance and a reset one both show as
 * unchanged in a property grid. The string properties have no DefaultValue attribute. Instead each
 * pairs with a ShouldSerialize method, which the component model finds by name.
 */
using System.ComponentModel;

namespace DataReports
{
	public class PdfExportSettings
	{
		// Fields
        private string _title_pm;
        private bool _compress_pm; // DefaultValue(true)
        private bool _embedfont_pm; // DefaultValue(true)
        private string _ownerpwd_pm;
        private string _userpwd_pm;
        private bool _allowCopy_pm; // DefaultValue(false)
        private bool _allowEdit_pm; // DefaultValue(false)
        private bool _allowPrint_pm; // DefaultValue(false)
        private bool _allowFormFilling_pm; // DefaultValue(false)

        public PdfExportSettings()
		{
            Reset();
		}

        // Methods
        public void Reset()
        {
            // The booleans set here must stay in step with the DefaultValue attributes on their
            // properties. If they differ, a property grid shows a freshly reset value as modified,
            // and designer code writes it out.
            _title_pm = string.Empty;
            _compress_pm = true;
            _embedfont_pm = true;
            _ownerpwd_pm = string.Empty;
            _userpwd_pm = string.Empty;
            _allowCopy_pm = false;
            _allowEdit_pm = false;
            _allowPrint_pm = false;
            _allowFormFilling_pm = false;
        }

        // Properties
        [Category("General Settings"), LocalizedDescription("g1", "Title of the PDF Document.")]
        public string Title
        {
            get { return _title_pm; }
            set { _title_pm = value; }
        }
        
        // Methods
        public bool ShouldSerializeTitle()
        {
            // Only null counts as unset. An empty title, which Reset assigns, still returns true
            // and is serialized.
            return (_title_pm != null);
        }

        // Properties
        [Category("General Settings"), LocalizedDescription("g2", "Determines whether to compress content stream."), System.ComponentModel.DefaultValue(true)]
        public bool Compress
        {
            get { return _compress_pm; }
            set { _compress_pm = value; }
        }

        [Category("General Settings"), LocalizedDescription("g3", "Determines whether to embed font file into PDF."), System.ComponentModel.DefaultValue(true)]
        public bool EmbedFont
        {
            get { return _embedfont_pm; }
            set { _embedfont_pm = value; }
        }

        /// <summary>
        /// Category puts the user password under a separate heading from the owner settings in a
        /// property grid. The value is stored as given, with no length or content check.
        /// </summary>
        [Category("User Security Settings"), LocalizedDescription("g4", "User password used to encrypt the PDF file.")]
        public string UserPassword
        {
            get { return _userpwd_pm; }
            set { _userpwd_pm = value; }
        }

        // Methods
        public bool ShouldSerializeUserPassword()
        {
            // The same rule applies as for the title: the empty string from Reset is serialized,
            // and only a null set through the property is skipped.
            return (_userpwd_pm != null);
        }

        // Properties
        [Category("Owner Security Settings"), LocalizedDescription("g5", "Owner password for the PDF Document.")]
        public string OwnerPassword
        {
            get { return _ownerpwd_pm; }
            set { _ownerpwd_pm = value; }
        }
        
        // Methods
        public bool ShouldSerializeOwnerPassword()
        {
            return (_ownerpwd_pm != null);
        }

        // Properties
        [Category("Owner Security Settings"), LocalizedDescription("g6", "Determines whether to AllowCopy."), System.ComponentModel.DefaultValue(false)]
        public bool AllowCopy
        {
            get { return _allowCopy_pm; }
            set { _allowCopy_pm = value; }
        }

        [Category("Owner Security Settings"), LocalizedDescription("g7", "Determines whether to AllowEdit."), System.ComponentModel.DefaultValue(false)]
        public bool AllowEdit
        {
            get { return _allowEdit_pm; }
            set { _allowEdit_pm = value; }
        }

        [Category("Owner Security Settings"), LocalizedDescription("g8", "Determines whether to AllowPrint."), System.ComponentModel.DefaultValue(false)]
        public bool AllowPrint
        {
            get { return _allowPrint_pm; }
            set { _allowPrint_pm = value; }
        }

        [Category("Owner Security Settings"), LocalizedDescription("g9", "Determines whether to AllowFormFilling."), System.ComponentModel.DefaultValue(false)]
        public bool AllowFormFilling
        {
            get { return _allowFormFilling_pm; }
            set { _allowFormFilling_pm = value; }
        }
	}
}
