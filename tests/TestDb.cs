using System;
using MimeRo;

namespace Tests
{
    /// <summary>
    /// Shared by the tests that use the database: the configuration of tests/App.config (the
    /// capture database on 127.0.0.1) is loaded once through ControlManager, as the programs do.
    /// </summary>
    public static class TestDb
    {
        private static readonly object _lock = new object();
        private static bool _loaded;

        /// <summary>Loads the configuration once; afterwards ControlManager.Instance is ready.</summary>
        public static void Load()
        {
            lock (_lock)
            {
                if (!_loaded)
                {
                    ControlManager.Instance.LoadConfiguration();
                    _loaded = true;
                }
            }
        }

        /// <summary>The program's data layer, after Load.</summary>
        public static DataAccess Db
        {
            get
            {
                Load();
                return ControlManager.Instance.GetDBManager();
            }
        }

        /// <summary>A name no other test run uses, for the rows a test creates.</summary>
        public static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        }
    }
}
