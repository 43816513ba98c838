using System;
using System.Xml;

namespace DataReports
{
	/// <summary>
	/// An XML file (or text) as a data source: each node matched by RecordsetPattern is one row,
	/// and a field is a child element or an attribute of that node. Without schema entries added
	/// beforehand, the first row's child elements and attributes become string fields.
	/// </summary>
	public class XmlDataSource
	{
		private string _fileName_pm;
		private string _xml_pm;
		private string _recordsetPattern_pm;
		private DataFieldSchemaList _dataSchemaList_pm;
		private XmlNodeList _nodes_pm;
		private XmlNode _current_pm;

		public XmlDataSource() {
			_dataSchemaList_pm = new DataFieldSchemaList();
		}

		public XmlDataSource(string fileName, string recordsetPattern) : this() {
			_fileName_pm = fileName;
			_recordsetPattern_pm = recordsetPattern;
		}

		/// <summary>The XML file; ignored when XmlText is set.</summary>
		public string FileName {
			get { return _fileName_pm; }
			set { _fileName_pm = value; }
		}

		/// <summary>The XML itself instead of a file.</summary>
		public string XmlText {
			get { return _xml_pm; }
			set { _xml_pm = value; }
		}

		/// <summary>XPath of the record nodes, for example "/Orders/Order".</summary>
		public string RecordsetPattern {
			get { return _recordsetPattern_pm; }
			set { _recordsetPattern_pm = value; }
		}

		public DataFieldSchemaList DataFieldSchemaList {
			get { return this._dataSchemaList_pm; }
		}

		public void AddDataFieldSchema(string fieldname, TypeCode typecode) {
			this._dataSchemaList_pm.Add(new DataFieldSchema(fieldname, typecode));
		}

		/// <summary>Loads the XML, selects the record nodes and builds the schema when none was given.</summary>
		public void Initialize() {
			XmlDocument doc_pm = new XmlDocument();
			if (!Helper.IsNullString(_xml_pm))
				doc_pm.LoadXml(_xml_pm);
			else
				doc_pm.Load(_fileName_pm);
			_nodes_pm = doc_pm.SelectNodes(_recordsetPattern_pm);
			_current_pm = null;
			if (_dataSchemaList_pm.Count == 0 && _nodes_pm.Count > 0) {
				XmlNode first_pm = _nodes_pm[0];
				foreach (XmlAttribute a in first_pm.Attributes)
					AddDataFieldSchema(a.Name, TypeCode.String);
				foreach (XmlNode n in first_pm.ChildNodes)
					if (n.NodeType == XmlNodeType.Element)
						AddDataFieldSchema(n.Name, TypeCode.String);
			}
		}

		/// <summary>Moves to row index; false past the last row.</summary>
		public bool SetCurrentNode(int index) {
			if (_nodes_pm == null || index < 0 || index >= _nodes_pm.Count)
				return false;
			_current_pm = _nodes_pm[index];
			return true;
		}

		/// <summary>
		/// The field's text in the current row, converted to the schema's type; DBNull when the
		/// row has no such element or attribute.
		/// </summary>
		public object GetNodeValue(string fieldName) {
			if (_current_pm == null)
				return DBNull.Value;
			XmlNode n = _current_pm.Attributes == null ? null : _current_pm.Attributes[fieldName];
			if (n == null)
				n = _current_pm[fieldName];
			if (n == null)
				return DBNull.Value;
			DataFieldSchema schema_pm = _dataSchemaList_pm[fieldName];
			TypeCode tc = schema_pm == null ? TypeCode.String : schema_pm.TypeCode;
			if (tc == TypeCode.String || tc == TypeCode.Object || tc == TypeCode.Empty)
				return n.InnerText;
			return Convert.ChangeType(n.InnerText, tc, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
