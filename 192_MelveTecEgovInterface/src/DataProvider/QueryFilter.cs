/*
 * Describes one condition for querying case steps: a field from QueryFilterEnum, a comparison
 * operator, and one of three payloads. The payload is a single string value, an array of values,
 * or a raw custom condition string. Each constructor accepts only the enum members that fit its
 * argument shape and throws ArgumentException for any other, so the constructor chosen fixes what
 * kind of filter is built. Internal properties expose the stored parts to other code in the
 * assembly.
 */
using System;

namespace MelveTec.EgovInterface.DataProvider
{
    /// <summary>
    /// Serializable means every private field goes through runtime serialization. An array stored
    /// in m_ArrayDate must hold serializable elements for that to succeed.
    /// </summary>
    [Serializable]
    public class QueryFilter
    {
        #region 数据及构造函数
        /// <summary>
        /// Builds a raw condition filter. The text is kept only in m_CustomQueryCondition,
        /// m_QueryData stays null, and the operator keeps its Equal default.
        /// </summary>
        public QueryFilter(string CustomQueryCondition)
        {
            m_CustomQueryCondition = CustomQueryCondition;
            m_FilterEnum = QueryFilterEnum.CustomeQueryCondition;
        }
        /// <summary>
        /// For filters that carry no value, such as NewStep, DoingStep or Order. Value fields like
        /// ID0 or CaseName, and CustomeQueryCondition, throw here because this form stores no data
        /// for them.
        /// </summary>
        public QueryFilter(QueryFilterEnum FilterField)
        {
            m_FilterEnum = FilterField;
            switch (FilterField)
            {
                case QueryFilterEnum.NewStep:
                case QueryFilterEnum.GeneralDoingStep:
                case QueryFilterEnum.DoingStep:
                case QueryFilterEnum.GeneralDoneStep:
                case QueryFilterEnum.AbsoluteDoneStep:
                case QueryFilterEnum.DoneStep:
                case QueryFilterEnum.Supervised:
                case QueryFilterEnum.ExcludeBinded:
                case QueryFilterEnum.SingalCase:
                case QueryFilterEnum.DoingCase:
                case QueryFilterEnum.CaseBoxNewFlag:
                case QueryFilterEnum.CaseBoxDoneFlag:
                case QueryFilterEnum.WFAbleToTackle:
                case QueryFilterEnum.Order:
                case QueryFilterEnum.FilterByNoDealTs:
                case QueryFilterEnum.HasHandOverAthourity:
                    break;
                default:
                    throw new ArgumentException("非法的构造,请使用其他构造");
            }
        }
        //为QueryFilterEnum.CustomeQueryCondition服务，直接作为SQL字符串进行查询
        public QueryFilter(QueryFilterEnum FilterField, string QueryData)
        {
            // Field and text are stored before validation. For CustomeQueryCondition the text is
            // also copied into m_CustomQueryCondition, which gives the same result as the
            // single-string constructor except that m_QueryData is set as well.
            m_FilterEnum = FilterField;
            m_QueryData = QueryData;
            switch (FilterField)
            {
                case QueryFilterEnum.ID0:
                case QueryFilterEnum.CaseNo:
                case QueryFilterEnum.FlowID:
                case QueryFilterEnum.ActiveID:
                case QueryFilterEnum.TransactorID:
                case QueryFilterEnum.MainTransactorID:
                case QueryFilterEnum.PageSize:
                case QueryFilterEnum.PageIndex:
                case QueryFilterEnum.OrderField:
                case QueryFilterEnum.SortAscending:
                case QueryFilterEnum.CaseName:
                case QueryFilterEnum.FlowName:
                case QueryFilterEnum.ActiveName:
                case QueryFilterEnum.TransactorName:
                case QueryFilterEnum.MainTransactorName:
                case QueryFilterEnum.TransactOpinion:
                case QueryFilterEnum.StepStatus:
                case QueryFilterEnum.HandOverFlag:
                case QueryFilterEnum.SpareTime:
                case QueryFilterEnum.AcceptDate:
                case QueryFilterEnum.DelayTime:
                case QueryFilterEnum.SequenceNO ://步骤序列号
                case QueryFilterEnum.Remark:
                case QueryFilterEnum.Prestep:
                case QueryFilterEnum.GroupBindID:
                case QueryFilterEnum.DoneDate:
                case QueryFilterEnum.PreTransactorID:
                case QueryFilterEnum.PreTransactorName:
                // Sponsor is accepted here but not by the constructor that takes an operator.
                case QueryFilterEnum.Sponsor:
                    break;
                case QueryFilterEnum.CustomeQueryCondition:
                    m_CustomQueryCondition = QueryData;
                    break;
                default:
                    throw new ArgumentException("非法的构造,请使用其他构造");
            }
        }
        /// <summary>
        /// Accepts the same value fields as the previous constructor minus Sponsor and
        /// CustomeQueryCondition, with an explicit operator instead of the Equal default. For
        /// example, (FlowID, op, "12") stores all three parts unchanged.
        /// </summary>
        public QueryFilter(QueryFilterEnum FilterField,QueryOperate operate, string QueryData)
        {
            m_FilterEnum = FilterField;
            m_Operate = operate;
            m_QueryData = QueryData;
            switch (FilterField)
            {
                case QueryFilterEnum.ID0:
                case QueryFilterEnum.CaseNo:
                case QueryFilterEnum.FlowID:
                case QueryFilterEnum.ActiveID:
                case QueryFilterEnum.TransactorID:
                case QueryFilterEnum.MainTransactorID:
                case QueryFilterEnum.PageSize:
                case QueryFilterEnum.PageIndex:
                case QueryFilterEnum.OrderField:
                case QueryFilterEnum.SortAscending:
                case QueryFilterEnum.CaseName:
                case QueryFilterEnum.FlowName:
                case QueryFilterEnum.ActiveName:
                case QueryFilterEnum.TransactorName:
                case QueryFilterEnum.MainTransactorName:
                case QueryFilterEnum.TransactOpinion:
                case QueryFilterEnum.StepStatus:
                case QueryFilterEnum.HandOverFlag:
                case QueryFilterEnum.SpareTime:
                case QueryFilterEnum.AcceptDate:
                case QueryFilterEnum.DelayTime:
                case QueryFilterEnum.SequenceNO:
                case QueryFilterEnum.Remark:
                case QueryFilterEnum.Prestep:
                case QueryFilterEnum.GroupBindID:
                case QueryFilterEnum.DoneDate:
                case QueryFilterEnum.PreTransactorID:
                case QueryFilterEnum.PreTransactorName:
                    break;
                default:
                    throw new ArgumentException("非法的构造,请使用其他构造");
            }
        }
        /// <summary>
        /// A list filter for ID-like fields plus CaseNo. The operator is forced to In, so (FlowID,
        /// new int[]{3,5}) means the field is 3 or 5. Text fields such as CaseName throw.
        /// </summary>
        public QueryFilter(QueryFilterEnum FilterField, Array ArrayDate)
        {
            m_FilterEnum = FilterField;
            m_ArrayDate = ArrayDate;
            m_Operate = QueryOperate.In;
            switch (FilterField)
            {
                case QueryFilterEnum.ID0:
                case QueryFilterEnum.CaseNo:
                case QueryFilterEnum.FlowID:
                case QueryFilterEnum.ActiveID:
                case QueryFilterEnum.TransactorID:
                case QueryFilterEnum.MainTransactorID:
                case QueryFilterEnum.PreTransactorID:
                    break;
                default:
                    throw new ArgumentException("非法的构造,请使用其他构造");
            }
        }

