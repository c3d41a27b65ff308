/*
 * Reads a reply XML string into an image's temporary file name and its size. XMLDeSerialize
 * collects, in document order, each text node's value and a null for each self-closing element. It
 * accepts the reply only if exactly two values are collected: the first becomes the name and the
 * second the size. The read-only properties change only after a successful call.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Collections;
using System.IO;

namespace DORVANIA.EnterpriseLib
{
    class GetMapResult
    {
        /// <summary>
        /// 返回影像的临时文件名
        /// </summary>
        private string imageFileName;
        public string ImageFileName
        {
            get { return imageFileName; }
        }
        /// <summary>
        /// 返回影像文件的大小
        /// </summary>
        private int nImageSize;
        public int ImageSize
        {
            get { return nImageSize; }
        }

        /// <summary>
        /// XmlReader进行反序列化
        /// </summary>
        /// <param name="xmlExpress"></param>
        /// <returns></returns>
        internal bool XMLDeSerialize(string xmlExpress)
        {
            ArrayList arlistTemp = new ArrayList();

            XmlTextReader xmlReader = new XmlTextReader(new StringReader(xmlExpress));
            // Without a resolver, the reader does not try to load external resources that the
            // reply refers to.
            xmlReader.XmlResolver = null;

            try
            {
                while (xmlReader.Read())
                {
                    // A self-closing element such as <a/> still takes a slot, so
                    // <r><a/><b>12</b></r> gives [null, "12"], a null name and size 12. An <a></a>
                    // pair adds nothing, which shifts the later values.
                    if (xmlReader.IsEmptyElement && xmlReader.IsStartElement())
                    {
                        arlistTemp.Add(null);
                    }
                    else if (xmlReader.NodeType == XmlNodeType.Text)
                    {
                        arlistTemp.Add(xmlReader.Value);
                    }
                }

            }
            catch (XmlException e)
            {
                // Malformed XML reaches the caller as an XmlException, after the finally block has
                // closed the reader.
                throw e;

            }
            finally
            {
                xmlReader.Close();
            }
            // Any other count returns false and leaves the earlier name and size unchanged.
            if (arlistTemp.Count != 2)
            {
                return false;
            }
            IEnumerator ie = arlistTemp.GetEnumerator();
            ie.MoveNext();
            imageFileName = (string)ie.Current;
            ie.MoveNext();
            // Convert.ToInt32 turns a null slot into 0 and throws on text that is not a number.
            nImageSize = Convert.ToInt32(ie.Current);

            return true;
        }

    }
}
