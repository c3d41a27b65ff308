/*
 * Renders a workflow map as VML markup for a web page. Each activity becomes a text label and a
 * 32-pixel icon, and each route between two known activities becomes an arrowed line. Map
 * coordinates are shifted to the map's outer rectangle, scaled to the requested width, flipped
 * vertically, shrunk by 0.8 and offset into the page. Width and Map come through the constructor,
 * which derives the scale and height. TopBlankHeight, ICONURL and SpecalActivities are only read
 * when DrawVmlMap runs, so they can be set any time before that call.
 */
using System;
using System.Text;
using System.Collections;

namespace MelveTec.EgovInterface.DrawPanel
{
    public class MRectangle
    {
        /// <summary>
        /// Two opposite corners of the rectangle. Width and Height use absolute differences, so
        /// either corner order gives the same size, but both points must be set before reading
        /// them.
        /// </summary>
        public MPoint XPoint, YPoint;
        public MRectangle()
        {
        }
        public MRectangle(MPoint X, MPoint Y)
        {
            XPoint = X; YPoint = Y;
        }
        public int Width
        {
            get { return Math.Abs(YPoint.X - XPoint.X); }
        }
        public int Height
        {
            get { return Math.Abs(YPoint.Y - XPoint.Y); }
        }
    }

    public class FlowMapDraw
    {
        public const string VMLConst = "<?xml:namespace prefix=v />";
        private string m_ICONURL = "aaa.aspx?op={0}";
        private int Width, Height, m_TopBlankHeight = 0;
        private FlowMap Map;
        int ICONHeight = 40;
        /// <summary>
        /// Runs from the constructor once Width and Map are set; Height follows Width so the map's
        /// proportions are kept. Example: width 800 and an outer rectangle 400 wide and 200 high
        /// give scale 2.0, ratio 0.5 and Height 400. A zero-width rectangle falls back to scale 0.8
        /// and ratio 0.5625.
        /// </summary>
        private void InitParameter()
        {
            MRectangle rec = Map.OutRectangle;
            _OriginSrc = rec.XPoint;
            if (rec.Width != 0)
                _Scale = (double)Width / (double)rec.Width;
            else _Scale = 0.8;//缺省

            double HWRatio = 0; if (rec.Width != 0)
                HWRatio = (double)rec.Height / (double)rec.Width;
            else HWRatio = 0.5625;

            Height = (int)(Width * HWRatio);
            _OriginDes = new MPoint(30, 30);
        }
        public int TopBlankHeight
        {
            set { m_TopBlankHeight = value; }
        }
        /// <summary>
        /// 提供图片的URL
        /// </summary>
        public string ICONURL
        {
            set
            {
                // Rejects null or any text without {0}, because GetActivityIconUrl passes this
                // value to String.Format with the activity ID. For example, icon.aspx?op={0} with
                // ID 7 becomes icon.aspx?op=7.
                if (value != null && value.Contains("{0}"))
                    m_ICONURL = value;
                else throw new ArgumentException("url必须包含格式化参数'{0}'");
            }
        }
        public FlowMapDraw(int width, FlowMap map)
        {
            Width = width;
            Map = map;
            InitParameter();
        }

        //为实际图比例
        MPoint _OriginSrc;
        MPoint _OriginDes;
        double _Scale;
        public string DrawVmlMap()
        {
            // Records the IDs already drawn, so an activity reached by several routes gets one
            // label and one icon. The boxed ints compare by value in Contains.
            ArrayList Activities = new ArrayList();
            StringBuilder templetStr = new StringBuilder();

            templetStr.AppendLine(VMLConst);
            string lineName;

           
            foreach ( FlowMapRoute line in  Map.Routes)
            {
                FlowMapActivity From = Map.GetFlowMapActivity(line.FromActivityId);
                FlowMapActivity To = Map.GetFlowMapActivity(line.ToActivityId);
                MPoint StartPoint = TranslatePoint(line.From);
                MPoint EndPoint = TranslatePoint(line.To);

                // The target is drawn before the route line and the source after it, each only the
                // first time its ID appears. An ID that does not resolve to a map activity gets no
                // label or icon.
                if (To != null && !Activities.Contains(To.ActivityId) )
                {
                    Activities.Add(To.ActivityId);
                    templetStr.Append(DrawString(EndPoint, To.Name, To.ActivityId.ToString()));
                    templetStr.Append(DrawImage(EndPoint, GetActivityIconUrl(To.ActivityId), To.ActivityId.ToString(),IsSpecal(To.ActivityId),To.Remark));
                }

                if (From != null && To != null)
                {
                    // The line ID joins the two activity IDs as text, so activities 5 and 12 give
                    // ID512. A line is drawn only when both ends resolve to activities.
                    lineName = "ID" + From.ActivityId + To.ActivityId;
                    templetStr.Append(DrawLine(StartPoint, EndPoint, lineName));
                }
                if ( From != null && !Activities.Contains(From.ActivityId))
                {
                    Activities.Add(From.ActivityId);
                    templetStr.Append(DrawString(StartPoint, From.Name, From.ActivityId.ToString()));
                    templetStr.Append(DrawImage(StartPoint, GetActivityIconUrl(From.ActivityId), From.ActivityId.ToString(), IsSpecal(From.ActivityId),From.Remark));
                }
            }
            return templetStr.ToString();
        }

        private string DrawString(MPoint p,string val,string ID)
        {
            string tmpl = @"<span id=""{0}"" style=""color:#000000;position:absolute;left:{1}px;top:{2}px"">{3}</span>
";
            // The label sits 40 pixels below the icon's top-left corner, under the 32-pixel image,
            // and its text is HTML-escaped.
            return String.Format(tmpl,ID,p.X,p.Y+40 ,HtmlText(val));
        }

