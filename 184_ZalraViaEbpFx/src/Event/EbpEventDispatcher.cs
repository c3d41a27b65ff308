using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalraVia.EbpFx.Event
{
    /// <summary>
    /// 事件分发器
    /// </summary>
    public class EbpEventDispatcher : IDisposable
    {
        /// <summary>
        /// Keys compare case-insensitively under the current culture, so "Save" and "SAVE" share
        /// one handler list.
        /// </summary>
        private Hashtable m_MsgMap = new Hashtable(StringComparer.Create(System.Globalization.CultureInfo.CurrentCulture, true));

        public EbpEventDispatcher() { }

        ///<summary>
        /// <para>AddEventListener - 为消息类型替换绑定一个新的回调方法，消息类型不存在，则自动新建一个。此方法在ZalraVia.EbpFx.Application.EbpApplication中存在同名方法，可认为是其代理，不建议直接调用;</para>
        ///</summary>
        ///<param name="msgType">消息类型</param>
        ///<param name="callBack">回调方法</param>
        public void AddEventListener(string msgType, EbpEventHandler callBack)
        {

            // Null or empty message types and null callbacks are rejected here, but
            // RemoveEventListener does no such check.
            if (string.IsNullOrEmpty(msgType) || callBack == null) throw new ArgumentNullException("AddEventListener参数不能为空");

            // Creates the list on first use, so registering the same callback twice adds it twice
            // and it runs twice per event.
            List<EbpEventHandler> handlerList = GetCallBackListByMsgType(msgType);
            handlerList.Add(callBack);
        }

        ///<summary>
        /// <para>RemoveEventListener - 移除消息类型对应的回调方法。此方法在ZalraVia.EbpFx.Application.EbpApplication中存在同名方法，可认为是其代理，不建议直接调用;</para>
        ///</summary>
        ///<param name="msgType"></param>
        ///<param name="callBack"></param>
        public void RemoveEventListener(string msgType, EbpEventHandler callBack)
        {

            // Removing from a type that was never registered creates an empty list for it as a
            // side effect.
            List<EbpEventHandler> handlerList = GetCallBackListByMsgType(msgType);
            // List.Remove drops only the first matching delegate, so a callback added twice needs
            // two removals.
            handlerList.Remove(callBack);
        }

        ///<summary>
        /// <para>FireEvent - 触发事件。 此方法在ZalraVia.EbpFx.Application.EbpApplication中存在同名方法，可认为是其代理，不建议直接调用;</para>
        ///</summary>
        ///<param name="msgType">消息类型</param>
        ///<param name="msg">消息对象</param>
        public void FireEvent(string msgType, EbpEvent msg)
        {

            // An unknown message type yields null and firing it does nothing.
            List<EbpEventHandler> list = m_MsgMap[msgType] as List<EbpEventHandler>;

            if (list != null && list.Count > 0)
            {
                // Handlers run in registration order on the caller's thread; adding or removing a
                // listener for this type from inside a handler takes effect from the next firing.
                foreach (EbpEventHandler callBack in list.ToArray())
                {
                    // msg must not be null; Sender and Arg are passed straight through to each
                    // handler.
                    bool goOn = callBack(msg.Sender, msg.Arg);//goOn为false，则阻止监听同一消息的其它回调函数
                    if (!goOn) break;
                }
            }
        }

        public void Dispose()
        {
            // Clearing drops every registration; the dispatcher can still be used afterwards and
            // starts empty.
            this.m_MsgMap.Clear();
        }

        /// <summary>
        /// 根据消息类型获取其对应的回调方法列表
        /// </summary>
        /// <param name="msgType"></param>
        /// <returns></returns>
        private List<EbpEventHandler> GetCallBackListByMsgType(string msgType)
        {
            List<EbpEventHandler> handlerList = m_MsgMap[msgType] as List<EbpEventHandler>;
            if (handlerList == null)
            {
                handlerList = new List<EbpEventHandler>();
                m_MsgMap[msgType] = handlerList;
            }

            return handlerList;
        }
    }
}
