/*
 * Defines four document-catalog entries for a PDF writer: mark info, an output intent, a structure
 * tree root and an XMP metadata stream. Each one is a PdfObject that writes itself. An instance is
 * built in one of three ways: fresh from its public constructor, from a parsed template object
 * whose document, dictionary and object reference it adopts, or by Clone_gm, which copies the
 * dictionary into a new instance with no template. Each object needs a document and an object
 * index before Write_gm. Write_gm records the cross-reference offset, generates an encryption key
 * when an encryptor is set, and emits the body between the obj and endobj lines. The output intent
 * also registers and writes its ICC profile, and the metadata object builds its XMP packet from
 * plain schema holder classes each time it is written.
 */
using System;
using DataReports.PDFExport.Element;
using System.Security.Cryptography;

namespace DataReports.PDFExport
{
    /// <summary>
    /// Represents /MarkInfo definitions in pdf file
    /// </summary>
    public class PdfMarkInfo : PdfObject
    {
        /// <summary>
        /// Parsed object this wrapper was built from. It is non-null only after the template
        /// constructor, and the IsModified setter uses it to pass the flag back to the source.
        /// Clone_gm leaves it null.
        /// </summary>
        PdfObject _template_pm = null;

        /// <summary>
        /// Initializes a new object
        /// </summary>
        public PdfMarkInfo()
        {
            // A new mark info starts with an empty dictionary; this constructor adds no keys.
            _isNew_gm = true;
            dictionary_gm = new PdfDictionary();
        }

        #region PdfObject override members
        /// <summary>
        /// Writes object to the pdf file
        /// </summary>
        /// <param name="bs"><see cref="BufferStream_gm"/> instance wrapping the output stream</param>
        public override void Write_gm(ref BufferStream_gm bs_pm)
        {
            // The offset is taken from the buffer size before anything is written, so the
            // cross-reference entry points at the object header. Recording it after the header
            // line would store a wrong offset.
            doc_gm.SetXRefByteOffset_gm(this.objIndex_gm, (Int32)bs_pm.Size_gm);
            //objects written to the file is not wrapped by stream obj. so write obj index here
            Encryptor_gm enc = doc_gm.Encryptor_gm;
            bs_pm.Write13_gm(String.Format("{0} 0 obj", objIndex_gm));
            if (enc != null)
            {
                // The per-object key comes from the object index and generation 0. It must exist
                // before the dictionary is serialized, because the encryptor is handed to ToPdf_gm
                // for that step. When there is no encryptor, null is passed.
                enc.GenerateObjKey_gm(objIndex_gm, 0);
            }
            dictionary_gm.ToPdf_gm(ref bs_pm, ref enc);
            bs_pm.Write13_gm("endobj");
        }

        /// <summary>
        /// Wraps an object read from an existing file. It adopts the template's document,
        /// dictionary, end-of-dictionary marker and object number and generation, and is marked as
        /// not new, so Close_gm treats it as existing.
        /// </summary>
        internal PdfMarkInfo(PdfObject template)
        {
            _isNew_gm = false;
            doc_gm = template.doc_gm;
            dictionary_gm = template.dictionary_gm;
            endOfDicMarker_gm = template.endOfDicMarker_gm;
            SetObjectRef_gm(template.objIndex_gm, template.genNum_gm);
            _template_pm = template;
        }

        /// <summary>
        /// The copy starts from the public constructor and then takes this object's flags,
        /// document, object reference and name; only the dictionary goes through its own Clone_gm.
        /// The template link is cleared and the copy is open even if this object was closed, so
        /// changes to the copy never reach a template.
        /// </summary>
        internal PdfMarkInfo Clone_gm()
        {
            PdfMarkInfo mi = new PdfMarkInfo();
            mi._isNew_gm = this._isNew_gm;
            mi.doc_gm = this.doc_gm;
            mi.dictionary_gm = (PdfDictionary)this.dictionary_gm.Clone_gm();
            mi.endOfDicMarker_gm = this.endOfDicMarker_gm;
            mi.SetObjectRef_gm(this.objIndex_gm, this.genNum_gm);
            mi._template_pm = null;
            mi.closed_gm = false;
            mi._name_gm = this._name_gm;
            return mi;
        }

        /// <summary>
        /// Determines if the object is modified
        /// </summary>
        public override bool IsModified
        {
            get
            {
                // The getter sets the flag before returning it, so reading this property always
                // yields true and leaves the object marked modified.
                if (!this._modified_gm)
                {
                    _modified_gm = true;
                }
                return _modified_gm;
            }
            set
            {
                this._modified_gm = value;
                // Only template-built objects forward the flag, which keeps the parsed source in
                // step with this wrapper.
                if (this._template_pm != null)
                {
                    _template_pm.IsModified = value;
                }
            }
        }

        /// <summary>
        /// Closes object and writes its final version to pdf file.
        /// </summary>
        /// <param name="bs"><see cref="BufferStream_gm"/> instance wrapping output stream</param>
        public override void Close_gm(ref BufferStream_gm bs_pm)
        {
            // A second call returns at once, so closing more than once has no further effect.
            if (this.IsClosed)
            {
                return;
            }
            // For an object from an existing file, reading IsModified marks it modified through
            // the getter. Nothing is written to the buffer here, even though a buffer is passed
            // in.
            if (!this._isNew_gm)
            {
                bool _temp = this.IsModified;
            }
            this.closed_gm = true;
        }
        #endregion
    }

