using System;
using System.Collections;

namespace Seldenor.Impl
{
    /// <summary>
    /// ServantManager class
    /// </summary>
    public sealed class ServantManager
    {
        /// <summary>
        /// Construct a ServantManager instance
        /// </summary>
        public ServantManager()
        {
        }
        /// <summary>
        /// Add the specified instance of the servant to the set of 
        /// existing servants.
        /// </summary>
        /// <param name="servant">the specified instance of the servant</param>
        /// <param name="name">the name of the instance of the servant</param>
        public void AddServant(IServantObject servant, String name)
        {
            // Locking on this instance serializes all access to the table. An existing servant
            // with the same name is silently replaced, and a null name makes Hashtable throw
            // ArgumentNullException.
            lock(this)
            {
                m_servants[name] = servant;
            }
        }
        /// <summary>
        /// Select  and remove a specified instance of servant object from
        /// the set of existing servants.
        /// </summary>
        /// <param name="name">the name of servant object</param>
        public void RemoveServant(String name)
        {
            lock(this)
            {
                // Removing a name that was never registered does nothing.
                m_servants.Remove(name);
            }
        }
        /// <summary>
        /// Find the specified instance of the servant object.
        /// </summary>
        /// <param name="name">The name of the instance of the servant object</param>
        /// <returns>The specified instance of the servant object.</returns>
        public IServantObject FindServant(String name)
        {
            IServantObject servant;
            
            lock(this)
            {
                // Hashtable yields null for an unknown name, so callers get null rather than an
                // exception.
                servant = (IServantObject)m_servants[name];
            }
            
            return servant;          
        }
        /// <summary>
        /// Remove all the registered servants.
        /// </summary>
        public void Destroy()
        {
            lock(this)
            {
                // Clearing only drops the references; the servants themselves are not notified or
                // disposed.
                m_servants.Clear();
            }
        }
        // private members
        private Hashtable m_servants = new Hashtable();
    }
}
