/*
 * Holds a shared login-token list and one TokenTool task, created on first use of the class with a
 * schedule starting now and repeating every ten minutes. Its Execute drops tokens not refreshed
 * for more than ten days.
 */
using System;
using System.Collections.Generic;


namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    //Token令牌类
    public sealed class TokenTool : Task
    {
        private TokenTool(ISchedule schedule)
            : base(schedule)
        {
            Job += Execute;
            JobParam = "Clear Token";
            Start();
        }

        /// <summary>
        /// schedule must stay declared above instance, because static initializers run in text
        /// order and the constructor would otherwise get null.
        /// </summary>
        private static readonly CycExecution schedule = new CycExecution(DateTime.Now, new TimeSpan(0, 10, 0));
        private static readonly TokenTool instance = new TokenTool(schedule);

        public static TokenTool GetInstance()
        {
            return instance;
        }

        public static List<Token> TokenList = new List<Token>();

        /// <summary>
        /// 超过十天没更新过的token就会被清除
        /// </summary>
        /// <param name="param"></param>
        public override void Execute(object param)
        {
            // Walking backward lets RemoveAt run without skipping the item that shifts into the
            // freed slot. A token last used 11 days ago is removed, while one at exactly 10 days
            // stays.
            for (int i = TokenList.Count - 1; i >= 0; i--)
            {
                if ((DateTime.Now - TokenList[i].LastTime).TotalDays > 10)
                    TokenList.RemoveAt(i);
            }

            base.Execute(param);
        }
    }

    public class Token
    {
        public DateTime LastTime;
        public string token;

        public string LoginName;
        public string IP;
        public DateTime LoginTime;

        public Token()
        {

        }

        public Token(DateTime Time, string token, string LoginName)
        {
            this.LastTime = Time;
            this.token = token;
            this.LoginName = LoginName;
            this.LoginTime = Time;

        }

        public Token(DateTime Time, string token, string LoginName, string ip)
        {
            this.LastTime = Time;
            this.token = token;
            this.LoginName = LoginName;
            this.LoginTime = Time;
            this.IP = ip;

        }

    }
}
