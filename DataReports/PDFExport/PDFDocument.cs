using System;
using System.IO;
using System.Globalization;
using System.Threading;


namespace DataReports.PDFExport
{	

	/// This class must be given to the caller when he/she intends to export a Data Report
	/// into PDF format. This class maintains the information and the internal objects (e.g.
	/// pages, content streams, fonts, security, etc) so that exporting is possible. Eventually,
	/// one of the Export() methods below must be called in order for the conversion to be made.
	/// 
	[System.Reflection.Obfuscation(Exclude = true, Feature = "renaming")]
	public class PDFDocument : DocumentBase
	{
		CultureInfo _memCultureInfo_pm;
		Boolean _spIntialized_pm;
		Element.ProcSet_gm _procset_pm; 
		internal PDFFont defaultFontR;
		internal PDFFont defaultFontB;
		internal PDFFont defaultFontI;
		internal PDFFont defaultFontBI;


		/// creates a pdf document from the field values of a data report
        public PDFDocument() : base(PdfDocMode_gm.Create_gm)
		{

			trailer_gm       = null;
			catalog_gm       = new PdfCatalog(this);		// create root document
			outlines_gm      = new Element.Outlines_gm(this);
			_procset_pm      = new Element.ProcSet_gm(this);
			pages_gm         = new PDFPages(this);			// create pages tree
			info_gm		     = new PdfInfo(this);			// create information dictionary
			docInfo_gm       = new DocInfo_gm(this);

			// The constructor reserves one object slot only when the xref table is empty.
			if(xrefTable_gm.Count == 0)
                RegisterNewObject_gm();

            defaultFontR = new PDFFont(StandardFonts.Helvetica, System.Drawing.FontStyle.Regular);
            defaultFontB = new PDFFont(StandardFonts.Helvetica, System.Drawing.FontStyle.Bold);
            defaultFontI = new PDFFont(StandardFonts.Helvetica, System.Drawing.FontStyle.Italic);
            defaultFontBI = new PDFFont(StandardFonts.Helvetica, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
		}

		#region Document Properties
		
		/// <summary>
		/// Gets an defines the document mode to be displayed when the document is opened.
		/// </summary>
		/// <remarks>
		/// Valid values are PageMode.UseNone, PageMode.UseOutlines or PageMode.UseThumbs.
		/// Default value is PageMode.UseNone.
		/// </remarks>
		public override PageMode PageMode
		{
			get
			{
				return catalog_gm.PageMode_gm;
			}
			set
			{
				catalog_gm.PageMode_gm = value;
			}
		}
		
		/// <summary>
		/// Defines whether the document viewer toolbar is displayed. Default value is false.
		/// </summary>
		public override bool HideToolbar
		{
			get
			{
                                return catalog_gm.HideToolbar_gm;
			}
			set
			{
                                catalog_gm.HideToolbar_gm = value;
			}
		}
		
		/// <summary>
		/// Defines whether the document viewer menubar is displayed. Default vealue is false.
		/// </summary>
		public override bool HideMenubar 
		{
			get
			{
                                return catalog_gm.HideMenubar_gm;
			}
			set
			{
                                catalog_gm.HideMenubar_gm = value;
			}
		}
		
		/// <summary>
		/// Defines whether the document viewer user interface is displayed. Default value is false.
		/// Setting this false will free the user from installing any extra controls but will not
		/// allow them do navigate from one page to the other.
		/// </summary>
		public override bool HideWindowUI 
		{
			get
			{
                                return catalog_gm.HideWindowUI_gm;
			}
			set
			{
                                catalog_gm.HideWindowUI_gm = value;
			}
		}
		
		/// <summary>
		/// Defines whether the document viewer should open the document in full screen mode.
		/// </summary>
		public override bool FitWindow 
		{
			get
			{
                                return catalog_gm.FitWindow_gm;
			}
			set
			{
                                catalog_gm.FitWindow_gm = value;
			}
		}
		
		/// <summary>
		/// Defines whether the document viewer should appear in the center of the screen or at the top left corner.
		/// </summary>
		public override bool CenterWindow 
		{
			get
			{
                                return catalog_gm.CenterWindow_gm;
			}
			set
			{
                                catalog_gm.CenterWindow_gm = value;
			}
		}
		
		/// <summary>
		/// Defines whether the title bar of the document viewer should display the file name or the document title.
		/// </summary>
		public override bool DisplayDocTitle 
		{
			get
			{
                                return catalog_gm.DisplayDocTitle_gm;
			}
			set
			{
                                catalog_gm.DisplayDocTitle_gm = value;
			}
		}
		
		/// <summary>
		/// Gets or defines the document mode to be displayed after quiting the full screen mode. Default is PageMode.UseOutlines.
		/// </summary>
		public override PageMode NonFullScreenPageMode
		{
			get
			{
                                return catalog_gm.NonFullScreenPageMode_gm;
			}
			set
			{
                                catalog_gm.NonFullScreenPageMode_gm = value;
			}
		}

		/// <summary>
		/// Gets or defines the JavaScript that is to be included when the document is open.
		/// </summary>
		public override string OpenActionJavaScript
		{
			get
			{
                                // The getter returns an empty string when the open action is
                                // missing or is not a JScriptAction. The setter always replaces
                                // any existing action, even when the value is null.
                                if (this.catalog_gm.OpenAction_gm != null && this.catalog_gm.OpenAction_gm is JScriptAction)
                                {
                                        return ((JScriptAction)this.catalog_gm.OpenAction_gm).script_gm;
				}
				else
					return string.Empty;
			}
			set
			{
                                this.catalog_gm.OpenAction_gm = new JScriptAction(this, value);
			}
		}


		/// <summary>
		/// Gets or sets a PdfAction object that receives control when the document opens.
		/// </summary>
		public override PdfAction OpenAction
		{
			get
			{
                                return this.catalog_gm.OpenAction_gm;
			}
			set
			{
                                this.catalog_gm.OpenAction_gm = value;
			}
		}
		#endregion

		#region Document Information

		/// <summary>
		/// Gets or sets the PDF document title.
		/// </summary>
		public override string Title
		{
			get
			{
                                return this.info_gm.Title_gm;
			}
			set
			{
                                this.info_gm.Title_gm = value;
			}
		}
		

		/// <summary>
		/// Gets or sets the PDF document author.
		/// </summary>
		public override string Author
		{
			get
			{
                                return this.info_gm.Author_gm;
			}
			set
			{
                                this.info_gm.Author_gm = value;
			}
		}



		/// <summary>
		/// Gets or sets the subject of the PDF document.
		/// </summary>
		public override string Subject
		{
			get
			{
                                return this.info_gm.Subject_gm;
			}
			set
			{
                                this.info_gm.Subject_gm = value;
			}
		}


		/// <summary>
		/// Gets or sets the keywords that are applicable to the PDF document.
		/// </summary>
		public override string Keywords
		{
			get
			{
                                return this.info_gm.Keywords_gm;
			}
			set
			{
                                this.info_gm.Keywords_gm = value;
			}
		}


		/// <summary>
		/// Gets or sets the name of the application that created the PDF document
		/// or the filter that converted to PDF format.
		/// </summary>
		public override string Creator
		{
			get
			{
                                return this.info_gm.Creator_gm;
			}
			set
			{
                                this.info_gm.Creator_gm = value;
			}
		}



		/// <summary>
		/// Gets or sets the name of the module that converted to PDF format.
		/// </summary>
		public override string Producer
		{
			get
			{
                                return this.info_gm.Producer_gm;
			}
			set
			{
                                this.info_gm.Producer_gm = value;
			}
		}


		/// <summary>
		/// Gets the date and time the document was created.
		/// </summary>
		public override DateTime CreationDate
		{
			get
			{
                                return this.info_gm.CreationDate_gm;
			}
			set
			{
                                this.info_gm.CreationDate_gm = value;
			}
		}



		/// <summary>
		/// Gets the date and time the document was last modified.
		/// </summary>
		public override DateTime ModDate
		{
			get
			{
                                return this.info_gm.ModDate_gm;
			}
			set
			{
                                this.info_gm.ModDate_gm = value;
			}
		}

		#endregion

		#region Bookmarks
		/// <summary>
		/// Gets the bookmarks associated with this document.
		/// </summary>
		public override Bookmarks Bookmarks
		{
			get
			{
                                return this.outlines_gm.Bookmarks_gm;
			}
		}
		#endregion

		#region Page Layers
                public override PDFLayers Layers
                {
			get
			{
                                return this.catalog_gm.Layers_gm;
			}
		}
		#endregion

		#region Custom Properties


		/// <summary>
		/// Adds a new custom property to the document unless the specified key is null. 
		/// </summary>
		/// <param name="key">The custom property key to add.</param>
		/// <param name="value">The value of the custom property key to add.</param>
		public override void AddCustomProperty(string key, string value)
		{
			// Keys that IsPdfSafeCustomKey_gm rejects are dropped silently. An existing key has
			// its value overwritten rather than duplicated.
			if (!Converter_gm.IsPdfSafeCustomKey_gm(key))
				return;

			if (info_gm.CustomProperties_gm.ContainsKey(key))
				info_gm.CustomProperties_gm[key] = value;
			else
				info_gm.CustomProperties_gm.Add(key, value);
		}


		#endregion

		
		/// <summary>
		/// Exports the specified data report to PDF. In the end an array of bytes is returned contatining the
		/// generated PDF data.
		/// </summary>
		/// <param name="document">The data report to be exported to PDF.</param>
		/// <returns>An array of bytes containing the generated PDF data.</returns>
		public byte[] Export(Document document)
		{
            OutputBytes_gm outData = new OutputBytes_gm();

            // Exports from page 1 through document.MaxPages. The buffer has to be flushed before
            // Data_gm is read.
            Generate_pm(document, outData, 1, (int)document.MaxPages, null);

			// flush all data leftovers
            outData.Flush_gm();
            return outData.Data_gm;
		}
		

		/// <summary>
		/// Exports the specified data report to PDF. In the end the generated PDF data are written down to
		/// the specified file name.
		/// </summary>
		/// <param name="document">The data report to be exported to PDF.</param>
		/// <param name="filename">The name of the file that the generated PDF data are to be stored</param>
		public void Export(Document document, string filename)
		{
			// demand the appropriate file permissions
			System.Security.Permissions.FileIOPermission fileIOPermission = new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.NoAccess, filename);
			// This demands NoAccess, which asks for no write permission at all on the file.
			fileIOPermission.Demand();

			// create the file
			System.IO.FileStream outStream = new System.IO.FileStream(filename, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);

			// set the write pointer at the beginning of the file
			outStream.Seek(0, System.IO.SeekOrigin.Begin);

			try
			{
				// do the actuall job
				OutputStream_gm cout = new OutputStream_gm(outStream);
                Generate_pm(document, cout, 1, (int)document.MaxPages, null);
			}
			finally
			{
				// The file is always flushed and closed, even when generation throws. A failed
				// export may leave a partial file behind.
				outStream.Flush();
				outStream.Close();
			}
		}

