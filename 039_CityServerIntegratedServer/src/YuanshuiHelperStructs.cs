/*
 * Declares plain result and item classes without serialization attributes: success-and-message
 * results, name-and-value items, and containers whose constructors pre-create their collections so
 * callers can add to them at once.
 */
using System.Collections.Generic;

namespace CityServer.IntegratedServer
{
    // 获取源水信息的结果
    public class GetYuanShuiInfoResult
    {
        public bool success;
 
        public string message;
 
        public List<GetYuanShuiInfoResultItem> list;

        public List<ZhiBiao> zhiBiao;

        public bool Shuizhi14Xiang;

        public string buhegexiangshu;

        /// <summary>
        /// list and zhiBiao start empty, while success and the bool flag stay false and the strings
        /// stay null until assigned.
        /// </summary>
        public GetYuanShuiInfoResult()
        {
            list = new List<GetYuanShuiInfoResultItem>();

            zhiBiao = new List<ZhiBiao>();
        }
    }

    
    // 获取源水信息结果项
    public class GetYuanShuiInfoResultItem
    {
        public string name;

        public string maxSpeed;

        public string nowSpeed;

        public string state;
    }

 
    // 设置源水状态的结果
    public class SetYuanShuiZhuangTaiResult
    {
        public bool success;

        public string message;
    }


    public class ZhiBiao
    {
        public string zhiBiaoName;

        public string jinChangValue;

        public string chuChangValue;
    }

    // 设置源水单耗的结果
    public class SetDanHaoResult
    {
        public bool success;

        public string message;
    }

    // 获取动态日志的结果项
    public class GetDongTaiRiZhiResultItem
    {
        public string time;

        public string content;
    }

    public class GetDangbanRenyuanResult
    {
        public bool success;
        public string message;
        public string banZuCode;
        public List<string> renYuanList;

        /// <summary>
        /// renYuanList starts empty, while banZuCode and message stay null until set.
        /// </summary>
        public GetDangbanRenyuanResult()
        {
            renYuanList = new List<string>();
        }
    }


    // 源水信息化专用结构
    public class YuanShuiInfoItem
    {
        public Dictionary<string, string> speed;

        public Dictionary<string, string> zhiBiao;

        /// <summary>
        /// Both dictionaries start empty and use the default string comparer, so keys are
        /// case-sensitive and calling Add with an existing key throws.
        /// </summary>
        public YuanShuiInfoItem()
        {
            speed = new Dictionary<string, string>();

            zhiBiao = new Dictionary<string, string>();
        }
    }

    public class GetZhiBiaoChuItem
    {
        public string zhuodu;

        public string ph;

        public string yulv;
    }
}
