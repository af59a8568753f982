// Stand-in for the cloud labour platform's OpenAPI: the one HTTP endpoint that MgtService's
// OpenAPI/APIHelper posts to (GlobalData.CloudUrl, i.e. the LaborCloudUrl appSetting).
// Written from the callers in MgtService (APIHelper, SignHelper, ResponseInfo, APIManageService):
// a form POST of appid/data/format/method/nonce/timestamp/version/sign, answered with
// {"code","message","data"}. It checks the sign as SignHelper builds it, keeps what is
// uploaded (by DataID, or the key the client flags by) and answers the Get* downloads from
// the rows it holds: rows put in by a test, a data file, or nothing. No fixed answers.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SYNEVAN.Labor.Stubs
{
    /// <summary>
    /// The cloud labour platform on 127.0.0.1, serving one project (appid = ProjectCode, secret = SecretKey).
    /// </summary>
    public class CloudPlatform : IDisposable
    {
        private enum Kind { List, Paged, Master, Verify, Upload, Image }

        /// <summary>Every method name MgtService posts, with the reply shape its caller reads.</summary>
        private static readonly Dictionary<string, Kind> Methods = new Dictionary<string, Kind>(StringComparer.OrdinalIgnoreCase)
        {
            ["Project.GetProjectMaster"] = Kind.Master,
            ["Project.VerifyProject"] = Kind.Verify,
            ["Common.GetWorkerInfoList"] = Kind.Paged,
            ["Common.GetWorkerBlackList"] = Kind.Paged,
            ["Common.GetWorkTypeDictList"] = Kind.List,
            ["Common.GetCommonDictTypeList"] = Kind.List,
            ["Common.GetCommonDictList"] = Kind.List,
            ["Common.GetAreaList"] = Kind.List,
            ["Project.GetContractorProjectConfig"] = Kind.List,
            ["Project.GetSubcontractorList"] = Kind.List,
            ["Project.GetProjectPayRoll"] = Kind.List,
            ["Project.GetProjectPayRollDetail"] = Kind.List,
            ["Project.GetTeamMaster"] = Kind.List,
            ["Project.GetTeamMember"] = Kind.List,
            ["Project.GetProjectTraining"] = Kind.List,
            ["Project.GetWorkerBadRecord"] = Kind.List,
            ["Project.GetWorkerGoodRecords"] = Kind.List,
            ["Project.GetTeamBadRecords"] = Kind.List,
            ["Project.GetTeamGoodRecords"] = Kind.List,
            ["Project.GetCancelCardRecords"] = Kind.List,
            ["Project.GetProjectSubContractorService"] = Kind.List,
            ["Project.GetProjectService"] = Kind.List,
            ["Project.UploadWorkerHeadImage"] = Kind.Image,
            ["Project.UploadPayRoll"] = Kind.Upload,
            ["Project.UploadPayRollDetail"] = Kind.Upload,
            ["Project.UploadProjectTraining"] = Kind.Upload,
            ["Project.UploadTeamBadRecords"] = Kind.Upload,
            ["Project.UploadTeamGoodRecords"] = Kind.Upload,
            ["Project.UploadTeamMaster"] = Kind.Upload,
            ["Project.UploadTeamMember"] = Kind.Upload,
            ["Project.UploadTeamReview"] = Kind.Upload,
            ["Project.UploadWorkerAttendance"] = Kind.Upload,
            ["Project.UploadWorkerLastAttendance"] = Kind.Upload,
            ["Project.UploadWorkerBadRecords"] = Kind.Upload,
            ["Project.UploadWorkerBlackList"] = Kind.Upload,
            ["Project.UploadWorkerCredentials"] = Kind.Upload,
            ["Project.UploadWorkerGoodRecords"] = Kind.Upload,
            ["Project.UploadWorkerProjectInfo"] = Kind.Upload,
            ["Project.UploadWorkerReview"] = Kind.Upload,
            ["Project.UploadCancelCardRecords"] = Kind.Upload,
            ["Project.UploadProjectSetting"] = Kind.Upload,
        };

        /// <summary>
        /// The fields a held row is known by (the client's own upsert or flag key); a row with the same key
        /// replaces the old one, a row without it is added. Every other method keys by DataID.
        /// </summary>
        private static readonly Dictionary<string, string[]> Keys = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            ["Project.GetProjectMaster"] = new[] { "ProjectCode" },
            ["Common.GetWorkTypeDictList"] = new[] { "WorkTypeCode" },
            ["Common.GetCommonDictTypeList"] = new[] { "DictTypeKey" },
            ["Common.GetCommonDictList"] = new[] { "SysNo" },
            ["Common.GetAreaList"] = new[] { "Code" },
            ["Project.GetContractorProjectConfig"] = new[] { "Key" },
            ["Project.GetSubcontractorList"] = new[] { "SysNo" },
            ["Project.GetProjectPayRoll"] = new[] { "SysNo" },
            ["Project.GetProjectPayRollDetail"] = new[] { "SysNo" },
            ["Project.GetProjectService"] = new[] { "SysNo" },
            ["Project.GetProjectSubContractorService"] = new[] { "ProjectSysNo", "SubContractorSysNo" },
            ["Common.GetWorkerInfoList"] = new[] { "ProjectWorkerInfo.IDCardType", "ProjectWorkerInfo.IDCardNumber" },
            ["Project.UploadWorkerProjectInfo"] = new[] { "IDCardType", "IDCardNumber" },
            ["Project.UploadWorkerLastAttendance"] = new[] { "WorkerSysNo", "CheckType" },
            ["Project.UploadProjectSetting"] = new[] { "ProjectCode" },
            ["Project.UploadWorkerHeadImage"] = new[] { "FilePath" },
        };

        private readonly Dictionary<string, List<JObject>> held = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);
        private HttpListener listener;

        public int Port { get; }
        public string AppId { get; }
        public string Secret { get; }
        /// <summary>The address to put in LaborCloudUrl.</summary>
        public string Url => "http://127.0.0.1:" + Port + "/";
        /// <summary>Called with one line per answered request (method and code).</summary>
        public Action<string> Log { get; set; }

        /// <param name="port">0 picks a free port.</param>
        /// <param name="appId">the project code the client sends as appid.</param>
        /// <param name="secret">the project's SecretKey, which the client signs with.</param>
        /// <param name="dataFile">optional JSON file of rows to serve, see <see cref="Load"/>.</param>
        public CloudPlatform(int port, string appId, string secret, string dataFile = null)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            AppId = appId;
            Secret = secret;
            if (!string.IsNullOrEmpty(dataFile)) Load(dataFile);
        }

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            if (listener != null && listener.IsListening) listener.Close();
        }

        public void Dispose() => Stop();

        /// <summary>
        /// Loads rows keyed by method name: {"Project.GetTeamMaster":[{...},...], "Project.GetProjectMaster":{...}}.
        /// </summary>
        public void Load(string dataFile)
        {
            var root = Parse(File.ReadAllText(dataFile, Encoding.UTF8)) as JObject
                ?? throw new InvalidDataException(dataFile + ": not a JSON object");
            foreach (var p in root.Properties())
            {
                foreach (var row in p.Value is JArray a ? (IEnumerable<JToken>)a : new[] { p.Value })
                    Put(p.Name, row);
            }
        }

        /// <summary>Holds a row for a method (a JObject, or any object turned into one).</summary>
        public void Put(string method, object row)
        {
            Kind kind;
            if (!Methods.TryGetValue(method, out kind)) throw new ArgumentException("unknown method " + method);
            var o = row is JObject j ? (JObject)j.DeepClone() : JObject.FromObject(row);
            if (kind == Kind.List || kind == Kind.Paged)
            {
                // The platform stamps a row it holds with no time of its own.
                var holder = Holder(method, o);
                if (holder != null && TimeOf(holder["EditDate"]) == null && TimeOf(holder["InDate"]) == null)
                    holder["InDate"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
            }
            Keep(method, o);
        }

        /// <summary>The rows held for a method: what the client uploaded, or what was put for a download.</summary>
        public IList<JObject> Uploaded(string method)
        {
            lock (held)
            {
                List<JObject> list;
                return held.TryGetValue(method, out list) ? list.Select(r => (JObject)r.DeepClone()).ToList() : new List<JObject>();
            }
        }

        /// <summary>The bytes of an image uploaded through Project.UploadWorkerHeadImage, by the FilePath returned; null if none.</summary>
        public byte[] UploadedFile(string filePath)
        {
            var row = Uploaded("Project.UploadWorkerHeadImage").FirstOrDefault(r => (string)r["FilePath"] == filePath);
            return row == null ? null : Convert.FromBase64String((string)row["FileContent"]);
        }

        /// <summary>md5 over the lower-cased "appid=..&amp;data=..&amp;..&amp;version=..&amp;appsecret=..", as the client signs.</summary>
        public static string Sign(NameValueCollection f, string secret)
        {
            string s = "appid=" + f["appid"] + "&data=" + f["data"] + "&format=" + f["format"] + "&method=" + f["method"]
                + "&nonce=" + f["nonce"] + "&timestamp=" + f["timestamp"] + "&version=" + f["version"] + "&appsecret=" + secret;
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(s.ToLower())).Select(b => b.ToString("x2")));
            }
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; } // closed
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            JObject reply;
            string method = null;
            try
            {
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                var form = new NameValueCollection(ctx.Request.QueryString);
                // Parsed here, not by System.Web's HttpUtility: under Mono that swaps the process's
                // ConfigurationManager for the web one, and the client then reads no appSettings.
                foreach (var pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = pair.IndexOf('=');
                    form.Add(WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq)), eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1)));
                }
                method = form["method"];
                reply = Answer(form);
            }
            catch (Exception ex)
            {
                reply = Reply("500", ex.GetType().Name + ": " + ex.Message, null);
            }
            Log?.Invoke(method + " -> " + reply["code"] + " " + reply["message"]);
            try
            {
                var bytes = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception) { } // the client has gone
        }

        private JObject Answer(NameValueCollection f)
        {
            if (f["appid"] != AppId) return Reply("1001", "unknown appid: " + f["appid"], null);
            if (!string.Equals(f["sign"], Sign(f, Secret), StringComparison.OrdinalIgnoreCase)) return Reply("1002", "sign error", null);
            Kind kind;
            string method = f["method"];
            if (method == null || !Methods.TryGetValue(method, out kind)) return Reply("1003", "unknown method: " + method, null);
            var req = string.IsNullOrEmpty(f["data"]) ? new JObject() : Parse(f["data"]);

            switch (kind)
            {
                case Kind.Master:
                {
                    var code = (string)req["ProjectCode"];
                    var row = Uploaded(method).FirstOrDefault(r => (string)r["ProjectCode"] == code);
                    if (row == null) return Reply("1005", "project not found: " + code, null);
                    // The platform gives back the key it signs with, which the client then stores.
                    if (code == AppId) row["SecretKey"] = Secret;
                    return Reply("0", "", row);
                }
                case Kind.Verify:
                {
                    var code = (string)req["ProjectCode"];
                    bool known = code == AppId || Uploaded("Project.GetProjectMaster").Any(r => (string)r["ProjectCode"] == code);
                    return known ? Reply("0", "", null) : Reply("1005", "project not found: " + code, null);
                }
                case Kind.List:
                case Kind.Paged:
                {
                    DateTime since = DateTime.MinValue;
                    var ts = (string)req["TimeStamp"];
                    if (!string.IsNullOrEmpty(ts)
                        && !DateTime.TryParse(ts, CultureInfo.CurrentCulture, DateTimeStyles.None, out since)
                        && !DateTime.TryParse(ts, CultureInfo.InvariantCulture, DateTimeStyles.None, out since))
                        return Reply("1004", "bad TimeStamp: " + ts, null);
                    var rows = Uploaded(method)
                        .Select(r => new { r, t = RowTime(method, r) })
                        .Where(x => x.t >= since)
                        .OrderBy(x => x.t)
                        .Select(x => x.r).ToList();
                    if (kind == Kind.List) return Reply("0", "", new JArray(rows));
                    int pageIndex = (int)req["PageIndex"], pageSize = (int)req["PageSize"];
                    return Reply("0", "", new JObject
                    {
                        ["recordsTotal"] = rows.Count,
                        ["PageIndex"] = pageIndex,
                        ["PageSize"] = pageSize,
                        ["data"] = new JArray(rows.Skip(pageIndex * pageSize).Take(pageSize)),
                    });
                }
                case Kind.Image:
                {
                    var content = (string)req["FileContent"];
                    Convert.FromBase64String(content ?? throw new ArgumentException("FileContent missing"));
                    var path = "/upload/" + (string)req["FileType"] + "/" + Guid.NewGuid().ToString("N") + "/" + (string)req["FileName"];
                    Keep(method, new JObject { ["FileName"] = req["FileName"], ["FileType"] = req["FileType"], ["FileContent"] = content, ["FilePath"] = path });
                    return Reply("0", "", new JObject { ["FilePath"] = path });
                }
                default:
                    // Upload: one entity, or an array of them (attendance, last attendance).
                    foreach (var row in req is JArray a ? (IEnumerable<JToken>)a : new[] { req })
                        Keep(method, row as JObject ?? throw new ArgumentException("not an object: " + row));
                    return Reply("0", "", null);
            }
        }

        private void Keep(string method, JObject row)
        {
            string[] fields;
            if (!Keys.TryGetValue(method, out fields)) fields = new[] { "DataID" };
            var values = fields.Select(p => (string)row.SelectToken(p)).ToList();
            string key = values.Any(string.IsNullOrEmpty) ? null : string.Join("|", values);
            lock (held)
            {
                List<JObject> list;
                if (!held.TryGetValue(method, out list)) held[method] = list = new List<JObject>();
                int i = key == null ? -1 : list.FindIndex(r => string.Join("|", fields.Select(p => (string)r.SelectToken(p))) == key);
                if (i >= 0) list[i] = row;
                else list.Add(row);
            }
        }

        /// <summary>The object carrying a row's EditDate/InDate: the worker inside a full worker info, else the row.</summary>
        private static JObject Holder(string method, JObject row) =>
            string.Equals(method, "Common.GetWorkerInfoList", StringComparison.OrdinalIgnoreCase) ? row["ProjectWorkerInfo"] as JObject : row;

        /// <summary>EditDate ?? InDate, as the client moves its watermark.</summary>
        private static DateTime RowTime(string method, JObject row)
        {
            var h = Holder(method, row);
            return h == null ? DateTime.MinValue : TimeOf(h["EditDate"]) ?? TimeOf(h["InDate"]) ?? DateTime.MinValue;
        }

        private static DateTime? TimeOf(JToken t)
        {
            if (t == null || t.Type == JTokenType.Null) return null;
            if (t.Type == JTokenType.Date) return (DateTime)t;
            DateTime d;
            return DateTime.TryParse((string)t, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : (DateTime?)null;
        }

        /// <summary>Dates stay the strings they came as, so rows go back as they were put.</summary>
        private static JToken Parse(string json) =>
            JsonConvert.DeserializeObject<JToken>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });

        private static JObject Reply(string code, string message, JToken data)
        {
            var r = new JObject { ["code"] = code, ["message"] = message };
            if (data != null) r["data"] = data;
            return r;
        }
    }
}
