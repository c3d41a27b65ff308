/*
 * Ties an event source and case list to From/To mapping entries.
 */
using System;

namespace MapgisCity_WorkFlowForm.Code.Entity.GD
{
    public class SourceMapper
    {
        public String EventSource;
        public String CaseList;
        public FromToEntity[] Entities;
    }
}
