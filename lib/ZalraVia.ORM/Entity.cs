/*
 * Maps entity classes to database rows through attributes and builds parameterized SQL from
 * whichever properties have been set. Entity setters record their names in AbstractEntity.
 * EntityMap reads the table and column attributes of a type once by reflection and caches them,
 * and FieldMap moves single values between properties and database values. EntityHandler combines
 * these into SELECT, COUNT, INSERT, UPDATE and DELETE text and hands it, with its parameters, to
 * IDataBaseHandler. Rows read back pass through FromRow, which clears the record of set
 * properties, so a freshly read entity filters on nothing until a property is set again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using ZalraVia.ORM.Mapping.AttrMapping;
using ZalraVia.QuickDataBase;

namespace ZalraVia.ORM.Common
{
    /// <summary>
    /// Base of the generated entity classes. Each property setter reports itself through
    /// OnPropertyChanged; the properties so set are the ones a handler filters on and writes.
    /// </summary>
    [Serializable]
    public abstract class AbstractEntity
    {
        /// <summary>
        /// Not serialized, so a deserialized entity starts with this field null; every member below
        /// creates it or checks for null before use. Names compare ignoring case.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, object> m_changed = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        protected void OnPropertyChanged(string propertyName, object value)
        {
            if (m_changed == null) m_changed = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // Setting the same property twice keeps one entry, with the latest value.
            m_changed[propertyName] = value;
        }

        internal ICollection<string> ChangedProperties
        {
            get
            {
                if (m_changed == null) m_changed = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                return m_changed.Keys;
            }
        }

        internal bool IsChanged(string propertyName)
        {
            return m_changed != null && m_changed.ContainsKey(propertyName);
        }

        internal void ClearChanges()
        {
            if (m_changed != null) m_changed.Clear();
        }
    }

    /// <summary>The ORDER BY a handler's reads use, built one column at a time.</summary>
    public class SQLBuilder
    {
        private readonly List<string> m_orders = new List<string>();

        public SQLBuilder Order(string column, bool ascending)
        {
            // Each call appends one term, e.g. Order("Age", false).Order("Name", true) gives "Age
            // DESC, Name ASC"; the column text goes into the SQL as it is.
            m_orders.Add(column + (ascending ? " ASC" : " DESC"));
            return this;
        }

        internal string OrderText { get { return string.Join(", ", m_orders.ToArray()); } }
    }

    /// <summary>What the mapping attributes of one entity class say.</summary>
    internal class EntityMap
    {
        private static readonly Dictionary<Type, EntityMap> s_maps = new Dictionary<Type, EntityMap>();

        public string TableName;
        public string KeyGenerator;
        public List<FieldMap> Fields = new List<FieldMap>();
        public List<FieldMap> Keys = new List<FieldMap>();

        public static EntityMap Of(Type t)
        {
            // The whole build runs under the lock, so a type's map is built once and every caller
            // gets the same cached instance.
            lock (s_maps)
            {
                EntityMap map;
                if (s_maps.TryGetValue(t, out map)) return map;
                map = new EntityMap();
                TableMappingAttribute ta = (TableMappingAttribute)Attribute.GetCustomAttribute(t, typeof(TableMappingAttribute), true);
                // The table name is the attribute's TableName when not empty, else its TypeName,
                // else the class name; a class Customer with no attribute maps to Customer.
                map.TableName = ta != null && !string.IsNullOrEmpty(ta.TableName) ? ta.TableName : (ta != null && ta.TypeName != null ? ta.TypeName : t.Name);
                map.KeyGenerator = ta != null ? ta.KeyGenerator : null;
                foreach (PropertyInfo pi in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    FieldMappingAttribute fa = (FieldMappingAttribute)Attribute.GetCustomAttribute(pi, typeof(FieldMappingAttribute), true);
                    // Only public instance properties with both a getter and a setter and a field
                    // mapping attribute take part; all others are never read or written.
                    if (fa == null || !pi.CanRead || !pi.CanWrite) continue;
                    FieldMap f = new FieldMap();
                    f.Property = pi;
                    f.ColumnName = string.IsNullOrEmpty(fa.ColumnName) ? pi.Name : fa.ColumnName;
                    f.PropertyName = string.IsNullOrEmpty(fa.PropertyName) ? pi.Name : fa.PropertyName;
                    // A primary key attribute marks the field as a key; a type may have no key
                    // field, one, or several.
                    f.IsKey = fa is PrimaryKeyMappingAttribute;
                    map.Fields.Add(f);
                    if (f.IsKey) map.Keys.Add(f);
                }
                s_maps[t] = map;
                return map;
            }
        }
    }

    internal class FieldMap
    {
        public PropertyInfo Property;
        public string ColumnName;
        public string PropertyName;
        public bool IsKey;

        public bool IsSetOn(AbstractEntity e)
        {
            // Both the mapped property name and the CLR property name are checked, since a setter
            // may report either.
            return e.IsChanged(PropertyName) || e.IsChanged(Property.Name);
        }

        /// <summary>The value to write: unset dates and empty keys go as NULL.</summary>
        public object DbValue(AbstractEntity e)
        {
            object v = Property.GetValue(e, null);
            if (v == null) return DBNull.Value;
            // An unset DateTime, which holds MinValue, is written as NULL rather than as that
            // date.
            if (v is DateTime && (DateTime)v == DateTime.MinValue) return DBNull.Value;
            return v;
        }

        public void Load(AbstractEntity e, object dbValue)
        {
            // NULL leaves the property at whatever a new entity already holds.
            if (dbValue == null || dbValue == DBNull.Value) return;
            Type t = Property.PropertyType;
            Type u = Nullable.GetUnderlyingType(t) ?? t;
            object v;
            // The order of the tests matters: a value already of the target type is taken as it is
            // before any conversion is tried, and enums are built from the value read as a long,
            // e.g. 3 becomes the member with value 3.
            if (u.IsInstanceOfType(dbValue)) v = dbValue;
            else if (u == typeof(string)) v = Convert.ToString(dbValue, System.Globalization.CultureInfo.InvariantCulture);
            else if (u == typeof(byte[])) v = dbValue as byte[];
            else if (u.IsEnum) v = Enum.ToObject(u, Convert.ToInt64(dbValue));
            else if (u == typeof(Guid)) v = new Guid(dbValue.ToString());
            else if (dbValue is string)
            {
                // A number or date kept as text: blank is no value; "7.5" into an int column is 7.
                string text = ((string)dbValue).Trim();
                if (text.Length == 0) return;
                decimal d;
                // Dates, bools and chars skip the number parse and are converted from the text
                // itself; numbers go through decimal, and Convert rounds a fraction to the nearest
                // integer with halves going to the even one, so "6.5" into an int gives 6.
                if (u != typeof(DateTime) && u != typeof(bool) && u != typeof(char) &&
                    decimal.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d))
                    v = Convert.ChangeType(d, u, System.Globalization.CultureInfo.InvariantCulture);
                else
                {
                    try { v = Convert.ChangeType(text, u, System.Globalization.CultureInfo.InvariantCulture); }
                    catch (FormatException ex)
                    {
                        // A failed conversion, such as "1" into a bool, is rethrown naming the
                        // column and the text.
                        throw new FormatException("column " + ColumnName + ": '" + text + "' is no " + u.Name, ex);
                    }
                }
            }
            else v = Convert.ChangeType(dbValue, u, System.Globalization.CultureInfo.InvariantCulture);
            Property.SetValue(e, v, null);
        }

        public bool IsEmptyKey(AbstractEntity e)
        {
            object v = Property.GetValue(e, null);
            if (v == null) return true;
            if (v is string) return ((string)v).Length == 0;
            // Numbers count as empty when zero; a value that cannot become a decimal, such as a
            // Guid, is never empty, so Guid.Empty counts as a real key.
            try { return Convert.ToDecimal(v) == 0; } catch { return false; }
        }
    }

    /// <summary>
    /// Reads and writes the rows of T's table. The properties set on the given entity are the
    /// filter of every read and delete (joined with AND to any further condition the caller gives)
    /// and the columns that insert and update write.
    /// </summary>
    public class EntityHandler<T> where T : AbstractEntity, new()
    {
        /// <summary>
        /// Static in a generic class, so there is one lock per entity type, shared by every handler
        /// of that type in this process.
        /// </summary>
        private static readonly object s_keyLock = new object();
        private T m_entity;
        private readonly IDataBaseHandler m_handler;

        public EntityHandler(T entity, IDataBaseHandler handler)
        {
            m_entity = entity;
            m_handler = handler;
        }

        public T Entity { get { return m_entity; } }

        /// <summary>The ordering that reads through this handler apply.</summary>
        public SQLBuilder SQLBuilder { get { return m_builder; } }
        private readonly SQLBuilder m_builder = new SQLBuilder();
        public IDataBaseHandler DbHandler { get { return m_handler; } }

        /// <summary>
        /// Looked up in EntityMap's cache on each use; only the first use of a type pays for
        /// reflection.
        /// </summary>
        private EntityMap Map { get { return EntityMap.Of(typeof(T)); } }

        public EntityHandler<T> SetEntity(T entity)
        {
            m_entity = entity;
            return this;
        }

        public T GetOne()
        {
            return GetOne(null, null);
        }

        public T GetOne(string where)
        {
            return GetOne(where, null);
        }

        public T GetOne(string where, IDataParameter[] parameters)
        {
            // Reads every matching row and keeps the first; null when none match.
            List<T> list = GetArrayList(where, parameters);
            return list.Count > 0 ? list[0] : null;
        }

        public object GetOneField(string fieldExpression)
        {
            return GetOneField(fieldExpression, null, null);
        }

        public object GetOneField(string fieldExpression, string where)
        {
            return GetOneField(fieldExpression, where, null);
        }

        public object GetOneField(string fieldExpression, string where, IDataParameter[] parameters)
        {
            // The expression becomes the SELECT list, e.g. "COUNT(*)" or "MAX(Age)"; the result is
            // the first cell, which is DBNull when that cell is NULL, and null when no row comes
            // back. SQLBuilder's ordering does not apply here.
            DataSet ds = Query(fieldExpression, where, parameters);
            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0) return null;
            return ds.Tables[0].Rows[0][0];
        }

        public List<T> GetArrayList()
        {
            return GetArrayList(null, null);
        }

        public List<T> GetArrayList(string where)
        {
            return GetArrayList(where, null);
        }

        public List<T> GetArrayList(string where, IDataParameter[] parameters)
        {
            DataSet ds = Query("*", where, parameters);
            List<T> list = new List<T>();
            if (ds.Tables.Count == 0) return list;
            foreach (DataRow row in ds.Tables[0].Rows)
                list.Add(FromRow(row));
            return list;
        }

        public DataSet GetDataSet()
        {
            return GetDataSet(null, null);
        }

        public DataSet GetDataSet(string where)
        {
            return GetDataSet(where, null);
        }

        public DataSet GetDataSet(string where, IDataParameter[] parameters)
        {
            return Query("*", where, parameters);
        }

        /// <summary>Makes an entity from a row whose columns are named as the table's.</summary>
        public static T FromRow(DataRow row)
        {
            T e = new T();
            foreach (FieldMap f in EntityMap.Of(typeof(T)).Fields)
            {
                // Columns that the row lacks leave their properties at the defaults of a new T.
                if (row.Table.Columns.Contains(f.ColumnName))
                    f.Load(e, row[f.ColumnName]);
            }
            // Loading goes through the property setters, which record each property as set;
            // clearing afterwards keeps a read entity from filtering or writing on every column.
            e.ClearChanges();
            return e;
        }

        /// <summary>
        /// Writes the entity: inserts it when its key is empty (making a new key) or no row has its
        /// key yet, else updates that row with the properties that were set.
        /// </summary>
        public int Save()
        {
            EntityMap map = Map;
            if (map.Keys.Count == 0) return Insert();
            // Any empty key means a new row, e.g. Id 0 goes to Insert, which then makes a key.
            // With Id 5 and a row with Id 5 present the row is updated; without such a row the
            // entity is inserted with key 5.
            foreach (FieldMap k in map.Keys)
                if (k.IsEmptyKey(m_entity)) return Insert();
            if (Count(KeyFilter(), null) > 0) return Update();
            return Insert();
        }

        public int Insert()
        {
            EntityMap map = Map;
            // Key assignment and the INSERT run under one lock, so two inserts of the same type in
            // this process cannot read the same MAX.
            lock (s_keyLock)
            {
                // Only a single-column key is generated; with several key fields the caller must
                // fill them.
                if (map.Keys.Count == 1 && map.Keys[0].IsEmptyKey(m_entity))
                    AssignNewKey(map.Keys[0], map);
                List<string> cols = new List<string>();
                List<string> marks = new List<string>();
                List<IDataParameter> ps = new List<IDataParameter>();
                foreach (FieldMap f in map.Fields)
                {
                    // Key columns are always written, other columns only when set; e.g. key Id
                    // plus a set Name gives INSERT INTO T (Id, Name) with parameters v0 and v1.
                    if (!f.IsKey && !f.IsSetOn(m_entity)) continue;
                    cols.Add(Quote(f.ColumnName));
                    string name = "v" + ps.Count;
                    marks.Add(m_handler.DbAdapter.AdaptParameterName(name));
                    ps.Add(m_handler.DbAdapter.CreateParameter(name, f.DbValue(m_entity)));
                }
                string sql = "INSERT INTO " + map.TableName + " (" + string.Join(", ", cols.ToArray()) + ") VALUES (" + string.Join(", ", marks.ToArray()) + ")";
                return m_handler.ExecuteNonQuery(sql, ps.ToArray());
            }
        }

        /// <summary>Writes the properties that were set to the row with the entity's key.</summary>
        public int Update()
        {
            EntityMap map = Map;
            List<string> sets = new List<string>();
            List<IDataParameter> ps = new List<IDataParameter>();
            foreach (FieldMap f in map.Fields)
            {
                // Keys are never in the SET list; they only pick the row.
                if (f.IsKey || !f.IsSetOn(m_entity)) continue;
                string name = "v" + ps.Count;
                sets.Add(Quote(f.ColumnName) + " = " + m_handler.DbAdapter.AdaptParameterName(name));
                ps.Add(m_handler.DbAdapter.CreateParameter(name, f.DbValue(m_entity)));
            }
            // With nothing set no statement is run and 0 rows are reported.
            if (sets.Count == 0) return 0;
            Filter key = KeyFilter();
            // KeyFilter yields text whenever the type has a key field, even for a null key (IS
            // NULL), so this throws only for types without keys.
            if (key.Text.Length == 0)
                throw new InvalidOperationException("Update of " + map.TableName + " needs the entity's key.");
            // Key parameters are named f0, f1 and so on and SET parameters v0, v1 and so on, so
            // both can share one command without clashing.
            ps.AddRange(key.Parameters);
            string sql = "UPDATE " + map.TableName + " SET " + string.Join(", ", sets.ToArray()) + " WHERE " + key.Text;
            return m_handler.ExecuteNonQuery(sql, ps.ToArray());
        }

        /// <summary>
        /// Deletes the rows that match the properties set on the entity; an entity read from the
        /// table, with nothing set since, is deleted by its key.
        /// </summary>
        public int Delete()
        {
            Filter f = SetFilter();
            // With no property set and every key filled, as after FromRow, the delete matches the
            // entity's key.
            if (f.Text.Length == 0 && Map.Keys.Count > 0 && !Map.Keys.Exists(k => k.IsEmptyKey(m_entity))) f = KeyFilter();
            string sql = "DELETE FROM " + Map.TableName + (f.Text.Length > 0 ? " WHERE " + f.Text : "");
            return m_handler.ExecuteNonQuery(sql, f.Parameters.ToArray());
        }

        private class Filter
        {
            public string Text = "";
            public List<IDataParameter> Parameters = new List<IDataParameter>();
        }

        private Filter MakeFilter(bool keysOnly)
        {
            Filter filter = new Filter();
            List<string> parts = new List<string>();
            foreach (FieldMap f in Map.Fields)
            {
                // The key filter uses every key field whether set or not; the set filter uses
                // exactly the fields that were set.
                if (keysOnly ? !f.IsKey : !f.IsSetOn(m_entity)) continue;
                object v = f.DbValue(m_entity);
                // NULL cannot be compared with =, so it becomes IS NULL and adds no parameter;
                // e.g. a set Name "A" and a set MinValue date Born give Name = f0 AND Born IS
                // NULL.
                if (v == DBNull.Value)
                {
                    parts.Add(Quote(f.ColumnName) + " IS NULL");
                    continue;
                }
                // Parameter numbers count only the parameters actually added, so they stay
                // consecutive across IS NULL terms.
                string name = "f" + filter.Parameters.Count;
                parts.Add(Quote(f.ColumnName) + " = " + m_handler.DbAdapter.AdaptParameterName(name));
                filter.Parameters.Add(m_handler.DbAdapter.CreateParameter(name, v));
            }
            filter.Text = string.Join(" AND ", parts.ToArray());
            return filter;
        }

        private Filter SetFilter() { return MakeFilter(false); }
        private Filter KeyFilter() { return MakeFilter(true); }

        private int Count(Filter f, string where)
        {
            // With empty filter text this counts the whole table.
            string sql = "SELECT COUNT(*) FROM " + Map.TableName + (f.Text.Length > 0 ? " WHERE " + f.Text : "");
            return Convert.ToInt32(m_handler.ExecuteScalar(sql, f.Parameters.ToArray()));
        }

        /// <summary>
        /// RightToLeft finds the last ORDER BY in the text; the word boundaries keep a word such as
        /// "border by" from matching.
        /// </summary>
        private static readonly Regex s_orderBy = new Regex(@"\border\s+by\b", RegexOptions.IgnoreCase | RegexOptions.RightToLeft);

        private DataSet Query(string columns, string where, IDataParameter[] parameters)
        {
            Filter f = SetFilter();
            string condition = f.Text;
            string order = "";
            if (!string.IsNullOrEmpty(where) && where.Trim().Length > 0)
            {
                string extra = where;
                Match m = s_orderBy.Match(extra);
                // The tail is split off as ordering only when no ')' follows the match, so an
                // ORDER BY inside a subquery stays part of the condition.
                if (m.Success && extra.IndexOf(')', m.Index) < 0)
                {
                    order = " " + extra.Substring(m.Index);
                    extra = extra.Substring(0, m.Index);
                }
                // Example: a set Age and where "Active = 1 order by Name" give the condition Age =
                // f0 AND (Active = 1 ) and the ordering " order by Name"; with no property set,
                // the extra text stands alone without parentheses.
                if (extra.Trim().Length > 0)
                    condition = condition.Length > 0 ? condition + " AND (" + extra + ")" : extra;
            }
            // The builder's ordering is used only when the where text had none and all columns are
            // read.
            if (order.Length == 0 && m_builder.OrderText.Length > 0 && columns == "*") order = " ORDER BY " + m_builder.OrderText;
            string sql = "SELECT " + columns + " FROM " + Map.TableName + (condition.Trim().Length > 0 ? " WHERE " + condition : "") + order;
            // Filter parameters come first, then the caller's; the caller's names must not collide
            // with f0, f1 and so on.
            List<IDataParameter> ps = new List<IDataParameter>(f.Parameters);
            if (parameters != null) ps.AddRange(parameters);
            return m_handler.ExecuteQuery(sql, ps.ToArray());
        }

        /// <summary>
        /// A new key for an empty single-column key: one more than the largest in the table
        /// ("INTEGER-SEQUENCE-COMPATIBLE", "LOCAL"), or the current time as yyyyMMddHHmmssfff
        /// ("TIMESTAMP") for a text or long key.
        /// </summary>
        private void AssignNewKey(FieldMap key, EntityMap map)
        {
            Type t = Nullable.GetUnderlyingType(key.Property.PropertyType) ?? key.Property.PropertyType;
            // TIMESTAMP applies only to string and long keys, and the 17-digit local time fits in
            // a long; other generators, or TIMESTAMP on other key types, fall through.
            if (string.Equals(map.KeyGenerator, "TIMESTAMP", StringComparison.OrdinalIgnoreCase) && (t == typeof(string) || t == typeof(long)))
            {
                string stamp = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                key.Property.SetValue(m_entity, t == typeof(string) ? (object)stamp : long.Parse(stamp), null);
                return;
            }
            if (t == typeof(string))
            {
                // Any other string key gets a new Guid as 32 hex digits without dashes.
                key.Property.SetValue(m_entity, Guid.NewGuid().ToString("N"), null);
                return;
            }
            object max = m_handler.ExecuteScalar("SELECT MAX(" + Quote(key.ColumnName) + ") FROM " + map.TableName);
            // An empty table gives a NULL MAX, so the first key is 1; otherwise the key is the
            // largest plus one, converted to the key's type, e.g. int.
            long next = (max == null || max == DBNull.Value ? 0 : Convert.ToInt64(max)) + 1;
            key.Property.SetValue(m_entity, Convert.ChangeType(next, t), null);
        }

        /// <summary>The column's name as SQL Server quotes it; other databases take it as it is.</summary>
        private string Quote(string column)
        {
            // Bracket quoting applies to column names only; table names are used unquoted
            // everywhere.
            return m_handler.DbContext.ConnectionInfo.Kind == DbServerKind.SqlServer ? "[" + column + "]" : column;
        }
    }
}
