/*
 * One record holds an earth and stone volume entry tied to a case by its ID: a work date, length,
 * width, height and a volume. All seven values are strings that start empty.
 */
namespace GalroRex
{
    /// <summary>
    /// 土石方量信息
    /// </summary>
    public class EarthVolume
    {
        private string _ID;
        private string _CaseID;
        private string _WorkDay;
        /// <summary>
        /// Length, width and height are text, so any arithmetic on them needs a parse first, and an
        /// empty string fails a numeric parse.
        /// </summary>
        private string _Longth;
        private string _Width;
        private string _Height;
        private string _Volume;

        public EarthVolume()
        {
            ID = "";
            CaseID = "";
            WorkDay = "";
            Longth = "";
            Width = "";
            Height = "";
            // This class never computes the volume from the three dimensions, so the stored volume
            // and the dimensions can disagree unless the caller keeps them consistent.
            Volume = "";
        }

        /// <summary>
        /// 土石方量ID
        /// </summary>
        public string ID { get => _ID; set => _ID = value; }

        /// <summary>
        /// 业务ID
        /// </summary>
        public string CaseID { get => _CaseID; set => _CaseID = value; }

        /// <summary>
        /// 施工日期
        /// </summary>
        public string WorkDay { get => _WorkDay; set => _WorkDay = value; }

        /// <summary>
        /// 长
        /// </summary>
        public string Longth { get => _Longth; set => _Longth = value; }

        /// <summary>
        /// 宽
        /// </summary>
        public string Width { get => _Width; set => _Width = value; }

        /// <summary>
        /// 高
        /// </summary>
        public string Height { get => _Height; set => _Height = value; }

        /// <summary>
        /// 体积
        /// </summary>
        public string Volume { get => _Volume; set => _Volume = value; }
    }
}
