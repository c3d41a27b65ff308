/*
 * Describes a relationship between two tables through plain properties: IDs, names, key fields,
 * role, cardinality and a composite flag. Clone builds an independent object with the same values.
 */
namespace CityServer.DataTypes
{
    /**
	 * 关系对象。
	 */
    public class Relationship
    {
        /**
	 * 两个表的关系中的基数属性。
	 */

        public string cardinality { get; set; }
        /**
   * 表示关系ID的整数值。
   */
        public int id { get; set; }
        /**
		 * true表示这是一个组合的关系。false表示这是一个简单的关系。
		 */
        public bool isComposite { get; set; }
        /**
         * 两个关系中涉及到的关系字段。
         */
        public string keyField { get; set; }
        /**
         * 如果这个关联类是存储在属性表中那么这个字段就会显示在这里，否则为null。
         */
        public string keyFieldInRelationshipTable { get; set; }
        /**
         * 关系中涉及到的关系名称。
         */
        public string name { get; set; }
        /**
         * 表示相关联的表的整数关系。
         */
        public int relatedTableId { get; set; }
        /**
		  * 关系表的整数关系。
		  */
        public int relationshipTableId { get; set; }
        /**
         * 关系中涉及到的每个表的角色。
         */
        public string role { get; set; }
        /**
		 * 相关联的表的名称。
		 */
        public string relatedTableName { get; set; }
        /**
         *关系表的名称。
         */
        public string relationshipTableName { get; set; }


        /// <summary>
        /// Copies each of the eleven properties one by one. They are strings, ints and a bool, so
        /// the copy shares no mutable state with the original. A property added to the class must
        /// also be copied here, or clones will silently lose it.
        /// </summary>
        public Relationship Clone()
        {
            var obj = new Relationship();
            obj.cardinality = this.cardinality;
            obj.id = this.id;
            obj.isComposite = this.isComposite;
            obj.keyField = this.keyField;
            obj.keyFieldInRelationshipTable = this.keyFieldInRelationshipTable;
            obj.name = this.name;
            obj.relatedTableId = this.relatedTableId;
            obj.relationshipTableId = this.relationshipTableId;
            obj.role = this.role;
            obj.relatedTableName = this.relatedTableName;
            obj.relationshipTableName = this.relationshipTableName;
            return obj;
        }
    }
}
