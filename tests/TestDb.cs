using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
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

        public const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        public static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethod(method, Private).Invoke(o, args);
        }

        /// <summary>Runs an event handler as its control would.</summary>
        public static void Click(object o, string handler)
        {
            Call(o, handler, null, EventArgs.Empty);
        }

        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, Private).GetValue(o);
        }

        public static void SetField(object o, string name, object value)
        {
            o.GetType().GetField(name, Private).SetValue(o, value);
        }

        /// <summary>
        /// The rows of a query whose {0}, {1}… placeholders become parameters holding the values,
        /// through DataAccess's own command builder.
        /// </summary>
        public static DataRowCollection Query(string sql, params object[] args)
        {
            return ((DataTable)typeof(DataAccess).GetMethod("Select", Private).Invoke(Db, new object[] { "q", sql, args })).Rows;
        }

        /// <summary>The first column of the first row.</summary>
        public static int Id(string sql, params object[] args)
        {
            return Convert.ToInt32(Query(sql, args)[0][0]);
        }

        /// <summary>Each row as its values joined by spaces.</summary>
        public static string[] Rows(string sql, params object[] args)
        {
            return Query(sql, args).Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray)).ToArray();
        }

        /// <summary>A shown form holding the control; disposing it disposes the control.</summary>
        public static Form Host(Control ctrl)
        {
            Form form = new Form();
            form.ShowInTaskbar = false;
            form.Controls.Add(ctrl);
            form.Show();
            return form;
        }

        /// <summary>A new batch of the type at the first step; returns its ID.</summary>
        public static int NewBatch(string name, int type)
        {
            Db.AddBatch(name, type);
            return (int)Db.SelectBatchByName(name).Rows[0]["Id"];
        }
    }
}
