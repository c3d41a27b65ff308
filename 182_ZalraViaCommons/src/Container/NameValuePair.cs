/*
 * Holds one name and one value of independent generic types as plain mutable properties; the
 * parameterless constructor leaves both at their type defaults.
 */
namespace ZalraVia.Commons.Container
{
    public class NameValuePair<T,K>
    {
        private T m_t;
        private K m_k;

        public T Name
        {
            get { return m_t; }
            set { m_t = value; }
        }
        public K Value
        {
            get { return m_k; }
            set { m_k = value; }
        }

        public NameValuePair() { }
        public NameValuePair(T t,K k)
        {
            m_t = t;
            m_k = k;
        }
    }
}
