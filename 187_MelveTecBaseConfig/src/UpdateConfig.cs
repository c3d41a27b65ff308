/*
 * Moves the settings listed in KeyCollection out of Web.Config and into the database, then marks
 * the local configuration as version 1.2. Web.Config is first copied to a time-stamped backup
 * beside it. The current value and remark of each Web, WorkFlow and Authorization key are written
 * into the DataSet from Config.GetConfigDataSetFromDB; that DataSet is stored back and then
 * downloaded to the local files. Only after that are those keys and the Obs_Keys deleted from
 * Web.Config. This order means the values are saved before their file entries go.
 */
using System;
using MelveTec.DBBase;
using System.Data;
using System.IO;

namespace MelveTec.BaseConfig
{
    /// <summary>
    /// 升级版本时更新配置
    /// </summary>
    public class UpdateConfig
    {
        /// <summary>
        /// 升级配置文件到1.2方式
        /// </summary>
        public static void UpdateConfigFileTo1_2()
        {
            // Returns at once when the new configuration scheme is not supported, leaving every
            // file untouched.
            if (!Config.IsSupportNewConfig) return;
            string configOldFile = AppDomain.CurrentDomain.BaseDirectory + "Web.Config";
            // Spaces, colons and slashes become hyphens because a colon or a slash cannot appear
            // in a Windows file name. File.Copy without overwrite throws if this name already
            // exists, e.g. two runs within the same second.
            string bakFileName = "Web-" + System.DateTime.Now.ToString().Replace(' ', '-').Replace(':', '-').Replace('/', '-') + ".Config";
            string bakFilePath = AppDomain.CurrentDomain.BaseDirectory + bakFileName;
            // When Web.Config is absent no backup is made, but the steps below still run.
            if (File.Exists(configOldFile))
            {
                ///备份 Web.Config文件
                File.Copy(configOldFile, bakFilePath);
            }
            
            try
            {
                ///数据库保存 将现有web.config中的配置项更新至数据库
                DataSet ds = Config.GetConfigDataSetFromDB();
                string val;
                // Values are read through Config.Instance before any node is deleted, because the
                // deletions below remove the entries these values come from.
                foreach (string key in KeyCollection.Web_Keys)
                {
                    val = Config.Instance.GetConfigValue(Config.ConfigType.Web, key);
                    Config.SetValueToDataSet(ref ds, Config.ConfigType.Web, key, val, Convert.ToString(KeyCollection.Web_Remark[key]));
                }
                foreach (string key in KeyCollection.Wf_Keys)
                {
                    val = Config.Instance.GetConfigValue(Config.ConfigType.WorkFlow, key);
                    Config.SetValueToDataSet(ref ds, Config.ConfigType.WorkFlow, key, val, Convert.ToString(KeyCollection.Wf_Remark[key]));
                }
                foreach (string key in KeyCollection.Auth_Keys)
                {
                    val = Config.Instance.GetConfigValue(Config.ConfigType.Authorization, key);
                    Config.SetValueToDataSet(ref ds, Config.ConfigType.Authorization, key, val, Convert.ToString(KeyCollection.Auth_Remark[key]));
                } 
                Config.SetConfigDataSetToDB(ds);

                ///将数据库中的配置信息更新至ConfigInfo.xml和WebConfig.config
                Config.DownLoadConfigInfoToLocal();

                ///从web.config中删除所有配置项
                foreach (string key in KeyCollection.Web_Keys)
                {
                    ConfigBase.DeleteNodeFromFile(key);
                }
                foreach (string key in KeyCollection.Wf_Keys)
                {
                    ConfigBase.DeleteNodeFromFile(KeyCollection.Oth_WorkFlowSection, key);
                }
                foreach (string key in KeyCollection.Auth_Keys)
                {
                    // Authorization keys are split: keys that KeyCollection places in the workflow
                    // section are deleted from there, and the rest from the default location; the
                    // Obs_Keys use the same test.
                    if (KeyCollection.Auth_IsKeyInWorkFlowSection(key))
                        ConfigBase.DeleteNodeFromFile(KeyCollection.Oth_WorkFlowSection, key);
                    else
                        ConfigBase.DeleteNodeFromFile(key);                    
                }
                foreach (string key in KeyCollection.Obs_Keys)
                {
                    if (KeyCollection.Auth_IsKeyInWorkFlowSection(key))
                        ConfigBase.DeleteNodeFromFile(KeyCollection.Oth_WorkFlowSection, key);
                    else
                        ConfigBase.DeleteNodeFromFile(key);                    
                }


                ///添加 配置信息是否存在数据库
                ConfigBase.SetConfigValueToFile("ConfigInfoToDB", "false");
                ConfigBase.SetConfigValueToFile("EncryptSeed", "ENCRYPT_SEED_PLACEHOLDER");

                ///修改 缓存配置文件的版本号
                Config.ModifyWebConfigVersion("1.2");


            }
            catch (Exception)
            {
                // Rethrows the original exception with its stack trace; steps already done, such
                // as the backup and the database save, are not undone.
                throw;
            }
        }


    }
}
