/*
 * Regenerates the JSON files that the mobile client reads, using the current database state: the
 * transformation parameters, one menu file per role and one layer config per map. BuildAsync hands
 * the work to an asynchronous delegate call and returns at once. doWork dispatches on Target, and
 * each builder loads its data, checks that the target path stays inside its directory and writes
 * through writeAllText. An empty role or map result deletes an existing file instead of writing
 * one. Every failure is swallowed, so callers get no error and no completion signal.
 */
using System;
using SyraTix.Entity;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Newtonsoft.Json;

namespace CityServer.OMS
{
    /// <summary>
    /// 同步config中的json到数据库
    /// </summary>
    public class DBCompatibleJSON
    {
        private delegate void DoWorkDelegate(Target which, params string[] args);

        public static void BuildAsync(Target which, params string[] args)
        {
            try
            {
                DBCompatibleJSON obj = new DBCompatibleJSON();
                DoWorkDelegate worker = new DoWorkDelegate(obj.doWork);
                // No callback is passed and EndInvoke is never called, so exceptions inside doWork
                // are handled only by its own catch.
                worker.BeginInvoke(which, args, null, null);
            }
            catch
            {
            }
        }

        private void doWork(Target which, params string[] args)
        {
            try
            {
                // Role needs args[0] as the role name and args[1] as its ID, and MetaData needs
                // args[0] as the map name; any other Target value does nothing.
                switch (which)
                {
                    case Target.TransPara:
                        buildTransParaJSONFile();
                        break;
                    case Target.Role:
                        buildRoleJSONFile(args[0], args[1]);
                        break;
                    case Target.MetaData:
                        buildMetaDataJSONFile(args[0]);
                        break;
                }
            }
            catch
            {
            }
        }

        private void buildTransParaJSONFile()
        {
            try
            {
                MobileSevenParamsClass.TransParams transPara = MobileSevenParamsTask.LoadTransParams();
                string contents = JsonConvert.SerializeObject(transPara,Newtonsoft.Json.Formatting.Indented);
                writeAllText(MobileConfigPath.mobileTransParams, contents);
            }
            catch
            {
            }
        }

        private void buildRoleJSONFile(string rolename,string roleID)
        {
            try
            {
                System.Data.DataTable menuTable = DbOper.MobileGetMenuByRole(roleID);
                // The role name becomes part of the file name; for example, inspector gives
                // roleDir + role_inspector.json.
                string target = MobileConfigPath.roleDir + "role_" + rolename + ".json";
                if (!isInsideDir(MobileConfigPath.roleDir, target)) return;
                if ((menuTable == null || menuTable.Rows.Count == 0) && File.Exists(target))
                {
                    File.Delete(target);
                    return;
                }
                // The role's menu is filtered from the full menu tree. Each of the three lists
                // keeps the full menu's order and keeps only the items whose MenuID is among the
                // role's nodeid values.
                MobileMenu allMenu = MobileRoleTask.LoadMobileMenu("手持系统");
                MobileMenu validMenu = new MobileMenu();
                List<string> selectedNodeIdList = new List<string>();
                // The role's menus (MobileGetMenuByRole) are the ones it has, every row.
                menuTable.Select().ToList().ForEach(r => selectedNodeIdList.Add(Convert.ToString(r["nodeid"])));
                foreach (MobileMenuItem menu in allMenu.MainMenus)
                    if (selectedNodeIdList.Contains(menu.MenuID)) validMenu.MainMenus.Add(menu);
                foreach (MobileMenuItem menu in allMenu.MapToolBars)
                    if (selectedNodeIdList.Contains(menu.MenuID)) validMenu.MapToolBars.Add(menu);
                foreach (MobileMenuItem menu in allMenu.MapMoreMenus)
                    if (selectedNodeIdList.Contains(menu.MenuID)) validMenu.MapMoreMenus.Add(menu);
                string title = MobileRoleTask.GetTitle(rolename);
                // Falls back to the full menu's title when the role has none.
                validMenu.Title = string.IsNullOrEmpty(title) ? allMenu.Title : title;
                writeAllText(target, JsonConvert.SerializeObject(validMenu, Newtonsoft.Json.Formatting.Indented));
            }
            catch
            {
            }
        }

        private void buildMetaDataJSONFile(string mapName)
        {
            try
            {
                List<MobileMapConfig> layerList = MetaDataTask.GetLayerList(mapName);
                // This mapName_config.json is the same file that MetaDataTask reads back when it
                // seeds its table.
                string target = MobileConfigPath.layerConfigPath + mapName + "_config.json";
                if (!isInsideDir(MobileConfigPath.layerConfigPath, target)) return;
                if((layerList == null || layerList.Count == 0) && File.Exists(target))
                {
                    File.Delete(target);
                    return;
                }
                string contents = JsonConvert.SerializeObject(layerList, Newtonsoft.Json.Formatting.Indented);
                writeAllText(target, contents);
            }
            catch
            {
            }
        }

        private static bool isInsideDir(string prefix, string path)
        {
            // Appending _ before GetDirectoryName keeps a prefix with a trailing separator whole:
            // D:\cfg\role\ becomes D:\cfg\role\_ and then D:\cfg\role. The separator added on the
            // next line stops D:\cfg\roleX from matching.
            string baseDir = Path.GetDirectoryName(Path.GetFullPath((prefix ?? "") + "_"));
            baseDir = baseDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath resolves .. segments first, so a name that climbs out of the base
            // directory fails this case-insensitive prefix test.
            return Path.GetFullPath(path).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        private void writeAllText(string path, string contents)
        {
            string dir = Path.GetDirectoryName(path);
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            Utility.ToolSaveFile(path);
            // Encoding.Default matches the encoding MetaDataTask uses when it reads _config.json
            // back.
            File.WriteAllText(path, contents, Encoding.Default);
        }
    }
}
