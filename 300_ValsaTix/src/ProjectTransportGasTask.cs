/*
 * Gathers one task of a project in a single flat record. It covers who launched it and when, the
 * task type, name, code and scheme, pipe operation and connection details, gas start and end
 * times, and the workflow stage. The produce-tech and line-operate roles each have a group of
 * unit, man, int ID, opinion and remark properties, and the super and build roles a smaller group.
 * No property is checked or derived from another, so keeping related values consistent is up to
 * whoever sets them.
 */
using System.Collections.Generic;

namespace ValsaTix
{
    public class ProjectTransportGasTask
    {
        public int ID { get; set; }
        public int ProjectID { get; set; }
        public string EasCode { get; set; }
        public string ProjectName { get; set; }
        public string LAUNCHUNIT { get; set; }
        /// <summary>
        /// Unit and man IDs in this class are ints, while the INFO_PLAN IDs further down are
        /// strings, so copying between them needs a conversion.
        /// </summary>
        public int LAUNCHUNITID { get; set; }
        public string LAUNCHMAN { get; set; }
        public int LAUNCHMANID { get; set; }
        public string LAUNCHTIME { get; set; }
        public string CaseNO { get; set; }
        /// <summary>
        /// 任务类型：常规施工、抢修
        /// </summary>
        public string TASKTYPE { get; set; }
        public string TASKNAME { get; set; }
        public string POSITION { get; set; }
        public string TASKPROPERTY { get; set; }
        public string TASKCODE { get; set; }
        /// <summary>
        /// 施工方案
        /// </summary>
        public string CONSTRUCTIONSCHEME { get; set; }
        public string PROVIDETIME { get; set; }
        public string PROVIDEREPORTISQUALIFIED { get; set; }
        public string ISMEETPROVIDEREQUIREMENT { get; set; }
        /// <summary>
        /// 是否停气
        /// </summary>
        public string STOPGASPLAN { get; set; }
        /// <summary>
        /// 老管是否拆除
        /// </summary>
        public string ISOLDPIPEDELETE { get; set; }
        public string OLDPIPEDIAGRAM { get; set; }
        public string PIPE_OPRATE_REMARK { get; set; }
        public string PIPE_OPERATE_CONFIRMMAN { get; set; }
        /// <summary>
        /// Reads 0 until set, as does every int ID in this class, so 0 cannot be told apart from an
        /// unassigned person or unit.
        /// </summary>
        public int PIPE_OPERATE_CONFIRMMANID { get; set; }
        public string PIPE_OPERATE_CONFIRMTIME { get; set; }
        public string ISMEDIUMPRESSURE { get; set; }
        public string ISSTOPGASPLANISRIGHT { get; set; }
        public string AUDITOPINION { get; set; }
        public string ISMANTENANCEFINISH { get; set; }

        public string PIPE_OPRATE_FEEDBACK { get; set; }
        public string PIPE_OPRATE_UNIT { get; set; }
        public int PIPE_OPRATE_UNITID { get; set; }
        public string PIPE_OPRATE_MAN { get; set; }
        public int PIPE_OPRATE_MANID { get; set; }
        public string ISPIPECONNECT { get; set; }
        public string PIPE_CONNECT_MAN { get; set; }
        public int PIPE_CONNECT_MANID { get; set; }
        public string PIPE_CONNECT_TIME { get; set; }


        public string LAUNCH_REMARK { get; set; }

        public string PRODUCE_TECH_UNIT { get; set; }
        public int PRODUCE_TECH_UNITID { get; set; }
        public string PRODUCE_TECH_MAN { get; set; }
        public int PRODUCE_TECH_MANID { get; set; }
        public string PRODUCE_TECH_OPINION { get; set; }
        public string PRODUCE_TECH_REMARK { get; set; }
        public string PRODUCE_TECH_TIME { get; set; }

        public string LINE_OPRATE_UNIT { get; set; }
        public int LINE_OPRATE_UNITID { get; set; }
        public string LINE_OPRATE_MAN { get; set; }
        public int LINE_OPRATE_MANID { get; set; }
        public string LINE_OPRATE_OPINION { get; set; }
        public string LINE_OPRATE_REMARK { get; set; }
       
        /// <summary>
        /// The super and build roles have only an int ID, opinion and remark here, with no name or
        /// unit property; their times are kept separately in SUPER_TIME and BUILD_TIME.
        /// </summary>
        public int SUPER_MANID { get; set; }
        public string SUPER_OPINION { get; set; }
        public string SUPER_REMARK { get; set; }
        
        public int BUILD_MANID { get; set; }
        public string BUILD_OPINION { get; set; }
        public string BUILD_REMARK { get; set; }

        public string SUPER_TIME { get; set; }
        public string BUILD_TIME { get; set; }

        public string PIPE_OPRATE_FEEDBACK_OPINION { get; set; }
        public string PIPE_OPRATE_FEEDBACK_TIME { get; set; }

        public string LINE_OPRATE_TIME { get; set; }

        public string ISGASCHANGED { get; set; }

        public string SENTMAPTASK { get; set; }

        public string GAS_START_TIME { get; set; }

        public string GAS_END_TIME { get; set; }

        /// <summary>
        /// Named in camel case unlike its neighbours, so any code that binds properties by name
        /// must use this exact spelling.
        /// </summary>
        public string sendGasPositionDescription { get; set; }
        

        #region 信息员
        public string INFO_PLAN_UNIT  { get; set; }
        /// <summary>
        /// Unlike the other unit and man IDs in this class, both of these are strings.
        /// </summary>
        public string INFO_PLAN_UNITID { get; set; }
        public string INFO_PLAN_MAN { get; set; }
        public string INFO_PLAN_MANID { get; set; }
        public string INFO_PLAN_REMARK { get; set; }
        #endregion

        #region 工程处领导审批是否是烤气
        /// <summary>
        /// 是否烤气
        /// </summary>
        public string IS_CEHUI { get; set; }
        #endregion

        public string Stage { get; set; }
        public string NextUserID { get; set; }
        /// <summary>
        /// A plain string; nothing in the class keeps it in step with Stage or NextUserID.
        /// </summary>
        public string NextActiveName { get; set; }

        /// <summary>
        /// Null until a caller assigns a list.
        /// </summary>
        public List<ProjectMessageInfo> FlowMessages { get; set; }

        /// <summary>
        /// A free string with no fixed set of values defined in this class.
        /// </summary>
        public string CaseStatus { get; set; }

    }

}
