/*
 * Holds a record of project, case, launch, description and next-user fields plus a list of flow
 * messages, as settable properties with no logic or validation.
 */
using System.Collections.Generic;
using MelveTec.WorkFlowModel;
namespace ValsaTix
{
    public class PartPreAcceptanceModel
    {

        public int ID
        {
            get;
            set;
        }

        public string EasCode
        {
            get;
            set;
        }

        public string ProjectName
        {
            get;
            set;
        }

        public int ProjectID
        {
            get;
            set;
        }


        public string LAUNCHUNIT
        {
            get;
            set;
        }

        public string LAUNCHMAN
        {
            get;
            set;
        }

        public int LAUNCHMANID
        {
            get;
            set;
        }

        /// <summary>
        /// Times are kept as strings, so their format is whatever the producer writes.
        /// </summary>
        public string LAUNCHTIME
        {
            get;
            set;
        }

        public string CaseNO
        {
            get;
            set;

        }

        public string DESCRIPTION
        {
            get;
            set;
        }

        public string PARTDESCRIPTION
        {
            get;
            set;
        }

        public string DESCRIPTION_POS
        {
            get;
            set;
        }

        /// <summary>
        /// Unlike LAUNCHMANID, the unit and next-user IDs are strings.
        /// </summary>
        public string LaunchUnitID
        {
            get;
            set;
        }
        public string partPreAcceptanceTime
        {
            get;
            set;
        }
        public string NextUserID
        {
            get;
            set;
        }
        /// <summary>
        /// There is no initializer, so this stays null until it is set, and readers must check it
        /// before iterating.
        /// </summary>
        public List<ProjectMessageInfo> FlowMessages
        {
            get;
            set;
        }
    }
}