    /// <summary>
    /// Represents /OutputIntent definitions in pdf file
    /// </summary>
    public class PdfOutputIntent : PdfObject
    {
        /// <summary>
        /// Profile referenced by /DestOutputProfile. It gets its object number in Register_gm and
        /// is written right after this intent in Write_gm.
        /// </summary>
        private PdfICCProfile _iccProfile_pm;
        private PdfObject _template_pm = null;

        /// <summary>
        /// Initializes a new object
        /// </summary>
        /// <param name="iccProfile"><see cref="PdfICCProfile"/> object to be referenced by this instance</param>
        public PdfOutputIntent(PdfICCProfile iccProfile)
        {            
            _isNew_gm = true;
            dictionary_gm = new PdfDictionary();
            // A new intent gets /Type /OutputIntent and /S set to the GTS_PDFA1 name. The profile
            // is only stored at this point; its reference is added at registration, once it has an
            // object number.
            dictionary_gm.AddOrUpdate(PdfKey.Type, new PdfName(PdfKey.OutputIntent));
            dictionary_gm.AddOrUpdate(PdfKey.S, new PdfName(PdfKey.GTS_PDFA1));

            this._iccProfile_pm = iccProfile;
        }

        /// <summary>
        /// Gets or sets intent type S
        /// </summary>
        public PdfName SubType
        {
            get
            {
                if (this.dictionary_gm != null)
                {
                    // Returns null when there is no dictionary, no /S entry, or an /S entry that
                    // is not a name.
                    PdfData _data = this.dictionary_gm[PdfKey.S];
                    if ((_data != null) &&
                        (_data.DataType_gm == PdfDataType_gm.Name))
                        return (PdfName)_data;
                }
                return null;
            }
            set
            {
                // A null value is ignored, so /S cannot be removed through this setter.
                if (this.dictionary_gm != null && value != null)
                {
                    dictionary_gm.AddOrUpdate(PdfKey.S, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets output condition
        /// </summary>
        public string OutputCondition
        {
            get { return GetDictItemAsString_gm(PdfKey.OutputCondition, false); }
            set
            {
                if (this.dictionary_gm != null)
                {
                    string val = Constants_gm.EmptyString;
                    if (!Helper_gm.IsNullString_gm(value))
                    {
                        val = value;
                    }
                    // Stores the value as a PdfString under /OutputCondition, replacing any
                    // earlier entry. When the object has no dictionary, the call does nothing.
                    PdfString outputConditionAsPdfStr = new PdfString(value);
                    dictionary_gm.AddOrUpdate(PdfKey.OutputCondition, outputConditionAsPdfStr);
                }
            }
        }

        /// <summary>
        /// Gets or sets ICC profile identifier
        /// </summary>
        public string OutputConditionIdentifier
        {
            get { return GetDictItemAsString_gm(PdfKey.OutputConditionIdentifier, false); }
            set
            {
                if (this.dictionary_gm != null)
                {
                    string val = Constants_gm.EmptyString;
                    if (!Helper_gm.IsNullString_gm(value))
                    {
                        val = value;
                    }
                    // Stores the identifier as a PdfString under /OutputConditionIdentifier,
                    // replacing any earlier entry.
                    PdfString outputConditionIdentifierAsPdfStr = new PdfString(value);
                    dictionary_gm.AddOrUpdate(PdfKey.OutputConditionIdentifier, outputConditionIdentifierAsPdfStr);
                }
            }
        }

        /// <summary>
        /// Gets or sets ICC registry
        /// </summary>
        public string RegistryName
        {
            get { return GetDictItemAsString_gm(PdfKey.RegistryName, false); }
            set
            {
                if (this.dictionary_gm != null)
                {
                    string val = Constants_gm.EmptyString;
                    if (!Helper_gm.IsNullString_gm(value))
                    {
                        val = value;
                    }
                    // Stores the registry as a PdfString under /RegistryName, replacing any
                    // earlier entry.
                    PdfString onject = new PdfString(value);
                    dictionary_gm.AddOrUpdate(PdfKey.RegistryName, onject);
                }
            }
        }

        /// <summary>
        /// Gets or sets info
        /// </summary>
        public string Info
        {
            get { return GetDictItemAsString_gm(PdfKey.Info, false); }
            set
            {
                if (this.dictionary_gm != null)
                {
                    string val = Constants_gm.EmptyString;
                    if (!Helper_gm.IsNullString_gm(value))
                    {
                        val = value;
                    }
                    // Stores the text as a PdfString under /Info, replacing any earlier entry.
                    PdfString onject = new PdfString(value);
                    dictionary_gm.AddOrUpdate(PdfKey.Info, onject);
                }

            }
        }

        internal override void Register_gm(DocumentBase doc)
        {
            CheckDocument_gm(doc);
            // An index above zero means the intent already has a number. A repeated call therefore
            // neither takes a new number nor registers the profile again.
            if (objIndex_gm > 0)
            {
                return; //it's already registered in the document.
            }
            objIndex_gm = doc_gm.RegisterNewObject_gm();

            // The profile is registered with the same document, and its object number is stored as
            // an indirect reference with generation 0. Without this step, Write_gm would emit a
            // dictionary with no /DestOutputProfile entry.
            if (_iccProfile_pm != null)
            {
                _iccProfile_pm.Register_gm(doc);
                dictionary_gm.AddOrUpdate(PdfKey.DestOutputProfile, new ObjectRef_gm(_iccProfile_pm.objIndex_gm, 0));
            }
        }

        #region PdfObject override members
        /// <summary>
        /// Writes object to the pdf file
        /// </summary>
        /// <param name="bs"><see cref="BufferStream_gm"/> instance wrapping the output stream</param>
        public override void Write_gm(ref BufferStream_gm bs_pm)
        {
            // Follows the same order as the other catalog entries: offset, header, key,
            // dictionary, endobj, and then the profile.
            doc_gm.SetXRefByteOffset_gm(this.objIndex_gm, (Int32)bs_pm.Size_gm);
            //objects written to the file is not wrapped by stream obj. so write obj index here
            Encryptor_gm enc = doc_gm.Encryptor_gm;
            bs_pm.Write13_gm(String.Format("{0} 0 obj", objIndex_gm));
            if (enc != null)
            {
                enc.GenerateObjKey_gm(objIndex_gm, 0);
            }
            dictionary_gm.ToPdf_gm(ref bs_pm, ref enc);
            bs_pm.Write13_gm("endobj");
            // The profile is written right after this object, so it is written only through this
            // intent.
            if (_iccProfile_pm != null)
                _iccProfile_pm.Write_gm(ref bs_pm);
        }

        /// <summary>
        /// Parameterless constructor used by Clone_gm. It sets no dictionary and no type keys;
        /// Clone_gm fills those fields afterwards.
        /// </summary>
        internal PdfOutputIntent()
        {
        }

        /// <summary>
        /// Adopts a parsed object's document, dictionary, marker and reference, and keeps the
        /// template so the modified flag can be passed back to it.
        /// </summary>
        internal PdfOutputIntent(PdfObject template)
        {
            _isNew_gm = false;
            doc_gm = template.doc_gm;
            dictionary_gm = template.dictionary_gm;
            endOfDicMarker_gm = template.endOfDicMarker_gm;
            SetObjectRef_gm(template.objIndex_gm, template.genNum_gm);
            _template_pm = template;
        }

        internal PdfOutputIntent Clone_gm()
        {
            // The copy does not carry the ICC profile field, so registering or writing the copy
            // does not write a profile.
            PdfOutputIntent oi = new PdfOutputIntent();
            oi._isNew_gm = this._isNew_gm;
            oi.doc_gm = this.doc_gm;
            oi.dictionary_gm = (PdfDictionary)this.dictionary_gm.Clone_gm();
            oi.endOfDicMarker_gm = this.endOfDicMarker_gm;
            oi.SetObjectRef_gm(this.objIndex_gm, this.genNum_gm);
            oi._template_pm = null;
            oi.closed_gm = false;
            oi._name_gm = this._name_gm;
            return oi;
        }

        /// <summary>
        /// Determines if the object is modified
        /// </summary>
        public override bool IsModified
        {
            get
            {
                // Reading the flag sets it to true first, the same as in the other catalog
                // classes.
                if (!this._modified_gm)
                {
                    _modified_gm = true;
                }
                return _modified_gm;
            }
            set
            {
                this._modified_gm = value;
                if (this._template_pm != null)
                {
                    _template_pm.IsModified = value;
                }
            }
        }

        /// <summary>
        /// Closes object and writes its final version to pdf file.
        /// </summary>
        /// <param name="bs"><see cref="BufferStream_gm"/> instance wrapping output stream</param>
        public override void Close_gm(ref BufferStream_gm bs_pm)
        {
            if (this.IsClosed)
            {
                return;
            }
            // A parsed intent is only marked modified when closed; no bytes are written here.
            if (!this._isNew_gm)
            {
                bool _temp = this.IsModified;
            }
            this.closed_gm = true;
        }
        #endregion
    }

    /// <summary>
    /// Represents /StructTreeRoot definitions in pdf file
    /// </summary>
    public class PdfStructTreeRoot : PdfObject
    {
        PdfObject _template_pm = null;

        /// <summary>
        /// Initializes a new object
        /// </summary>
        public PdfStructTreeRoot()
        {
            _isNew_gm = true;
            dictionary_gm = new PdfDictionary();
            // A new root has /Type /StructTreeRoot and a /K entry holding an empty dictionary, so
            // a fresh root starts with no child elements.
            dictionary_gm.AddOrUpdate(PdfKey.Type, new PdfName(PdfKey.StructTreeRoot));
            dictionary_gm.AddOrUpdate(PdfKey.K, new PdfDictionary());
        }

        #region PdfObject override members
        /// <summary>
        /// Writes object to the pdf file
        /// </summary>
        /// <param name="bs"><see cref="BufferStream_gm"/> instance wrapping the output stream</param>
        public override void Write_gm(ref BufferStream_gm bs_pm)
        {
            // Records the offset before the header, then writes the header, key and dictionary in
            // the same order as the other catalog entries.
            doc_gm.SetXRefByteOffset_gm(this.objIndex_gm, (Int32)bs_pm.Size_gm);
            //objects written to the file is not wrapped by stream obj. so write obj index here
            Encryptor_gm enc = doc_gm.Encryptor_gm;
            bs_pm.Write13_gm(String.Format("{0} 0 obj", objIndex_gm));
            if (enc != null)
            {
                enc.GenerateObjKey_gm(objIndex_gm, 0);
            }
            dictionary_gm.ToPdf_gm(ref bs_pm, ref enc);
            bs_pm.Write13_gm("endobj");
        }

        /// <summary>
        /// Wraps a parsed structure tree root and keeps its object number and generation.
        /// </summary>
        internal PdfStructTreeRoot(PdfObject template)
        {
            _isNew_gm = false;
            doc_gm = template.doc_gm;
            dictionary_gm = template.dictionary_gm;
            endOfDicMarker_gm = template.endOfDicMarker_gm;
            SetObjectRef_gm(template.objIndex_gm, template.genNum_gm);
            _template_pm = template;
        }

        internal PdfStructTreeRoot Clone_gm()
        {
            // The public constructor adds /Type and /K first, and the cloned dictionary then
            // replaces that dictionary entirely.
            PdfStructTreeRoot str = new PdfStructTreeRoot();
            str._isNew_gm = this._isNew_gm;
            str.doc_gm = this.doc_gm;
            str.dictionary_gm = (PdfDictionary)this.dictionary_gm.Clone_gm();
            str.endOfDicMarker_gm = this.endOfDicMarker_gm;
            str.SetObjectRef_gm(this.objIndex_gm, this.genNum_gm);
            str._template_pm = null;
            str.closed_gm = false;
            str._name_gm = this._name_gm;
            return str;
        }

        /// <summary>
        /// Determines if the object is modified
        /// </summary>
        public override bool IsModified
        {
            get
            {
                // Reading the flag marks the root modified.
                if (!this._modified_gm)
                {
                    _modified_gm = true;
                }
                return _modified_gm;
            }
            set
            {
                this._modified_gm = value;
                if (this._template_pm != null)
                {
                    _template_pm.IsModified = value;
                }
            }
        }

        /// <summary>
        /// Closes object and writes its final version to pdf file.
        /// </summary>
        /// <param name="bs"><see cref="BufferStream_gm"/> instance wrapping output stream</param>
        public override void Close_gm(ref BufferStream_gm bs_pm)
        {
            if (this.IsClosed)
            {
                return;
            }
            // A parsed root is marked modified when closed; this call writes nothing.
            if (!this._isNew_gm)
            {
                bool _temp = this.IsModified;
            }
            this.closed_gm = true;
        }
        #endregion
    }

    /// <summary>
    /// Plain holder for the XMP basic properties. BuildMetaStream_gm escapes CreatorTool and
    /// formats both dates with Converter_gm.ToXmpDate_gm.
    /// </summary>
    public class PdfXMPBasicSchema
    {
        public string CreatorTool;
        public DateTime CreateDate;
        public DateTime ModifyDate;

        public PdfXMPBasicSchema() { }
    }

    /// <summary>
    /// Dublin Core values for the metadata packet. Title, Creator, Format and Date are written on
    /// every build; each other field is written only when Helper_gm.IsNullString_gm does not treat
    /// it as null.
    /// </summary>
    public class PdfDublinCoreSchema
    {
        public string Title;
        public string Creator;
        public string Subject;
        public string Description;
        public string Publisher;
        public string Contributor;
        public DateTime Date;
        public string Type;
        public string Format;
        public string Identifier;
        public string Source;
        public string Language;
        public string Relation;
        public string Coverage;
        public string Rights;

        public PdfDublinCoreSchema() { }
    }

    /// <summary>
    /// Holds the pdf: namespace values. Once an instance exists, all three elements are written,
    /// and a null field becomes an empty element.
    /// </summary>
    public class PdfSchema
    {
        public string Keywords;
        public string Copyright;
        public string Producer;

        public PdfSchema() { }
    }

    /// <summary>
    /// PDF/A identification values, written into pdfaid:part and pdfaid:conformance.
    /// </summary>
    public class PdfASchema
    {
        public string Part;
        public string Conformance;

        public PdfASchema() { }
    }

    /// <summary>
    /// ZUGFeRD values for the packet. SetZUGFeRDSchema creates the instance and sets its
    /// conformance and a default document file name.
    /// </summary>
    public class PdfZUGFeRDSchema
    {
        public string DocumentFileName;
        public string Conformance;
        public string DocumentType = "INVOICE";
        public string Version = "1.0";

        public PdfZUGFeRDSchema() { }
    }

    /// <summary>
    /// Represents /XMLMetadata definition in pdf file.
    /// </summary>
    public class PdfXMPMetaData : PdfObject
    {
        /// <summary>
        /// Schema holders read only by BuildMetaStream_gm at write time. A null holder means its
        /// block is left out of the packet.
        /// </summary>
        PdfXMPBasicSchema _xmpBasicSchema_pm; 
        PdfDublinCoreSchema _dublinCoreSchema_pm;
        PdfSchema _pdfSchema_pm;
        PdfASchema _pdfASchema_pm;
        PdfZUGFeRDSchema _pdfZUGFeRDSchema_pm;
        PdfObject _template_pm = null;


        /// <summary>
        /// Initializes a new PdfXMPMetaData instance.
        /// </summary>
        public PdfXMPMetaData() 
        {
            _isNew_gm = true;
            dictionary_gm = new PdfDictionary();

            //base setup
            dictionary_gm.AddOrUpdate(PdfKey.Type, new PdfName(PdfKey.Metadata));
            // Write_gm writes its own fixed /Type /Metadata and /Subtype /XML header and does not
            // serialize dictionary_gm, so these entries do not reach the output.
            dictionary_gm.AddOrUpdate(PdfKey.Metadata, new PdfName(PdfKey.XML));
            
            _dublinCoreSchema_pm = new PdfDublinCoreSchema();
            // Title and Creator default to a single space and Format to application/pdf. These
            // three values, plus Date, are written on every build even if a caller never sets
            // them.
            _dublinCoreSchema_pm.Title = " ";
            _dublinCoreSchema_pm.Creator = " ";
            _dublinCoreSchema_pm.Format = "application/pdf";

            _xmpBasicSchema_pm = new PdfXMPBasicSchema();
            _xmpBasicSchema_pm.CreatorTool = "PDF-Writer.NET";
            // One timestamp feeds both dates, so a fresh object reports equal creation and
            // modification times.
            DateTime tNow = DateTime.Now;
            _xmpBasicSchema_pm.CreateDate = tNow;
            _xmpBasicSchema_pm.ModifyDate = tNow;
        }

        /// <summary>
        /// XMP Basic Schama
        /// </summary>
        public PdfXMPBasicSchema XMPBasicSchema {
            get
            {
                // The public constructor already fills this field, so the lazy branch runs only
                // for template-built objects, which start with no schemas.
                if (this._xmpBasicSchema_pm == null)
                {
                    _xmpBasicSchema_pm = new PdfXMPBasicSchema();
                }
                return _xmpBasicSchema_pm;
            }
        }

        /// <summary>
        /// Dublin Core Schema
        /// </summary>
        public PdfDublinCoreSchema DublinCoreSchema
        {
            get
            {
                if (this._dublinCoreSchema_pm == null)
                {
                    // As with the basic schema, only template-built objects reach this branch.
                    // Reading the property on such an object creates an empty Dublin Core schema,
                    // and that alone makes the next packet non-empty.
                    _dublinCoreSchema_pm = new PdfDublinCoreSchema();
                }
                return _dublinCoreSchema_pm;
            }
        }

        /// <summary>
        /// Pdf Schema
        /// </summary>
        public PdfSchema PdfSchema
        {
            get
            {
                // Unlike the other two schemas, this one is null on a fresh object. Merely reading
                // the property creates it, which adds a pdf: block with empty elements to the next
                // packet.
                if (this._pdfSchema_pm == null)
                {
                    _pdfSchema_pm = new PdfSchema();
                }
                return _pdfSchema_pm;
            }
        }

        /// <summary>
        /// The first call creates the PDF/A schema; later calls overwrite both values.
        /// </summary>
        internal void SetPdfASchema(string part, string conformance)
        {
            if (this._pdfASchema_pm == null)
            {
                this._pdfASchema_pm = new PdfASchema();
            }
            this._pdfASchema_pm.Part = part;
            this._pdfASchema_pm.Conformance = conformance;
        }

        internal void SetZUGFeRDSchema(string conformance)
        {
            // When no PDF/A schema exists, part 3 with conformance B is set. An existing PDF/A
            // schema is left as it is, whatever part it names.
            if (_pdfASchema_pm == null)
            {
                SetPdfASchema("3","B");
            }
            // Each call replaces the ZUGFeRD schema and resets the file name to its default, so
            // SetZUGFeRDFileName only sticks when it is called after this method.
            this._pdfZUGFeRDSchema_pm = new PdfZUGFeRDSchema();
            _pdfZUGFeRDSchema_pm.DocumentFileName = "ZUGFeRD-invoice.xml";
            this._pdfZUGFeRDSchema_pm.Conformance = conformance;
        }

        internal void SetZUGFeRDFileName(string docFileName)
        {
            // Called before SetZUGFeRDSchema, the name is dropped without any error.
            if (_pdfZUGFeRDSchema_pm == null)
                return;
            this._pdfZUGFeRDSchema_pm.DocumentFileName = docFileName;
        }

        #region PdfObject override members
        /// <summary>
        /// Writes object to the pdf file
        /// </summary>
        /// <param name="bs"><see cref="BufferStream_gm"/> instance wrapping the output stream</param>
        public override void Write_gm(ref BufferStream_gm bs_pm)
        {
            byte[] buff = null;
            int buffLen = 0;

            // The packet is rebuilt from the current schemas on every write. It is empty only when
            // the PDF, Dublin Core and PDF/A schemas are all null, as on a template-built object
            // whose schema properties were never read.
            ContentStream_gm stream = BuildMetaStream_gm(this);
            if (stream.Size_gm > 0)
            {
                buff = stream.Data_gm;
                buffLen = (int)stream.Size_gm;
            }

            Encryptor_gm enc = doc_gm.Encryptor_gm;
            // Encryption comes before the header because /Length must state the number of bytes
            // actually written. After encryption, that count is buff.Length rather than the packet
            // size.
            if (enc != null)
            {
                enc.GenerateObjKey_gm(objIndex_gm, 0);
                if (buffLen > 0)
                {
                    buff = doc_gm.Encryptor_gm.Encrypt_gm(buff, buffLen);
                    buffLen = buff.Length;
                }
            }

            // Unlike the dictionary-only objects, the offset is recorded after the stream is built
            // and encrypted. It is still taken before the header, which is the position the
            // cross-reference needs.
            doc_gm.SetXRefByteOffset_gm(this.objIndex_gm, (Int32)bs_pm.Size_gm);

            bs_pm.Write13_gm(String.Format("{0} {1}", objIndex_gm, "0 obj"));
            bs_pm.Write13_gm("<<");
            bs_pm.Write13_gm("/Type /Metadata");
            bs_pm.Write13_gm("/Subtype /XML");
            bs_pm.Write13_gm(String.Format("/Length {0} ", buffLen));
            // The filter entry depends only on the stream's Compressed flag; the builder in this
            // class does not set it.
            if (stream.Compressed)
            {
                bs_pm.Write13_gm("/Filter /FlateDecode ");
            }
            //end of dic
            bs_pm.Write13_gm(">>");
            //stream
            bs_pm.Write1310_gm("stream");
            // An empty packet still produces a stream and endstream pair, with /Length 0.
            if (buffLen > 0)
            {
                bs_pm.Write_gm(buff, buffLen);
            }
            bs_pm.Write_gm((byte)13);
            bs_pm.Write13_gm("endstream");
            bs_pm.Write13_gm("endobj");
        }

        /// <summary>
        /// A template-built object keeps every schema field null, so its packet stays empty until a
        /// schema property is read or a Set method is called.
        /// </summary>
        internal PdfXMPMetaData(PdfObject template)
        {
            _isNew_gm = false;
            doc_gm = template.doc_gm;
            dictionary_gm = template.dictionary_gm;
            endOfDicMarker_gm = template.endOfDicMarker_gm;
            SetObjectRef_gm(template.objIndex_gm, template.genNum_gm);
            _template_pm = template;
        }

        internal PdfXMPMetaData Clone_gm()
        {
            // The copy is built with the public constructor, so it gets fresh default schemas and
            // a new timestamp instead of this object's schema values. Only the dictionary is
            // cloned from this instance.
            PdfXMPMetaData meta = new PdfXMPMetaData();
            meta._isNew_gm = this._isNew_gm;
            meta.doc_gm = this.doc_gm;
            meta.dictionary_gm = (PdfDictionary)this.dictionary_gm.Clone_gm();
            meta.endOfDicMarker_gm = this.endOfDicMarker_gm;
            meta.SetObjectRef_gm(this.objIndex_gm, this.genNum_gm);
            meta._template_pm = null;
            meta.closed_gm = false;
            meta._name_gm = this._name_gm;
            
            return meta;
        }

        /// <summary>
        /// Determines if the object is modified
        /// </summary>
        public override bool IsModified
        {
            get
            {
                // Reading the flag sets it to true first, the same as in the other catalog
                // classes.
                if (!this._modified_gm) { _modified_gm = true; }
                return _modified_gm;
            }
            set
            {
                this._modified_gm = value;
                if (this._template_pm != null) { _template_pm.IsModified = value; }
            }
        }

        /// <summary>
        /// Closes object and writes its final version to pdf file. 
        /// </summary>
        /// <param name="bs"><see cref="BufferStream_gm"/> instance wrapping output stream</param>
        public override void Close_gm(ref BufferStream_gm bs_pm)
        {
            if (this.IsClosed) { return; }
            // Closing a parsed metadata object only marks it modified; the packet is written by
            // Write_gm alone.
            if (!this._isNew_gm) { bool _temp = this.IsModified; }
            this.closed_gm = true;
        }
        #endregion

        /// <summary>
        /// Escape xml characters
        /// </summary>
        /// <param name="xmlText"> xml string with xml charater</param>
        /// <returns>escaped string</returns>
        private static string EscapeXml_pm(string xmlText)
        {
            // Null strings become empty text, giving elements such as
            // <pdf:Keywords></pdf:Keywords>, and the escaper is never called with them.
            if (Helper_gm.IsNullString_gm(xmlText))
            {
                return string.Empty;
            }
            return Helper_gm.EscapeXml_gm(xmlText);
        }

        private static ContentStream_gm BuildMetaStream_gm(PdfXMPMetaData xmpMetaData)
        {
            // Reads the private fields directly rather than the lazy properties, so building the
            // packet never creates a schema.
            PdfXMPBasicSchema xmpBasicSchema = xmpMetaData._xmpBasicSchema_pm;
            PdfSchema pdfSchema = xmpMetaData._pdfSchema_pm;
            PdfDublinCoreSchema dublinCoreSchema = xmpMetaData._dublinCoreSchema_pm;
            PdfASchema pdfASchema = xmpMetaData._pdfASchema_pm;
            PdfZUGFeRDSchema pdfZUGFeRDSchema = xmpMetaData._pdfZUGFeRDSchema_pm;

            // Only the PDF, Dublin Core and PDF/A schemas decide whether a packet is built. XMP
            // basic or ZUGFeRD data on their own produce an empty stream.
            ContentStream_gm stream = new ContentStream_gm();
            //at least one schema should be present
            if (pdfSchema == null && dublinCoreSchema == null && pdfASchema == null) return stream;

            // The packet header, the xmpmeta root and the RDF root open here and close in reverse
            // order at the end. Each schema block below is its own rdf:Description with an empty
            // rdf:about.
            stream.Write10_gm("<?xpacket begin=\"ï»¿\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?>");
            stream.Write10_gm("<x:xmpmeta xmlns:x=\"adobe:ns:meta/\">");
            stream.Write10_gm("<rdf:RDF xmlns:rdf =\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\">");
            
            if(xmpBasicSchema != null)
            {
                stream.Write10_gm("<rdf:Description rdf:about=\"\" xmlns:xmp=\"http://ns.adobe.com/xap/1.0/\">");
                stream.Write10_gm(string.Format("<xmp:CreatorTool>{0}</xmp:CreatorTool>", EscapeXml_pm(xmpBasicSchema.CreatorTool)));
                // Dates are formatted through Converter_gm.ToXmpDate_gm and are inserted without
                // escaping.
                stream.Write10_gm(string.Format("<xmp:CreateDate>{0}</xmp:CreateDate>", Converter_gm.ToXmpDate_gm(xmpBasicSchema.CreateDate)));
                stream.Write10_gm(string.Format("<xmp:ModifyDate>{0}</xmp:ModifyDate>", Converter_gm.ToXmpDate_gm(xmpBasicSchema.ModifyDate)));
                stream.Write10_gm("</rdf:Description>");
            }

            if (pdfSchema != null)
            {
                // All three pdf: elements are written together, each escaped separately.
                stream.Write10_gm("<rdf:Description rdf:about=\"\" xmlns:pdf=\"http://ns.adobe.com/pdf/1.3/\">");
                stream.Write10_gm(String.Format("<pdf:Keywords>{0}</pdf:Keywords>", EscapeXml_pm(pdfSchema.Keywords)));
                stream.Write10_gm(String.Format("<pdf:Copyright>{0}</pdf:Copyright>", EscapeXml_pm(pdfSchema.Copyright)));
                stream.Write10_gm(String.Format("<pdf:Producer>{0}</pdf:Producer>", EscapeXml_pm(pdfSchema.Producer)));
                stream.Write10_gm("</rdf:Description>");
            }

            if (dublinCoreSchema != null)
            {
                stream.Write10_gm("<rdf:Description rdf:about=\"\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\">");
                // Title, creator and format are written without checks, so their constructor
                // defaults keep these elements present on a fresh object.
                stream.Write10_gm(String.Format("<dc:title><rdf:Alt><rdf:li xml:lang=\"x-default\">{0}</rdf:li></rdf:Alt></dc:title>"
                    , EscapeXml_pm(dublinCoreSchema.Title)));

                stream.Write10_gm(String.Format("<dc:creator><rdf:Seq><rdf:li>{0}</rdf:li></rdf:Seq></dc:creator>"
                    , EscapeXml_pm(dublinCoreSchema.Creator)));

                stream.Write10_gm(String.Format("<dc:format>{0}</dc:format>"
                    , EscapeXml_pm(dublinCoreSchema.Format)));

                // Each optional Dublin Core entry is written only when set, and always as a single
                // item inside the container form used for that element here.
                if (!Helper_gm.IsNullString_gm(dublinCoreSchema.Subject))
                {
                    stream.Write10_gm(String.Format("<dc:subject><rdf:Bag><rdf:li>{0}</rdf:li></rdf:Bag></dc:subject>"
                        , EscapeXml_pm(dublinCoreSchema.Subject)));
                }

                if (!Helper_gm.IsNullString_gm(dublinCoreSchema.Description))
                {
                    stream.Write10_gm(String.Format("<dc:description><rdf:Alt><rdf:li xml:lang=\"x-default\">{0}</rdf:li></rdf:Alt></dc:description>"
                        , EscapeXml_pm(dublinCoreSchema.Description)));
                }

                if (!Helper_gm.IsNullString_gm(dublinCoreSchema.Publisher))
                {
                    stream.Write10_gm(String.Format("<dc:publisher><rdf:Bag><rdf:li>{0}</rdf:li></rdf:Bag></dc:publisher>"
                        , EscapeXml_pm(dublinCoreSchema.Publisher)));
                }

                if (!Helper_gm.IsNullString_gm(dublinCoreSchema.Contributor))
                {
                    stream.Write10_gm(String.Format("<dc:contributor><rdf:Bag><rdf:li>{0}</rdf:li></rdf:Bag></dc:contributor>"
                        , EscapeXml_pm(dublinCoreSchema.Contributor)));
                }

                if (!Helper_gm.IsNullString_gm(dublinCoreSchema.Type))
                {
                    stream.Write10_gm(String.Format("<dc:type><rdf:Bag><rdf:li>{0}</rdf:li></rdf:Bag></dc:type>"
                        , EscapeXml_pm(dublinCoreSchema.Type)));
                }

                // The constructor never sets Date, so unless a caller assigns it, the default
                // DateTime value is passed to the converter.
                stream.Write10_gm(String.Format("<dc:date><rdf:Seq><rdf:li>{0}</rdf:li></rdf:Seq></dc:date>"
                    , Converter_gm.ToXmpDate_gm(dublinCoreSchema.Date)));

                if (!Helper_gm.IsNullString_gm(dublinCoreSchema.Identifier))
                {
                    stream.Write10_gm(String.Format("<dc:identifier>{0}</dc:identifier>"
                        , EscapeXml_pm(dublinCoreSchema.Identifier)));
                }

                if (!Helper_gm.IsNullString_gm(dublinCoreSchema.Source))
                {
                    stream.Write10_gm(String.Format("<dc:source>{0}</dc:source>"
                        , EscapeXml_pm(dublinCoreSchema.Source)));
                }

                if (!Helper_gm.IsNullString_gm(dublinCoreSchema.Language))
                {
                    stream.Write10_gm(String.Format("<dc:language><rdf:Bag><rdf:li>{0}</rdf:li></rdf:Bag></dc:language>"
                        , EscapeXml_pm(dublinCoreSchema.Language)));
                }

                if (!Helper_gm.IsNullString_gm(dublinCoreSchema.Relation))
                {
                    stream.Write10_gm(String.Format("<dc:relation><rdf:Bag><rdf:li>{0}</rdf:li></rdf:Bag></dc:relation>"
                        , EscapeXml_pm(dublinCoreSchema.Relation)));
                }

                if (!Helper_gm.IsNullString_gm(dublinCoreSchema.Coverage))
                {
                    stream.Write10_gm(String.Format("<dc:coverage>{0}</dc:coverage>"
                        , EscapeXml_pm(dublinCoreSchema.Coverage)));
                }

                if (!Helper_gm.IsNullString_gm(dublinCoreSchema.Rights))
                {
                    stream.Write10_gm(String.Format("<dc:rights><rdf:Alt><rdf:li xml:lang=\"x-default\">{0}</rdf:li></rdf:Alt></dc:rights>"
                        , EscapeXml_pm(dublinCoreSchema.Rights)));
                }
                stream.Write10_gm("</rdf:Description>");
            }

            if (pdfASchema != null)
            {
                // This block is written whenever a PDF/A schema exists, and SetZUGFeRDSchema
                // always ensures one does.
                stream.Write10_gm("<rdf:Description rdf:about=\"\" xmlns:pdfaid=\"http://www.aiim.org/pdfa/ns/id/\">");
                stream.Write10_gm(String.Format("<pdfaid:part>{0}</pdfaid:part>", pdfASchema.Part));
                stream.Write10_gm(String.Format("<pdfaid:conformance>{0}</pdfaid:conformance>", pdfASchema.Conformance));
                stream.Write10_gm("</rdf:Description>");

            }

            if (pdfZUGFeRDSchema != null)
            {
                stream.Write10_gm("<rdf:Description rdf:about=\"\" xmlns:zf=\"urn:ferd:pdfa:invoice:1p0#\">");
                // Conformance and the document file name are the only values taken from the
                // ZUGFeRD schema.
                stream.Write10_gm(String.Format("<zf:ConformanceLevel>{0}</zf:ConformanceLevel>" , pdfZUGFeRDSchema.Conformance));
                stream.Write10_gm(String.Format("<zf:DocumentFileName>{0}</zf:DocumentFileName>" , pdfZUGFeRDSchema.DocumentFileName));
                //only invoice and version 1.0 are supported by version 1 of the ZUGFeRD spec
                stream.Write10_gm(String.Format("<zf:DocumentType>INVOICE</zf:DocumentType>"));
                stream.Write10_gm(String.Format("<zf:Version>1.0</zf:Version>"));        
                stream.Write10_gm("</rdf:Description>");

                // A PDF/A extension schema block follows, declaring the zf namespace, its prefix
                // and the four zf properties written above, each as external Text. It is emitted
                // only together with the zf values.
                stream.Write10_gm("<rdf:Description rdf:about=\"\" xmlns:pdfaExtension=\"http://www.aiim.org/pdfa/ns/extension/\"  xmlns:pdfaSchema=\"http://www.aiim.org/pdfa/ns/schema#\" xmlns:pdfaProperty=\"http://www.aiim.org/pdfa/ns/property#\">");
                
                stream.Write10_gm("<pdfaExtension:schemas>");
                stream.Write10_gm("<rdf:Bag>");

                stream.Write10_gm("<rdf:li rdf:parseType=\"Resource\">");

                stream.Write10_gm("<pdfaSchema:schema>ZUGFeRD PDFA Extension Schema</pdfaSchema:schema>");
                stream.Write10_gm("<pdfaSchema:namespaceURI>urn:ferd:pdfa:invoice:1p0#</pdfaSchema:namespaceURI>");
                stream.Write10_gm("<pdfaSchema:prefix>zf</pdfaSchema:prefix>");
                stream.Write10_gm("<pdfaSchema:property>");
                stream.Write10_gm("<rdf:Seq>");

                stream.Write10_gm("<rdf:li rdf:parseType=\"Resource\">");
                stream.Write10_gm("<pdfaProperty:name>DocumentFileName</pdfaProperty:name>");
                stream.Write10_gm("<pdfaProperty:valueType>Text</pdfaProperty:valueType>");
                stream.Write10_gm("<pdfaProperty:category>external</pdfaProperty:category>");
                stream.Write10_gm("<pdfaProperty:description>name of the embedded XML invoice file</pdfaProperty:description>");
                stream.Write10_gm("</rdf:li>");

                stream.Write10_gm("<rdf:li rdf:parseType=\"Resource\">");
                stream.Write10_gm("<pdfaProperty:name>DocumentType</pdfaProperty:name>");
                stream.Write10_gm("<pdfaProperty:valueType>Text</pdfaProperty:valueType>");
                stream.Write10_gm("<pdfaProperty:category>external</pdfaProperty:category>");
                stream.Write10_gm("<pdfaProperty:description>INVOICE</pdfaProperty:description>");
                stream.Write10_gm("</rdf:li>");

                stream.Write10_gm("<rdf:li rdf:parseType=\"Resource\">");
                stream.Write10_gm("<pdfaProperty:name>Version</pdfaProperty:name>");
                stream.Write10_gm("<pdfaProperty:valueType>Text</pdfaProperty:valueType>");
                stream.Write10_gm("<pdfaProperty:category>external</pdfaProperty:category>");
                stream.Write10_gm("<pdfaProperty:description>The actual version of the ZUGFeRD data</pdfaProperty:description>");
                stream.Write10_gm("</rdf:li>");

                stream.Write10_gm("<rdf:li rdf:parseType=\"Resource\">");
                stream.Write10_gm("<pdfaProperty:name>ConformanceLevel</pdfaProperty:name>");
                stream.Write10_gm("<pdfaProperty:valueType>Text</pdfaProperty:valueType>");
                stream.Write10_gm("<pdfaProperty:category>external</pdfaProperty:category>");
                stream.Write10_gm("<pdfaProperty:description>The conformance level of the ZUGFeRD data</pdfaProperty:description>");
                stream.Write10_gm("</rdf:li>");

                stream.Write10_gm("</rdf:Seq>");
                stream.Write10_gm("</pdfaSchema:property>");

                // The extension declares no custom value types, so the valueType sequence is
                // empty.
                stream.Write10_gm("<pdfaSchema:valueType>");
                stream.Write10_gm("<rdf:Seq/>");
                stream.Write10_gm("</pdfaSchema:valueType>");

                stream.Write10_gm("</rdf:li>");

                stream.Write10_gm("</rdf:Bag>");
                stream.Write10_gm("</pdfaExtension:schemas>");

                stream.Write10_gm("</rdf:Description>");
                
            }

            // The closing tags mirror the openings, innermost first. The padding line and the
            // xpacket end marker then finish the packet.
            stream.Write1310_gm("</rdf:RDF>");
            stream.Write1310_gm("</x:xmpmeta>");
            stream.Write1310_gm("                                               ");//dont remove this
            stream.Write_gm("<?xpacket end=\"w\"?>");
            return stream;
        }
    }

}