        private QueryFilterEnum m_FilterEnum;
        /// <summary>
        /// Equal stays in effect for the custom, enum-only and two-argument constructors. The array
        /// constructor overrides it with In, and the three-argument constructor uses the caller's
        /// operator.
        /// </summary>
        private QueryOperate m_Operate = QueryOperate.Equal;
        private String m_QueryData;
        /// <summary>
        /// Only the array constructor sets this, so it is null for every other filter.
        /// </summary>
        private Array m_ArrayDate;
        private String m_CustomQueryCondition;


        /// <summary>
        /// These internal setters write the fields directly, without the constructor checks, so
        /// code in the assembly can change field or operator after construction.
        /// </summary>
        internal QueryFilterEnum FilterEnum
        {
            get { return m_FilterEnum; }
            set { m_FilterEnum = value; }
        }
        internal QueryOperate Operate
        {
            get { return m_Operate; }
            set { m_Operate = value; }
        }
        internal string QueryData
        {
            get { return m_QueryData; }
            set { m_QueryData = value; }
        }
        internal Array ArrayDate
        {
            get { return m_ArrayDate; }
            set { m_ArrayDate = value; }
        }

        /// <summary>
        /// Set by the single-string constructor and by the two-argument constructor for
        /// CustomeQueryCondition; it is null for every other filter.
        /// </summary>
        internal string CustomQueryCondition
        {
            get { return m_CustomQueryCondition; }
            set { m_CustomQueryCondition = value; }
        }
        #endregion
    }
}