        private static string HtmlText(string s)
        {
            // Null becomes an empty string. The ampersand is replaced first so the entities added
            // by later replacements are not escaped again; for example, a<b&c becomes
            // a&lt;b&amp;c.
            if (s == null) return "";
            return s.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&#39;");
        }

        private string DrawLine(MPoint start, MPoint end,string lineID)
        {
            // Working on copies keeps StartPoint unchanged for the source activity's label and
            // icon, which DrawVmlMap draws after the line. The 20-pixel shift, half of ICONHeight,
            // moves both ends from the icon's top-left corner toward its middle.
            MPoint Start = new MPoint(start.X,start.Y);
            MPoint End = new MPoint(end.X, end.Y);

            Start.X += ICONHeight / 2;
            Start.Y += ICONHeight / 2;
            End.X += ICONHeight / 2;
            End.Y += ICONHeight / 2;

            // ModifyPoint changes these two points in place, pulling the ends back off the icons.
            ModifyPoint(Start, End);

            if (String.IsNullOrEmpty(lineID)) lineID = "UnkownLineX";

            string tmpl = @"<v:line id=""{0}"" from=""{1}px,{2}px"" to=""{3}px,{4}px"" strokecolor=""black"" strokeweight=""1pt""> <v:Stroke endarrow='classic' weight='1pt' /></v:line>
";
            return String.Format(tmpl, lineID, Start.X, Start.Y, End.X, End.Y);
        }

        private string DrawImage(MPoint p, string url,string id,bool bSpecal,string Tooptip)
        {
            id = "img" + id;
            string strStandardTmpl = @"<v:Image id=""{0}"" style=""width:32px;height:32px;position:absolute;left:{1}px;top:{2}px;"" src=""{3}"" title=""{4}"" {5} ></v:Image>
";
            string strSpecalOtherTmpl = "";
            if(bSpecal)strSpecalOtherTmpl=@"stroked=""t"" strokecolor=""#FF0000"" strokeweight=""2px"" ";

            Tooptip = HtmlText(Tooptip);
            return String.Format(strStandardTmpl, id,p.X, p.Y, url,Tooptip,strSpecalOtherTmpl);
        }


        /// <summary>
        /// 转换并返回相对位置
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private MPoint TranslatePoint(MPoint point)
        {
            // Example with origin (100,50), scale 2 and Height 400. Point (300,150) becomes
            // (200,100), then (400,200); Y flips to 200. The 0.8 shrink gives (320,160), the
            // 30-pixel margin gives (350,190), and TopBlankHeight is then added to Y. Using a new
            // MPoint leaves the map's route point untouched.
            MPoint newPoint = new MPoint(point.X, point.Y);
            newPoint.X -= _OriginSrc.X;
            newPoint.Y -= _OriginSrc.Y;

            newPoint.X = (int)(newPoint.X * _Scale);
            newPoint.Y = (int)(newPoint.Y * _Scale);
            newPoint.Y = Height - newPoint.Y;
            newPoint.X = (int)(newPoint.X * 0.8);
            newPoint.Y = (int)(newPoint.Y * 0.8);

            newPoint.X += _OriginDes.X;
            newPoint.Y += _OriginDes.Y;

            newPoint.Y += m_TopBlankHeight;

            return newPoint;
        }

        private void ModifyPoint(MPoint Start, MPoint End)
        {
            // Moves each end 20 pixels toward the other along the line, split by direction
            // cosines. Example: Start (0,0) and End (30,40) give lengths 30 and 40 over 50, so
            // DetalX is 12 and DetalY is 16; Start becomes (12,16) and End (18,24). The four
            // branches only choose the signs, based on which point lies further left or up.
            int EdgeLength = 20;//边长
            //两点之间的余弦值
            double LenX = Math.Abs(End.X - Start.X);
            double LenY = Math.Abs(End.Y - Start.Y);

            //x轴为钝角
            double cosY = LenY / Math.Sqrt(LenX * LenX + LenY * LenY);
            //Y轴为钝角
            double cosX = LenX / Math.Sqrt(LenX * LenX + LenY * LenY);
            
            int DetalX = Convert.ToInt32(Math.Floor(EdgeLength * cosX));
            int DetalY = Convert.ToInt32(Math.Floor(EdgeLength * cosY));

            if (Start.X > End.X)
            {
                if (Start.Y > End.Y)
                {
                    Start.X -= DetalX; Start.Y -= DetalY;
                    End.X += DetalX; End.Y += DetalY;
                }
                else
                {
                    Start.X -= DetalX; Start.Y += DetalY;
                    End.X += DetalX; End.Y -= DetalY;
                }
            }
            else
            {
                if (Start.Y > End.Y)
                {
                    Start.X += DetalX; Start.Y -= DetalY;
                    End.X -= DetalX; End.Y += DetalY;
                }
                else
                {
                    Start.X += DetalX; Start.Y += DetalY;
                    End.X -= DetalX; End.Y -= DetalY;
                }
            }
        }


        int[] m_SpecalActivities = null;
        /// <summary>
        /// 设置那些需要突出显示的活动
        /// </summary>
        public int[] SpecalActivities
        {
            set { m_SpecalActivities = value; }
        }
        private string GetActivityIconUrl(int ActivityId)
        {
            return String.Format(m_ICONURL, ActivityId);
        }

        private bool IsSpecal(int ActivityId)
        {
            // A null or empty list means nothing is highlighted; otherwise the ID is found by a
            // linear scan.
            if (m_SpecalActivities!=null && m_SpecalActivities.Length>0)
            {
                foreach (int Temp in  m_SpecalActivities )
                {
                    if (Temp == ActivityId) return true;
                }
            }
            return false;
        }
    }
}
