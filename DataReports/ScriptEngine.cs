using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace DataReports
{
    /// <summary>
    /// Compiles the report's Script and calls its handlers. The script holds the members of one
    /// class (C# or VB); a handler is a method named &lt;object&gt;_&lt;Methods&gt;, where the object is
    /// "Report" or a section name, e.g. Report_DataFetch(object sender, EventArgs e) or
    /// Detail_OnPrint(object sender, EventArgs e). Names are matched without regard to case.
    /// </summary>
    internal class ScriptEngine
    {
        private const string ClassName_pm = "ReportScript_zm";
        private static readonly string[] DefaultNameSpaces_pm = { "System", "System.Data", "System.Drawing", "DataReports" };
        private static readonly string[] DefaultAssemblies_pm = { "System.dll", "System.Data.dll", "System.Drawing.dll", "System.Windows.Forms.dll", "System.Xml.dll" };

        internal string Source;
        internal string[] ScriptRefAssemblies;
        internal string[] ScriptRefNameSpaces;
        internal ScriptLanguage Language;

        private object _instance_pm;
        private Dictionary<string, MethodInfo> _methods_pm;

        /// <summary>A compiled script is ready.</summary>
        internal bool IsNew
        {
            get { return _methods_pm != null; }
        }

        internal bool IsValid()
        {
            return !Helper.IsNullString(Source) && Source.Trim().Length > 0;
        }

        /// <summary>
        /// Compiles Source; compiler errors throw, with the script's own line numbers.
        /// </summary>
        internal void Compile(bool inMemory)
        {
            Dispose();
            bool vb_pm = Language == ScriptLanguage.vbnet;
            StringBuilder code_pm = new StringBuilder();
            List<string> nameSpaces_pm = new List<string>(DefaultNameSpaces_pm);
            if (ScriptRefNameSpaces != null)
                nameSpaces_pm.AddRange(ScriptRefNameSpaces);
            int header_pm = 0;
            foreach (string ns in nameSpaces_pm)
            {
                if (Helper.IsNullString(ns))
                    continue;
                code_pm.AppendLine(vb_pm ? "Imports " + ns.Trim() : "using " + ns.Trim() + ";");
                header_pm++;
            }
            code_pm.AppendLine(vb_pm ? "Public Class " + ClassName_pm : "public class " + ClassName_pm + " {");
            header_pm++;
            code_pm.AppendLine(Source);
            code_pm.AppendLine(vb_pm ? "End Class" : "}");

            CompilerParameters cp_pm = new CompilerParameters();
            cp_pm.GenerateExecutable = false;
            cp_pm.GenerateInMemory = inMemory;
            cp_pm.ReferencedAssemblies.AddRange(DefaultAssemblies_pm);
            cp_pm.ReferencedAssemblies.Add(typeof(ScriptEngine).Assembly.Location);
            if (ScriptRefAssemblies != null)
            {
                foreach (string a in ScriptRefAssemblies)
                {
                    if (!Helper.IsNullString(a) && !cp_pm.ReferencedAssemblies.Contains(a.Trim()))
                        cp_pm.ReferencedAssemblies.Add(a.Trim());
                }
            }

            CompilerResults cr_pm;
            using (CodeDomProvider provider_pm = vb_pm
                ? (CodeDomProvider)new Microsoft.VisualBasic.VBCodeProvider()
                : new Microsoft.CSharp.CSharpCodeProvider())
            {
                cr_pm = provider_pm.CompileAssemblyFromSource(cp_pm, code_pm.ToString());
            }
            if (cr_pm.Errors.HasErrors)
            {
                StringBuilder msg_pm = new StringBuilder("Script error(s):");
                foreach (CompilerError e in cr_pm.Errors)
                {
                    if (!e.IsWarning)
                        msg_pm.AppendFormat("{0}line {1}: {2} {3}", Environment.NewLine, e.Line - header_pm, e.ErrorNumber, e.ErrorText);
                }
                throw new InvalidOperationException(msg_pm.ToString());
            }

            Type type_pm = cr_pm.CompiledAssembly.GetType(ClassName_pm);
            _instance_pm = Activator.CreateInstance(type_pm);
            _methods_pm = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (MethodInfo m in type_pm.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly))
            {
                if (!_methods_pm.ContainsKey(m.Name))
                    _methods_pm.Add(m.Name, m);
            }
        }

        /// <summary>
        /// Calls objectName_method with args (a handler without parameters is called without
        /// them). Returns its result, or null when the script has no such handler. An exception
        /// thrown by the handler is rethrown as it was.
        /// </summary>
        internal object Invoke(string objectName, Methods method, object[] args)
        {
            MethodInfo m_pm;
            if (_methods_pm == null || !_methods_pm.TryGetValue(objectName + "_" + method.ToString(), out m_pm))
                return null;
            try
            {
                return m_pm.Invoke(m_pm.IsStatic ? null : _instance_pm, m_pm.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal void Dispose()
        {
            IDisposable d_pm = _instance_pm as IDisposable;
            if (d_pm != null)
                d_pm.Dispose();
            _instance_pm = null;
            _methods_pm = null;
        }
    }
}
