/*
 * Holds a list of AppInfo records under one named field.
 */
using System.Collections.Generic;

namespace CitySvr_Biz_BRARILIN.Module
{
    public class AppInfoList
    {
        public List<AppInfo> appInfoList;
    }
}
