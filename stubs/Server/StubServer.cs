// Stand-in for the app's backend servers: a small HTTP/1.1 server on 127.0.0.1 that answers every
// request from a file in its data folder, logs each request (and the body of POST/PUT), and answers
// the billing check /order/goods itself.
//
// File-naming rule. A request is looked up by its path and query only; host, method (GET, POST,
// PUT, ...) and headers do not matter. A trailing '/' on the path is dropped ("/public/" is looked
// up as "/public"). For a request "/a/b/c?x=1&y=2" the answer is the first of these that exists:
//   1. <data>/a/b/c@x=1&y=2   only when the query is not empty. The query is taken exactly as sent
//                             (still percent-encoded as it came on the wire, same order), except
//                             that characters a file name cannot hold - \ / : * ? " < > | and
//                             control characters - are written as %XX (upper-case hex), so
//                             "?p=a/b" is the file "c@p=a%2Fb". '%' itself is kept as is.
//   2. <data>/a/b/c           a plain file;
//   3. <data>/a/b/c/index.json when c is a folder;
//   4. <data>/a/b/c.json
// otherwise 404. Path segments are percent-decoded ("/img/%E5%9B%BE.png" reads "img/图.png");
// "." and ".." segments are refused (404). The Content-Type comes from the extension of the path's
// last segment (of index.json / c.json for cases 3 and 4): .json application/json, .txt text/plain,
// .mp4 video/mp4, .mp3 audio/mpeg, .png image/png, .jpg/.jpeg image/jpeg; no extension gives
// application/json, any other extension application/octet-stream.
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
using System.Threading;
using System.Threading.Tasks;

namespace StubServer
{
    public class StubServer : IDisposable
    {
        const string BillingPath = "/order/goods";
        const int MaxHeaderBytes = 64 * 1024;

        readonly string m_DataFolder;
        readonly object m_Gate = new object();
        readonly HashSet<string> m_PaidGoods = new HashSet<string>(StringComparer.Ordinal);
        readonly HashSet<TcpClient> m_Clients = new HashSet<TcpClient>();
        readonly List<Task> m_Handlers = new List<Task>();
        TcpListener m_Listener;
        Task m_AcceptLoop;
        volatile bool m_Stopping;

        /// <summary>One line per request, e.g. "GET /order/goods?id=5&amp;goods_type=2" or
        /// "POST /user/member/task {...}". Defaults to Console.WriteLine; null logs nothing.</summary>
        public Action<string> Log = Console.WriteLine;

        /// <summary>The same lines as Log, in arrival order. Lock on the list to read it while
        /// requests are running.</summary>
        public List<string> Requests { get; } = new List<string>();

        public string DataFolder { get { return m_DataFolder; } }

        /// <summary>"http://127.0.0.1:PORT" while running, else null.</summary>
        public string BaseUrl { get; private set; }

        public StubServer(string dataFolder)
        {
            if (string.IsNullOrEmpty(dataFolder))
                throw new ArgumentException("data folder required", "dataFolder");
            m_DataFolder = Path.GetFullPath(dataFolder);
        }

        /// <summary>Listens on 127.0.0.1 (port 0 = any free port) and returns the base URL,
        /// e.g. "http://127.0.0.1:41234".</summary>
        public string Start(int port = 0)
        {
            lock (m_Gate)
            {
                if (m_Listener != null)
                    throw new InvalidOperationException("StubServer already started");
                m_Stopping = false;
                var listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                m_Listener = listener;
                BaseUrl = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
                m_AcceptLoop = Task.Run(() => AcceptLoop(listener));
                return BaseUrl;
            }
        }

        /// <summary>Stops listening, closes open connections and waits for running requests.</summary>
        public void Stop()
        {
            TcpListener listener;
            Task acceptLoop;
            Task[] handlers;
            lock (m_Gate)
            {
                if (m_Listener == null)
                    return;
                m_Stopping = true;
                listener = m_Listener;
                acceptLoop = m_AcceptLoop;
                m_Listener = null;
                m_AcceptLoop = null;
                BaseUrl = null;
                listener.Stop();
                foreach (var c in m_Clients)
                    c.Close();
                m_Clients.Clear();
                handlers = m_Handlers.ToArray();
                m_Handlers.Clear();
            }
            try { acceptLoop.Wait(5000); } catch (AggregateException) { }
            try { Task.WaitAll(handlers, 5000); } catch (AggregateException) { }
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>From now on /order/goods?id=goodsId answers bought (status 1), for every goods_type.</summary>
        public void MarkPaid(string goodsId)
        {
            if (goodsId == null)
                throw new ArgumentNullException("goodsId");
            lock (m_PaidGoods)
                m_PaidGoods.Add(goodsId);
        }

        async Task AcceptLoop(TcpListener listener)
        {
            while (!m_Stopping)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    if (m_Stopping)
                        return;
                    continue;
                }
                lock (m_Gate)
                {
                    if (m_Stopping)
                    {
                        client.Close();
                        return;
                    }
                    m_Clients.Add(client);
                    m_Handlers.RemoveAll(t => t.IsCompleted);
                    m_Handlers.Add(Task.Run(() => Serve(client)));
                }
            }
        }

