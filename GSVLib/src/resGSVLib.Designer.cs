namespace GSVLib {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class resGSVLib {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal resGSVLib() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("GSVLib.resGSVLib", typeof(resGSVLib).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static System.Drawing.Bitmap worldmap_w2048j {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("worldmap_w2048j", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap compass {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("compass", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap _16_zoom_in_up {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("_16_zoom_in_up", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap _16_zoom_in_down {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("_16_zoom_in_down", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap _16_zoom_in_disable {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("_16_zoom_in_disable", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap _16_zoom_out_up {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("_16_zoom_out_up", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap _16_zoom_out_down {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("_16_zoom_out_down", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap _16_zoom_out_disable {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("_16_zoom_out_disable", resourceCulture)));
            }
        }
        
        internal static System.Drawing.Bitmap arrow {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("arrow", resourceCulture)));
            }
        }
    }
}