		/// <summary>
		/// Exports the specified data report to PDF. In the end the generated PDF data are written to the
		/// the specified data stream.
		/// </summary>
		/// <param name="document">The data report to be exported to PDF.</param>
		/// <param name="stream">The stream that the generated PDF data are to be written to.</param>
		public void Export(Document document, Stream stream)
		{
			Export(document, stream, 1, (int)document.MaxPages, null, null);
		}
	
		/// <summary>
		/// Exports the specified data report to PDF. In the end the generated PDF data are written to the
		/// the specified data stream.
		/// </summary>
		/// <param name="document">The data report to be exported to PDF.</param>
		/// <param name="stream">The stream that the generated PDF data are to be written to.</param>
        public void Export(Document document, Stream stream, int fromPageNo_pm, int toPageNo_pm, string OpenActionJS, string appPath_pm)
		{
            // The caller keeps ownership of the stream, which is neither flushed nor closed here.
            try 
            {
				// do the actuall job
                OutputStream_gm cout = new OutputStream_gm(stream);
                Generate_pm(document, cout, fromPageNo_pm, toPageNo_pm, OpenActionJS);
			}
            catch(Exception e)
            {
                throw new Exception(e.Message);
            }
		}
		

		/// <summary>
		/// This private method does all the conversion job. Firstly the PDF basic objects are created and
		/// configured, like root document (catalog), pages of data, font dictionary, encryptor, information dictionary, etc.
		/// Then the content data are written down first as PDF content operators. Next the PDF objects using to describe
		/// the data with form fonts, images etc. and finaly any required structural information is written to the file.
		/// 
		/// In the end a single PDF file is generated containing the data described by the data report.
		/// </summary>
		/// <param name="document_pm">The data report to be exported to PDF.</param>
		/// <param name="stream_pm">The data stream in which the generated PDF data are to be written.</param>
        private void Generate_pm(Document document_pm, BufferStream_gm stream_pm, int fromPageNo_pm, int toPageNo_pm, string OpenActionJS)
		{
            // In single-pass mode the pages go straight to the single-pass writer, after its header on
            // the first export, which keeps the thread on invariant culture until Close().
            if (isSinglePassMode_gm)
            {
                if (!Helper.IsNullString(OpenActionJS))
                    this.OpenActionJavaScript = OpenActionJS;
                IntializeSinglePass_gm();
                this.pages_gm.Write(document_pm, fromPageNo_pm, toPageNo_pm, ref spOutStream_gm);
                return;
            }
            CultureInfo _currentCulture_pm = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try 
            {
				// add the javascript action
                if (!Helper.IsNullString(OpenActionJS))
                    this.OpenActionJavaScript = OpenActionJS;

                // A new trailer is created on every call, and the document info is recreated if an
                // earlier export disposed it. Offsets of an earlier export are dropped, so objects
                // not written again become free entries. This lets the same PDFDocument be
                // exported more than once.
                trailer_gm = new PdfTrailer(this, true);
                foreach (XRef_gm xref in xrefTable_gm)
                    xref.newByteOffset_gm = -1;
                if (docInfo_gm == null)
                    docInfo_gm = new DocInfo_gm(this);

                // The XMP metadata and the version string have to be settled before the header
                // line is written. SetSecurityManager_pm may still raise the version, so the
                // header must come after it.
                SetXmpMetaData_gm();
                string ver = GetPDFVersion_gm();
                SetSecurityManager_pm(ref ver);

                stream_pm.Write13_gm("%PDF-" + ver);
                // This comment line holds high-byte characters so that readers treat the file as
                // binary. It must stay the second line of the header.
                stream_pm.Write13_gm("%âãÏÓ");
                stream_pm.Write13_gm("%PDF-Writer.NET solroRio Ltd.");

                // The signature objects are registered and written ahead of the other objects.
                // Close_gm later finishes the signature after the xref table, so both of these
                // calls depend on that order.
                if (this.signature_gm != null)    
                {
                    this.signature_gm.Register_gm(this);
                    this.signature_gm.Write_gm(ref stream_pm);
                }

                this.info_gm.Register_gm(this);        
                this.info_gm.Write_gm(ref stream_pm);    

                this._procset_pm.Register_gm(this);        
                this._procset_pm.Write_gm(ref stream_pm);    

                // Each embedded file is registered before it is written so that it gets an object
                // number. The same holds for every Register_gm/Write_gm pair that follows.
                for (int i = 0; i < embeddedFiles_gm.Count; i++)
                {
                    PdfEmbeddedFile ebf = embeddedFiles_gm[i];    
                    ebf.Register_gm(this);    
                    ebf.Write_gm(ref stream_pm);    
                }

                this.pages_gm.Register_gm(this);        
				this.pages_gm.Write(document_pm, fromPageNo_pm, toPageNo_pm, ref stream_pm);	

                // The default font of the form is added to the shared resources before those
                // resources are written. If this step ran later, the font object would never reach
                // the output.
                if (form_gm.Fields.Size > 0)
                    form_gm.DefaultFont = this.docInfo_gm.AddFonts_gm(form_gm.DefaultFont);

                // This writes the fonts and other resources that pages and forms collected. It
                // must run after the pages have been written.
                PdfObjects_gm res = this.docInfo_gm.Resources_gm;
                for (int i = 0; i < res.Size_gm; i++)
                    res[i].Write_gm(ref stream_pm);

                // The outlines and the form objects are only written when they are non-empty. This
                // keeps empty dictionaries out of the file.
                if (this.outlines_gm.Bookmarks_gm.Count > 0)
                {
                    this.outlines_gm.Register_gm(this);        
                    this.outlines_gm.Write_gm(ref stream_pm);    
                }

                if (form_gm.Fields.Size > 0)
                {
                    this.form_gm.Register_gm(this);        
                    this.form_gm.Write_gm(ref stream_pm);    
                }

                // The catalog is written near the end because it refers to the objects written
                // earlier, which by then are all registered.
                this.catalog_gm.Register_gm(this);        
                this.catalog_gm.Write_gm(ref stream_pm);

                if (this.Encryptor_gm != null)
                    this.Encryptor_gm.Write_gm(ref stream_pm);

                // The xref table comes after every object, since it records their offsets. The
                // signature can only be closed once the file layout is final.
                WriteXRefTable_gm(stream_pm, -1, -1, null, false);

                if (this.signature_gm != null)    
                    this.signature_gm.Close_gm(ref stream_pm);
                // This frees the per-export resource state. The info is recreated on the next
                // export (see above).
                this.docInfo_gm.Dispose_gm();
                this.docInfo_gm = null;
            }
            catch(Exception e)
            {
                // This rethrows with only the message. The original exception type and stack trace
                // are lost to the caller.
                throw new Exception(e.Message);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = _currentCulture_pm;
                if (txtShapping_gm != null)
                    txtShapping_gm.Dispose();
            }
        }

