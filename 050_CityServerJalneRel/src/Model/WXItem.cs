/*
 * Plain record with public fields for one row returned by REST.GetCaseOverviewBoxWithWX. Names,
 * addresses and times are held as strings, and quantities as doubles.
 */
namespace CityServer.JalneRel.Model
{
    using System;

    public class WXItem
    {
        /// <summary>
        /// Inside this class the name DateTime refers to this string field, so the System type has
        /// to be written as System.DateTime here.
        /// </summary>
        public string DateTime;
        public string WXAddress;
        public string PipeDiameter;
        public string Receiver;
        public string Material;
        public double ManualLabor;
        public double Sand;
        public double Transport;
        public double Cement;
        public double Brick;
        public double Welder;
        public double Dredger1;
        public double Dredger2;
        public double Dredger3;
        public double Generator;
        public double Crane;
        public double TruckCrane;
        public double WaterDamage;
        public string Summary;
        public string GdNum;
        public string Reporter;
        public string ReportTime;
        public string Tel;
        public string DispatchTime;
        public string ReceiveTime;
        public string ArriveTime;
        public double RecoverC25;
        public double Concreteblock;
        public string Specification;
        public double BrickwellNum;
        public string Connection;
        public string AuditOpinion;
        public string AuditReview;
        /// <summary>
        /// Every double field above has a counterpart here named with an All suffix, from
        /// ManualLaborAll through BrickwellNumAll, so adding a quantity means adding both fields.
        /// </summary>
        public double ManualLaborAll;
        public double SandAll;
        public double TransportAll;
        public double CementAll;
        public double BrickAll;
        public double WelderAll;
        public double Dredger1All;
        public double Dredger2All;
        public double Dredger3All;
        public double GeneratorAll;
        public double CraneAll;
        public double TruckCraneAll;
        public double WaterDamageAll;
        public double RecoverC25All;
        public double ConcreteblockAll;
        public double BrickwellNumAll;
    }
}
