// Stand-in for the app's backend servers: an HTTP server (HttpListener) on 127.0.0.1 that answers every
// request from a file in its data folder, logs each request (and the body of POST/PUT), and answers
// the billing check /order/goods itself.
//
// File-naming rule. A request is looked up by its path and query only; host, method (GET, POST,
// PUT, ...) and headers do not matter. A trailing '/' on the path is dropped ("/public/" is looked
// up as "/public"). For a request "/a/b/c?x=1&y=2" the answer is the first of these that exists:
//   1. <data>/a/b/c@x=1&y=2   only when the query is not empty. The query is taken exactly as sent
//                             (still percent-encoded as it came on the wire, same order);
//   2. <data>/a/b/c           a plain file;
//   3. <data>/a/b/c.json
// otherwise 404. Path segments are percent-decoded ("/img/%E5%9B%BE.png" reads "img/图.png");
// "." and ".." segments are refused (404).
//
// Billing. A request whose path ends with "/order/goods" (the app asks ".../order/goods?id=<goods
// id>&goods_type=<1 video|2 voice>" and reads {"status": int}, 1 = bought) is never answered from
// a file: the answer is {"status":1} when a test called MarkPaid with that id, else {"status":2}
// (not bought). goods_type is not part of the key. Order creation (/pay?goods_id=...) is answered
// from its file like any other request; nothing in any file changes what /order/goods says.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace StubServer
{
    public class StubServer
    {
        readonly string m_DataFolder;
        readonly HashSet<string> m_PaidGoods = new HashSet<string>();
        HttpListener m_Listener;
        Task m_Loop;

        /// <summary>One line per request, e.g. "GET /order/goods?id=5&amp;goods_type=2" or
        /// "POST /user/member/task {...}". Defaults to Console.WriteLine; null logs nothing.</summary>
        public Action<string> Log = Console.WriteLine;

        /// <summary>The same lines as Log, in arrival order. Lock on the list to read it while
        /// requests are running.</summary>
        public List<string> Requests { get; } = new List<string>();

        public StubServer(string dataFolder)
        {
            m_DataFolder = Path.GetFullPath(dataFolder);
        }

        /// <summary>Listens on 127.0.0.1 (port 0 = any free port) and returns the base URL,
        /// e.g. "http://127.0.0.1:41234".</summary>
        public string Start(int port = 0)
        {
            while (true)
            {
                int p = port;
                if (p == 0)
                {
                    var probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    p = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                }
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try { listener.Start(); }
                catch (HttpListenerException) when (port == 0) { listener.Close(); continue; }   // taken meanwhile
                m_Listener = listener;
                m_Loop = Task.Run(() => Loop(listener));
                return "http://127.0.0.1:" + p;
            }
        }

        /// <summary>Stops listening and waits for the running request.</summary>
        public void Stop()
        {
            if (m_Listener == null)
                return;
            m_Listener.Close();
            try { m_Loop.Wait(5000); } catch (AggregateException) { }
            m_Listener = null;
        }

        /// <summary>From now on /order/goods?id=goodsId answers bought (status 1), for every goods_type.</summary>
        public void MarkPaid(string goodsId)
        {
            lock (m_PaidGoods)
                m_PaidGoods.Add(goodsId);
        }

        async Task Loop(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync().ConfigureAwait(false); }
                catch (Exception) { if (listener.IsListening) continue; return; }
                try { Serve(context); }
                catch (Exception) { }   // a broken connection ends this request; the server goes on
            }
        }

        void Serve(HttpListenerContext context)
        {
            HttpListenerRequest req = context.Request;
            string line = req.HttpMethod + " " + req.RawUrl;
            if (req.HttpMethod == "POST" || req.HttpMethod == "PUT")
            {
                var body = new MemoryStream();
                req.InputStream.CopyTo(body);
                line += " " + BodyText(body.ToArray());
            }
            lock (Requests)
            {
                Requests.Add(line);
                var log = Log;
                if (log != null)
                {
                    try { log(line); } catch (Exception) { }
                }
            }

            byte[] answer = Answer(req.RawUrl);
            HttpListenerResponse res = context.Response;
            res.StatusCode = answer != null ? 200 : 404;
            answer = answer ?? Encoding.UTF8.GetBytes("Not Found");
            res.KeepAlive = false;
            res.ContentLength64 = answer.Length;
            res.OutputStream.Write(answer, 0, answer.Length);
            res.Close();
        }

        static string BodyText(byte[] body)
        {
            try
            {
                string text = new UTF8Encoding(false, true).GetString(body);
                foreach (char c in text)
                {
                    if (c < ' ' && c != '\r' && c != '\n' && c != '\t')
                        return "<" + body.Length + " bytes>";
                }
                // One line per request: line breaks become spaces (JSON stays valid).
                return text.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ');
            }
            catch (ArgumentException)
            {
                return "<" + body.Length + " bytes>";
            }
        }

        /// <summary>The answer's bytes for a path and query as sent, or null (404).</summary>
        byte[] Answer(string target)
        {
            int q = target.IndexOf('?');
            string path = q < 0 ? target : target.Substring(0, q);
            string query = q < 0 ? string.Empty : target.Substring(q + 1);
            if (path.Length > 1 && path.EndsWith("/", StringComparison.Ordinal))
                path = path.TrimEnd('/');

            if (path.EndsWith("/order/goods", StringComparison.Ordinal))
            {
                string id = QueryValue(query, "id");
                lock (m_PaidGoods)   // PayResult {int status}: 1 bought, 2 not bought.
                    return Encoding.UTF8.GetBytes(id != null && m_PaidGoods.Contains(id) ? "{\"status\":1}" : "{\"status\":2}");
            }

            string file = FindFile(path, query);
            try { return file == null ? null : File.ReadAllBytes(file); }
            catch (IOException) { return null; }
            catch (UnauthorizedAccessException) { return null; }
        }

        static string QueryValue(string query, string name)
        {
            foreach (string pair in query.Split('&'))
            {
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                if (Unescape(key) == name)
                    return eq < 0 ? string.Empty : Unescape(pair.Substring(eq + 1));
            }
            return null;
        }

        static string Unescape(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }

        /// <summary>The data file for a path (trailing '/' already dropped) and raw query, or null.</summary>
        string FindFile(string path, string query)
        {
            var segments = new List<string>();
            foreach (string raw in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string seg = Uri.UnescapeDataString(raw);
                if (seg == "." || seg == ".." || seg.IndexOfAny(new[] { '/', '\\', '\0' }) >= 0)
                    return null;
                segments.Add(seg);
            }
            string basePath = segments.Count == 0 ? m_DataFolder : Path.Combine(m_DataFolder, Path.Combine(segments.ToArray()));

            if (query.Length > 0 && segments.Count > 0)
            {
                string withQuery = basePath + "@" + query;
                if (File.Exists(withQuery))
                    return withQuery;
            }
            if (segments.Count > 0 && File.Exists(basePath))
                return basePath;
            if (segments.Count > 0 && File.Exists(basePath + ".json"))
                return basePath + ".json";
            return null;
        }
    }
}
