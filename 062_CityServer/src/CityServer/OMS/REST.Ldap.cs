using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using CityServer.DataTypes;
using CityServer.Lawer;
using Newtonsoft.Json;

namespace CityServer.OMS
{
    /// <summary>
    /// The directory (LDAP) the users may come from (U_): its settings, kept as JSON in the data
    /// dictionary's LDAP验证 node under the top node (DbOper), a bind to check them, a login
    /// through it and the copy of its organisational units into the departments, through the
    /// Lawer's LDAPFactory.
    /// </summary>
    public partial class REST
    {
        private static LDAPModel LdapSettings(string json)
        {
            LDAPModel model = string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<LDAPModel>(json);
            if (model != null)
            {
                model.success = true;
            }
            return model;
        }

        private static string LdapJson(LDAPModel model)
        {
            return JsonConvert.SerializeObject(new
            {
                model.ip, model.port, model.userName, model.password, model.filters, model.userAttribute, model.syncMethod, model.rootOU
            });
        }

        private static string Domain(LDAPModel model)
        {
            return string.IsNullOrEmpty(model.port) ? model.ip : model.ip + ":" + model.port;
        }

        public Message U_GetLDAPInfo()
        {
            return Run(() =>
            {
                if (DbOper.DataDictionaryGetTopOne() == "")
                    return Refuse("数据字典没有通用配置");
                return (object)LdapSettings(DbOper.GetLDAPInfo()) ?? Refuse("没有LDAP配置");
            });
        }

        /// <summary>
        /// Records the directory's settings (the body: LDAPModel's fields) when there are none.
        /// </summary>
        public Message U_AddLDAPRecord(Stream requestStream)
        {
            return Run(() =>
            {
                LDAPModel model = LdapSettings(ReadBody(requestStream));
                if (model == null || string.IsNullOrEmpty(model.ip))
                    return Refuse("LDAP地址不能为空");
                if (DbOper.DataDictionaryGetTopOne() == "")
                    return Refuse("数据字典没有通用配置");
                if (DbOper.GetLDAPInfo() != "")
                    return Refuse("LDAP配置已存在");
                DbOper.AddLDAPInfo(LdapJson(model));
                return Ok();
            });
        }

        /// <summary>
        /// Changes the directory's recorded settings.
        /// </summary>
        public Message U_UpdLDAPRecord(Stream requestStream)
        {
            return Run(() =>
            {
                LDAPModel model = LdapSettings(ReadBody(requestStream));
                if (model == null || string.IsNullOrEmpty(model.ip))
                    return Refuse("LDAP地址不能为空");
                if (DbOper.GetLDAPInfo() == "")
                    return Refuse("没有LDAP配置");
                DbOper.EditLDAPInfo(LdapJson(model));
                return Ok();
            });
        }

        /// <summary>
        /// Binds to the directory with the settings given (the body) and finds their root unit.
        /// </summary>
        public Message U_LDAPVerification(Stream requestStream)
        {
            return Run(() =>
            {
                LDAPModel model = LdapSettings(ReadBody(requestStream));
                if (model == null || string.IsNullOrEmpty(model.ip))
                    return Refuse("LDAP地址不能为空");
                ResultData<AdModel> units = LDAPFactory.GetOUList(Domain(model), model.userName, model.password, model.rootOU);
                return units.ResultCode < 0 ? Refuse(units.ResultMessage) : Ok(units.DataList.Count.ToString());
            });
        }

        /// <summary>
        /// A user's login through the recorded directory ({userName, password}); a user the
        /// platform also knows gets the authorization cookie.
        /// </summary>
        public Message U_Authenticate(Stream requestStream)
        {
            return Run(() =>
            {
                var f = Body(requestStream);
                LDAPModel model = LdapSettings(DbOper.GetLDAPInfo());
                if (model == null)
                    return Refuse("没有LDAP配置");
                if (string.IsNullOrEmpty(Field(f, "userName")) || string.IsNullOrEmpty(Field(f, "password")))
                    return Refuse("用户名或密码不能为空");
                ResultData<AdModel> units = LDAPFactory.GetOUList(Domain(model), Field(f, "userName"), Field(f, "password"), model.rootOU);
                if (units.ResultCode == -201)
                    return Refuse("用户名或密码错误");
                if (string.IsNullOrEmpty(DbOper.GetUserID(Field(f, "userName"))))
                    return Refuse("用户未同步到系统");
                AuthorizationOper.AddAuthorizationCookie(Field(f, "userName"));
                return Ok(Field(f, "userName"));
            });
        }

        /// <summary>
        /// Copies the directory's units under the root unit into the departments ({settings,
        /// OU name}: ldapInfo, the settings' JSON); a unit whose name a department has already
        /// is left; the message is the number of departments added.
        /// </summary>
        public Message U_SyncOUInfo(string ldapInfo)
        {
            return Run(() =>
            {
                LDAPModel model = LdapSettings(ldapInfo) ?? LdapSettings(DbOper.GetLDAPInfo());
                if (model == null || string.IsNullOrEmpty(model.ip) || string.IsNullOrEmpty(model.rootOU))
                    return Refuse("LDAP地址和组织单元不能为空");
                ResultData<AdModel> units = LDAPFactory.GetOUList(Domain(model), model.userName, model.password, model.rootOU);
                if (units.ResultCode < 0)
                    return Refuse(units.ResultMessage);
                var ids = new Dictionary<string, string> { { "0", "-1" } };
                int added = 0;
                foreach (AdModel unit in units.DataList.Where(u => u.TypeId == 1))
                {
                    string ouID = DbOper.GetOUID(unit.Name);
                    if (ouID == "")
                    {
                        string parent;
                        ouID = DbOper.AddOU(ids.TryGetValue(unit.ParentId ?? "0", out parent) ? parent : "-1", unit.Name, unit.DisplayName, "LDAP").ToString();
                        added++;
                    }
                    ids[unit.Id] = ouID;
                }
                return Ok(added.ToString());
            });
        }
    }
}
