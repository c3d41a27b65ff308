/*
 * Describes a table-backed layer: its data source, name, geometry type, object-id and geometry
 * field names, and field list.
 */
using System.Collections.Generic;

namespace CityServer.DataTypes
{
    /// <summary>
    /// Civ数据表Layer定义
    /// </summary>
    public class CivTableDataLayerInfo
    {
        public CivTableDataLayerSource dataSource;
        public string name;
        public string geometryType;
        public string objectIdFieldName;
        public string geometryFieldNames;
        public List<Field> fields;
    }
}
