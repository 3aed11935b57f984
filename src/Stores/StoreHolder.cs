/*
 * Keeps one process-wide GlobalSettingsDataSet that reloads lazily. The static constructor creates
 * it, hooks FileWatcher.Changed and marks it stale, each change marks it stale again, and the next
 * GetStore reloads it through LoadIfPresent.
 */
namespace Stores
{
    using System;
    using App.Files;
    using SettingsData;

    public class StoreHolder
    {
        private static GlobalSettingsDataSet _store;
        private static bool _isReloadRequired;

        static StoreHolder()
        {
            CreateInstance();
        }

        public StoreHolder()
        {
        }

        public static GlobalSettingsDataSet GetStore()
        {
            if (_isReloadRequired)
            {
                _store.LoadIfPresent();
                // The flag is cleared only after the load returns, so a load that throws is
                // retried on the next call.
                _isReloadRequired = false;
            }
            return _store;
        }

        private static void CreateInstance()
        {
            _store = new GlobalSettingsDataSet();
            FileWatcher.Changed += new EventHandler(SettingsChanged);
            _isReloadRequired = true;
        }

        private static void SettingsChanged(object sender, System.EventArgs e)
        {
            _isReloadRequired = true;
        }
    }
}
