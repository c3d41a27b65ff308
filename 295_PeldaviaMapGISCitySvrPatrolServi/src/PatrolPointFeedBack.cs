/*
 * Defines two feedback holders. FirePlugBackDetail groups an ID, a string-keyed dictionary of Item
 * values, raw image bytes and a list of image URLs. PatrolPointFeedBack holds one feedback row
 * with several int IDs, a back time, photo, sound and video byte arrays, and a field-collection
 * string. Both are plain get/set wrappers with no logic, and only FirePlugBackDetail carries
 * [Serializable].
 */
using System;
using System.Collections.Generic;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    [Serializable]
    public class FirePlugBackDetail
    {
        int fireID;
        /// <summary>
        /// Both collections start empty at construction, so callers can add to them right away;
        /// their setters accept null, which removes that guarantee. The dictionary uses the default
        /// string comparer, which is case-sensitive, so keys "A" and "a" are separate entries. Add
        /// with an existing key throws, while the indexer overwrites the entry.
        /// </summary>
        Dictionary<string, Item> details = new Dictionary<string, Item>();
        /// <summary>
        /// Unlike the two collections, the images array starts as null.
        /// </summary>
        byte[] images;

        List<string> imageUrls = new List<string>();

        public List<string> ImageUrls
        {
            get { return imageUrls; }
            set { imageUrls = value; }
        }
        public int FireID
        {
            get { return fireID; }
            set { fireID = value; }
        }
        public Dictionary<string, Item> Details
        {
            get { return details; }
            set { details = value; }
        }
        public byte[] Images
        {
            get { return images; }
            set { images = value; }
        }
    }
    /// <summary>
    /// 巡检点反馈盒表
    /// </summary>
    public class PatrolPointFeedBack
    {
        public PatrolPointFeedBack()
        {
        }

        /// <summary>
        /// Stores all nine arguments as given. The byte arrays are kept by reference, so later
        /// changes to a caller's array show through the properties.
        /// </summary>
        public PatrolPointFeedBack(int nPFID, int nPF_PpcID, int nPF_PplID, int nPF_PpntID, DateTime dtmPF_BackTime,
                                    byte[] btPF_LobPhoto, byte[] btPF_LobSound, byte[] LobVideo,
                                    String strFieldCollection)
        {
            this.nPF_ID = nPFID;
            this.nPF_PpcID = nPF_PpcID;
            this.nPF_PplID = nPF_PplID;
            this.nPF_PpntID = nPF_PpntID;
            this.dtmPF_BackTime = dtmPF_BackTime;
            this.btPF_LobPhoto = btPF_LobPhoto;
            this.btPF_LobSound = btPF_LobSound;
            this.btPF_LobVideo = LobVideo;
            this.strPF_FieldCollection = strFieldCollection;
        }

        private int nPF_ID;
        private int nPF_PpcID;
        private int nPF_PplID;
        private int nPF_PpntID;
        private DateTime dtmPF_BackTime;
        private byte[] btPF_LobPhoto;
        private byte[] btPF_LobSound;
        private byte[] btPF_LobVideo;
        private String strPF_FieldCollection;

        public int PF_ID
        {
            get { return nPF_ID; }
            set { nPF_ID = value; }
        }

        public int PF_PpcID
        {
            get { return nPF_PpcID; }
            set { nPF_PpcID = value; }
        }

        public int PF_PplID
        {
            get { return nPF_PplID; }
            set { nPF_PplID = value; }
        }

        public int PF_PpntID
        {
            get { return nPF_PpntID; }
            set { nPF_PpntID = value; }
        }

        public DateTime PF_BackTime
        {
            get { return dtmPF_BackTime; }
            set { dtmPF_BackTime = value; }
        }

        public byte[] PF_LobPhoto
        {
            get { return btPF_LobPhoto; }
            set { btPF_LobPhoto = value; }
        }

        public byte[] PF_LobSound
        {
            get { return btPF_LobSound; }
            set { btPF_LobSound = value; }
        }

        public byte[] PF_Video
        {
            // PF_Video reads and writes btPF_LobVideo, which the constructor fills from its
            // LobVideo argument.
            get { return btPF_LobVideo; }
            set { btPF_LobVideo = value; }
        }

        public String FieldCollection
        {
            get { return strPF_FieldCollection; }
            set { strPF_FieldCollection = value; }
        }
    }
}
