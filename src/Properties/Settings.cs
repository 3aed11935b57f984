/*
 * Typed, read-only access to application-scoped settings: retry counts and intervals for data
 * store reads and writes, config file encryption, the S3 endpoint and the version service address.
 * Settings.Default is one synchronized instance created when the type loads. Each property reads
 * its value from the ApplicationSettingsBase indexer by name and casts it, falling back to its
 * DefaultSettingValue when the configuration supplies none.
 */
namespace Talrinia.Properties
{
    using System.Configuration;

    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so the indexer can be used from several threads at once;
        /// every caller shares this one object.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Application-scoped settings have no setter here and ApplicationSettingsBase does not
        /// save them, so their values change only through the configuration file.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("3")]
        public int DataStoreReadRetryCount
        {
            get { return (int)this["DataStoreReadRetryCount"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("5")]
        public int DataStoreReadRetryIntervalInSeconds
        {
            get { return (int)this["DataStoreReadRetryIntervalInSeconds"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("3")]
        public int DataStoreWriteRetryCount
        {
            get { return (int)this["DataStoreWriteRetryCount"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("5")]
        public int DataStoreWriteRetryIntervalInSeconds
        {
            get { return (int)this["DataStoreWriteRetryIntervalInSeconds"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("False")]
        public bool EncryptConfigFiles
        {
            get { return (bool)this["EncryptConfigFiles"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("LocalMachine")]
        public string DataProtectionScope
        {
            get { return (string)this["DataProtectionScope"]; }
        }

        /// <summary>Host of the S3 REST service.</summary>
        [ApplicationScopedSetting, DefaultSettingValue("s3.amazonaws.com")]
        public string S3Host
        {
            get { return (string)this["S3Host"]; }
        }

        /// <summary>Port of the S3 REST service; 0 is the scheme's default.</summary>
        [ApplicationScopedSetting, DefaultSettingValue("0")]
        public int S3Port
        {
            get { return (int)this["S3Port"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("http://localhost/Versions.asmx")]
        public string VersionServiceUrl
        {
            get { return (string)this["VersionServiceUrl"]; }
        }
    }
}
