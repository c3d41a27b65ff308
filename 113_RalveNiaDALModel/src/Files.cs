/*
 * Carries a file name, its content as a Stream, a type and a case number.
 */
using System;
using System.IO;

namespace RalveNia.DAL.Model
{
    public class Files
    {
        public string fileName { get; set; }
        public Stream file { get; set; }
        public string Type { get; set; }
        public string CaseNum { get; set; }
    }
}
