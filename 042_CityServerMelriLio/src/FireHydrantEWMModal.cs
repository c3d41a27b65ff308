/*
 * Carries one record as fourteen public string fields. Each field starts as an empty string rather
 * than null, so every value is held as text, and any numeric one must be parsed before use.
 */
using System;

namespace CityServer.MelriLio
{
    public class FireHydrantEWMModal
    {
        public String 消防栓识别码 = "";
        public String 运行状态 = "";
        public String 压力 = "";
        public String 管理单位 = "";
        public String 管理人员 = "";
        public String 联系电话 = "";
        public String 生产厂家 = "";
        public String 安装日期 = "";
        public String 所在道路 = "";
        public String 详细地址 = "";
        public String 横坐标 = "";
        public String 纵坐标 = "";
        public String 高程 = "";
        public String 埋深 = "";
    }
}