        /// <summary>
        /// Chooses the encryptor and may raise the PDF version. Encryption is turned off when a
        /// PDF/A validator does not allow it. AES-256 forces version "1.7" when the version is
        /// unset or lower. Other encryption forces "1.4" when the version is unset or 1.3.
        /// </summary>
        void SetSecurityManager_pm(ref string ver_pm)
        {
            if (this.SecurityManager != null && this.SecurityManager.UseEncryption == true)
            {
                if (this.PdfAValidator != null && !this.PdfAValidator.AllowEncrypt)
                {
                    // This also clears UseEncryption on the caller's SecurityManager, so the
                    // change lasts beyond this export.
                    this.SecurityManager.UseEncryption = false;
                    this.Encryptor_gm = null;
                    return;
                }
                if (this.SecurityManager.Encryption == Encryption.AES_256Bit) //  if any, the minimum requirement for AES 256 ...     
                {
                    if (this.Version < PDFVersion.PDF17)
                        ver_pm = "1.7";
                }
                else if (this.Version <= PDFVersion.PDF13)
                    ver_pm = "1.4";

                // A new encryptor is created on every call. It is registered so that the xref
                // table includes it.
                this.Encryptor_gm = new DataReports.PDFExport.Encryptor_gm(this);
                this.Encryptor_gm.Register_gm(this);
                this.Encryptor_gm.InitializeEncryptor_gm(this.SecurityManager.OwnerPassword, this.SecurityManager.UserPassword, true);
            }
            else
                this.Encryptor_gm = null;
        }

