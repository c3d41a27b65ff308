/*
 * Reads a layer's field schema (a field count followed by one name, type code and length per
 * field) from a value enumerator into parallel arrays; ClassToXML writes nothing. Each type code
 * is kept both as a raw int and as a FieldTypeEnum, so callers of either property see the same
 * data.
 */
using System;
using System.Collections;

namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// OpCLayerAttStructure 的摘要说明。
	/// </summary>
	public class OpCLayerAttStructure:IXMLSerializable
	{
		private int fieldNumber;
		private string[] fieldNames;
		private int[] fieldTypes;
		private ushort[] fieldLength;
		private FieldTypeEnum[] fieldTypesEnum;
		#region class define
		public int FieldNumber
		{
			get {return this.fieldNumber;}
			set{this.fieldNumber=value;}
		}
		public string[] FieldNames
		{
			get {return this.fieldNames;}
			set{this.fieldNames=value;}
		}
        /// <summary>
        /// Kept alongside FieldTypeEnumArray; XMLToClass fills both arrays from the same value.
        /// </summary>
        [Obsolete("该属性已过时,请使用新属性FieldTypeEnumArray")]
        public int[] FieldTypes
		{
			get {return this.fieldTypes;}
			set{this.fieldTypes=value;}
		}
		public FieldTypeEnum[] FieldTypeEnumArray
		{
			get {return this.fieldTypesEnum;}
			set{this.fieldTypesEnum=value;}
		}

		public ushort[] FieldLength
		{
			get {return this.fieldLength;}
			set{this.fieldLength=value;}
		}
		#endregion

        #region interface implemention
        public void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop, ref ushort index)
        {
        }

        public void XMLToClass(IEnumerator myEnumerator)
        {
            // The enumerator must already be positioned on the count. Convert.ToByte limits it to
            // 0..255 and throws OverflowException outside that range; a count of zero yields empty
            // arrays.
            this.fieldNumber = Convert.ToByte(myEnumerator.Current);
            myEnumerator.MoveNext();
            this.fieldNames = new string[this.fieldNumber];
            this.fieldTypes = new int[this.fieldNumber];
            this.fieldLength = new ushort[this.fieldNumber];
            this.fieldTypesEnum = new FieldTypeEnum[this.fieldNumber];
            // Each field takes three consecutive values: name, type code, length. Example: count 2
            // followed by name A, a code, length 4, name B, a code, length 20 fills two entries,
            // and afterwards the enumerator sits past the last length.
            for (int i = 0; i < this.fieldNumber; i++)
            {
                this.fieldNames[i] = (string)(myEnumerator.Current);
                myEnumerator.MoveNext();
                // FieldTypes and FieldTypeEnumArray are both filled here.
                this.fieldTypes[i] = Convert.ToByte(myEnumerator.Current);
                // The cast does not check that the code is a defined FieldTypeEnum member, so an
                // unknown code is stored as it is.
                this.fieldTypesEnum[i] = (FieldTypeEnum)this.fieldTypes[i];
                myEnumerator.MoveNext();
                this.fieldLength[i] = Convert.ToUInt16(myEnumerator.Current);
                myEnumerator.MoveNext();
            }
        }
        #endregion

        public OpCLayerAttStructure()
		{
		}
	}
}
