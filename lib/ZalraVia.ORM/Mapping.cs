using System;

namespace ZalraVia.ORM.Mapping
{
    /// <summary>
    /// The column types the generated entity classes name. Several names stand for the same kind
    /// of column, as the different generators wrote them.
    /// </summary>
    public enum FieldType
    {
        String, STRING, FString, FT_VARCHAR, VARCHAR, VarChar, NVARCHAR, NVarChar, nvarchar, CHARACTER, LongString,
        Integer, INTEGER, Int, INT, Int32, INT32, Integer32, INTEGER4, FInteger, FT_INT, FT_INTEGER, LONG, LongAuto,
        Float, Double, DOUBLE, Decimal,
        Date, DateTime, DATETIME, datetime,
        BLOB, Binary, Bytes, IMAGE
    }
}

namespace ZalraVia.ORM.Mapping.AttrMapping
{
    using ZalraVia.ORM.Mapping;

    /// <summary>Maps an entity class to its table.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class TableMappingAttribute : Attribute
    {
        public TableMappingAttribute() { }
        public TableMappingAttribute(string typeName) { TypeName = typeName; }

        public string TypeName { get; set; }
        public string TableName { get; set; }
        public bool IsTable { get; set; }
        /// <summary>How new primary keys are made: "INTEGER-SEQUENCE-COMPATIBLE", "LOCAL" or "TIMESTAMP".</summary>
        public string KeyGenerator { get; set; }
    }

    /// <summary>Maps an entity property to its column.</summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class FieldMappingAttribute : Attribute
    {
        public FieldMappingAttribute() { }
        public FieldMappingAttribute(string propertyName) { PropertyName = propertyName; }

        public string PropertyName { get; set; }
        public string ColumnName { get; set; }
        public bool IsNullable { get; set; }
        public FieldType FieldType { get; set; }
        public int FieldLength { get; set; }
        public string DefauleValue { get; set; }
        public string Remark { get; set; }
    }

    /// <summary>Maps a property that is (part of) the table's primary key.</summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class PrimaryKeyMappingAttribute : FieldMappingAttribute
    {
        public PrimaryKeyMappingAttribute() { }
        public PrimaryKeyMappingAttribute(string propertyName) : base(propertyName) { }
    }
}
