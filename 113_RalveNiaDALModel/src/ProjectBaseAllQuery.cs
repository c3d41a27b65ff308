/*
 * Flat row for a project query. It joins base data, flow state, location ids, sponsor, dates,
 * funding and undertakers with display names such as typeName and stateName. Every field is a
 * string except id and itemID. Ids and amounts that ProjectBaseInfo types as int or float, such as
 * geoId, typeId, areaId, contractCost and money, arrive here as text.
 */
namespace RalveNia.DAL.Model
{
    public class ProjectBaseAllQuery
    {
        public int id { get; set; }
        public string projectName { get; set; }
        public string projectNum { get; set; }
        public string activename { get; set; }
        public string state { get; set; }
        public string caseNum { get; set; }
        public string isInBag { get; set; }
        public int itemID { get; set; }
        public string geoId { get; set; }
        public string employer { get; set; }
        public string projectAddress { get; set; }
        public string sponsorName { get; set; }
        public string sponsorDept { get; set; }
        public string sponsorTime { get; set; }
        public string workStartDate { get; set; }
        public string workEndDate { get; set; }
        public string contractCost { get; set; }
        public string financialSource { get; set; }
        public string underTakeMans { get; set; }
        public string typeId { get; set; }
        public string typeName { get; set; }
        public string areaId { get; set; }
        public string projectState { get; set; }
        public string stateName { get; set; }
        public string consUnit { get; set; }
        public string projectDetail { get; set; }
        public string fundType { get; set; }
        /// <summary>
        /// money and contractCost are text, so parse them before summing or comparing.
        /// </summary>
        public string money { get; set; }
    }
}
