/*
 * Gives a project's name, number and state as strings; the constructor sets all three to empty, so
 * an unfilled instance holds no nulls.
 */
using System.Runtime.Serialization;
namespace RalveNia.DAL.Model
{
    [DataContract]
    public class ProjectRelatedState
    {
        public ProjectRelatedState()
        {
            this.ProjectName = "";
            this.ProjectNum = "";
            this.ProjectState = "";
        }
        [DataMember(Order = 1)]
        public string ProjectName { get; set; }
        [DataMember(Order = 2)]
        public string ProjectNum { get; set; }
        [DataMember(Order = 3)]
        public string ProjectState { get; set; }
    }
}
