/*
 * A reported leak: address, leakage amount, coordinate, report time and company.
 */
using System;

namespace CityServer.DMA2.Model
{
    public class LeakRecord
    {
        public string address;
        public Double feakage;
        public string coordinate;
        public string reportTime;
        public string company;
    }
}
