/*
 * Edit requests for the spatial side (feature update and delete, layer updates, circle clipping),
 * plus the uniform result parsed from a reply. Each request implements IXMLSerializable by
 * appending its fields to fieldValues in a fixed order. Nested objects such as a feature geometry
 * or layer information are serialized inline at their position by calling their own ClassToXML
 * with the same fieldValues, loop and index. Only OpCUniformResult reads data back, taking three
 * consecutive values from an enumerator.
 */
using System;
using System.Collections;

namespace DORVANIA.EnterpriseLib
{
	#region 空间部分操作实体类
	[Serializable]
	public class OpCUpdateFeature:IXMLSerializable
	{
		private long	layerIndex;
		private long    featureID;
		private long    mapID;
		private OpCFeatureGeometry 	newFeatureGeomtry;

		public long MapID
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
		public OpCFeatureGeometry NewFeature
		{
			get { return newFeatureGeomtry; }
			set { newFeatureGeomtry = value; }
		}

		public void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop, ref ushort index)
		{
			// The nested geometry's values are placed between featureID and mapID. Any loop counts
			// the geometry records go through the shared index.
			fieldValues.Add(layerIndex);
			fieldValues.Add(featureID);
			newFeatureGeomtry.ClassToXML(ref fieldValues, ref loop, ref index);
			fieldValues.Add(mapID);
		}
		public void XMLToClass(IEnumerator myEnumerator)
		{
		}
	}

	[Serializable]
	public class OpCDeleteFeature:IXMLSerializable
	{
		private long	    layerIndex;
		private long	    featureID;
		private int 	    delGeometry;//先实现整体删除
		private long	    mapID;
		public long MapID
		{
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
		public int DelGeometry
		{
			set { delGeometry = value; }
		}

		public void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop, ref ushort index)
		{
			// Sends four values in order: layer, feature, delGeometry, map. MapID and DelGeometry
			// are write-only.
			fieldValues.Add(layerIndex);
			fieldValues.Add(featureID);
			fieldValues.Add(delGeometry);
			fieldValues.Add(mapID);
		}
		public void XMLToClass(IEnumerator myEnumerator)
		{
		}
	}

	[Serializable]
	public class OpCUpdateLayerInformation:IXMLSerializable
	{
		private long	mapID;
		private long	layerIndex;
		private	OpCLayerInformation	updatedLayer;

		/// <summary>
		/// Creates the nested layer information up front so that ClassToXML can serialize it
		/// without a separate assignment.
		/// </summary>
		public OpCUpdateLayerInformation()
		{
			updatedLayer=new OpCLayerInformation();
		}

		public long MapID
		{
			set { mapID = value; }
		}
		public long LayerIndex
		{
			set { layerIndex = value; }
		}

		public OpCLayerInformation UpdatedLayer
		{
			get { return updatedLayer; }
			set { updatedLayer = value; }
		}
		

		public void ClassToXML(ref ArrayList fieldValues,ref ushort []loop,ref ushort index)
		{
			// Map and layer keys come before the nested layer information, unlike the feature
			// records, which put the map key last.
			fieldValues.Add(mapID);
			fieldValues.Add(layerIndex);
			updatedLayer.ClassToXML(ref fieldValues,ref loop,ref index);
		}
		public void XMLToClass(IEnumerator myEnumerator)
		{
		}
	}

	[Serializable]
	public class OpCUpdateLayerLst:IXMLSerializable 
	{
		public int					mapID;
		public int					layerNum;
		public OpCLayerInformation[]		layerInfo;

		/// <summary>
		/// The defaults describe one layer, but the single array slot starts out null, so layerInfo
		/// has to be filled before ClassToXML runs.
		/// </summary>
		public OpCUpdateLayerLst()
		{
			mapID=1;
			layerNum=1;
			layerInfo=new OpCLayerInformation[1];
		}

		public void ClassToXML(ref ArrayList fieldValues,ref ushort []loop,ref ushort index)
		{
			int i;

			fieldValues.Add(mapID);
			fieldValues.Add(layerNum);
			// The layer count goes into loop before the nested elements are serialized, so any
			// loop counts they write land after it. layerInfo needs at least layerNum entries; for
			// example, layerNum 3 walks layerInfo[0..2].
			loop[index++] = (ushort)layerNum;
			for(i=0;i<layerNum;i++)
			{
				layerInfo[i].ClassToXML(ref fieldValues, ref loop, ref index);
			}			
		}
		public void XMLToClass(IEnumerator myEnumerator)
		{
		}
	}

	[Serializable]
	public class OpCUniformResult:IXMLSerializable
	{
		private int operCode;
		private int flag;
		private string information;

		public int OperCode
		{
			get { return operCode; }
			set { operCode = value; }
		}
		public int Flag
		{
			get { return flag; }
			set { flag = value; }
		}
		public string Information
		{
			get { return information; }
			set { information = value; }
		}
		
		public void ClassToXML(ref ArrayList fieldValues,ref ushort []loop,ref ushort index)
		{
		}
		public void XMLToClass(IEnumerator myEnumerator)
		{
			// Reads operation code, flag and information in that order, starting on the
			// enumerator's current item and ending on the third. The "as string" cast makes a
			// non-string information value null instead of throwing.
			operCode=Convert.ToInt32(myEnumerator.Current);

			myEnumerator.MoveNext();
			flag=Convert.ToInt32(myEnumerator.Current);

			myEnumerator.MoveNext();
			information=myEnumerator.Current as string;
		}
	}

	[Serializable]
	public class OpCSpatialCircleClip:IXMLSerializable
	{
		private long	layerIndex;
		private string  layerIndexLst;
		private OpCPoint2D  center;
		private double  radius;
		private short   clipType;
		private string  featureClassName;
		private long	mapID;
		public  short	mapWidth;
		public  short	mapHeight;
		public  OpCRect	mapDisplayBound=new OpCRect(0,0,0,0);
		private	bool	rebuildFlag=true;	//是否重构缓冲区
		public  bool RebuildFlag
		{
			get { return rebuildFlag; }
			set { rebuildFlag = value; }
		}
		public OpCSpatialCircleClip(){}
		public long MapID
		{
			set {mapID=value;}
		}
		public long LayerIndex
		{
			set {layerIndex=value;}
		}
		public string LayerIndexLst
		{
			get { return layerIndexLst; }
			set { layerIndexLst = value; }
		}
		
		public OpCPoint2D Center
		{
			get { return center; }
			set { center = value; }
		}
		public double Radius
		{
			get { return radius; }
			set { radius = value; }
		}
		public short ClipType
		{
			get { return clipType; }
			set { clipType = value; }
		}
		public string FeatureClassName
		{
			get { return featureClassName; }
			set { featureClassName = value; }
		}
		//Distance
		private double NearDis=0.1;
		/// <summary>
		/// NearDis, default 0.1, is changed through this setter and getter pair rather than a
		/// property, and it is serialized right after mapID.
		/// </summary>
		public void SetNearDis(double dis)
		{
			NearDis=dis;
		}
		public double GetNeatDis()
		{
			return NearDis;
		}
		//是否顺序操作
		private bool opBySequence=true;
		public bool OpBySequence
		{
			get
			{
				return opBySequence;
			}
			set
			{
				opBySequence=value;
			}
		}
		//超时设置
		private int waitTimeout=1800;
		public int WaitTimeout
		{
			get
			{
				return waitTimeout;
			}
			set
			{
				waitTimeout=value;
			}
		}

		//图层类型
		private LayerTypeEnum layerType=LayerTypeEnum.FeatureClass;
		public LayerTypeEnum LayerType
		{
			get{return layerType;}
			set{layerType=value;}
		}

		public void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop, ref ushort index)
		{
			// Sends eighteen values in all. The center is split into X and Y, and mapDisplayBound
			// into XMin, YMin, XMax and YMax.
			fieldValues.Add(layerIndex);
			fieldValues.Add(layerIndexLst);
			fieldValues.Add(center.X);
			fieldValues.Add(center.Y);
			fieldValues.Add(radius);
			fieldValues.Add(clipType);
			fieldValues.Add(featureClassName);
			fieldValues.Add(mapID);
			fieldValues.Add(NearDis);
			fieldValues.Add(mapDisplayBound.XMin);
			fieldValues.Add(mapDisplayBound.YMin);
			fieldValues.Add(mapDisplayBound.XMax);
			fieldValues.Add(mapDisplayBound.YMax);
			fieldValues.Add(mapWidth);
			fieldValues.Add(mapHeight);
			// Booleans are sent as 1 or 0. The layer type is sent as its integer value, since
			// Int32.GetHashCode returns the value itself.
			fieldValues.Add(rebuildFlag?1:0);
			fieldValues.Add((OpBySequence?1:0));
			fieldValues.Add(((int)layerType).GetHashCode());
		}

		public void XMLToClass(IEnumerator myEnumerator)
		{
		}
	}
        #endregion
}
