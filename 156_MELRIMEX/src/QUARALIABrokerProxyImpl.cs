/*
 * Forwards every QUARALIA broker call through a ProxyHelper and hands back an int status in which
 * zero means each step went through. Each method runs one fixed sequence under lock(this): set out
 * parameters to defaults, build a helper that carries the method's own name, PrepareIPC, write the
 * inputs in parameter order, InvokeIPC, read the outputs only when NetworkGapMode is
 * PM_NORMAL_RESULT, then return FinishIPC's code. A nonzero code from PrepareIPC or InvokeIPC is
 * returned at once and skips every later step, FinishIPC included. The ObjectId properties build
 * their identity strings on first read and cache them in fields from ProxyObject.
 */
using System;
using System.Collections.Generic;
using Seldenor;

namespace MELRIMEX
{
    /// <summary>
    /// Declares no fields of its own. Between calls it keeps only the cached identity values from
    /// ProxyObject, and each method builds its ProxyHelper from this instance. Every interface
    /// method therefore depends on the helper's Prepare, Invoke, Finish order, not on anything held
    /// here.
    /// </summary>
    internal class QUARALIABrokerProxyImpl : ProxyObject , QUARALIABroker
    {
        /// <summary>
        /// Returns this interface's identity string, filling m_objectId on the first read.
        /// </summary>
        public override string ObjectId
        {
            get
            {
                // Only a null field is filled, so later reads return the string already cached.
                // The literal is the same one stored at index 1 of ObjectIds, so the two
                // properties agree.
                if (m_objectId == null)
                {
                    m_objectId = "::MELRIMEX::QUARALIABroker";
                }
                return m_objectId;
            }
        }

        /// <summary>
        /// Gives the identity chain as an array: the base object id first, then this interface's
        /// id.
        /// </summary>
        public override string[] ObjectIds
        {
            get
            {
                if (m_objectIds == null)
                {
                    // Fixed size of two. Index 0 holds the base object id and index 1 repeats the
                    // string that ObjectId returns; adding an interface to the chain means growing
                    // this array and filling the new slot.
                    m_objectIds = new string[2];
                    m_objectIds[0] = "::SELDENOR::Object";
                    m_objectIds[1] = "::MELRIMEX::QUARALIABroker";
                }

                // The same array instance is returned on every read after the first, so a change a
                // caller makes to an element is seen by all later readers of ObjectIds.
                return m_objectIds;
            }
        }
        
