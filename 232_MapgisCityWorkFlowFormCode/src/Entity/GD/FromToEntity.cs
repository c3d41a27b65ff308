/*
 * Holds one From/To string pair; SourceMapper keeps arrays of these.
 */
using System;

namespace MapgisCity_WorkFlowForm.Code.Entity.GD
{
    public class FromToEntity
    {
        public String From;
        public String To;
    }
}
