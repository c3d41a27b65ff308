/*
 * Combines three groups in one plain property bag: upper-case plan fields, workflow fields (UserID
 * to Department) and camel-case project fields. Nothing links the groups, so the code that fills
 * the object decides which ones are set.
 */
namespace RalveNia.DAL.Model
{
    public class ProjectPlan
    {

        public string PLANNAME { get; set; }
        public string PLANYEAR { get; set; }
        public string PROJECTADDRESS { get; set; }
        public string PLANDETAIL { get; set; }
        public string BIGTYPE { get; set; }
        public string SMALLTYPE { get; set; }
        public string PIPEDIAMETER { get; set; }
        public string PIPELENGTH { get; set; }
        public string COST { get; set; }
        public string REMARK { get; set; }
        public string MOVELOG { get; set; }
        public string GEOID { get; set; }
        public string CURRENTSTATE { get; set; }

        public string UserID { get; set; }

        /// <summary>
        /// ID is a string here, unlike the int id on most other records.
        /// </summary>
        public string ID { get; set; }
        public string Handle { get; set; }
        public string StartTime { get; set; }
        public string Initiator { get; set; }
        public string Department { get; set; }
   
        public string projectNum { get; set; }
        public string projectName { get; set; }
        public string caseNum { get; set; }
        public string activename { get; set; }
        public int typeId { get; set; }
        public int areaId { get; set; }
        public string projectAddress { get; set; }
        public string employer { get; set; }
        public int projectState { get; set; }
        public string workStartDate { get; set; }
        public string workEndDate { get; set; }
        /// <summary>
        /// geoId (int) and GEOID (string) are distinct properties because C# names are
        /// case-sensitive, as are projectAddress and PROJECTADDRESS. Setting one does not set the
        /// other.
        /// </summary>
        public int geoId { get; set; }
        public string financialSource { get; set; }
        public string projectDetail { get; set; }

    }
}