		/// <summary>
		/// Wrapper QUARALIA BrkServerConnect
		/// </summary>
        public int BrkServerConnect(    

                                        BrkConnectionOption  ConnectOption,
                                        out int  UserID
                                   )
        {
            // An out parameter must be assigned on every path, including the early returns below,
            // so a caller that gets a nonzero status always finds UserID at 0 rather than at a
            // stale value.
            UserID = 0;

            int retValue = 0;
            // Locking on the proxy lets only one call at a time run its request and reply through
            // this instance. A return from inside the block still releases the lock, because lock
            // expands to try/finally.
            lock (this)
            {
                // A new helper is built for each call and never kept. The string is this method's
                // own name, and PM_AUTOMATION with PM_AUTO is the mode pair that every method of
                // this class passes.
                ProxyHelper helper = new ProxyHelper(this, "BrkServerConnect", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                // A nonzero code here is handed straight back. Nothing has been written, InvokeIPC
                // and FinishIPC are not reached, and UserID keeps its 0.
                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The connection option is the only input, so it is the only thing placed in the
                // request before it is sent.
                helper.Writer.Write(ConnectOption);
                
                // When the invoke step fails, its code is returned without reading a reply or
                // running FinishIPC, and UserID stays 0.
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               // Outputs are read only when the helper reports the normal result mode. In any
               // other mode UserID stays 0, but FinishIPC still runs and its code is returned, so
               // a zero status alone does not prove that UserID came from the reply.
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
                    // ConnectOption is an in argument: the reply holds UserID only, as the
                    // skeleton writes it.
                    UserID = helper.Reader.ReadInt32();
                }

                // The status the caller sees is FinishIPC's code, which replaces the zero left by
                // InvokeIPC.
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkServerConnectEx
		/// </summary>
        public int BrkServerConnectEx(    

                                        BrkConnectionOption  ConnectOption,
                                        out int  UserID
                                     ,     ref BrkConnectExtern  externParam  
                                   )
        {
            // UserID is cleared before any work. The ref argument externParam is left as the
            // caller passed it, so on an early return the caller keeps its own object untouched.
            UserID = 0;

            int retValue = 0;
            // The same per-instance lock as in BrkServerConnect, so a connect, a disconnect and
            // any other call on this proxy never overlap.
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkServerConnectEx", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The inputs go into the request in parameter order: the connection option first,
                // then the caller's current externParam.
                helper.Writer.Write(ConnectOption);
                // externParam is written as an input as well as read back below, so the value the
                // caller supplies is part of the request.
                helper.Writer.Write(externParam);  
                
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               // On a normal result UserID is read first and the extern block second, matching the
               // order of the out and ref parameters.
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
                    UserID = helper.Reader.ReadInt32();
                    // A caller may pass null. A fresh BrkConnectExtern is then created so the
                    // reply has an object to fill, and the caller's ref variable ends up pointing
                    // at it.
                    if (externParam == null)
                    {
                        externParam = new BrkConnectExtern();
                    }
                    // When the caller passed an existing object, it is filled in place rather than
                    // replaced, so other references to that same instance see the values from the
                    // reply.
                    helper.Reader.Read(externParam);  
                }

                // A non-normal result mode leaves UserID at 0 and externParam as sent, and the
                // status still comes from FinishIPC.
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkServerDisconnect
		/// </summary>
        public int BrkServerDisconnect(    
                                   )
        {
            // Takes no arguments and has no outputs, so the result lives only in the status code.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkServerDisconnect", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                // With nothing to write, the request goes straight from PrepareIPC to InvokeIPC.
                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }

                // No NetworkGapMode check is made here because no reply data is read; FinishIPC's
                // code is returned as is.
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkServerDisconnectEx
		/// </summary>
        public int BrkServerDisconnectEx(
                                        ref BrkConnectExtern  externParam  
                                   )
        {
            // No out parameters exist here. externParam is a ref argument and keeps the caller's
            // value on every early return.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkServerDisconnectEx", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The caller's extern block is the only input and is sent before the invoke step.
                helper.Writer.Write(externParam);  
                
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               // The extern block is read back only on a normal result; otherwise the caller's
               // object and reference are left exactly as they were sent.
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
                    // A null argument is replaced by a new instance before the read, which keeps
                    // Reader.Read from being handed null and gives the caller an object back
                    // through the ref parameter.
                    if (externParam == null)
                    {
                        externParam = new BrkConnectExtern();
                    }
                    // A non-null argument is overwritten in place with the reply's values.
                    helper.Reader.Read(externParam);  
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkServerValidateClientToken
		/// </summary>
        public int BrkServerValidateClientToken(    

                                        Int64  Token
                                   )
        {
            // The token is the only input and no reply data is read, so any verdict about it
            // reaches the caller only through the returned status.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkServerValidateClientToken", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The token is written as a 64-bit value, matching the Int64 parameter type.
                helper.Writer.Write(Token);
                
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                // FinishIPC's code becomes the result whether or not the result mode was normal,
                // since nothing is read either way.
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkServerGetConfiguation
		/// </summary>
        public int BrkServerGetConfiguation(    
                                        out  BrkConfiguration  Configuation
                                   )
        {
            // The out configuration starts as null, and null is what the caller sees after any
            // early return or a non-normal result.
            Configuation = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkServerGetConfiguation", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               // Only a normal result creates a BrkConfiguration. The object is built empty and
               // then filled by the reader, so its contents come entirely from the reply.
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
                    Configuation = new BrkConfiguration(); 
                    helper.Reader.Read(Configuation);
                }

                // The status comes from FinishIPC even when the configuration was never created,
                // so callers should check for null as well as for a zero status.
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkServerGetTime
		/// </summary>
        public int BrkServerGetTime(    
                                        out  BrkFileTime  ServerTime
                                   )
        {
            // ServerTime is null until a normal reply is read into it.
            ServerTime = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkServerGetTime", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               // A new BrkFileTime is made for each call and filled from the reply; no instance is
               // shared between calls.
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
                    ServerTime = new BrkFileTime(); 
                    helper.Reader.Read(ServerTime);
                }

                // When the result mode is not normal, ServerTime stays null while the status still
                // comes from FinishIPC.
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkTagGetAllTagName
		/// </summary>
        public int BrkTagGetAllTagName(						out  List<string>  TagNameArray
                                   )
        {
            // The list stays null on failure or on a non-normal result, so callers can tell "no
            // reply" (null) apart from "empty reply" (an empty list).
            TagNameArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkTagGetAllTagName", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               // With no inputs, the whole request is the operation name carried by the helper;
               // only the reply carries data.
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// A new empty list is handed to the reader, which fills it from the reply.
					TagNameArray = new List<string>(); 
                    helper.Reader.Read(TagNameArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkTagGetAllAlarmTagName
		/// </summary>
        public int BrkTagGetAllAlarmTagName(						out  List<string>  AlarmTagNameArray
                                   )
        {
            // Null until a normal reply is read, so null means no data was received rather than no
            // alarm tags.
            AlarmTagNameArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkTagGetAllAlarmTagName", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// A new list is filled by the reader; how many entries it gets depends only on
					// the reply.
					AlarmTagNameArray = new List<string>(); 
                    helper.Reader.Read(AlarmTagNameArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkTagGetAllHisTagName
		/// </summary>
        public int BrkTagGetAllHisTagName(						out  List<string>  HisTagNameArray
                                   )
        {
            // The out list starts as null and stays null unless the result mode is normal.
            HisTagNameArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkTagGetAllHisTagName", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// Filled from the reply into a fresh list created on each call.
					HisTagNameArray = new List<string>(); 
                    helper.Reader.Read(HisTagNameArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkTagGetAllTagBasicInfo
		/// </summary>
        public int BrkTagGetAllTagBasicInfo(						out  List<BrkTagBasicInfo>  TagBasicInfoArray
                                   )
        {
            // The out list of BrkTagBasicInfo stays null on any early return.
            TagBasicInfoArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkTagGetAllTagBasicInfo", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// A fresh list of BrkTagBasicInfo is filled from the reply. Each element's
					// contents are set by the reader, not by this class.
					TagBasicInfoArray = new List<BrkTagBasicInfo>(); 
                    helper.Reader.Read(TagBasicInfoArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkTagGetAllTagSomeInfo
		/// </summary>
        public int BrkTagGetAllTagSomeInfo(						out  List<BrkTagSomeInfo>  TagSomeInfoArray
                                   )
        {
            // Null until a normal reply, just as for the basic info list.
            TagSomeInfoArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkTagGetAllTagSomeInfo", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// Filled from the reply in a new list each call.
					TagSomeInfoArray = new List<BrkTagSomeInfo>(); 
                    helper.Reader.Read(TagSomeInfoArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkTagGetTagBasicInfo
		/// </summary>
        public int BrkTagGetTagBasicInfo(					List<int>  TagIDArray
						,					out  List<BrkTagBasicInfo>  TagBasicInfoArray
						,					out  List<int>  ErrorCodeArray
                                   )
        {
            // Both out lists start as null, so after an early return neither can be mistaken for a
            // result.
            TagBasicInfoArray = null;
			// The error code list is reset together with the info list, so the two always start in
			// the same state.
			ErrorCodeArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkTagGetTagBasicInfo", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The caller's ID list is the only input and is written whole in a single call.
                helper.Writer.Write(TagIDArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The info list is read before the error code list. Both are created only on a
					// normal result, so after any other outcome the caller gets two nulls.
					TagBasicInfoArray = new List<BrkTagBasicInfo>(); 
                    helper.Reader.Read(TagBasicInfoArray);
					// The error code list is a separate list read second, after the info list has
					// taken its share of the reply.
					ErrorCodeArray = new List<int>(); 
                    helper.Reader.Read(ErrorCodeArray);
                }

                // FinishIPC's code is returned even when both lists were left null by a non-normal
                // result.
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkTagGetTagNamebyID
		/// </summary>
        public int BrkTagGetTagNamebyID(					List<int>  TagIDArray
						,					out  List<string>  TagNameArray
						,					out  List<int>  ErrorCodeArray
                                   )
        {
            // Both outputs are cleared up front so every early return leaves them null.
            TagNameArray = null;
			ErrorCodeArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkTagGetTagNamebyID", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The ID list is written as the single input.
                helper.Writer.Write(TagIDArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The names are read first and then the error codes, in the same order as the
					// out parameters.
					TagNameArray = new List<string>(); 
                    helper.Reader.Read(TagNameArray);
					ErrorCodeArray = new List<int>(); 
                    helper.Reader.Read(ErrorCodeArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkTagGetTagIDbyName
		/// </summary>
        public int BrkTagGetTagIDbyName(					List<string>  TagNameArray
						,					out  List<int>  TagIDArray
						,					out  List<int>  ErrorCodeArray
                                   )
        {
            // Both out lists start null.
            TagIDArray = null;
			ErrorCodeArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkTagGetTagIDbyName", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The tag names are the single input, written as one list.
                helper.Writer.Write(TagNameArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The IDs come first in the reply and the error codes second.
					TagIDArray = new List<int>(); 
                    helper.Reader.Read(TagIDArray);
					ErrorCodeArray = new List<int>(); 
                    helper.Reader.Read(ErrorCodeArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkTagSubscribePicUsingTagList
		/// </summary>
        public int BrkTagSubscribePicUsingTagList(					List<string>  ItemNameArray
						,					bool  SubscribeFlag
						,					out  List<int>  ErrorCodeArray
                                   )
        {
            // Only one output exists here, and it stays null unless the result mode is normal.
            ErrorCodeArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkTagSubscribePicUsingTagList", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The item names go first and the flag second; the request carries them in this
                // order.
                helper.Writer.Write(ItemNameArray);				
				// A single bool decides the direction of the request, so subscribing and
				// unsubscribing share this one method.
				helper.Writer.Write(SubscribeFlag);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// Only a per-item error code list comes back; nothing else is read from the
					// reply.
					ErrorCodeArray = new List<int>(); 
                    helper.Reader.Read(ErrorCodeArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSTGetAllTemplateName
		/// </summary>
        public int BrkSTGetAllTemplateName(						out  List<string>  TemplateNameArray
                                   )
        {
            // Null until a normal reply is read.
            TemplateNameArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSTGetAllTemplateName", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The template names are read into a fresh list.
					TemplateNameArray = new List<string>(); 
                    helper.Reader.Read(TemplateNameArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSTGetTemplateIDbyName
		/// </summary>
        public int BrkSTGetTemplateIDbyName(					List<string>  TemplateNameArray
						,					out  List<int>  TemplateIDArray
						,					out  List<int>  ErrorCodeArray
                                   )
        {
            // Both outputs start as null.
            TemplateIDArray = null;
			ErrorCodeArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSTGetTemplateIDbyName", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The names are the only input.
                helper.Writer.Write(TemplateNameArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The IDs are read first and the error codes second.
					TemplateIDArray = new List<int>(); 
                    helper.Reader.Read(TemplateIDArray);
					ErrorCodeArray = new List<int>(); 
                    helper.Reader.Read(ErrorCodeArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSTGetTemplateNamebyID
		/// </summary>
        public int BrkSTGetTemplateNamebyID(					List<int>  TemplateIDArray
						,					out  List<string>  TemplateNameArray
						,					out  List<int>  ErrorCodeArray
                                   )
        {
            // Both outputs are cleared before any work.
            TemplateNameArray = null;
			ErrorCodeArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSTGetTemplateNamebyID", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The ID list is written as the single input.
                helper.Writer.Write(TemplateIDArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The names come first in the reply, then the error codes.
					TemplateNameArray = new List<string>(); 
                    helper.Reader.Read(TemplateNameArray);
					ErrorCodeArray = new List<int>(); 
                    helper.Reader.Read(ErrorCodeArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSTGetAllTemplateProperty
		/// </summary>
        public int BrkSTGetAllTemplateProperty(						out  List<BrkStructTemplateProperty>  TemplatePropArray
                                   )
        {
            // The out list of BrkStructTemplateProperty stays null unless the result mode is
            // normal.
            TemplatePropArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSTGetAllTemplateProperty", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// Each property element is filled by the reader from the reply into a new
					// list.
					TemplatePropArray = new List<BrkStructTemplateProperty>(); 
                    helper.Reader.Read(TemplatePropArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSTGetTemplateProperty
		/// </summary>
        public int BrkSTGetTemplateProperty(					List<int>  TemplateIDArray
						,					out  List<BrkStructTemplateProperty>  TemplatePropArray
						,					out  List<int>  ErrorCodeArray
                                   )
        {
            // Both outputs start null, so failure leaves the caller with two nulls.
            TemplatePropArray = null;
			ErrorCodeArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSTGetTemplateProperty", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The template IDs are the sole input.
                helper.Writer.Write(TemplateIDArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The property list is read before the error code list.
					TemplatePropArray = new List<BrkStructTemplateProperty>(); 
                    helper.Reader.Read(TemplatePropArray);
					ErrorCodeArray = new List<int>(); 
                    helper.Reader.Read(ErrorCodeArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkTagSetTagValues
		/// </summary>
        public int BrkTagSetTagValues(					List<BrkTagSetValuePacket>  TagValueArray
                                   )
        {
            // This is write-only: the status is the only result, and no out parameter or reply
            // read exists.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkTagSetTagValues", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The whole packet list is written in a single call.
                helper.Writer.Write(TagValueArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                // With no reply data to read, the result is FinishIPC's code.
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkTagGetTagValues
		/// </summary>
        public int BrkTagGetTagValues(					List<int>  TagIDArray
						,					out  List<BrkTagData>  ValueArray
						,					out  List<int>  ErrorCodeArray
                                   )
        {
            // Both outputs start null.
            ValueArray = null;
			ErrorCodeArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkTagGetTagValues", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The tag ID list is the only input.
                helper.Writer.Write(TagIDArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The value list of BrkTagData is read first, followed by the error codes.
					ValueArray = new List<BrkTagData>(); 
                    helper.Reader.Read(ValueArray);
					ErrorCodeArray = new List<int>(); 
                    helper.Reader.Read(ErrorCodeArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkTagSetFieldValues
		/// </summary>
        public int BrkTagSetFieldValues(					List<BrkTagSetFieldPacket>  FieldValueArray
                                   )
        {
            // Write-only like BrkTagSetTagValues; the only result is the returned status.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkTagSetFieldValues", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The field packets are sent as one list.
                helper.Writer.Write(FieldValueArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                // FinishIPC's code is the result; there is no reply data to read.
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkTagGetFieldValues
		/// </summary>
        public int BrkTagGetFieldValues(					List<int>  TagIDArray
						,					List<short>  FieldIDArray
						,					out  List<BrkValue>  FieldValueArray
						,					out  List<int>  ErrorCodeArray
                                   )
        {
            // Both outputs are cleared first.
            FieldValueArray = null;
			ErrorCodeArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkTagGetFieldValues", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // Two inputs go in order: the tag IDs first, then the field IDs.
                helper.Writer.Write(TagIDArray);				
				// The field IDs are a separate list of short values written after the tag IDs, so
				// the two lists are sent one after the other rather than paired here.
				helper.Writer.Write(FieldIDArray);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The values are read as BrkValue elements, with the error code list after
					// them.
					FieldValueArray = new List<BrkValue>(); 
                    helper.Reader.Read(FieldValueArray);
					ErrorCodeArray = new List<int>(); 
                    helper.Reader.Read(ErrorCodeArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkTagSetDatas
		/// </summary>
        public int BrkTagSetDatas(					List<BrkTagSetDataPacket>  DataArray
                                   )
        {
            // No outputs; the status is the whole result.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkTagSetDatas", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The data packets are written as one list.
                helper.Writer.Write(DataArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkTagGetDatas
		/// </summary>
        public int BrkTagGetDatas(					List<int>  TagIDArray
						,					List<short>  FieldIDArray
						,					out  List<BrkTagData>  DataArray
						,					out  List<int>  ErrorCodeArray
                                   )
        {
            // Both outputs start null.
            DataArray = null;
			ErrorCodeArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkTagGetDatas", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The tag IDs are written first and the field IDs second, the same input order as
                // BrkTagGetFieldValues.
                helper.Writer.Write(TagIDArray);				
				helper.Writer.Write(FieldIDArray);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// Unlike BrkTagGetFieldValues, the data is read as BrkTagData elements; the
					// error codes follow.
					DataArray = new List<BrkTagData>(); 
                    helper.Reader.Read(DataArray);
					ErrorCodeArray = new List<int>(); 
                    helper.Reader.Read(ErrorCodeArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkTagSubscribeTagData
		/// </summary>
        public int BrkTagSubscribeTagData(					List<int>  TagIDs
						,					bool  SubscribeFlag
						,					out  List<int>  ErrorCodeArray
                                   )
        {
            // The error code list is the only output and starts null.
            ErrorCodeArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkTagSubscribeTagData", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The tag IDs go first, then the subscribe flag.
                helper.Writer.Write(TagIDs);				
				helper.Writer.Write(SubscribeFlag);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// Only a list of error codes is read back from the reply.
					ErrorCodeArray = new List<int>(); 
                    helper.Reader.Read(ErrorCodeArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityUserLogon
		/// </summary>
        public int BrkSecurityUserLogon(					string  UserName
						,					string  Password
						,					string  ClientIP
						,					string  HostName
						,					List<string>  ClientInfmationArray
                                   )
        {
            // Five inputs and no outputs, so the status alone tells the caller whether the logon
            // went through.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityUserLogon", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The strings are written in parameter order: user name, password, client address,
                // host name, then the extra information list. The request carries the password
                // exactly as the caller passes it.
                helper.Writer.Write(UserName);				
				helper.Writer.Write(Password);	
				helper.Writer.Write(ClientIP);	
				helper.Writer.Write(HostName);	
				// The information list goes last, after all four strings.
				helper.Writer.Write(ClientInfmationArray);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                // No reply data is read, so FinishIPC's code is returned.
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityUserLogoff
		/// </summary>
        public int BrkSecurityUserLogoff(					string  UserName
                                   )
        {
            // A single name is sent and only a status comes back.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityUserLogoff", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The user name is the only input.
                helper.Writer.Write(UserName);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityKickoutUser
		/// </summary>
        public int BrkSecurityKickoutUser(					string  UserName
						,					int  nThreadID
                                   )
        {
            // Two inputs and only a status in return.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityKickoutUser", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The name is written first and the int second, in parameter order.
                helper.Writer.Write(UserName);				
				helper.Writer.Write(nThreadID);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityGetLogonLicMode
		/// </summary>
        public int BrkSecurityGetLogonLicMode(						out  bool  bLogonLicMode
                                   )
        {
            // Starts false, so false is what the caller sees after any failure or a non-normal
            // result.
            bLogonLicMode = false;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityGetLogonLicMode", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               // The mode is read as a single bool from the reply only on a normal result.
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
                    bLogonLicMode = helper.Reader.ReadBoolean();
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityCheckUserPassword
		/// </summary>
        public int BrkSecurityCheckUserPassword(					bool  NetUserFlag
						,					string  UserName
						,					string  Password
                                   )
        {
            // The answer comes back only as the status code; nothing is read from the reply.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityCheckUserPassword", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The flag is written first, then the user name and the password, in parameter
                // order.
                helper.Writer.Write(NetUserFlag);				
				helper.Writer.Write(UserName);	
				helper.Writer.Write(Password);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityGetAllUserName
		/// </summary>
        public int BrkSecurityGetAllUserName(						out  List<string>  UserNameArray
                                   )
        {
            // Null until a normal reply fills it.
            UserNameArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityGetAllUserName", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The user names are read into a new list.
					UserNameArray = new List<string>(); 
                    helper.Reader.Read(UserNameArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityGetUserProperty
		/// </summary>
        public int BrkSecurityGetUserProperty(					List<string>  UserNameArray
						,					out  List<BrkUserProperty>  UserPropertyArray
						,					out  List<int>  ErrorCodeArray
                                   )
        {
            // Both outputs start null.
            UserPropertyArray = null;
			ErrorCodeArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityGetUserProperty", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The user names are the sole input.
                helper.Writer.Write(UserNameArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The property list is read first, then the error codes.
					UserPropertyArray = new List<BrkUserProperty>(); 
                    helper.Reader.Read(UserPropertyArray);
					ErrorCodeArray = new List<int>(); 
                    helper.Reader.Read(ErrorCodeArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityAddUser
		/// </summary>
        public int BrkSecurityAddUser(					BrkUserProperty  UserProp
						,					string  OperatorName
                                   )
        {
            // The status is the only result.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityAddUser", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The property object is written first and the operator name second.
                helper.Writer.Write(UserProp);				
				helper.Writer.Write(OperatorName);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityDelUser
		/// </summary>
        public int BrkSecurityDelUser(					string  UserName
						,					string  OperatorName
                                   )
        {
            // No outputs; only the status comes back.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityDelUser", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The name of the user to delete goes first, then the operator name.
                helper.Writer.Write(UserName);				
				helper.Writer.Write(OperatorName);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecuritySetUserProperty
		/// </summary>
        public int BrkSecuritySetUserProperty(					string  UserName
						,					BrkUserProperty  UserProp
						,					string  OperatorName
                                   )
        {
            // Three inputs and only a status in return.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecuritySetUserProperty", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The target name, the new properties and the operator are written in that order.
                helper.Writer.Write(UserName);				
				helper.Writer.Write(UserProp);	
				helper.Writer.Write(OperatorName);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityGetUserNamebyID
		/// </summary>
        public int BrkSecurityGetUserNamebyID(					List<int>  UserIDArray
						,					out  List<string>  UserNameArray
						,					out  List<int>  ErrorCodeArray
                                   )
        {
            // Both outputs start null.
            UserNameArray = null;
			ErrorCodeArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityGetUserNamebyID", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The user IDs are the only input.
                helper.Writer.Write(UserIDArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The names are read first and the error codes second.
					UserNameArray = new List<string>(); 
                    helper.Reader.Read(UserNameArray);
					ErrorCodeArray = new List<int>(); 
                    helper.Reader.Read(ErrorCodeArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityGetUserIDbyName
		/// </summary>
        public int BrkSecurityGetUserIDbyName(					List<string>  UserNameArray
						,					out  List<int>  UserIDArray
						,					out  List<int>  ErrorCodeArray
                                   )
        {
            // Both outputs are cleared before any work.
            UserIDArray = null;
			ErrorCodeArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityGetUserIDbyName", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The names are written as one list.
                helper.Writer.Write(UserNameArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The IDs come first in the reply, then the error codes.
					UserIDArray = new List<int>(); 
                    helper.Reader.Read(UserIDArray);
					ErrorCodeArray = new List<int>(); 
                    helper.Reader.Read(ErrorCodeArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityChangeUserPassword
		/// </summary>
        public int BrkSecurityChangeUserPassword(					string  UserName
						,					string  OldPassword
						,					string  NewPassword
						,					string  OperatorName
                                   )
        {
            // Four strings go in and only a status comes back.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityChangeUserPassword", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The order is user name, old password, new password, operator name; swapping the
                // two password arguments would send them in the wrong positions.
                helper.Writer.Write(UserName);				
				helper.Writer.Write(OldPassword);	
				helper.Writer.Write(NewPassword);	
				helper.Writer.Write(OperatorName);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityGetAllLogonClientNum
		/// </summary>
        public int BrkSecurityGetAllLogonClientNum(						out  int  nClientNum
                                   )
        {
            // Starts at 0, so a failure and a genuine count of zero both read as 0; check the
            // status to tell them apart.
            nClientNum = 0;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityGetAllLogonClientNum", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               // The count is read as a 32-bit int only on a normal result.
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
                    nClientNum = helper.Reader.ReadInt32();
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityGetAllLogonData
		/// </summary>
        public int BrkSecurityGetAllLogonData(						out  List<BrkLogonData>  LogonDataArray
                                   )
        {
            // Null until a normal reply fills it.
            LogonDataArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityGetAllLogonData", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The logon records are read into a new list of BrkLogonData.
					LogonDataArray = new List<BrkLogonData>(); 
                    helper.Reader.Read(LogonDataArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityGetAllRoleName
		/// </summary>
        public int BrkSecurityGetAllRoleName(						out  List<string>  RoleNameArray
                                   )
        {
            // Null unless the result mode is normal.
            RoleNameArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityGetAllRoleName", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The role names are read into a fresh list.
					RoleNameArray = new List<string>(); 
                    helper.Reader.Read(RoleNameArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityGetRoleProperty
		/// </summary>
        public int BrkSecurityGetRoleProperty(					List<string>  RoleNameArray
						,					out  List<BrkRoleProperty>  RolePropArray
						,					out  List<int>  ErrorCodeArray
                                   )
        {
            // Both outputs start null.
            RolePropArray = null;
			ErrorCodeArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityGetRoleProperty", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The role names are the only input.
                helper.Writer.Write(RoleNameArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The role properties are read first, then the error codes.
					RolePropArray = new List<BrkRoleProperty>(); 
                    helper.Reader.Read(RolePropArray);
					ErrorCodeArray = new List<int>(); 
                    helper.Reader.Read(ErrorCodeArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityAddRole
		/// </summary>
        public int BrkSecurityAddRole(					BrkRoleProperty  RoleProp
						,					string  OperatorName
                                   )
        {
            // The status is the only result.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityAddRole", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The role properties are written before the operator name.
                helper.Writer.Write(RoleProp);				
				helper.Writer.Write(OperatorName);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityDelRole
		/// </summary>
        public int BrkSecurityDelRole(					string  RoleName
						,					string  OperatorName
                                   )
        {
            // No outputs.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityDelRole", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The role name goes first, then the operator name.
                helper.Writer.Write(RoleName);				
				helper.Writer.Write(OperatorName);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecuritySetRoleProperty
		/// </summary>
        public int BrkSecuritySetRoleProperty(					string  RoleName
						,					BrkRoleProperty  RoleProp
						,					string  OperatorName
                                   )
        {
            // Three inputs and a status.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecuritySetRoleProperty", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The target role name, the new properties and the operator are written in that
                // order.
                helper.Writer.Write(RoleName);				
				helper.Writer.Write(RoleProp);	
				helper.Writer.Write(OperatorName);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityGetRoleNamebyID
		/// </summary>
        public int BrkSecurityGetRoleNamebyID(					List<int>  RoleIDArray
						,					out  List<string>  RoleNameArray
						,					out  List<int>  ErrorCodeArray
                                   )
        {
            // Both outputs start null.
            RoleNameArray = null;
			ErrorCodeArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityGetRoleNamebyID", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The role IDs are the only input.
                helper.Writer.Write(RoleIDArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The names are read first and the error codes second.
					RoleNameArray = new List<string>(); 
                    helper.Reader.Read(RoleNameArray);
					ErrorCodeArray = new List<int>(); 
                    helper.Reader.Read(ErrorCodeArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityGetRoleIDbyName
		/// </summary>
        public int BrkSecurityGetRoleIDbyName(					List<string>  RoleNameArray
						,					out  List<int>  RoleIDArray
						,					out  List<int>  ErrorCodeArray
                                   )
        {
            // Both outputs are cleared first.
            RoleIDArray = null;
			ErrorCodeArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityGetRoleIDbyName", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The role names are written as one list.
                helper.Writer.Write(RoleNameArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The IDs are read before the error codes.
					RoleIDArray = new List<int>(); 
                    helper.Reader.Read(RoleIDArray);
					ErrorCodeArray = new List<int>(); 
                    helper.Reader.Read(ErrorCodeArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityGetUserRole
		/// </summary>
        public int BrkSecurityGetUserRole(					string  UserName
						,					out  List<string>  RoleNameArray
                                   )
        {
            // The single output starts null.
            RoleNameArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityGetUserRole", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // One user name goes in and a list of role names comes out.
                helper.Writer.Write(UserName);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// No error code list is read here, only the role names.
					RoleNameArray = new List<string>(); 
                    helper.Reader.Read(RoleNameArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityGetRoleUser
		/// </summary>
        public int BrkSecurityGetRoleUser(					string  RoleName
						,					out  List<string>  UserNameArray
                                   )
        {
            // The single output starts null.
            UserNameArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityGetRoleUser", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The role name is the only input.
                helper.Writer.Write(RoleName);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The user names are read into a new list.
					UserNameArray = new List<string>(); 
                    helper.Reader.Read(UserNameArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityAddUserRole
		/// </summary>
        public int BrkSecurityAddUserRole(					string  UserName
						,					string  RoleName
						,					string  OperatorName
                                   )
        {
            // Status only.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityAddUserRole", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The user name comes first, then the role name and the operator name.
                helper.Writer.Write(UserName);				
				helper.Writer.Write(RoleName);	
				helper.Writer.Write(OperatorName);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityDelUserRole
		/// </summary>
        public int BrkSecurityDelUserRole(					string  UserName
						,					string  RoleName
						,					string  OperatorName
                                   )
        {
            // Status only.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityDelUserRole", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The same argument order as BrkSecurityAddUserRole: user, role, operator.
                helper.Writer.Write(UserName);				
				helper.Writer.Write(RoleName);	
				helper.Writer.Write(OperatorName);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityAddRoleUser
		/// </summary>
        public int BrkSecurityAddRoleUser(					string  RoleName
						,					string  UserName
						,					string  OperatorName
                                   )
        {
            // Status only.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityAddRoleUser", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The role name comes first here, the reverse of BrkSecurityAddUserRole, so the
                // argument order must follow this method's own parameter list.
                helper.Writer.Write(RoleName);				
				helper.Writer.Write(UserName);	
				helper.Writer.Write(OperatorName);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityDelRoleUser
		/// </summary>
        public int BrkSecurityDelRoleUser(					string  RoleName
						,					string  UserName
						,					string  OperatorName
                                   )
        {
            // Status only.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityDelRoleUser", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The role is written first, then the user and the operator.
                helper.Writer.Write(RoleName);				
				helper.Writer.Write(UserName);	
				helper.Writer.Write(OperatorName);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityGetAllUserGroupName
		/// </summary>
        public int BrkSecurityGetAllUserGroupName(						out  List<string>  UserGroupNames
                                   )
        {
            // Null until a normal reply fills it.
            UserGroupNames = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityGetAllUserGroupName", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The group names are read into a fresh list.
					UserGroupNames = new List<string>(); 
                    helper.Reader.Read(UserGroupNames);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityAddUserGroup
		/// </summary>
        public int BrkSecurityAddUserGroup(					string  UserGroupName
						,					string  OperatorName
                                   )
        {
            // Status only.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityAddUserGroup", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The group name is written before the operator name.
                helper.Writer.Write(UserGroupName);				
				helper.Writer.Write(OperatorName);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityDelUserGroup
		/// </summary>
        public int BrkSecurityDelUserGroup(					string  UserGroupName
						,					string  OperatorName
                                   )
        {
            // Status only.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityDelUserGroup", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The group name to delete goes first, then the operator.
                helper.Writer.Write(UserGroupName);				
				helper.Writer.Write(OperatorName);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityGetGroupUserName
		/// </summary>
        public int BrkSecurityGetGroupUserName(					string  UserGroupName
						,					out  List<string>  UserNames
                                   )
        {
            // The single output starts null.
            UserNames = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityGetGroupUserName", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The group name is the only input.
                helper.Writer.Write(UserGroupName);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The member names are read into a new list.
					UserNames = new List<string>(); 
                    helper.Reader.Read(UserNames);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityAddUsertoGroup
		/// </summary>
        public int BrkSecurityAddUsertoGroup(					string  UserGroupName
						,					string  UserName
						,					string  OperatorName
                                   )
        {
            // Status only.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityAddUsertoGroup", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The group comes first, then the user, then the operator.
                helper.Writer.Write(UserGroupName);				
				helper.Writer.Write(UserName);	
				helper.Writer.Write(OperatorName);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityDelUserfromGroup
		/// </summary>
        public int BrkSecurityDelUserfromGroup(					string  UserGroupName
						,					string  UserName
						,					string  OperatorName
                                   )
        {
            // Status only.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityDelUserfromGroup", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The same order as BrkSecurityAddUsertoGroup: group, user, operator.
                helper.Writer.Write(UserGroupName);				
				helper.Writer.Write(UserName);	
				helper.Writer.Write(OperatorName);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityModifyUserGroupName
		/// </summary>
        public int BrkSecurityModifyUserGroupName(					string  OldUserGroupName
						,					string  NewUserGroupName
						,					string  OperatorName
                                   )
        {
            // Status only.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityModifyUserGroupName", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The old name comes first, then the new name, then the operator.
                helper.Writer.Write(OldUserGroupName);				
				helper.Writer.Write(NewUserGroupName);	
				helper.Writer.Write(OperatorName);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityGetAllSecurityZoneName
		/// </summary>
        public int BrkSecurityGetAllSecurityZoneName(						out  List<string>  SecurityZoneNames
                                   )
        {
            // Null until a normal reply fills it.
            SecurityZoneNames = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityGetAllSecurityZoneName", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The zone names are read into a fresh list.
					SecurityZoneNames = new List<string>(); 
                    helper.Reader.Read(SecurityZoneNames);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityGetSecurityZoneNamebyID
		/// </summary>
        public int BrkSecurityGetSecurityZoneNamebyID(					Int16  SecurityZoneID
						,					out  string  SecurityZoneName
                                   )
        {
            // The out string starts null and keeps that value on any failure.
            SecurityZoneName = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityGetSecurityZoneNamebyID", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The ID is written as an Int16, matching the parameter type.
                helper.Writer.Write(SecurityZoneID);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
                    // A single string is read from the reply on a normal result.
                    SecurityZoneName = helper.Reader.ReadString();
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityGetSecurityZoneIDbyName
		/// </summary>
        public int BrkSecurityGetSecurityZoneIDbyName(					string  SecurityZoneName
						,					out  Int16  SecurityZoneID
                                   )
        {
            // Starts at 0, so after a failure the caller cannot tell it from a zone whose ID
            // really is 0 without checking the status.
            SecurityZoneID = 0;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityGetSecurityZoneIDbyName", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The zone name is the only input.
                helper.Writer.Write(SecurityZoneName);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
                    // The ID is read as a 16-bit value, the same width as the Int16 written by
                    // BrkSecurityGetSecurityZoneNamebyID.
                    SecurityZoneID = helper.Reader.ReadInt16();
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityGetSecurityZoneNamesbyID
		/// </summary>
        public int BrkSecurityGetSecurityZoneNamesbyID(					List<Int16>  SecurityZoneIDArray
						,					out  List<string>  SecurityZoneNameArray
						,					out  List<int>  ErrorCodeArray
                                   )
        {
            // Both outputs start null.
            SecurityZoneNameArray = null;
			ErrorCodeArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityGetSecurityZoneNamesbyID", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The zone IDs are written as one list of Int16 values.
                helper.Writer.Write(SecurityZoneIDArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The names are read first, then the error codes.
					SecurityZoneNameArray = new List<string>(); 
                    helper.Reader.Read(SecurityZoneNameArray);
					ErrorCodeArray = new List<int>(); 
                    helper.Reader.Read(ErrorCodeArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityGetSecurityZoneIDsbyName
		/// </summary>
        public int BrkSecurityGetSecurityZoneIDsbyName(					List<string>  SecurityZoneNameArray
						,					out  List<Int16>  SecurityZoneIDArray
						,					out  List<int>  ErrorCodeArray
                                   )
        {
            // Both outputs start null.
            SecurityZoneIDArray = null;
			ErrorCodeArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityGetSecurityZoneIDsbyName", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The zone names are the single input.
                helper.Writer.Write(SecurityZoneNameArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The IDs are read into a list of Int16 before the error codes.
					SecurityZoneIDArray = new List<Int16>(); 
                    helper.Reader.Read(SecurityZoneIDArray);
					ErrorCodeArray = new List<int>(); 
                    helper.Reader.Read(ErrorCodeArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityModifySecurityZoneName
		/// </summary>
        public int BrkSecurityModifySecurityZoneName(					Int16  SecurityZoneID
						,					string  NewSecurityZoneName
						,					string  OperatorName
                                   )
        {
            // Status only.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityModifySecurityZoneName", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The zone ID is written first, then the new name and the operator.
                helper.Writer.Write(SecurityZoneID);				
				helper.Writer.Write(NewSecurityZoneName);	
				helper.Writer.Write(OperatorName);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecuritySubscribeUserProperty
		/// </summary>
        public int BrkSecuritySubscribeUserProperty(					bool  SubscribeFlag
                                   )
        {
            // The flag is the whole request, and the status is the whole result.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecuritySubscribeUserProperty", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The flag is the only input.
                helper.Writer.Write(SubscribeFlag);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecuritySubscribeRoleProperty
		/// </summary>
        public int BrkSecuritySubscribeRoleProperty(					bool  SubscribeFlag
                                   )
        {
            // Built like BrkSecuritySubscribeUserProperty, with only the operation name differing.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecuritySubscribeRoleProperty", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The flag is the only input.
                helper.Writer.Write(SubscribeFlag);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecuritySubscribeUserRoleInfo
		/// </summary>
        public int BrkSecuritySubscribeUserRoleInfo(					bool  SubscribeFlag
                                   )
        {
            // A single flag goes in and only a status comes back.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecuritySubscribeUserRoleInfo", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The flag is the only input.
                helper.Writer.Write(SubscribeFlag);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecuritySubscribeUserGroupProperty
		/// </summary>
        public int BrkSecuritySubscribeUserGroupProperty(					bool  SubscribeFlag
                                   )
        {
            // A single flag goes in and only a status comes back.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecuritySubscribeUserGroupProperty", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The flag is the only input.
                helper.Writer.Write(SubscribeFlag);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecuritySubscribeUserGroupInfo
		/// </summary>
        public int BrkSecuritySubscribeUserGroupInfo(					bool  SubscribeFlag
                                   )
        {
            // A single flag goes in and only a status comes back.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecuritySubscribeUserGroupInfo", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The flag is the only input.
                helper.Writer.Write(SubscribeFlag);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecuritySubscribeSecurityZoneProperty
		/// </summary>
        public int BrkSecuritySubscribeSecurityZoneProperty(					bool  SubscribeFlag
                                   )
        {
            // A single flag goes in and only a status comes back.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecuritySubscribeSecurityZoneProperty", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The flag is the only input.
                helper.Writer.Write(SubscribeFlag);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityGetUserDBModifyVersion
		/// </summary>
        public int BrkSecurityGetUserDBModifyVersion(						out  int  UserDBModifyVersion
                                   )
        {
            // Starts at 0, so a value of 0 after a nonzero status is the default, not a value from
            // the reply.
            UserDBModifyVersion = 0;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityGetUserDBModifyVersion", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               // Read as a 32-bit int only on a normal result.
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
                    UserDBModifyVersion = helper.Reader.ReadInt32();
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityUpdateUserProperty
		/// </summary>
        public int BrkSecurityUpdateUserProperty(					List<BrkUserProperty>  UserProperties
                                   )
        {
            // Status only.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityUpdateUserProperty", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The whole property list is written in one call.
                helper.Writer.Write(UserProperties);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityGetRoleDBModifyVersion
		/// </summary>
        public int BrkSecurityGetRoleDBModifyVersion(						out  int  RoleDBModifyVersion
                                   )
        {
            // Starts at 0 and is replaced only by a normal reply.
            RoleDBModifyVersion = 0;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityGetRoleDBModifyVersion", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               // Read as a 32-bit int.
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
                    RoleDBModifyVersion = helper.Reader.ReadInt32();
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityUpdateRoleProperty
		/// </summary>
        public int BrkSecurityUpdateRoleProperty(					List<BrkRoleProperty>  RoleProperties
                                   )
        {
            // Status only.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityUpdateRoleProperty", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The role property list is written as the single input.
                helper.Writer.Write(RoleProperties);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityGetUserGroupDBModifyVersion
		/// </summary>
        public int BrkSecurityGetUserGroupDBModifyVersion(						out  int  UserGroupDBModifyVersion
                                   )
        {
            // Starts at 0 and is replaced only by a normal reply.
            UserGroupDBModifyVersion = 0;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityGetUserGroupDBModifyVersion", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               // Read as a 32-bit int, the same width as the other version getters in this class.
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
                    UserGroupDBModifyVersion = helper.Reader.ReadInt32();
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSecurityUpdateUserGroupInfo
		/// </summary>
        public int BrkSecurityUpdateUserGroupInfo(					List<BrkUserGroupInfo>  UserGroupInfos
                                   )
        {
            // Status only.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSecurityUpdateUserGroupInfo", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The group info list is written as the single input.
                helper.Writer.Write(UserGroupInfos);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkAEGetAlarmGroupIDbyName
		/// </summary>
        public int BrkAEGetAlarmGroupIDbyName(					List<string>  AlarmGroupNameArray
						,					out  List<int>  AlarmGroupIDArray
						,					out  List<int>  ErrorCodeArray
                                   )
        {
            // Both outputs start null.
            AlarmGroupIDArray = null;
			ErrorCodeArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkAEGetAlarmGroupIDbyName", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The alarm group names are the only input.
                helper.Writer.Write(AlarmGroupNameArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The IDs are read first and the error codes second.
					AlarmGroupIDArray = new List<int>(); 
                    helper.Reader.Read(AlarmGroupIDArray);
					ErrorCodeArray = new List<int>(); 
                    helper.Reader.Read(ErrorCodeArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkAEGetAlarmGroupNamebyID
		/// </summary>
        public int BrkAEGetAlarmGroupNamebyID(					List<int>  AlarmGroupIDArray
						,					out  List<string>  AlarmGroupNameArray
						,					out  List<int>  ErrorCodeArray
                                   )
        {
            // Both outputs start null.
            AlarmGroupNameArray = null;
			ErrorCodeArray = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkAEGetAlarmGroupNamebyID", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The IDs are the only input.
                helper.Writer.Write(AlarmGroupIDArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
					// The names are read before the error codes.
					AlarmGroupNameArray = new List<string>(); 
                    helper.Reader.Read(AlarmGroupNameArray);
					ErrorCodeArray = new List<int>(); 
                    helper.Reader.Read(ErrorCodeArray);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkAEAckTags
		/// </summary>
        public int BrkAEAckTags(					List<BrkAlarmAckInfo>  TagAckInfoArray
                                   )
        {
            // Status only.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkAEAckTags", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The acknowledgement list is written as one input.
                helper.Writer.Write(TagAckInfoArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkAEAckAlarmGroups
		/// </summary>
        public int BrkAEAckAlarmGroups(					List<BrkAlarmAckInfo>  AlarmGroupAckInfoArray
                                   )
        {
            // Uses the same element type as BrkAEAckTags; only the operation name differs.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkAEAckAlarmGroups", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The group acknowledgements are written as one list.
                helper.Writer.Write(AlarmGroupAckInfoArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkAEAckTagsbyID
		/// </summary>
        public int BrkAEAckTagsbyID(					List<BrkAlarmAckInfobyID>  TagAckInfoArray
                                   )
        {
            // The by-ID counterpart of BrkAEAckTags, taking BrkAlarmAckInfobyID elements.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkAEAckTagsbyID", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The list is written as the single input.
                helper.Writer.Write(TagAckInfoArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkAEAckAlarmGroupsbyID
		/// </summary>
        public int BrkAEAckAlarmGroupsbyID(					List<BrkAlarmAckInfobyID>  AlarmGroupAckInfoArray
                                   )
        {
            // Status only.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkAEAckAlarmGroupsbyID", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The list is written as the single input.
                helper.Writer.Write(AlarmGroupAckInfoArray);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkAEGetSysCfgDBSendSettingModifyVersion
		/// </summary>
        public int BrkAEGetSysCfgDBSendSettingModifyVersion(						out  int  SysCfgDBSendSettingModifyVersion
                                   )
        {
            // Starts at 0 and is replaced only by a normal reply.
            SysCfgDBSendSettingModifyVersion = 0;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkAEGetSysCfgDBSendSettingModifyVersion", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               // Read as a 32-bit int.
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
                    SysCfgDBSendSettingModifyVersion = helper.Reader.ReadInt32();
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkAEUpdateSysCfgDBSendSetting
		/// </summary>
        public int BrkAEUpdateSysCfgDBSendSetting(					BrkAlmEmailSetting  EmailSetting
						,					BrkAlmSMSSetting  SMSSetting
						,					BrkAlmRTXSetting  RTXSetting
						,					List<BrkAlmSendFilter>  AlmSendFilters
						,					List<BrkAlmSendReceiver>  AlmSendReceivers
                                   )
        {
            // Five inputs and only a status in return.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkAEUpdateSysCfgDBSendSetting", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The three setting objects are written first, in email, SMS, RTX order, then the
                // filter list and the receiver list.
                helper.Writer.Write(EmailSetting);				
				helper.Writer.Write(SMSSetting);	
				helper.Writer.Write(RTXSetting);	
				// The two lists follow the three single objects in the request.
				helper.Writer.Write(AlmSendFilters);	
				helper.Writer.Write(AlmSendReceivers);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkRedunGetStatus
		/// </summary>
        public int BrkRedunGetStatus(						out  int  RedunStatus
                                   )
        {
            // Starts at 0, which is also what the caller sees after any failure.
            RedunStatus = 0;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkRedunGetStatus", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               // The status value is read as a 32-bit int only on a normal result.
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
                    RedunStatus = helper.Reader.ReadInt32();
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkRedunSetStatus
		/// </summary>
        public int BrkRedunSetStatus(					int  RedunStatus
                                   )
        {
            // Status only.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkRedunSetStatus", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The int status is the only input.
                helper.Writer.Write(RedunStatus);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkRedunAskforSendInitialData
		/// </summary>
        public int BrkRedunAskforSendInitialData(    
                                   )
        {
            // Takes no arguments and has no outputs, so the result lives only in the status code.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkRedunAskforSendInitialData", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // With nothing to write, the request goes straight from PrepareIPC to InvokeIPC.
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkRedunUpdateData
		/// </summary>
        public int BrkRedunUpdateData(					BlobStream  UpdateData
                                   )
        {
            // Status only.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkRedunUpdateData", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The BlobStream is written as the single input; what it holds is up to the
                // caller.
                helper.Writer.Write(UpdateData);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkRedunIsNeedSendInitialData
		/// </summary>
        public int BrkRedunIsNeedSendInitialData(						out  int  SendFlag
                                   )
        {
            // Starts at 0 and is replaced only by a normal reply.
            SendFlag = 0;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkRedunIsNeedSendInitialData", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               // The flag is read as a 32-bit int, not as a bool.
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
                    SendFlag = helper.Reader.ReadInt32();
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkRedunBeginUpdateInitialData
		/// </summary>
        public int BrkRedunBeginUpdateInitialData(    
                                   )
        {
            // No arguments and no reply data.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkRedunBeginUpdateInitialData", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // Nothing is written between PrepareIPC and InvokeIPC.
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkRedunEndUpdateInitialData
		/// </summary>
        public int BrkRedunEndUpdateInitialData(    
                                   )
        {
            // No arguments and no reply data.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkRedunEndUpdateInitialData", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // Nothing is written between PrepareIPC and InvokeIPC.
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkRedunSetServerTime
		/// </summary>
        public int BrkRedunSetServerTime(					BrkFileTime  ServerTime
                                   )
        {
            // Status only.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkRedunSetServerTime", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The BrkFileTime is the only input.
                helper.Writer.Write(ServerTime);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkSetServerTime
		/// </summary>
        public int BrkSetServerTime(					BrkFileTime  ServerTime
                                   )
        {
            // The same request shape as BrkRedunSetServerTime under a different operation name.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkSetServerTime", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The time is the only input.
                helper.Writer.Write(ServerTime);				
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkRedunOnUserPropertyChange
		/// </summary>
        public int BrkRedunOnUserPropertyChange(					List<BrkUserProperty>  UserPropArray
						,					List<byte>  ChangeTypes
                                   )
        {
            // Status only.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkRedunOnUserPropertyChange", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // The property list is written first and the byte list of change types second.
                helper.Writer.Write(UserPropArray);				
				helper.Writer.Write(ChangeTypes);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkRedunOnUserLogonInfoChange
		/// </summary>
        public int BrkRedunOnUserLogonInfoChange(					List<byte>  ChangeTypes
						,					List<BrkLogonData>  LogonDatas
                                   )
        {
            // Status only.
            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkRedunOnUserLogonInfoChange", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                // Here the change types come first and the logon data second, the reverse of
                // BrkRedunOnUserPropertyChange.
                helper.Writer.Write(ChangeTypes);				
				helper.Writer.Write(LogonDatas);	
                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
                
                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkConfigGetAEServerIPPort
		/// </summary>
        public int BrkConfigGetAEServerIPPort(						out  BrkIPPort  ipPort
                                   )
        {
            // The out address starts null.
            ipPort = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkConfigGetAEServerIPPort", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               // A new BrkIPPort is created and filled only on a normal result; otherwise the
               // caller gets null.
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
                    ipPort = new BrkIPPort(); 
                    helper.Reader.Read(ipPort);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }

        /// <summary>
		/// Wrapper QUARALIA BrkConfigGetHistoryServerIPPort
		/// </summary>
        public int BrkConfigGetHistoryServerIPPort(						out  BrkIPPort  ipPort
                                   )
        {
            // The out address starts null.
            ipPort = null;

            int retValue = 0;
            lock (this)
            {
                ProxyHelper helper = new ProxyHelper(this, "BrkConfigGetHistoryServerIPPort", OperationMode.PM_AUTOMATION, OperationAsync.PM_AUTO);

                if ((retValue = helper.PrepareIPC()) != 0)
                {
                    return retValue;
                }

                if ((retValue = helper.InvokeIPC()) != 0)
                {
                    return retValue;
                }
               // The same read path as BrkConfigGetAEServerIPPort under a different operation
               // name.
               if (helper.NetworkGapMode == NetworkGapType.PM_NORMAL_RESULT)
                {
                    ipPort = new BrkIPPort(); 
                    helper.Reader.Read(ipPort);
                }

                retValue = helper.FinishIPC();
            }

            return retValue;
        }
	}

}