        void Serve(TcpClient client)
        {
            try
            {
                client.ReceiveTimeout = 30000;
                client.SendTimeout = 30000;
                var stream = client.GetStream();
                // One request per connection: every answer says "Connection: close".
                Request req = ReadRequest(stream);
                if (req == null)
                    return;
                if (req.Method == null)
                {
                    WriteResponse(stream, new Response { Status = 400, ContentType = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes("Bad Request") });
                    return;
                }
                Record(req);
                Response res = Answer(req);
                WriteResponse(stream, res);
            }
            catch (Exception)
            {
                // A broken or closed connection (or Stop) ends this request; the server goes on.
            }
            finally
            {
                lock (m_Gate)
                    m_Clients.Remove(client);
                client.Close();
            }
        }

        class Request
        {
            public string Method;   // null: malformed request
            public string Target;   // path + query as sent
            public string Path;     // raw path, without query
            public string Query;    // raw query, without '?', or ""
            public byte[] Body = new byte[0];
        }

        class Response
        {
            public int Status;
            public string ContentType;
            public byte[] Body;
        }

        // ---- HTTP reading ----------------------------------------------------------------------

        static Request ReadRequest(Stream stream)
        {
            var reader = new ByteReader(stream);
            string requestLine = reader.ReadLine();
            while (requestLine != null && requestLine.Length == 0)
                requestLine = reader.ReadLine();
            if (requestLine == null)
                return null;
            string[] parts = requestLine.Split(' ');
            if (parts.Length < 2)
                return new Request();   // malformed: answered 400

            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int headerBytes = 0;
            string line;
            while ((line = reader.ReadLine()) != null && line.Length > 0)
            {
                headerBytes += line.Length;
                if (headerBytes > MaxHeaderBytes)
                    return null;
                int colon = line.IndexOf(':');
                if (colon > 0)
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            if (line == null)
                return null;

            var req = new Request { Method = parts[0].ToUpperInvariant(), Target = parts[1] };
            // Absolute form ("http://host/path?q", as sent to a proxy): keep path and query only.
            string target = req.Target;
            int scheme = target.IndexOf("://", StringComparison.Ordinal);
            if (scheme > 0 && !target.StartsWith("/", StringComparison.Ordinal))
            {
                int slash = target.IndexOf('/', scheme + 3);
                target = slash < 0 ? "/" : target.Substring(slash);
            }
            int hash = target.IndexOf('#');
            if (hash >= 0)
                target = target.Substring(0, hash);
            req.Target = target;
            int q = target.IndexOf('?');
            req.Path = q < 0 ? target : target.Substring(0, q);
            req.Query = q < 0 ? string.Empty : target.Substring(q + 1);

            string expect;
            if (headers.TryGetValue("Expect", out expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
            {
                byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                stream.Write(cont, 0, cont.Length);
            }

            string te, cl;
            if (headers.TryGetValue("Transfer-Encoding", out te) && te.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
                req.Body = reader.ReadChunked();
            else if (headers.TryGetValue("Content-Length", out cl))
            {
                long len;
                if (!long.TryParse(cl, out len) || len < 0 || len > int.MaxValue)
                    return new Request();
                req.Body = reader.ReadExactly((int)len);
            }
            return req;
        }

        /// <summary>Buffered byte reader over the socket: header lines, then the body.</summary>
        class ByteReader
        {
            readonly Stream m_Stream;
            readonly byte[] m_Buf = new byte[8192];
            int m_Pos, m_Len;

            public ByteReader(Stream stream) { m_Stream = stream; }

            bool Fill()
            {
                if (m_Pos < m_Len)
                    return true;
                m_Pos = 0;
                m_Len = m_Stream.Read(m_Buf, 0, m_Buf.Length);
                return m_Len > 0;
            }

            /// <summary>A line without its CR LF, or null at end of stream.</summary>
            public string ReadLine()
            {
                var bytes = new MemoryStream();
                while (true)
                {
                    if (!Fill())
                        return bytes.Length > 0 ? Decode(bytes) : null;
                    byte b = m_Buf[m_Pos++];
                    if (b == (byte)'\n')
                        return Decode(bytes);
                    if (b != (byte)'\r')
                        bytes.WriteByte(b);
                    if (bytes.Length > MaxHeaderBytes)
                        throw new IOException("header line too long");
                }
            }

            static string Decode(MemoryStream bytes)
            {
                return Encoding.UTF8.GetString(bytes.GetBuffer(), 0, (int)bytes.Length);
            }

            public byte[] ReadExactly(int count)
            {
                var result = new byte[count];
                int done = 0;
                while (done < count)
                {
                    if (!Fill())
                        throw new IOException("body cut short");
                    int n = Math.Min(count - done, m_Len - m_Pos);
                    Buffer.BlockCopy(m_Buf, m_Pos, result, done, n);
                    m_Pos += n;
                    done += n;
                }
                return result;
            }

            public byte[] ReadChunked()
            {
                var body = new MemoryStream();
                while (true)
                {
                    string sizeLine = ReadLine();
                    if (sizeLine == null)
                        throw new IOException("chunked body cut short");
                    int semi = sizeLine.IndexOf(';');
                    if (semi >= 0)
                        sizeLine = sizeLine.Substring(0, semi);
                    int size = Convert.ToInt32(sizeLine.Trim(), 16);
                    if (size == 0)
                    {
                        string trailer;
                        while ((trailer = ReadLine()) != null && trailer.Length > 0) { }
                        return body.ToArray();
                    }
                    byte[] chunk = ReadExactly(size);
                    body.Write(chunk, 0, chunk.Length);
                    ReadLine();
                }
            }
        }

        // ---- logging ---------------------------------------------------------------------------

        void Record(Request req)
        {
            string line = req.Method + " " + req.Target;
            if (req.Method == "POST" || req.Method == "PUT")
                line += " " + BodyText(req.Body);
            lock (Requests)
            {
                Requests.Add(line);
                var log = Log;
                if (log != null)
                {
                    try { log(line); } catch (Exception) { }
                }
            }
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

        // ---- answering -------------------------------------------------------------------------

        Response Answer(Request req)
        {
            string path = req.Path;
            if (path.Length > 1 && path.EndsWith("/", StringComparison.Ordinal))
                path = path.TrimEnd('/');

            if (path.EndsWith(BillingPath, StringComparison.Ordinal))
                return AnswerGoods(req.Query);

            string file = FindFile(path, req.Query);
            if (file == null)
                return NotFound();
            try
            {
                byte[] body;
                using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    body = new byte[fs.Length];
                    int done = 0, n;
                    while (done < body.Length && (n = fs.Read(body, done, body.Length - done)) > 0)
                        done += n;
                }
                return new Response { Status = 200, ContentType = ContentTypeOf(file), Body = body };
            }
            catch (IOException)
            {
                return NotFound();
            }
            catch (UnauthorizedAccessException)
            {
                return NotFound();
            }
        }

        Response AnswerGoods(string query)
        {
            string id = QueryValue(query, "id");
            bool paid;
            lock (m_PaidGoods)
                paid = id != null && m_PaidGoods.Contains(id);
            // PayResult {int status}: 1 bought, 2 not bought.
            string json = paid ? "{\"status\":1}" : "{\"status\":2}";
            return new Response { Status = 200, ContentType = "application/json; charset=utf-8", Body = Encoding.UTF8.GetBytes(json) };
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
            if (!IsInside(basePath))
                return null;

            if (query.Length > 0 && segments.Count > 0)
            {
                string withQuery = basePath + "@" + EscapeForFileName(query);
                if (File.Exists(withQuery))
                    return withQuery;
            }
            if (segments.Count > 0 && File.Exists(basePath))
                return basePath;
            string index = Path.Combine(basePath, "index.json");
            if (Directory.Exists(basePath) && File.Exists(index))
                return index;
            if (segments.Count > 0 && File.Exists(basePath + ".json"))
                return basePath + ".json";
            return null;
        }

        bool IsInside(string fullPath)
        {
            string root = m_DataFolder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(fullPath);
            return full == m_DataFolder || full.StartsWith(root, StringComparison.Ordinal);
        }

        /// <summary>\ / : * ? " &lt; &gt; | and control characters become %XX; all else stays.</summary>
        public static string EscapeForFileName(string query)
        {
            var sb = new StringBuilder(query.Length);
            foreach (char c in query)
            {
                if (c < ' ' || c == 0x7F || "\\/:*?\"<>|".IndexOf(c) >= 0)
                    sb.Append('%').Append(((int)c).ToString("X2"));
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        static string ContentTypeOf(string file)
        {
            // For "c@query" files the type comes from "c", never from the query.
            string name = Path.GetFileName(file);
            int at = name.IndexOf('@');
            if (at >= 0)
                name = name.Substring(0, at);
            switch (Path.GetExtension(name).ToLowerInvariant())
            {
                case "":
                case ".json": return "application/json; charset=utf-8";
                case ".txt": return "text/plain; charset=utf-8";
                case ".mp4": return "video/mp4";
                case ".mp3": return "audio/mpeg";
                case ".png": return "image/png";
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                default: return "application/octet-stream";
            }
        }

        static Response NotFound()
        {
            return new Response { Status = 404, ContentType = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes("Not Found") };
        }

        static void WriteResponse(Stream stream, Response res)
        {
            string reason = res.Status == 200 ? "OK" : res.Status == 404 ? "Not Found" : "Bad Request";
            string head = "HTTP/1.1 " + res.Status + " " + reason + "\r\n"
                + "Content-Type: " + res.ContentType + "\r\n"
                + "Content-Length: " + res.Body.Length + "\r\n"
                + "Connection: close\r\n\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(res.Body, 0, res.Body.Length);
            stream.Flush();
        }
    }
}
