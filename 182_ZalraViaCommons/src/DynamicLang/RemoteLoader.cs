/*
 * Loads an assembly from a file path or from raw bytes, finds a public method named Main, creates
 * an instance of the type that declares it and invokes it. It can also read the public properties
 * and fields of that instance by name. Deriving from MarshalByRefObject lets callers use the
 * loader through a proxy from another application domain. The assembly, the found Main method and
 * the created instance are kept in fields that every member shares, so a load call must come
 * first. InvokeMain resolves Main and the instance lazily if earlier calls did not.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Globalization;

namespace ZalraVia.Commons.DynamicLang
{
    public class RemoteLoader : MarshalByRefObject
    {
        /// <summary>
        /// Main 入口为  方法名为 Main
        /// </summary>
         public const string ClassMainName = "Main";
    
        protected Assembly m_Assembly = null;//程序集

        protected object m_Instance = null;//实例
        /// <summary>
        /// 主入口方法
        /// </summary>
        protected MethodInfo MainMethod = null;
        #region IRemoteProgram 成员

        public void loadAssembly(string assemblyPath)
        {
            this.m_Assembly = Assembly.LoadFile(assemblyPath);
        }

        public void loadAssembly(byte[] assemblyCon)
        {
            this.m_Assembly = Assembly.Load(assemblyCon);
        }

        #endregion


        #region IDynamicProgram 成员
        /// <summary>
        /// Scans every type's public methods for one named exactly Main. The break leaves only the
        /// inner loop, so when several types have Main, the last such type scanned wins and
        /// MainMethod comes from it.
        /// </summary>
        public string GetMainClass()
        {
            string classname = null;
            Type[] t = this.m_Assembly.GetTypes();
            for (int i = 0; i < t.Length; i++)
            {
                Type tt = t[i];
                MethodInfo[] meths = tt.GetMethods();
                foreach (MethodInfo meth in meths)
                {
                    if ((string.Compare(meth.Name, ClassMainName) == 0) && 
                        meth.IsPublic            )
                    {
                        MainMethod = meth;
                        classname = tt.FullName;
                        break;//找到第1个包含 此名称的方法
                    }
                }
                
            }
            if (classname == null || classname.Length == 0)
                throw new ArgumentException("未找到Main入口方法Main");
            return classname;
        }


        public MarshalByRefObject CreateInstance(object[] constructorParams)
        {
            string typename = GetMainClass();
            return CreateInstance(typename, constructorParams);

        }

        public MarshalByRefObject CreateInstance(string typeName, object[] constructorParams)
        {
            // The constructor is chosen to match constructorParams. The as cast yields null when
            // the created type does not derive from MarshalByRefObject, and that null is what gets
            // stored.
            MarshalByRefObject  instance = m_Assembly.CreateInstance(typeName, false, BindingFlags.CreateInstance, 
            null, constructorParams, null, null) as MarshalByRefObject;

            this.m_Instance  =instance ;
            return   instance;
        }

        public virtual object InvokeMain(object[] args)
        {
            if (MainMethod == null)
                GetMainClass();
            if (m_Instance == null)
                CreateInstance(null);
            // For a static Main, Invoke ignores the target instance; args must match Main's
            // parameters.
            return MainMethod.Invoke(m_Instance, 
                BindingFlags.Default, null, args,
                CultureInfo.CurrentCulture); 

        }

        /// <summary>
        /// Looks up the type by full name in the loaded assembly and tries a public property first,
        /// then a public field. Returns null when neither exists or when nothing has been loaded or
        /// created yet.
        /// </summary>
        public object GetMemberValue(string ClassName, string FieldName)
        {
            if (m_Instance == null)
                return null;
            if (m_Assembly == null)
                return null;
            Type objType = m_Assembly.GetType(ClassName);

            //首先去Property中寻找，如果找不到，去Field中寻找
            PropertyInfo pInfo = objType.GetProperty(FieldName);
            if (pInfo == null)
            {
                FieldInfo fInfo = objType.GetField(FieldName);
                if (fInfo != null)
                    return fInfo.GetValue(m_Instance);

                return null;
            }
            else            
                return pInfo.GetValue(m_Instance, null);
            
        }

        /// <summary>
        /// 获取所有公共属性
        /// </summary>
        /// <param name="ClassName"></param>
        /// <returns></returns>
        public SortedList GetAllPublicProperty(string ClassName)
        {
            if (m_Instance == null)
                return null;
            if (m_Assembly == null)
                return null;
            Type objType = m_Assembly.GetType(ClassName);
            // Keys are member names, so the SortedList returns them in name order; values are read
            // from the current instance.
            SortedList propertyList = new SortedList();
            PropertyInfo[] pInfos = objType.GetProperties(); 
            foreach (PropertyInfo pInfo in pInfos)
            {
                propertyList.Add(pInfo.Name, pInfo.GetValue(m_Instance, null)); 
            }
            return propertyList;
        }

        /// <summary>
        /// 获取所有公共域
        /// </summary>
        /// <returns></returns>
        public SortedList GetAllPublicField(string ClassName)
        {
            if (m_Instance == null)
                return null;
            if (m_Assembly == null)
                return null;
            Type objType = m_Assembly.GetType(ClassName);
            SortedList fieldList = new SortedList();
            FieldInfo[] fInfos = objType.GetFields();
            foreach (FieldInfo fInfo in fInfos)
            {
                fieldList.Add(fInfo.Name, fInfo.GetValue(m_Instance));
            }
            return fieldList;
        }

        #endregion





    }
}
