/*
 * Four string fields, including chuliTime and zhidanren, with no logic.
 */
using System;

namespace CityServer.Common
{
    public class BoosterZiChanChuLi
    {
        public String chuliTime;
        public String chuliqianState;
        public String chulihouState;
        public String zhidanren;
    }
}
