/*
 * User-scoped settings for the database dialog's title and location, read and written by name
 * through the base class indexer; the DefaultSettingValue text applies until a saved user value
 * exists.
 */
using System.Configuration;
using System.Drawing;

namespace CanCommon.Properties
{
    /// <summary>
    /// User settings of the database dialog: its title and where it was last placed.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single instance so that reads and writes from several threads are
        /// serialized; Default always returns this instance.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("100, 100")]
        public Point associateDatabaseLocation
        {
            get { return (Point)this["associateDatabaseLocation"]; }
            set { this["associateDatabaseLocation"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Associate Databases")]
        public string associateDatabaseText
        {
            get { return (string)this["associateDatabaseText"]; }
            set { this["associateDatabaseText"] = value; }
        }
    }
}
