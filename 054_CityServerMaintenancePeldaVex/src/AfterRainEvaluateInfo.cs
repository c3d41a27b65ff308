/*
 * Holds one after-rain evaluation as public string fields in topic groups, with no logic beyond a
 * constructor that sets every field to an empty string. Callers fill in the fields and read them
 * directly.
 */
namespace CityServer.Maintenance.PeldaVex
{
    public class AfterRainEvaluateInfo
    {
        /// <summary>
        /// Starting every field at "" lets code read or serialize an untouched instance without
        /// null checks. An explicit empty value then looks the same as "not set".
        /// </summary>
        public AfterRainEvaluateInfo()
        {
            responseTimeF = "";
            responseTimeS = "";
            responseTimeT = "";

            dealTotal = "";
            dealCompleted = "";
            dealUncompleted = "";
            dealing = "";

            arriveTrain = "";
            arrivePerson = "";
            arriveCost = "";

            structuralProblems = "";
            functionalProblems = "";
            powerProblems = "";
            otherProblems = "";
            
            //积水点
            areaBig = "";
            areaSmall = "";
            bigestAreaAddress = "";

            depthShen = "";
            depthQian = "";
            depthestWaterAddress = "";

            areaest = "";
            depthest = "";
            Total = "";

            TotalArea = "";
            TotalDepth = "";
            TotalTime = "";
            Timeest = "";
            // A field added to the class must also be set here, or it starts as null.
            timeestAddress="";

            
        }
        /// <summary>
        /// All values are strings, so counts, times and areas are kept as text. Callers must parse
        /// them before doing arithmetic.
        /// </summary>
        public string responseTimeF;
        public string responseTimeS;
        public string responseTimeT;
        public string dealTotal;
        public string dealCompleted;
        public string dealUncompleted;
        public string dealing;

        public string arriveTrain;
        public string arrivePerson;
        public string arriveCost;

        public string structuralProblems;
        public string functionalProblems;
        public string powerProblems;
        public string otherProblems;

        public string areaBig;
        public string areaSmall;
        public string bigestAreaAddress;

        public string depthShen;
        public string depthQian;
        public string depthestWaterAddress;

        public string areaest;
        public string depthest;
        public string Total;

        public string TotalArea;
        public string TotalDepth;
        public string TotalTime;

        public string Timeest;
        public string timeestAddress;
        

       
    }
}
