namespace MelveTec.Membership {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MelveTec.Membership.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string GroupCodeNotExist {
            get {
                return ResourceManager.GetString("GroupCodeNotExist", resourceCulture);
            }
        }
        
        internal static string InValieGroupCode {
            get {
                return ResourceManager.GetString("InValieGroupCode", resourceCulture);
            }
        }
        
        internal static string NoFindInConfigFile {
            get {
                return ResourceManager.GetString("NoFindInConfigFile", resourceCulture);
            }
        }
        
        internal static string UserExisted {
            get {
                return ResourceManager.GetString("UserExisted", resourceCulture);
            }
        }
        
        internal static string UserNameAndPassNoMatch {
            get {
                return ResourceManager.GetString("UserNameAndPassNoMatch", resourceCulture);
            }
        }
        
        internal static string UserOnLine {
            get {
                return ResourceManager.GetString("UserOnLine", resourceCulture);
            }
        }
    }
}
