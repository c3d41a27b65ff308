/*
 * Plain record of two times, several descriptive text fields and a remark, all strings with no
 * parsing or validation.
 */
using System;

namespace CityServer.Common
{
    public class BoosterWeiXiu
    {
        public String happenTime;
        public String fixTime;
        public String guzhangXingzhi;
        public String guzhangWenti;
        public String weixiuNeirong;
        public String yijian;
        public String chuliJieguo;
        public String remark;
    }
}
