/*
 * Holds the settings of one assignment of patrol points to a checker: twelve private fields, each
 * behind a get/set property with no checks or side effects. Nothing is computed or kept consistent
 * here, so every value is exactly what the caller last set. After the parameterless constructor,
 * the three ints are 0, the strings and PointIds are null, Start and End are DateTime.MinValue,
 * and IsAll, IsNormal and IsUsed are false.
 */
using System;
using System.Collections.Generic;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    public class AssignPointPlan
    {
        /// <summary>
        /// Creates no list, so PointIds stays null until a caller assigns one, and adding to it
        /// before that throws NullReferenceException.
        /// </summary>
        public AssignPointPlan()
        { }

        #region Model
        private int _plantypeid;
        private int _checkerid;
        private string _checkername;
        private string _patroldept;
        /// <summary>
        /// Start and End are stored independently, and nothing here rejects an End earlier than
        /// Start.
        /// </summary>
        private DateTime _start;
        private DateTime _end;
        private int _assignerid;
        private string _assignername;
        /// <summary>
        /// The setter keeps the list reference it is given without copying it, so later changes
        /// made through either reference show up in both places.
        /// </summary>
        private List<int> _pointids;
        private bool _isall;
        private bool _isnormal;
        private bool _isused;
        /// <summary>
        /// 计划类型ID
        /// </summary>
        public int PlanTypeID
        {
            set { _plantypeid = value; }
            get { return _plantypeid; }
        }
        /// <summary>
        /// 巡检人ID
        /// </summary>
        public int CheckerID
        {
            set { _checkerid = value; }
            get { return _checkerid; }
        }
        /// <summary>
        /// 巡检人
        /// </summary>
        public string CheckerName
        {
            set { _checkername = value; }
            get { return _checkername; }
        }
        /// <summary>
        /// 巡查点所属区
        /// </summary>
        public string PatrolDept
        {
            set { _patroldept = value; }
            get { return _patroldept; }
        }
        /// <summary>
        /// 巡查开始时间
        /// </summary>
        public DateTime Start
        {
            set { _start = value; }
            get { return _start; }
        }
        /// <summary>
        /// 巡查结束时间
        /// </summary>
        public DateTime End
        {
            set { _end = value; }
            get { return _end; }
        }
        /// <summary>
        /// 指派人ID
        /// </summary>
        public int AssignerID
        {
            set { _assignerid = value; }
            get { return _assignerid; }
        }
        /// <summary>
        /// 指派人
        /// </summary>
        public string AssignerName
        {
            set { _assignername = value; }
            get { return _assignername; }
        }
        /// <summary>
        /// 指派点ID
        /// </summary>
        public List<int> PointIds
        {
            set { _pointids = value; }
            get { return _pointids; }
        }
        /// <summary>
        /// 是否分配全部井盖
        /// </summary>
        public bool IsAll
        {
            // Stored without regard to PointIds, so a plan can carry IsAll true and a non-empty
            // point list at the same time.
            set { _isall = value; }
            get { return _isall; }
        }
        /// <summary>
        /// 是否分配生态点：false则分配临时巡查点
        /// </summary>
        public bool IsNormal
        {
            set { _isnormal = value; }
            get { return _isnormal; }
        }
        /// <summary>
        /// 是否在使用
        /// </summary>
        public bool IsUsed
        {
            set { _isused = value; }
            get { return _isused; }
        }
        #endregion Model
    }
}
