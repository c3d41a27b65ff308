/*
 * Extends the base project record with an allowCheckProject flag and nests the workflow case types
 * under it. ProjectInfoQd's constructors mirror ProjectInfoYX's pattern without a photo: the
 * shorter one chains to the full one with empty verification strings, and the full one writes into
 * fields inherited from ProjectInfo. The nested types describe a case with its steps and
 * table-grouped name/value fields, a status reply, and a numbered reply carrying a wsId.
 */
using System.Collections.Generic;
using CityServer.GISProject;

namespace CityServer.GeneralPorject.Model.青岛
{
    public class QDModal
    {
    }

    public class ProjectInfoQd : ProjectInfo
    {
        public bool allowCheckProject;

        public ProjectInfoQd() { }

        /// <summary>
        /// allowCheckProject is passed through unchanged, so both argument constructors set it;
        /// only the parameterless one leaves it false.
        /// </summary>
        public ProjectInfoQd(string pojNo, string pojName, string pojStatus, string createTime,
            string updateTime, string creator, string gatheror, string pojRings, string pojArea,
            StaticsInfo staticsInfo, bool allowCheckProject)
            : this(pojNo, pojName, pojStatus, createTime, updateTime, creator, gatheror, pojRings,
                   "", "", "", pojArea, staticsInfo, allowCheckProject)
        { }

        public ProjectInfoQd(string pojNo, string pojName, string pojStatus, string createTime,
            string updateTime, string creator, string gatheror, string pojRings,
            string verificationPerson, string verificationTime, string verificationOpinion,
            string pojArea, StaticsInfo staticsInfo, bool allowCheckProject)
        {

            this.pojNo = pojNo;
            this.pojName = pojName;
            this.pojStatus = pojStatus;
            this.createTime = createTime;
            this.updateTime = updateTime;
            this.creator = creator;
            this.gatheror = gatheror;
            this.pojRings = pojRings;
            this.verificationPerson = verificationPerson;
            this.verificationTime = verificationTime;
            this.verificationOpinion = verificationOpinion;
            this.pojArea = pojArea;
            this.staticsInfo = staticsInfo;
            this.allowCheckProject = allowCheckProject;
        }

        /// <summary>
        /// These types are nested inside ProjectInfoQd, so outside code names them as
        /// ProjectInfoQd.QD_CaseInfoModal and so on.
        /// </summary>
        public class QD_CaseStatusModal
        {
            public string result;
            public string message;
        }
        public class QD_CaseInfoModal
        {
            public string id;
            public string step;
            public string status;
            public string action;
            /// <summary>
            /// The @ prefix lets the C# keyword operator serve as a field name, so a serializer
            /// matching by name sees it as operator.
            /// </summary>
            public string @operator;
            public string operateTime;
            public string comment;
            public string nextOperator;
            public string otherOperator;
            public string realOperator;
            public string operateResult;
            public string originData;
            public List<QD_CaseStepModal> steps;
            public List<QD_CaseBizModal> bizDataset;
        }

        public class QD_CaseStepModal
        {
            public string stepId;
            public string preStepId;
            public string nodeId;
            public string nodeName;
            public string @operator;
        }

        /// <summary>
        /// Each entry names a table and lists its columns as name/value string pairs, so values of
        /// every type arrive as text.
        /// </summary>
        public class QD_CaseBizModal
        {
            public string table;
            public List<QD_CaseFieldInfo> fields;
        }

        public class QD_CaseFieldInfo
        {
            public string name;
            public string value;
        }

        public class QD_CaseNumberModal
        {
            public string wsId;
        }

        /// <summary>
        /// The reply's data holds just the wsId; code and message sit beside it at the top level.
        /// </summary>
        public class QD_CaseNumberResModal
        {
            public int code;
            public string message;
            public QD_CaseNumberModal data;
        }
    }
}