        /// <summary>
        /// Switches on single-pass mode. Pages are then written to the stream as they are produced,
        /// and Close() writes the trailing structures. The caller keeps ownership of the stream.
        /// </summary>
        public void SetSinglePassWriter(Stream stream)
        {
            isSinglePassMode_gm = true;
            spOutStream_gm = new OutputStream_gm(stream);
        }

        /// <summary>
        /// Runs once per document, guarded by _spIntialized_pm, and only in single-pass mode. It
        /// writes the header, the signature, the info and the procset, then registers the pages
        /// tree so that pages can be streamed after it.
        /// </summary>
        internal override void IntializeSinglePass_gm()
        {
            if (!_spIntialized_pm && isSinglePassMode_gm)
            {
                this.RegisterNewObject_gm();    
                // As in Generate_pm, slots not written yet are free entries.
                foreach (XRef_gm xref in xrefTable_gm)
                    xref.newByteOffset_gm = -1;
                _spIntialized_pm = true;
                _memCultureInfo_pm = Thread.CurrentThread.CurrentCulture;
                // The caller's culture is saved here and only restored in Close(). Until then the
                // thread stays on invariant culture, and if Close() is never called it stays that
                // way.
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

                trailer_gm = new PdfTrailer(this, true);
                if (docInfo_gm == null)
                    docInfo_gm = new DocInfo_gm(this);

                SetXmpMetaData_gm();
                string ver = GetPDFVersion_gm();
                SetSecurityManager_pm(ref ver);

                spOutStream_gm.Write13_gm("%PDF-" + ver);
                spOutStream_gm.Write13_gm("%âãÏÓ");
                spOutStream_gm.Write13_gm("%PDF-Writer.NET solroRio Ltd.");

                if (this.signature_gm != null)    // write up the signature strings if requested    
                {
                    this.signature_gm.Register_gm(this);
                    this.signature_gm.Write_gm(ref spOutStream_gm);    
                }
            
                this.info_gm.Register_gm(this);        // register the information   
                this.info_gm.Write_gm(ref spOutStream_gm);	// write up it's contents    

                this._procset_pm.Register_gm(this);        
                this._procset_pm.Write_gm(ref spOutStream_gm);    
            
                this.pages_gm.Register_gm(this);        // register the pages tree    
            }
        }

