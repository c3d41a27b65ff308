/*
 * Document metadata (title, author, comments, subject, category and keywords), each marked as a
 * data member for contract serialization, with Clone producing a separate instance holding the
 * same values.
 */
using System.Runtime.Serialization;//要引用这个类库
using System.Runtime.Serialization.Json;//要引用这个类库

namespace CityServer.DataTypes
{
    [DataContract(Namespace="http://www.civ-server.example/civ")]
    public class DocumentInfo
    {
        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Author { get; set; }

        [DataMember]
        public string Comments { get; set; }

        [DataMember]
        public string Subject { get; set; }

        [DataMember]
        public string Category { get; set; }

        [DataMember]
        public string Keywords { get; set; }

        /// <summary>
        /// Copies all six properties. Strings are immutable, so sharing their references still
        /// gives a copy that can be changed without affecting this instance.
        /// </summary>
        public DocumentInfo Clone()
        {
            DocumentInfo info = new DocumentInfo();
            info.Title = this.Title;
            info.Author = this.Author;
            info.Comments = this.Comments;
            info.Subject = this.Subject;
            info.Category = this.Category;
            info.Keywords = this.Keywords;
            return info;
        }
    }
}
