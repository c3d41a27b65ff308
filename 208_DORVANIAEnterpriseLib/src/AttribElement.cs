/*
 * Request and style records for map feature operations, each turning its fields into a flat
 * ordered value list through IXMLSerializable. ClassToXML appends fields to fieldValues in a fixed
 * order that the receiving side depends on. For a variable-length section it also stores the
 * element count in loop[index] and advances index. XMLToClass goes the other way, reading an
 * enumerator that is already positioned on its first value. The update-style record inherits the
 * style fields from the base style record and writes six of them ahead of its own map, layer and
 * feature keys.
 */
using System;
using System.Collections;

namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// 查询要素
	/// </summary>
	[Serializable]
	public class OpCGetFeatureStyleInfo:IXMLSerializable
	{
		private long	layerIndex;
		private long    featureID;
		private long	mapID;
		public  long MapID
		{
			get { return mapID; }
			set { mapID = value; }
		}
		public long LayerIndex
		{
			get { return layerIndex; }
			set { layerIndex = value; }
		}
		public long FeatureID
		{
			get { return featureID; }
			set { featureID = value; }
		}

		/// <summary>
		/// Writes layer, then feature, then map; the update-style record below uses a different
		/// order and puts the map key first.
		/// </summary>
		public void ClassToXML(ref ArrayList fieldValues,ref ushort []loop,ref ushort index)
		{
			fieldValues.Add(layerIndex);
			fieldValues.Add(featureID);
			fieldValues.Add(mapID);
		}
		public void XMLToClass(IEnumerator myEnumerator)
		{
		}
	}

	/// <summary>
	/// 要素符号渲染信息
	/// </summary>
	[Serializable]
	public class OpCFeatureStyleInfo:IXMLSerializable
	{		
		/// <summary>
		/// Defaults are margins 10, color and featureType 1, scales 1 and angle 0; they stay in
		/// place until a setter or XMLToClass replaces them.
		/// </summary>
		private int patternIndex = 0;
		private int patternIndex2 = 0;
		private float marginWidth = 10;
		private float marginHeight = 10;
		private int color = 1;
		private int featureType = 1;
		private float xscale=1.0f;
		private float yscale=1.0f;
		private float picAngle=0.0f;
		
		public float Xscale
		{
			get { return xscale; }
			set { xscale = value; }
		}
		public float Yscale
		{
			get { return yscale; }
			set { yscale = value; }
		}
		public float PicAngle
		{
			get { return picAngle; }
			set { picAngle = value; }
		}
		public int PatternIndex
		{
			get { return patternIndex; }
			set { patternIndex = value; }
		}
		public int PatternIndex2
		{
			get { return patternIndex2; }
			set { patternIndex2 = value; }
		}
		public float MarginWidth
		{
			get { return marginWidth; }
			set { marginWidth = value; }
		}
		public float MarginHeight
		{
			get { return marginHeight; }
			set { marginHeight = value; }
		}
		public int Color
		{
			get { return color; }
			set { color = value; }
		}
		public int FeatureType
		{
			get { return featureType; }
			set { featureType = value; }
		}

		/// <summary>
		/// 将OpCFeatureStyleInfo转换为ArrayList添加到fieldValues列
		/// </summary>
		/// <param name="fieldValues">fieldValues列</param>
		/// <param name="loop">循环和逻辑信息</param>
		/// <param name="index">插值</param>
		public virtual void ClassToXML(ref ArrayList fieldValues,ref ushort []loop,ref ushort index)
		{
		}

		/// <summary>
		/// 从XML解析OpCFeatureStyleInfo
		/// </summary>
		/// <param name="myEnumerator">从参数XML中获取的枚举对象，其中存储当前类需要的成员项</param>
		public virtual void XMLToClass(IEnumerator myEnumerator)
		{
			// Expects myEnumerator to be on the first value already: each field reads Current and
			// only then calls MoveNext, so the enumerator is left on the sixth item, picAngle, for
			// the caller to continue from. The order patternIndex, marginWidth, marginHeight,
			// color, featureType, picAngle matches what the subclass's ClassToXML writes.
			patternIndex         = System.Convert.ToInt32(myEnumerator.Current);
			myEnumerator.MoveNext();
			marginWidth          = System.Convert.ToSingle(myEnumerator.Current);
			myEnumerator.MoveNext();
			marginHeight         = System.Convert.ToSingle(myEnumerator.Current);
			myEnumerator.MoveNext();
			color                = System.Convert.ToInt32(myEnumerator.Current);
			myEnumerator.MoveNext();
			featureType          = System.Convert.ToInt32(myEnumerator.Current);
			myEnumerator.MoveNext();
			picAngle        	 = System.Convert.ToSingle(myEnumerator.Current);
		}
	}

	/// <summary>
	/// 修改要素渲染信息
	/// </summary>
	[Serializable]
	public class OpCUpdateFeatureStyleInfo:OpCFeatureStyleInfo
	{
		private long						mapID;
		private long						layerIndex;
		private long						featureID;
		public  long MapID
		{
			get { return mapID; }
			set { mapID = value; }
		}
		public long LayerIndex
		{
			get { return layerIndex; }
			set { layerIndex = value; }
		}
		public long FeatureId
		{
			get { return featureID; }
			set { featureID = value; }
		}

		/// <summary>
		/// 将OpCUpdateFeatureStyleInfo转换为ArrayList添加到fieldValues列
		/// </summary>
		/// <param name="fieldValues">fieldValues列</param>
		/// <param name="loop">循环和逻辑信息</param>
		/// <param name="index">插值</param>
		public override void ClassToXML(ref ArrayList fieldValues,ref ushort []loop,ref ushort index)
		{
			// Emits the inherited style values through their properties in the same six-value
			// order that XMLToClass reads, followed by map, layer and feature keys, nine values in
			// all.
			fieldValues.Add(PatternIndex);
			fieldValues.Add(MarginWidth);
			fieldValues.Add(MarginHeight);
			fieldValues.Add(Color);
			fieldValues.Add(FeatureType);
			fieldValues.Add(PicAngle);

			fieldValues.Add(mapID);
			fieldValues.Add(layerIndex);
			fieldValues.Add(featureID);
		}

		/// <summary>
		/// 从XML解析OpCUpdateFeatureStyleInfo
		/// </summary>
		/// <param name="myEnumerator">从参数XML中获取的枚举对象，其中存储当前类需要的成员项</param>
		public override void XMLToClass(IEnumerator myEnumerator)
		{
		}
	}

	/// <summary>
	/// 要素查询类
	/// </summary>
	[Serializable]
	public class OpCGetFeatureInformation:IXMLSerializable
	{
		private long	layerIndex;
		private long    featureID;
		private long	mapID;
		/// <summary>
		/// Defaults to 1. InformationType is write-only, so this value shows only in the serialized
		/// list, where it sits between featureID and mapID.
		/// </summary>
		private int		informationType=1; //默认只返回图元信息，非Shape方式返回属性值
		public  long MapID
		{
			get { return mapID; }
			set { mapID = value; }
		}
		public long LayerIndex
		{
			get { return layerIndex; }
			set { layerIndex = value; }
		}
		public long FeatureID
		{
			get { return featureID; }
			set { featureID = value; }
		}
		public int InformationType
		{
			set { informationType = value; }
		}
		#region IXMLSerializable 成员

		public virtual void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop, ref ushort index)
		{
			fieldValues.Add(layerIndex);			
			fieldValues.Add(featureID);			
			fieldValues.Add(informationType);
			fieldValues.Add(mapID);
		}

		public virtual void XMLToClass(IEnumerator myEnumerator)
		{
		}

		#endregion
	}
	/// <summary>
	/// 查询单个要素图层
	/// </summary>
	[Serializable]
	public class OpCGetSingleFclsGeo:OpCGetFclsRect
	{
		private int fNum;
		private long[] fID;
		public int FeatureNum
		{
			get { return fNum; }
			set { fNum = value; }
		}
		public long[] FeatureID
		{
			get { return fID; }
			set { fID = value; }
		}
		public override void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop, ref ushort index)
		{
			// Base-class values come first, then the count, then exactly fNum IDs. fID must hold
			// at least fNum elements, and any extra ones are ignored. The count is also stored in
			// loop[index], and index advances by one.
			base.ClassToXML (ref fieldValues, ref loop, ref index);
			fieldValues.Add(fNum);
			for(int i=0;i<fNum;i++)
			{
				fieldValues.Add(fID[i]);
			}
			loop[index++]=(ushort)fNum;
		}
		public override void XMLToClass(IEnumerator myEnumerator)
		{
		}
	}
}
