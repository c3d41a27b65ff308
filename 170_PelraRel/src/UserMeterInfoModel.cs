/*
 * Holds one user meter record as twenty-two strings. These cover file and identity codes, user
 * name, phones, address, water use type, meter diameter and reading type, requested water, bank
 * details, coordinates, meter number, NewMeterLine, MeterArea, InstallBoy, install and collection
 * dates, and NowWater. Every field is marked [JsonProperty] for Json.NET.
 */
using Newtonsoft.Json;

namespace PelraRel
{
    public class UserMeterInfoModel
    {
        [JsonProperty]
        public string FileCode;
        [JsonProperty]
        public string UserName;
        [JsonProperty]
        public string IdentityCode;
        [JsonProperty]
        public string Tel;
        [JsonProperty]
        public string Phone;
        [JsonProperty]
        public string Addr;
        [JsonProperty]
        public string UseWaterType;
        [JsonProperty]
        public string MeterDN;
        [JsonProperty]
        public string MeterReadType;
        [JsonProperty]
        public string ApplyUseWater;
        [JsonProperty]
        public string BankCode;
        [JsonProperty]
        public string BankAccount;
        [JsonProperty]
        public string AccountName;
        /// <summary>
        /// The coordinates are kept as text, so any numeric use needs a parse that handles the
        /// empty default.
        /// </summary>
        [JsonProperty]
        public string Abscissa;
        [JsonProperty]
        public string Ordinate;
        [JsonProperty]
        public string MeterNumber;
        [JsonProperty]
        public string NewMeterLine;
        [JsonProperty]
        public string MeterArea;
        [JsonProperty]
        public string InstallBoy;
        [JsonProperty]
        public string InstallDate;
        [JsonProperty]
        public string GetMeterDate;
        [JsonProperty]
        public string NowWater;

        /// <summary>
        /// Sets all twenty-two fields to empty strings, so a new instance serializes empty values,
        /// not nulls.
        /// </summary>
        public UserMeterInfoModel()
        {
            FileCode = "";
            UserName = "";
            IdentityCode = "";
            Tel = "";
            Phone = "";
            Addr = "";
            UseWaterType = "";
            MeterDN = "";
            MeterReadType = "";
            ApplyUseWater = "";
            BankCode = "";
            BankAccount = "";
            AccountName = "";
            Abscissa = "";
            Ordinate = "";
            MeterNumber = "";
            NewMeterLine = "";
            MeterArea = "";
            InstallBoy = "";
            InstallDate = "";
            GetMeterDate = "";
            NowWater = "";
        }
    }
}
