/*
 * DMAEvalData holds one area's evaluation figures as public fields, and DMAEvalResult bundles a
 * list of these with EvalIndex entries.
 */
using System.Collections.Generic;

namespace CityServer.DMA.SupportClasses
{
    public class DMAEvalData
    {
        public string id;
        public string areaName;
        public double mnfAvg;
        public double pipeFlow;
        public double serviceFlow;
        public double ili;
    }

    public class DMAEvalResult
    {
        /// <summary>
        /// Both lists are created with the object, so a new result is empty rather than null.
        /// </summary>
        public List<DMAEvalData> evalList = new List<DMAEvalData>();
        public List<EvalIndex> indexList = new List<EvalIndex>();
    }
}
