/*
 * Data contract types that carry geometry and measurement results across the service boundary.
 * GeometryPath nests Academy lists, and each Academy holds Subject lists of doubles. Length, Areas
 * and AreasAndLengths hold measured values, and BufferResult holds buffered polygons grouped by
 * the kind of input. Only members marked DataMember are serialized, in the order their Order
 * values give, so SchoolName and AcademyName are never written. Constructors create empty lists,
 * but the data contract serializers build instances without running constructors, so a list
 * missing from a payload stays null after deserialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.GeoMethod;

using LBase;
using System.Collections.ObjectModel;

namespace Peldavia.MapGISCitySvr.Geometry
{
    [DataContract]
    public class GeometryPath 
     {
         public GeometryPath()
         {
         }
         public string SchoolName
         {
             get;
             set;
         }
         /// <summary>
         /// No constructor fills this list, unlike the others here, so it is null until a caller
         /// assigns it.
         /// </summary>
         [DataMember(Order = 0)]
         public ObservableCollection<Academy> Academys
         {
             get;
             set;
         }
     }


     [DataContract]
     public class Academy
     {
         List<Subject> subjects;
         public Academy()
         {
             subjects = new List<Subject>();
         }
         public string AcademyName
         {
             get;
             set;
         }
         [DataMember(Order = 0)]
         public List<Subject> Subjects
         {
             get { return subjects; }
             // The setter replaces the list outright; passing null leaves Subjects null, and the
             // constructor's empty list is gone.
             set { subjects = value; }
         }
     }

     [DataContract]
     public class Subject
     {
         private List<double> subjectname ;
         public Subject()
         {
             subjectname = new List<double>();
         }
         [DataMember(Order = 0)]
         public List<double> SubjectName
         {
             get { return subjectname; }
             set { subjectname = value; }
         }
     }

     [DataContract]
     public class Length
     {
         private List<double> leng ;
         public Length()
         {
             leng = new List<double>();
         }
         [DataMember(Order = 0)]
         public List<double> lengths
         {
             get { return leng; }
             set { leng = value; }
         }
     }
     [DataContract]
     public class Areas
     {
         private double area;
         [DataMember(Order = 0)]
         public double areas
         {
             get { return area; }
             set { area = value; }
         }
     }

     [DataContract]
     public class AreasAndLengths
     {
         /// <summary>
         /// Both lists start empty and are filled separately; nothing in this class links an area
         /// to a length by index.
         /// </summary>
         private List<double> area;
         private List<double> leng;
         public AreasAndLengths()
         {
             area = new List<double>();
             leng = new List<double>();
         }
         [DataMember(Order = 0)]
         public List<double> areas
         {
             get { return area; }
             set { area = value; }
         }
         [DataMember(Order = 1)]
         public List<double> lengths
         {
             get { return leng; }
             set { leng = value; }
         }
    }

     /// <summary>
     /// 缓冲分析得到图形文件
     /// </summary>
     [DataContract]
     public class BufferResult : IExtensibleDataObject
     {
         /// <summary>
         /// Keeps members a payload sends but this contract does not declare, so they survive a
         /// read-then-write round trip.
         /// </summary>
         public ExtensionDataObject ExtensionData { get; set; }

         public BufferResult()
         {
             // All three lists start empty, so a result with no buffered features of one kind
             // serializes an empty list. bSuccess stays at its default false until set.
             PntBufferResult = new List<Polygon>();
             LinBufferResult = new List<Polygon>();
             RegBufferResult = new List<Polygon>();
         }

         /// <summary>
         /// 是否缓冲分析成功
         /// </summary>
         [DataMember(Order = 0)]
         public bool bSuccess
         {
             get;
             set;
         }
         /// <summary>
         /// Order values 1 to 3 place the point, line and region results after bSuccess in the
         /// serialized output.
         /// </summary>
         [DataMember(Order = 1)]
         public List<Polygon> PntBufferResult
         {
             get;
             set;
         }
         [DataMember(Order = 2)]
         public List<Polygon> LinBufferResult
         {
             get;
             set;
         }
         [DataMember(Order = 3)]
         public List<Polygon> RegBufferResult
         {
             get;
             set;
         }
     }

}
