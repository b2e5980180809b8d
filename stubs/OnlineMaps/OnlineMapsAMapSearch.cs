// Stand-in for the Online Maps plug-in's AMap place search (OnlineMapsAMapSearch, OnlineMapsAMapSearchResult): the HTTP request goes to STUB_SERVER (never to AMap itself); the JSON answer is parsed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class OnlineMapsAMapSearch
{
    const string Endpoint = "https://restapi.amap.com/v3/place/";
    static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

    /// <summary>Called at the start of the frame after Find with the answer's text (HTTP 2xx only).</summary>
    public event Action<string> OnComplete;
    /// <summary>Called instead when the request fails (no STUB_SERVER, no answer, or an HTTP error).</summary>
    public event Action<OnlineMapsAMapSearch> OnFailed;

    /// <summary>The URL as the plug-in builds it.</summary>
    public string url { get; }
    public string response { get; private set; }
    public bool isDone { get; private set; }

    public abstract class Params
    {
        public string key;
        public int? offset;
        public int? page;
        /// <summary>"base" or "all".</summary>
        public string extensions;
        protected abstract string typePath { get; }
        protected Params(string key) { this.key = key; }
        internal string Url()
        {
            var b = new StringBuilder(Endpoint).Append(typePath).Append("?key=").Append(Uri.EscapeDataString(key ?? "")).Append("&output=json");
            AddParams(b);
            if (offset.HasValue) b.Append("&offset=").Append(offset.Value.ToString(CultureInfo.InvariantCulture));
            if (page.HasValue) b.Append("&page=").Append(page.Value.ToString(CultureInfo.InvariantCulture));
            if (!string.IsNullOrEmpty(extensions)) b.Append("&extensions=").Append(Uri.EscapeDataString(extensions));
            return b.ToString();
        }
        protected abstract void AddParams(StringBuilder b);
        protected static void Add(StringBuilder b, string name, string value) { if (!string.IsNullOrEmpty(value)) b.Append('&').Append(name).Append('=').Append(Uri.EscapeDataString(value)); }
    }

    /// <summary>Keyword search (place/text).</summary>
    public class TextParams : Params
    {
        public string keywords;
        public string types;
        public string city;
        public bool? citylimit;
        public TextParams(string key) : base(key) { }
        protected override string typePath => "text";
        protected override void AddParams(StringBuilder b)
        {
            Add(b, "keywords", keywords);
            Add(b, "types", types);
            Add(b, "city", city);
            if (citylimit.HasValue) Add(b, "citylimit", citylimit.Value ? "true" : "false");
        }
    }

    OnlineMapsAMapSearch(Params p)
    {
        url = p.Url();
        string target = Redirect(url);
        Task<HttpResponseMessage> request = target == null ? null : s_Http.GetAsync(target);
        if (target == null) StubEngine.Report("[OnlineMaps] AMap search not sent (STUB_SERVER is not set): " + url);
        // The answer is handed over at the start of the next frame, after the caller has subscribed.
        StubEngine.FrameStartActions.Add(() => Finish(request, target));
    }

    /// <summary>Starts a keyword search.</summary>
    public static OnlineMapsAMapSearch Find(TextParams p) => new OnlineMapsAMapSearch(p);

    void Finish(Task<HttpResponseMessage> request, string target)
    {
        isDone = true;
        if (request == null) { OnFailed?.Invoke(this); return; }
        int code = 0;
        try
        {
            HttpResponseMessage answer = request.GetAwaiter().GetResult();
            code = (int)answer.StatusCode;
            if (answer.IsSuccessStatusCode) response = answer.Content.ReadAsStringAsync().GetAwaiter().GetResult();
        }
        catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException) { }
        StubEngine.Report("[OnlineMaps] GET " + target + " -> " + code);
        if (response != null) OnComplete?.Invoke(response);
        else OnFailed?.Invoke(this);
    }

    /// <summary>The URL with its scheme, host and port replaced by STUB_SERVER; null when STUB_SERVER is not set.</summary>
    static string Redirect(string address)
    {
        string server = Environment.GetEnvironmentVariable("STUB_SERVER");
        if (string.IsNullOrEmpty(server)) return null;
        int scheme = address.IndexOf("://", StringComparison.Ordinal);
        int rest = address.IndexOfAny(new[] { '/', '?', '#' }, scheme + 3);
        string tail = rest < 0 ? "/" : address.Substring(rest);
        if (tail[0] != '/') tail = "/" + tail;
        return server.TrimEnd('/') + tail;
    }

    /// <summary>The parsed answer; null when it is not a JSON object.</summary>
    public static OnlineMapsAMapSearchResult GetResult(string response)
    {
        JObject json;
        try { json = JObject.Parse(response); }
        catch (Exception) { return null; }
        var result = new OnlineMapsAMapSearchResult
        {
            status = ToInt(json["status"]),
            info = Text(json["info"]),
            infocode = Text(json["infocode"]),
            count = ToInt(json["count"])
        };
        var pois = new List<OnlineMapsAMapSearchResult.POI>();
        if (json["pois"] is JArray arr)
            foreach (JToken t in arr)
                if (t is JObject o)
                    pois.Add(new OnlineMapsAMapSearchResult.POI
                    {
                        id = Text(o["id"]), name = Text(o["name"]), type = Text(o["type"]), typecode = Text(o["typecode"]),
                        address = Text(o["address"]), location = Text(o["location"]), tel = Text(o["tel"]),
                        pname = Text(o["pname"]), cityname = Text(o["cityname"]), adname = Text(o["adname"])
                    });
        result.pois = pois.ToArray();
        return result;
    }

    /// <summary>AMap sends empty values as [] and numbers as strings.</summary>
    static string Text(JToken t) => t == null || t.Type == JTokenType.Null || t is JArray a && a.Count == 0 ? null : t is JValue v ? Convert.ToString(v.Value, CultureInfo.InvariantCulture) : t.ToString();
    static int ToInt(JToken t) => int.TryParse(Text(t), NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : 0;
}

public class OnlineMapsAMapSearchResult
{
    /// <summary>1 = success, 0 = failure.</summary>
    public int status;
    public string info;
    public string infocode;
    public int count;
    public POI[] pois = new POI[0];

    public class POI
    {
        public string id;
        public string name;
        public string type;
        public string typecode;
        public string address;
        /// <summary>"lng,lat".</summary>
        public string location;
        public string tel;
        public string pname;
        public string cityname;
        public string adname;

        /// <summary>Reads location ("lng,lat"); false (and zeros) when it is missing or malformed.</summary>
        public bool GetLocation(out double lng, out double lat)
        {
            lng = lat = 0;
            string[] parts = location?.Split(',');
            return parts != null && parts.Length == 2
                && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lng)
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lat);
        }
    }
}
