namespace Seldenor
{
    /// <summary>
    /// This is the base class the server must inherite from.
    /// The server should call Servant to regist the object
    /// to the ORB, and then the ORB will transform the client
    /// request to the appropriate upcall
    /// </summary>
    public abstract class ServantObject : IServantObject
    {
        private const int Success = 0;
        /// <summary>
        /// This status is sent instead of a written bool when the type check is false across a
        /// network gap.
        /// </summary>
        private const int ExceptionFalse = 536870924;

        private static readonly string[] ids__ = { "::SELDENOR::Object"};

        protected string m_objectId;
        protected string[] m_objectIds;

        /// <summary>
        /// user using the object id(s) to check if the object is a
        /// particular object interface. 
        /// <param name="context">invoke context, including client infomation like
        /// network gap etc.</param>
        /// </summary>
        public virtual int ObjectIsA(string objectId, ref bool isObject, Context context)
        {
            // The flag starts false so that no match reports false. The comparison is ordinal and
            // case-sensitive, and a null objectId throws on the first id.
            isObject = false;
            string[] objectids = ObjectIds;
            foreach(string id in objectids)
            {
                if (objectId.Equals(id)) {
                    isObject = true;
                    break;
                }
            }
            return Success;
        }
        public void __ObjectIsA(ObjectHelper helper)
        {
            string refObjectId;
            refObjectId = helper.Reader.ReadString();
            helper.PrepareServant();

            bool outIsObject = false;
            int retVal;
            retVal = ObjectIsA(refObjectId, ref outIsObject ,helper.InvokeContext);
            // A nonzero status from an override is finished at once, and no result is written.
            if (retVal != Success)
            {
                helper.FinishServant(retVal);
                return;
            }

            // write back result

            // if no gap
            if (helper.InvokeContext.NetworkGapMode == 
                NetworkGapType.NO_GAP)
            {
                // With no gap the status is finished first, then the bool is written as the reply
                // body.
                helper.FinishServant(retVal);
                helper.Writer.Write(outIsObject);                
            }
            else // gap !!
            {
                // With a gap no body is written, so the answer travels only as the status code.
                if (outIsObject == true)
                {
                    helper.FinishServant(Success);
                }
                else
                {
                    helper.FinishServant(ExceptionFalse);
                }
            }
        }
	
	    public virtual int ObjectPing(Context context)
	    {
		    return Success;
	    }
	
	    public void __ObjectPing(ObjectHelper helper)
	    {
		    helper.PrepareServant();
		    int retVal = ObjectPing(helper.InvokeContext);
		    helper.FinishServant(retVal);
	    }
        public virtual string[] ObjectIds
        {
            get
            {
                return ids__;
            }
        }
        public virtual string ObjectId
        {
            get
            {
                // This stays the base id even when only ObjectIds is overridden.
                return ids__[0];
            }
        }
        public virtual void Dispatch(ObjectHelper helper)
        {
            string operationName = helper.InvokeContext.OperationName;
			// Only these two names are handled here. A null or any other name returns without
			// calling FinishServant.
			if (operationName == null)
				return;
			if (operationName.Equals("ObjectIsA"))
			{
				this.__ObjectIsA(helper);
				return;
			}
			else if (operationName.Equals("ObjectPing"))
			{
				this.__ObjectPing(helper);
				return;
			}
        }
    }
}
