using System.Collections.Generic;

namespace CityServer.DMA.SupportClasses
{
    /// <summary>
    /// One evaluation index over the districts of a level: the index's A/B and B/C limits and each
    /// district's value (QuerySingleIndexEval). The list starts empty.
    /// </summary>
    public class SingleIndexEvalData
    {
        public double limitAB;
        public double limitBC;
        public List<CommonStaData> list = new List<CommonStaData>();
    }
}
