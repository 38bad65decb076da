using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using FunctionEvaluator;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The function library of the expression editors, read from Functions.def:
    /// <code>
    /// &lt;Functions&gt;
    ///   &lt;function&gt;
    ///     &lt;name&gt;ac&lt;/name&gt;
    ///     &lt;param&gt;colour&lt;/param&gt;          (zero or more, in order)
    ///     &lt;description&gt;...&lt;/description&gt;   (optional)
    ///   &lt;/function&gt;
    ///   ...
    /// &lt;/Functions&gt;
    /// </code>
    /// The list is empty, never null, until a file loads.
    /// </summary>
    public class FunctionDefinition
    {
        private List<FunctionDefEntry> _functions = new List<FunctionDefEntry>();

        public FunctionDefinition()
        {
        }

        /// <summary>
        /// Replaces the list with the functions of the file. A missing file gives FILE_MISSING and
        /// a file that cannot be read gives PARSE_ERROR; both leave the list as it was. The caller
        /// reports them.
        /// </summary>
        public LoadDefinitionResult LoadDefinition(string definitionFile)
        {
            if (!new FileInfo(definitionFile).Exists)
                return LoadDefinitionResult.FILE_MISSING;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(definitionFile);
                if (doc.DocumentElement.Name != "Functions")
                    throw new Exception("Missing <Functions> root element");

                List<FunctionDefEntry> list = new List<FunctionDefEntry>();
                foreach (XmlElement f in doc.DocumentElement.SelectNodes("function"))
                {
                    string name = f["name"] != null ? f["name"].InnerText.Trim() : null;
                    if (string.IsNullOrEmpty(name))
                        throw new Exception("A <function> has no <name>");
                    List<string> parameters = new List<string>();
                    foreach (XmlElement p in f.SelectNodes("param"))
                        parameters.Add(p.InnerText.Trim());
                    string description = f["description"] != null ? f["description"].InnerText.Trim() : "";
                    list.Add(new FunctionDefEntry(name, parameters, description));
                }
                _functions.Clear();
                _functions.AddRange(list);
                Trace.Write("Functions: loaded " + list.Count + " functions from " + definitionFile);
                return LoadDefinitionResult.OK;
            }
            catch (Exception e)
            {
                Trace.WriteException(e);
                return LoadDefinitionResult.PARSE_ERROR;
            }
        }

        public List<FunctionDefEntry> GetFunctionDefinitionList()
        {
            return _functions;
        }
    }
}