        /// <summary>
        /// Finishes a single-pass document in the same order as Generate_pm: pages tree, resources,
        /// outlines, form, catalog, encryptor, xref table, signature. It does nothing outside
        /// single-pass mode.
        /// </summary>
        public void Close()
        {
            if (this.isSinglePassMode_gm)
            {
                // The pages tree is written last here because its page list is only complete once
                // every page has been streamed.
                this.pages_gm.Write_gm(ref spOutStream_gm);	// write up pages tree accumulated    

                if (form_gm.Fields.Size > 0)
                    form_gm.DefaultFont = this.docInfo_gm.AddFonts_gm(form_gm.DefaultFont);
                PdfObjects_gm res = this.docInfo_gm.Resources_gm;
                for (int i = 0; i < res.Size_gm; i++)
                    res[i].Write_gm(ref spOutStream_gm);

                if (this.outlines_gm.Bookmarks_gm.Count > 0)
                {
                    this.outlines_gm.Register_gm(this);        // register the outlines if any
                    this.outlines_gm.Write_gm(ref spOutStream_gm);	// and write them off	
                }

                if (form_gm.Fields.Size > 0)
                {
                    this.form_gm.Register_gm(this);        // register the form fields if any
                    this.form_gm.Write_gm(ref spOutStream_gm);	// and write them off	
                }

                this.catalog_gm.Register_gm(this);        // register the document catalog    
                this.catalog_gm.Write_gm(ref spOutStream_gm);	// and write off as well    

                if (this.Encryptor_gm != null)
                    this.Encryptor_gm.Write_gm(ref spOutStream_gm);

                WriteXRefTable_gm(spOutStream_gm, -1, -1, null, false);

                if (this.signature_gm != null)    // in case a signature is requested, calculate it    
                    this.signature_gm.Close_gm(ref spOutStream_gm);
                // This restores the culture saved by IntializeSinglePass_gm. No finally block
                // guards it, so an exception above leaves the thread on invariant culture.
                Thread.CurrentThread.CurrentCulture = _memCultureInfo_pm;
            }
        }
    
    }

    /// <summary>
    /// These are error flags for reading a PDF. Reset clears every flag and sets the message to an
    /// empty string, and the constructor calls it.
    /// </summary>
    public class ReadErrors
    {
        internal Boolean input_gm, xref_gm, trailer_gm, catalog_gm, encryptor_gm;
        internal String msgError_gm;

        internal ReadErrors()
        {
            this.Reset();
        }

        internal void Reset()
        {
	          input_gm = false;
	          xref_gm = false;
	          trailer_gm =  false;
	          catalog_gm = false;
	          encryptor_gm = false;
	          msgError_gm = string.Empty;
        }

        public Boolean InputError
        {
            get 
            {
                return this.input_gm;
            }
            
        }
        public Boolean XrefError
        {
            get {
                return this.xref_gm;
            }
        
        }
        public Boolean TrailerError
        {
            get 
            {
			        return this.trailer_gm;
            }
            
        }
        public Boolean CatalogError
        {
            get 
            {
			        return this.catalog_gm;
            }
            
        }
        public Boolean EncryptorError
        {
            get 
            {
                return this.encryptor_gm;
            }
            
        }
        public string ErrorDescription
        {
            get 
            {
                return this.msgError_gm;
            }
            
        }
    }

}
