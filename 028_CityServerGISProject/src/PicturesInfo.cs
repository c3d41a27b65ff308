/*
 * Records one picture's anchor box in cell rows and columns plus its image bytes; the four bounds
 * stay settable, while the bytes are fixed once constructed.
 */
namespace CityServer.GISProject
{
    public class PicturesInfo
    {
        public int MinRow
        {
            get;
            set;
        }

        public int MaxRow
        {
            get;
            set;
        }

        public int MinCol
        {
            get;
            set;
        }

        public int MaxCol
        {
            get;
            set;
        }

        /// <summary>
        /// The constructor stores the array reference as given, so changes to that array show
        /// through here.
        /// </summary>
        public byte[] PictureData
        {
            get;
            private set;
        }

        public PicturesInfo(int minRow, int maxRow, int minCol, int maxCol, byte[] pictureData)
        {
            this.MinRow = minRow;
            this.MaxRow = maxRow;
            this.MinCol = minCol;
            this.MaxCol = maxCol;
            this.PictureData = pictureData;
        }
    }
}
