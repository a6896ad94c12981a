// STAND-IN for the document-management server that MimeRo.HashREST calls; the real server cannot
// be had. It serves only the three calls of the release on http://127.0.0.1:<Port>/ (under any base
// path): GET UserService/authenticateUser (headers userid and password, Base64 of UTF-8) answers a
// new token for the one user and password it is configured with and 401 for any other;
// GET UserService/getUserDetails?userid= answers that user as HUser JSON; POST
// ContentService/addDocument (multipart/form-data, part DocInfo = HDocument JSON, part file) keeps
// the file as <id>.<extension> and the DocInfo as <id>.json in the folder and answers the new id.
// The last two need the header token of a login to this server, or answer 401.
// Settings (App.config appSettings, or Name=value arguments): Port, User, Password, Folder.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace DmsServer
{
    public class DmsStandIn
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _user, _password, _folder;
        private readonly List<string> _tokens = new List<string>();
        private int _lastId;

        public DmsStandIn(int port, string user, string password, string folder)
        {
            _user = user;
            _password = password;
            _folder = folder;
            Directory.CreateDirectory(folder);
            // ids go on from the documents already in the folder
            _lastId = Directory.GetFiles(folder, "*.json").Length;
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            _listener.Start();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = _listener.GetContext(); }
                catch (Exception) { return; } // stopped
                try { Handle(ctx); }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                    ctx.Response.StatusCode = 500;
                }
                ctx.Response.Close();
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            string path = req.Url.AbsolutePath.TrimEnd('/');
            Console.WriteLine(req.HttpMethod + " " + req.Url.PathAndQuery);
            if (path.EndsWith("/UserService/authenticateUser"))
            {
                if (Decode(req.Headers["userid"]) != _user || Decode(req.Headers["password"]) != _password)
                {
                    Answer(ctx, 401, "Wrong user or password");
                    return;
                }
                string token = Guid.NewGuid().ToString("N");
                lock (_tokens) _tokens.Add(token);
                Answer(ctx, 200, token);
                return;
            }
            lock (_tokens)
            {
                if (!_tokens.Contains(req.Headers["token"] ?? ""))
                {
                    Answer(ctx, 401, "Not logged in");
                    return;
                }
            }
            if (path.EndsWith("/UserService/getUserDetails") && req.QueryString["userid"] == _user)
            {
                string user = _user.Replace("\\", "\\\\").Replace("\"", "\\\"");
                Answer(ctx, 200, "{\"EmpNo\":1,\"userLogin\":\"" + user + "\",\"fulName\":\"" + user
                    + "\",\"isAdmin\":\"FALSE\",\"roles\":[]}");
            }
            else if (path.EndsWith("/ContentService/addDocument") && req.HttpMethod == "POST")
                AddDocument(ctx);
            else
                Answer(ctx, 404, "Not found");
        }

        private void AddDocument(HttpListenerContext ctx)
        {
            string contentType = ctx.Request.ContentType ?? "";
            string boundary = "--" + contentType.Substring(contentType.IndexOf("boundary=") + 9);
            byte[] body;
            using (MemoryStream ms = new MemoryStream())
            {
                ctx.Request.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            // Latin-1 gives one char per byte, so positions in the text are positions in the body.
            string text = Encoding.GetEncoding(28591).GetString(body);
            string docInfo = null, fileName = null;
            byte[] file = null;
            int pos = text.IndexOf(boundary);
            while (pos >= 0)
            {
                int start = pos + boundary.Length;
                int next = text.IndexOf("\r\n" + boundary, start);
                int headerEnd = text.IndexOf("\r\n\r\n", start);
                if (next < 0 || headerEnd < 0 || headerEnd > next)
                    break;
                string headers = text.Substring(start, headerEnd - start);
                byte[] data = new byte[next - headerEnd - 4];
                Array.Copy(body, headerEnd + 4, data, 0, data.Length);
                string name = Regex.Match(headers, "[; ]name=\"([^\"]*)\"").Groups[1].Value;
                if (name == "DocInfo")
                    docInfo = Encoding.UTF8.GetString(data);
                else if (name == "file")
                {
                    file = data;
                    fileName = Regex.Match(headers, "filename=\"([^\"]*)\"").Groups[1].Value;
                }
                pos = next + 2;
            }
            if (docInfo == null || file == null)
            {
                Answer(ctx, 400, "DocInfo and file are required");
                return;
            }
            int id = Interlocked.Increment(ref _lastId);
            string stored = id + Path.GetExtension(fileName.Replace('\\', '/'));
            File.WriteAllBytes(Path.Combine(_folder, stored), file);
            File.WriteAllText(Path.Combine(_folder, id + ".json"), docInfo);
            Console.WriteLine("stored " + stored + " (" + file.Length + " bytes) and " + id + ".json: " + docInfo);
            Answer(ctx, 200, id.ToString());
        }

        private static string Decode(string base64)
        {
            try { return Encoding.UTF8.GetString(Convert.FromBase64String(base64)); }
            catch (Exception) { return null; }
        }

        private static void Answer(HttpListenerContext ctx, int status, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "text/plain; charset=utf-8";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            NameValueCollection settings = new NameValueCollection(ConfigurationManager.AppSettings);
            foreach (string arg in args)
            {
                int i = arg.IndexOf('=');
                if (i > 0)
                    settings[arg.Substring(0, i)] = arg.Substring(i + 1);
            }
            int port = int.Parse(settings["Port"] ?? "8090");
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settings["Folder"] ?? "Uploads");
            new DmsStandIn(port, settings["User"], settings["Password"], folder).Start();
            Console.WriteLine("DMS stand-in on http://127.0.0.1:" + port + "/ for user " + settings["User"]
                + ", keeping uploads in " + folder + " (Ctrl+C stops it)");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
