/*
 * Holds the view state of one map image and converts between pixel and map coordinates for
 * zooming, panning and an overview window. SetMapBound or Restore must run after imageWidth and
 * imageHeight are set: it fits the full map extent to the image aspect ratio and fills
 * displayMapBound, m_Rate, eagleBound and the origin. ZoomIn, ZoomOut and Move then rewrite
 * displayMapBound from pixel rectangles or drags, and SetEagleBound derives the overview extent
 * from it. Pixel y grows downward while map y grows upward, so each conversion uses imageHeight
 * minus the pixel y. SendObject serializes a request to XML and sends it under a lock on the
 * instance.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

namespace DORVANIA.EnterpriseLib
{
	internal class CommonOper
	{		
		/// <summary>
		/// Image size in pixels; every pixel-to-map conversion divides by these, so they must be
		/// non-zero.
		/// </summary>
		public int imageHeight,imageWidth;
		/// <summary>
		/// mapBound is the full map extent; displayMapBound is the extent currently shown and is
		/// what the zoom and move methods change.
		/// </summary>
		public OpCRect mapBound,displayMapBound;
		/// <summary>
		/// Pixels per map unit from the last fit.
		/// </summary>
		public double m_Rate;
		/// <summary>
		/// The overview-window extent, and the version SetEagleBound stretches to the image aspect
		/// ratio.
		/// </summary>
		public OpCRect eagleBound,newEagleBound;
		public double m_XOrg,m_YOrg;
		/// <summary>
		/// Display flags stored as 0 or 1; m_imageQuality holds the ImageQuality code plus one.
		/// </summary>
		public int m_originalFlag,m_showScale,m_showCoordinate,m_followScale,m_transparentFlag,m_bufferShow,m_imageQuality,m_dynamicNote;

		public string SendObject(WebServerHttp serverHttp,object sendObj,string funName)
		{
			string retStr = string.Empty;
			try
			{
				// Locking on this serializes concurrent calls on one instance; the finally block
				// releases the lock on every path.
				System.Threading.Monitor.Enter(this);
				XmlSerializer ser = new XmlSerializer(sendObj.GetType());
				StringWriter writer =new StringWriter();
				ser.Serialize(writer,sendObj);
				// A null reply from LaunchRemoteCall becomes an exception, and the lock is still
				// released.
				retStr = serverHttp.LaunchRemoteCall(writer.ToString(),funName);
				if(retStr == null)
				{
					throw new Exception("操作失败，得到结果为NULL.");
				}
			}
			catch(Exception e)
			{
				throw e;
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
			return retStr;
		}

		/// <summary>
		/// Returns -1 and keeps the current overview extent when it is wider than the display by a
		/// factor above 1 and at most zoomRateIn, and also contains the display extent. Otherwise
		/// it rebuilds the overview around the display and returns 1. zoomRateOut is the smaller of
		/// the width and height pixel ratios, so the whole overview fits in the image.
		/// </summary>
		public short SetEagleBound(ushort imageWidth,ushort imageHeight,double zoomRateIn,out double xOrg,out double yOrg,out double zoomRateOut)
		{
			xOrg = 0;yOrg = 0;zoomRateOut=0;
			double deltaX,deltaY;
			double rate1=0,rate2=0;
			double hew = (eagleBound.XMax - eagleBound.XMin) / (displayMapBound.XMax - displayMapBound.XMin);
			bool isSmall = false;
			if(hew > 1 && hew <= zoomRateIn)isSmall = true;
			if(isSmall)
			{
				if(displayMapBound.YMax>eagleBound.YMax||displayMapBound.XMax>eagleBound.XMax||displayMapBound.YMin<eagleBound.YMin||displayMapBound.XMin<eagleBound.XMin)
					isSmall = false;
			}
			if(isSmall)
			{
				xOrg = eagleBound.XMin;
				yOrg = eagleBound.YMin;
				rate1 = imageWidth / (eagleBound.XMax - eagleBound.XMin);
				rate2 = imageHeight / (eagleBound.YMax - eagleBound.YMin);
				if(rate1 > rate2)zoomRateOut = rate2;
				else zoomRateOut = rate1;
				return (-1);
			}
			// Grows the display extent by (zoomRateIn - 1)/2 of its size on each side, so the
			// total size scales by zoomRateIn; width 100 with rate 3 gives deltaX 100 and a width
			// of 300.
			deltaX = (displayMapBound.XMax-displayMapBound.XMin) * (zoomRateIn - 1) / 2;
			deltaY = (displayMapBound.YMax-displayMapBound.YMin) * (zoomRateIn - 1) / 2;
			eagleBound.XMin = displayMapBound.XMin - deltaX;
			eagleBound.YMin = displayMapBound.YMin - deltaY;
			eagleBound.XMax = displayMapBound.XMax + deltaX;
			eagleBound.YMax = displayMapBound.YMax + deltaY;

			double mapWidth,mapHeight;
			double hw,rate;
			mapWidth = eagleBound.XMax - eagleBound.XMin;
			mapHeight = eagleBound.YMax - eagleBound.YMin;
			hw = mapWidth / mapHeight;
			rate = (double)imageWidth / (double)imageHeight;
			// Only XMax or YMax is stretched so that width/height equals the image ratio; a
			// 300x300 overview for a 400x200 image has hw 1, below 2, so XMax grows by 300 to give
			// a 600x300 extent.
			if(hw < rate)
			{
				newEagleBound.XMax = eagleBound.XMax + rate * mapHeight - mapWidth;
				newEagleBound.YMax = eagleBound.YMax;
				newEagleBound.XMin = eagleBound.XMin;
				newEagleBound.YMin = eagleBound.YMin;
			}
			else if(hw == rate)
			{
				newEagleBound = eagleBound;
			}
			else
			{
				newEagleBound.XMin = eagleBound.XMin;
				newEagleBound.YMin = eagleBound.YMin;
				newEagleBound.XMax = eagleBound.XMax;
				newEagleBound.YMax = eagleBound.YMax + (mapWidth / rate) - mapHeight;
			}
			xOrg = newEagleBound.XMin;
			yOrg = newEagleBound.YMin;
			rate1 = imageWidth / (newEagleBound.XMax - newEagleBound.XMin);
			rate2 = imageHeight / (newEagleBound.YMax - newEagleBound.YMin);
			if(rate1 > rate2)zoomRateOut = rate2;
			else zoomRateOut = rate1;
			return (1);
		}

		/// <summary>
		/// Centres the full map in the image by padding the shorter axis. For example, a 100x100
		/// map in a 400x200 image gives m_Rate 2, and the map spans 200 pixels. The 200 spare
		/// pixels become 100 map units, so 50 units are added on each side of X.
		/// </summary>
		public void SetMapBound(OpCLoadMapResult loadMapRltObj)
		{
			double mapWidth,mapHeight,displayWidth,displayHeight;
			double hw1,hw2,deltaX,deltaY;
			mapBound = loadMapRltObj.MapBound;
			mapWidth = mapBound.XMax - mapBound.XMin;
			mapHeight = mapBound.YMax - mapBound.YMin;
			displayWidth = imageWidth;
			displayHeight = imageHeight;
			hw1 = mapWidth / mapHeight;
			hw2 = displayWidth / displayHeight;
			if(hw1 < hw2)
			{
				m_Rate = displayHeight / mapHeight;
				deltaX = mapWidth * m_Rate;
				// Here deltaX is the map width in pixels and deltaY the spare width converted back
				// to map units.
				deltaY = (displayWidth - deltaX) / m_Rate;
				displayMapBound = new OpCRect();
				displayMapBound.XMax = mapBound.XMax + deltaY / 2;
				displayMapBound.YMax = mapBound.YMax;
				displayMapBound.XMin = mapBound.XMin - deltaY / 2;
				displayMapBound.YMin = mapBound.YMin;
			}
			else if(hw1 == hw2)
			{
				displayMapBound = mapBound;
				m_Rate = displayWidth / mapWidth;
			}
			else
			{
				m_Rate = displayWidth / mapWidth;
				deltaX = mapHeight * m_Rate;
				deltaY = (displayHeight - deltaX) / m_Rate;
				displayMapBound.XMin = mapBound.XMin;
				displayMapBound.YMin = mapBound.YMin - deltaY / 2;
				displayMapBound.XMax = mapBound.XMax;
				displayMapBound.YMax = mapBound.YMax + deltaY / 2;
			}
			// The overview starts equal to the display extent, and the origin is its lower-left
			// corner.
			eagleBound = displayMapBound;
			m_XOrg = displayMapBound.XMin;
			m_YOrg = displayMapBound.YMin;
			return;
		}

		/// <summary>
		/// Closes a selection line into one polygon of 2N points: the N line points in order, then
		/// the same points reversed and moved down by LineRadius. For example, (0,0),(10,0) with
		/// radius 2 gives (0,0),(10,0),(10,-2),(0,-2).
		/// </summary>
		public OpCPolygonSelectClass LineSelectToPolygon(OpCLineSelectClass selectLine)
		{
			OpCPolygonSelectClass selPolygon = new OpCPolygonSelectClass();
			if(selPolygon == null)throw new Exception("new OpCPolygonSelectClass failed.");
			selPolygon.LayerIndex = selectLine.LayerIndex;
			selPolygon.PolygonNum = 1;
			OpCLine slt = selectLine.SelectLine;
			int polyNum = slt.PointNumber * 2;
			selPolygon.PointNum = new int[1];
			selPolygon.PointNum[0] = polyNum;
			OpCPoint2D[] selp = new OpCPoint2D[polyNum];
			if(selp == null)throw new Exception("new OpCPoint2D failed.");
			OpCPoint2D[] slp = slt.ThePoints;
			for(int i=0;i<slt.PointNumber;i++)
			{
				selp[i].X = slp[i].X;
				selp[i].Y = slp[i].Y;
			}
			for(int i=0;i<slt.PointNumber;i++)
			{
				selp[i+slt.PointNumber].X = slp[slt.PointNumber-1-i].X;
				selp[i+slt.PointNumber].Y = slp[slt.PointNumber-1-i].Y - selectLine.LineRadius;
			}
			selPolygon.Polygon = selp;
			return (selPolygon);
		}

		/// <summary>
		/// Takes the pixel corners in either order; they are swapped so that each min is below its
		/// max.
		/// </summary>
		public short ZoomIn(int xmin,int ymin,int xmax,int ymax)
		{
			int tmp;
			double logicalX,logicalY,deltaMapXDividerTwo,deltaMapYDividerTwo,mapWidth,mapHeight,imageHeightZoomIn,imageWidthZoomIn;
			deltaMapXDividerTwo=0.0;
			deltaMapYDividerTwo=0.0;
			long deltaXSrc=0,deltaYSrc=0;
			double rateXSrc=0,rateYSrc=0;
			imageHeightZoomIn=rateXSrc;imageWidthZoomIn=rateXSrc;
			// The original lower-left corner is saved because displayMapBound.XMin and YMin are
			// overwritten before the max corner is converted.
			double originalXMin = displayMapBound.XMin;
			double originalYMin = displayMapBound.YMin;
			if(xmin>xmax)
			{
				tmp = xmin;
				xmin = xmax;
				xmax = tmp;
			}
			if(ymin>ymax)
			{
				tmp = ymin;
				ymin = ymax;
				ymax = tmp;
			}
			double tempYMin = ymin;
			double tempXMax = xmax;
			mapWidth=displayMapBound.XMax-displayMapBound.XMin;
			mapHeight=displayMapBound.YMax-displayMapBound.YMin;
			// A box of 5 pixels or less in both directions counts as a click: the extent is halved
			// around the point under (xmin, ymax), so a 1000-wide view becomes 500 wide.
			if(xmax-xmin<=5&&ymax-ymin<=5)
			{
				logicalX=(double)xmin/imageWidth*mapWidth+displayMapBound.XMin;
				logicalY=(double)(imageHeight-ymax)/(double)imageHeight*mapHeight+displayMapBound.YMin;
				deltaMapXDividerTwo=mapWidth*0.25;
				deltaMapYDividerTwo=mapHeight*0.25;
				displayMapBound.XMin=logicalX-deltaMapXDividerTwo;
				displayMapBound.YMin=logicalY-deltaMapYDividerTwo;
				displayMapBound.XMax=logicalX+deltaMapXDividerTwo;
				displayMapBound.YMax=logicalY+deltaMapYDividerTwo;
			}
			else
			{
				deltaXSrc=xmax-xmin;
				deltaYSrc=ymax-ymin;
				rateXSrc=(double)deltaXSrc/deltaYSrc;
				rateYSrc=(double)imageWidth/(double)imageHeight;
				// The box is made wider or taller to match the image ratio; a 100x20 box in a
				// 400x200 image gets height 200*100/400 = 50. These products use integer division,
				// so the result is truncated to whole pixels, and equal ratios skip both branches.
				if(rateXSrc>rateYSrc)
				{
					imageHeightZoomIn=imageHeight*deltaXSrc/imageWidth;
					tempYMin=ymax-imageHeightZoomIn;
				}
				if(rateXSrc<rateYSrc)
				{
					imageWidthZoomIn=imageWidth*deltaYSrc/imageHeight;
					tempXMax=imageWidthZoomIn+xmin;
				}
				displayMapBound.XMin=((double)xmin)/imageWidth*mapWidth+originalXMin;
				// Pixel y is flipped: ymax, the bottom of the box, gives the new YMin, and
				// tempYMin gives the new YMax.
				displayMapBound.YMin=(((double)(imageHeight-ymax))/imageHeight)*mapHeight+originalYMin;
				displayMapBound.XMax=(tempXMax/imageWidth)*mapWidth+originalXMin;
				displayMapBound.YMax=((double)(imageHeight-tempYMin)/imageHeight)*mapHeight+originalYMin;
			}
			return (1);
		}

		/// <summary>
		/// The box sets how far to zoom out, not where: the extent grows by the ratio of image size
		/// to box size around the current centre.
		/// </summary>
		public short ZoomOut(int xmin,int ymin,int xmax,int ymax)
		{
			double mapWidth,mapHeight,logicalX,logicalY,deltaMapXDividerTwo,deltaMapYDividerTwo,xLogicCenter,yLogicCenter;
			yLogicCenter=0.0;xLogicCenter=0.0;
			int tmp;
			double hew = 0;
			double wew = 0;
			long hes = 0;
			long wes = 0;
			long wes1 = 0;
			long hes1 = 0;
			double hwes = 0.0;
			double hws = 0.0;
			mapWidth=displayMapBound.XMax-displayMapBound.XMin;
			mapHeight=displayMapBound.YMax-displayMapBound.YMin;
			if(xmin>xmax)
			{
				tmp = xmin;
				xmin = xmax;
				xmax = tmp;
			}
			if(ymin>ymax)
			{
				tmp = ymin;
				ymin = ymax;
				ymax = tmp;
			}
			double tymax = ymax;
			double txmax = xmax;
			// A click doubles the extent in each direction around the clicked point, so width 1000
			// becomes 2000.
			if(xmax-xmin<=5&&ymax-ymin<=5)
			{
				logicalX=(double)(xmin)/(double)(imageWidth)*mapWidth+displayMapBound.XMin;
				logicalY=(double)(imageHeight-ymax)/(double)(imageHeight)*mapHeight+displayMapBound.YMin;
				displayMapBound.XMin=logicalX-mapWidth;
				displayMapBound.YMin=logicalY-mapHeight;
				displayMapBound.XMax=logicalX+mapWidth;
				displayMapBound.YMax=logicalY+mapHeight;
			}
			else
			{
				wes1 = imageWidth;
				hes1 = imageHeight;
				wes = xmax-xmin;
				hes = ymax-ymin;
				hwes = (double)wes/hes;
				hws = (double)wes1/hes1;
				// The box is matched to the image ratio as in ZoomIn, again with integer division.
				if(hwes > hws)
				{
					hew = hes1*wes/wes1;
					tymax = ymin+hew;
				}
				if(hwes < hws)
				{
					wew = wes1*hes/hes1;
					txmax = wew+xmin;
				}
				// Each half-size is the image size in pixels times the current size, divided by
				// the box size in pixels; image 400, box 100 and width 1000 give 2000, so the new
				// width is 4000.
				deltaMapXDividerTwo=(double)wes1*mapWidth*0.5/(txmax-xmin);
				deltaMapYDividerTwo=(double)hes1*mapHeight*0.5/(tymax-ymin);
				xLogicCenter=(displayMapBound.XMax+displayMapBound.XMin)*0.5;
				yLogicCenter=(displayMapBound.YMax+displayMapBound.YMin)*0.5;
				displayMapBound.XMin=xLogicCenter-deltaMapXDividerTwo;
				displayMapBound.YMin=yLogicCenter-deltaMapYDividerTwo;
				displayMapBound.XMax=xLogicCenter+deltaMapXDividerTwo;
				displayMapBound.YMax=yLogicCenter+deltaMapYDividerTwo;
			}
			return (1);
		}

		/// <summary>
		/// Shifts the extent by the map distance between two pixel positions, subtracting it so the
		/// map content follows the drag. Dragging 100 pixels right in a 400-pixel image of a
		/// 1000-wide view moves the extent 250 units left.
		/// </summary>
		public short Move(int xFrmPos,int yFrmPos,int xToPos,int yToPos)
		{
			double mapWidth = displayMapBound.XMax - displayMapBound.XMin;
			double mapHeight = displayMapBound.YMax - displayMapBound.YMin;
			double xFromLogical = (double)(xFrmPos)/(double)(imageWidth)*mapWidth + displayMapBound.XMin;
			double yFromLogical = (double)(imageHeight - yFrmPos)/(double)(imageHeight)*mapHeight + displayMapBound.YMin;
			double xToLogical = (double)(xToPos)/(double)(imageWidth)*mapWidth + displayMapBound.XMin;
			double yToLogical = (double)(imageHeight - yToPos)/(double)(imageHeight)*mapHeight + displayMapBound.YMin;
			double tmpXLogical,tmpYLogical;
			tmpXLogical = xToLogical - xFromLogical;
			tmpYLogical = yToLogical - yFromLogical;
			displayMapBound.XMin -= tmpXLogical;
			displayMapBound.XMax -= tmpXLogical;
			displayMapBound.YMin -= tmpYLogical;
			displayMapBound.YMax -= tmpYLogical;
			return (1);
		}

		/// <summary>
		/// Refits the stored full map extent to the image the same way SetMapBound does, which
		/// resets zoom, pan, m_Rate, the overview extent and the origin.
		/// </summary>
		public short Restore()
		{
			double mapWidth,mapHeight,displayWidth,displayHeight,hw1,hw2,deltaX,deltaY;
			mapWidth=mapBound.XMax-mapBound.XMin;
			mapHeight=mapBound.YMax-mapBound.YMin;
			displayWidth=imageWidth;displayHeight=imageHeight;
			hw1=mapWidth/mapHeight;
			hw2=displayWidth/displayHeight;
			if(hw1<hw2)
			{
				m_Rate=displayHeight/mapHeight;
				deltaY=mapWidth*m_Rate;
				deltaX=(displayWidth-deltaY)/m_Rate;
				displayMapBound.XMax=mapBound.XMax+deltaX/2;
				displayMapBound.YMax=mapBound.YMax;
				displayMapBound.XMin=mapBound.XMin-deltaX/2;
				displayMapBound.YMin=mapBound.YMin;
			}
			else if(hw1==hw2)
			{
				displayMapBound=mapBound;
				m_Rate=displayWidth/mapWidth;
			}
			else
			{
				m_Rate=displayWidth/mapWidth;
				deltaY=mapHeight*m_Rate;
				deltaX=(displayHeight-deltaY)/m_Rate;
				displayMapBound.XMin=mapBound.XMin;
				displayMapBound.YMin=mapBound.YMin-deltaX/2;
				displayMapBound.XMax=mapBound.XMax;
				displayMapBound.YMax=mapBound.YMax+deltaX/2;
			}
			eagleBound = displayMapBound;
			m_XOrg = displayMapBound.XMin;
			m_YOrg = displayMapBound.YMin;
			return (1);
		}

		public short Update()
		{
			return (1);
		}

		/// <summary>
		/// Uses the same flipped-y mapping as the zoom code; pixel (0, imageHeight) maps to the
		/// lower-left corner of displayMapBound.
		/// </summary>
		public void WindowToLogical(OpCPoint2D windowPoint,ref OpCPoint2D logicalPoint)
		{
			double mapWidth=displayMapBound.XMax-displayMapBound.XMin;
			double mapHeight=displayMapBound.YMax-displayMapBound.YMin;
			logicalPoint.X=(double)(windowPoint.X)/imageWidth*mapWidth+displayMapBound.XMin;
			logicalPoint.Y=(double)(imageHeight-windowPoint.Y)/imageHeight*mapHeight+displayMapBound.YMin;
			return;
		}

		public short LogicalToWindow(OpCPoint2D logicalPoint,ref OpCPoint2D windowPoint)
		{
			return (1);
		}

		/// <summary>
		/// Stores each flag as 1 or 0 and the quality as its enum code plus one;
		/// GetImageDisplayParam reverses both and treats any flag value other than 1 as false.
		/// </summary>
		public void SetImageDisplayParam(bool originalFlag,bool showScale,bool showCoordinate,bool followScale,bool bufferShow,bool dynamicNote,ImageQuality imageQuality)
		{
			m_originalFlag=originalFlag?1:0;
			m_showScale=showScale?1:0;
			m_showCoordinate=showCoordinate?1:0;
			m_followScale=followScale?1:0;
			m_bufferShow=bufferShow?1:0;
			m_imageQuality=imageQuality.GetHashCode() + 1;
			m_dynamicNote=dynamicNote?1:0;
		}

		public void GetImageDisplayParam(out bool originalFlag,out bool showScale,out bool showCoordinate,out bool followScale,out bool bufferShow,out bool dynamicNote,out ImageQuality imageQuality)
		{
			originalFlag=(m_originalFlag==1?true:false);
			showScale=(m_showScale==1?true:false);
			showCoordinate=(m_showCoordinate==1?true:false);
			followScale=(m_followScale==1?true:false);
			bufferShow=(m_bufferShow==1?true:false);
			imageQuality=(ImageQuality)(m_imageQuality-1);
			dynamicNote=(m_dynamicNote==1?true:false);
			return;
		}

		/// <summary>
		/// Extracts a zip archive at rarPath into destImagePath with SharpZipLib's FastZip; any
		/// failure becomes one generic exception that drops the original error.
		/// </summary>
		public static void GetImageFromRar(string exePath,string rarPath,string destImagePath)
		{
			 FastZip fz =new FastZip();
			try
			{
				fz.ExtractZip(rarPath, destImagePath, "");
			}
			catch
			{
				throw new Exception("解压文件失败!");
			}
		}

		/// <summary>
		/// The name is the session id, the current tick count, a dot and the format's member name;
		/// two calls for the same session in the same tick produce the same name.
		/// </summary>
		public static string CreateImageName(string SessionID,ImageFormatEnum fileType)
		{
			StringBuilder imageName = new StringBuilder(SessionID,50);
			imageName.Append(DateTime.Now.Ticks.ToString());
			imageName.Append(".");
			imageName.Append(fileType.ToString());
			return (imageName.ToString());
		}

		/// <summary>
		/// Defaults turn the scale, buffer and dynamic-note flags on and set m_imageQuality to 1,
		/// which GetImageDisplayParam reads back as ImageQuality code 0.
		/// </summary>
		public CommonOper()
		{
			m_showScale = 1;
			m_bufferShow = 1;
			m_imageQuality = 1;
			m_dynamicNote = 1;
		}
	}
}
