namespace GUILib.Properties {
    
    
    /// <summary>
    /// Look of the Send tab's grids.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// One shared instance, wrapped by Synchronized so that reads and writes from several
        /// threads are serialized; the designer binds grid properties to it.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// User-scoped, so it can be changed and saved at run time; the grid binds it with
        /// OnPropertyChanged, so a change shows at once.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Single")]
        public global::System.Windows.Forms.DataGridViewCellBorderStyle gridViewCellBorderStyle {
            get {
                return ((global::System.Windows.Forms.DataGridViewCellBorderStyle)(this["gridViewCellBorderStyle"]));
            }
            set {
                this["gridViewCellBorderStyle"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Single")]
        public global::System.Windows.Forms.DataGridViewHeaderBorderStyle gridViewHeaderBorderStyle {
            get {
                return ((global::System.Windows.Forms.DataGridViewHeaderBorderStyle)(this["gridViewHeaderBorderStyle"]));
            }
            set {
                this["gridViewHeaderBorderStyle"] = value;
            }
        }
        
        /// <summary>
        /// Header height in pixels, as taken by ColumnHeadersHeight.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("25")]
        public int gridViewHeaderHeight {
            get {
                return ((int)(this["gridViewHeaderHeight"]));
            }
            set {
                this["gridViewHeaderHeight"] = value;
            }
        }
    }
}
