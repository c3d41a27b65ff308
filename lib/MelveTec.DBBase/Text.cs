using System;
using System.Text;
using System.Xml;

namespace MelveTec.DBBase
{
    /// <summary>The scanning the expression evaluator does on its text.</summary>
    public class StringAnalyse
    {
        /// <summary>
        /// Where the pair opened just before the text closes: for a quote pair (isQuote, open ==
        /// close) the next close character not escaped by '\'; otherwise the close character that
        /// brings the nesting back to zero, skipping quoted text. -1 when there is none.
        /// </summary>
        public static int GetPairChar(string text, char open, char close, bool isQuote)
        {
            if (string.IsNullOrEmpty(text)) return -1;
            if (isQuote || open == close)
            {
                for (int i = 0; i < text.Length; i++)
                    if (text[i] == close && (i == 0 || text[i - 1] != '\\')) return i;
                return -1;
            }
            int depth = 1;
            bool inQuote = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '"' && (i == 0 || text[i - 1] != '\\')) { inQuote = !inQuote; continue; }
                if (inQuote) continue;
                if (c == open) depth++;
                else if (c == close && --depth == 0) return i;
            }
            return -1;
        }

        /// <summary>Where the character comes after nothing but white space, or -1.</summary>
        public static int FindCharEndWithVar(string text, char c)
        {
            if (text == null) return -1;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == c) return i;
                if (!char.IsWhiteSpace(text[i])) return -1;
            }
            return -1;
        }

        /// <summary>Whether the character can be part of a variable's name.</summary>
        public static bool IsLetter(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_';
        }

        /// <summary>The text with each whole occurrence of the variable (not followed by a name character) replaced by the value.</summary>
        public static string ReplaceVar(string text, string variable, string value)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(variable)) return text;
            StringBuilder sb = new StringBuilder();
            int pos = 0;
            while (true)
            {
                int i = text.IndexOf(variable, pos, StringComparison.Ordinal);
                if (i < 0) break;
                int end = i + variable.Length;
                if (end < text.Length && IsLetter(text[end]))
                {
                    sb.Append(text, pos, end - pos);
                }
                else
                {
                    sb.Append(text, pos, i - pos).Append(value);
                }
                pos = end;
            }
            sb.Append(text, pos, text.Length - pos);
            return sb.ToString();
        }
    }

    /// <summary>Reads an attribute of a configuration file's keyed elements (e.g. appSettings/add).</summary>
    public class BaseConfigFileCtrl
    {
        protected readonly string m_path;
        protected readonly XmlDocument m_doc = new XmlDocument();

        public BaseConfigFileCtrl(string path)
        {
            m_path = path;
            m_doc.Load(path);
        }

        /// <summary>The element at the path (names compared without case) whose keyAttribute is key.</summary>
        protected XmlElement FindElement(string[] nodeNames, string keyAttribute, string key)
        {
            XmlNode parent = m_doc.DocumentElement;
            for (int i = 0; i < nodeNames.Length - 1 && parent != null; i++)
                parent = Child(parent, nodeNames[i]);
            if (parent == null) return null;
            foreach (XmlNode n in parent.ChildNodes)
            {
                XmlElement e = n as XmlElement;
                if (e != null && string.Equals(e.Name, nodeNames[nodeNames.Length - 1], StringComparison.OrdinalIgnoreCase)
                    && string.Equals(e.GetAttribute(keyAttribute), key, StringComparison.OrdinalIgnoreCase))
                    return e;
            }
            return null;
        }

        protected static XmlNode Child(XmlNode parent, string name)
        {
            foreach (XmlNode n in parent.ChildNodes)
                if (n is XmlElement && string.Equals(n.Name, name, StringComparison.OrdinalIgnoreCase)) return n;
            return null;
        }

        /// <summary>The valueAttribute of the element whose keyAttribute is key, or null.</summary>
        public string GetAttibuteFormXml(string[] nodeNames, string keyAttribute, string valueAttribute, string key)
        {
            XmlElement e = FindElement(nodeNames, keyAttribute, key);
            return e == null || !e.HasAttribute(valueAttribute) ? null : e.GetAttribute(valueAttribute);
        }
    }
}
