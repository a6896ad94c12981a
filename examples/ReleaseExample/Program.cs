using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using MimeRo;

namespace ReleaseExample
{
    /// <summary>
    /// MimeRo as a library: logs in to the document-management server named in
    /// %TEMP%\HashMemo\DB\HashMemo.json ({"URL","user","password"}), releases the batches at a step
    /// to it (DMS connector 1), and imports a document type from a file:
    ///   ReleaseExample step next-step [document-type-file]
    /// The file holds the type name on its first line, then one property a line:
    /// name;description;type;length;required[;lookup list], e.g. "Status;Payment status;STRING;10;false;Paid,Unpaid".
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: ReleaseExample <step> <next step> [<document type file>]");
                return 1;
            }
            log4net.Config.XmlConfigurator.Configure();
            ControlManager.Instance.LoadConfiguration();

            HConfig hc = HashUtil.GetHMConfiguration();
            if (hc == null)
            {
                Console.WriteLine("No DMS settings in " + HashUtil.InitializeLocalJSONDB());
                return 1;
            }
            HUser user = HashUtil.LogInUser(hc.URL, hc.user, hc.password);
            if (user == null)
            {
                Console.WriteLine("Login to " + hc.URL + " as " + hc.user + " failed; nothing released");
                return 1;
            }
            Console.WriteLine("Logged in to " + hc.URL + " as " + user.fulName);

            // The release reports to a status list and a tray icon; the list is printed below.
            ListView messages = new ListView();
            NotifyIcon notifyIcon = new NotifyIcon();
            // No class mapping required, one failure sends a batch to the Exception step.
            BatchRelease release = new BatchRelease(int.Parse(args[0]), int.Parse(args[1]), null, messages,
                "ReleaseExample" + Guid.NewGuid().ToString("N"), false, false, 1, notifyIcon);
            release.ReleaseAvailableBatches(1, false);
            for (int i = messages.Items.Count - 1; i >= 0; i--)
                Console.WriteLine(messages.Items[i].Text);
            notifyIcon.Dispose();

            if (args.Length > 2)
                ImportDocumentType(args[2]);
            return 0;
        }

        static void ImportDocumentType(string strFile)
        {
            string[] lines = File.ReadAllLines(strFile);
            string strDocType = lines[0].Trim();
            DocTypeImport import = new DocTypeImport();
            if (import.DoesDocumentTypeExist(strDocType))
            {
                Console.WriteLine("Document type " + strDocType + " exists already: not imported");
                return;
            }
            ArrayList props = new ArrayList();
            for (int i = 1; i < lines.Length; i++)
            {
                string[] f = lines[i].Split(';');
                if (f.Length < 5)
                    continue;
                icLookup lookup = f.Length > 5 && f[5].Trim().Length > 0 ? new icLookup(0, f[5].Trim(), "LIST", "") : null;
                props.Add(new IndexProperty(0, 0, 0, i, false, bool.Parse(f[4]), null, f[1], f[2].Trim().ToUpper(),
                    int.Parse(f[3]), lookup, false, f[0].Trim()));
            }
            ArrayList mapped = new ArrayList();
            int nDocType = import.ImportDocumentType(strDocType, props, ref mapped);
            Console.WriteLine(nDocType > 0 ? "Imported document type " + strDocType + " as " + nDocType + " (table DOCTABLE_" + nDocType + ")"
                : "Import of document type " + strDocType + " failed");
            foreach (ImportedProperty ip in mapped)
                Console.WriteLine("  property " + ip.GetPropertyName() + ": class detail " + ip.GetDetailID());
        }
    }
}
