// Stand-in for the Hanvon face/card terminal SDK, namespace Com.FirstSolver.Splash (vendor
// assembly not available): only the members MachineDoor calls. FaceId.Execute takes the text commands
// HanvonProcessor builds (Name(key="value" ...)) and answers Return(result="success" ...) from an
// in-memory FaceIdDevice keyed by IP; nothing goes on the network.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using DeviceSdk;

namespace Com.FirstSolver.Splash
{
    public enum FaceId_ErrorCode
    {
        Succeed = 0,
        /// <summary>
        /// The terminal refused the command (answer result="failed").
        /// </summary>
        Failed = 1,
        /// <summary>
        /// The terminal does not know the command.
        /// </summary>
        UnknownCommand = 2
    }

    /// <summary>
    /// One key="value" pair of a command or answer.
    /// </summary>
    public class FaceId_Item
    {
        private static readonly Regex pair = new Regex("(\\w+)=\"([^\"]*)\"");

        public string Name { get; set; }
        public string Value { get; set; }

        public static FaceId_Item[] GetAllItems(string text)
        {
            return pair.Matches(text ?? "").Cast<Match>().Select(m => new FaceId_Item { Name = m.Groups[1].Value, Value = m.Groups[2].Value }).ToArray();
        }

        /// <summary>
        /// The value of the first pair with the key, or null.
        /// </summary>
        public static string GetKeyValue(string text, string key)
        {
            return GetAllItems(text).Where(x => x.Name == key).Select(x => x.Value).FirstOrDefault();
        }

        public override string ToString()
        {
            return Name + "=\"" + Value + "\"";
        }
    }

    /// <summary>
    /// A Hanvon terminal: employees (id first, then the other fields as set), swipes (Card = the
    /// employee id) and clock. Key: the IP.
    /// </summary>
    public class FaceIdDevice : StandInDevice<FaceIdDevice>
    {
        public Dictionary<string, List<FaceId_Item>> Employees { get; } = new Dictionary<string, List<FaceId_Item>>();

        /// <summary>
        /// Stores an employee as SetEmployee(id="…" name="…") would.
        /// </summary>
        public void AddEmployee(string id, string name)
        {
            lock (this)
            {
                Employees[id] = new List<FaceId_Item> { new FaceId_Item { Name = "id", Value = id }, new FaceId_Item { Name = "name", Value = name } };
            }
        }

        /// <summary>
        /// An employee recognised at the terminal; valid when the id is stored.
        /// </summary>
        public StandInSwipe AddRecord(long id, DateTime? time = null)
        {
            bool valid;
            lock (this)
            {
                valid = Employees.ContainsKey(id.ToString(CultureInfo.InvariantCulture));
            }
            return Log(id, true, valid, 1, time);
        }

        internal FaceId_ErrorCode Run(string name, FaceId_Item[] args, out string answer)
        {
            Func<string, string> arg = key => args.Where(x => x.Name == key).Select(x => x.Value).FirstOrDefault();
            var reply = new StringBuilder("Return(result=\"success\"");
            FaceId_ErrorCode code = FaceId_ErrorCode.Succeed;
            DateTime start, end;
            lock (this)
            {
                switch (name)
                {
                    case "GetEmployeeID":
                        reply.Append(" total=\"" + Employees.Count + "\"");
                        foreach (string id in Employees.Keys) reply.Append(" id=\"" + id + "\"");
                        break;
                    case "GetEmployee":
                        List<FaceId_Item> fields;
                        if (!Employees.TryGetValue(arg("id") ?? "", out fields)) code = FaceId_ErrorCode.Failed;
                        else reply.Append(" " + string.Join(" ", fields));
                        break;
                    case "SetEmployee":
                        string newId = arg("id");
                        if (string.IsNullOrEmpty(newId)) code = FaceId_ErrorCode.Failed;
                        else Employees[newId] = args.Where(x => x.Name == "id").Take(1).Concat(args.Where(x => x.Name != "id")).ToList();
                        break;
                    case "DeleteEmployee":
                        if (!Employees.Remove(arg("id") ?? "")) code = FaceId_ErrorCode.Failed;
                        break;
                    case "DeleteAllEmployee":
                        Employees.Clear();
                        break;
                    case "GetRecord":
                        start = DateTime.MinValue;
                        if (!TryTime(arg("end_time"), out end) || (arg("start_time") != null && !TryTime(arg("start_time"), out start))) code = FaceId_ErrorCode.Failed;
                        else
                        {
                            DateTime from = start;
                            var found = Swipes.Where(s => s.Time >= from && s.Time <= end).ToList();
                            reply.Append(" total=\"" + found.Count + "\"\r\n");
                            foreach (var s in found) reply.Append("time=\"" + s.Time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "\" id=\"" + s.Card + "\"\r\n");
                        }
                        break;
                    case "DeleteBeforeRecord":
                        if (!TryTime(arg("start_time"), out start)) code = FaceId_ErrorCode.Failed;
                        else Swipes.RemoveAll(s => s.Time < start.Date);
                        break;
                    case "SetDateTime":
                        if (!TryTime(arg("date") + " " + arg("time"), out start)) code = FaceId_ErrorCode.Failed;
                        else Clock = start;
                        break;
                    default:
                        code = FaceId_ErrorCode.UnknownCommand;
                        break;
                }
            }
            answer = code == FaceId_ErrorCode.Succeed ? reply.Append(")").ToString() : "Return(result=\"failed\" command=\"" + name + "\")";
            return code;
        }

        private static bool TryTime(string text, out DateTime value)
        {
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out value);
        }
    }

    /// <summary>
    /// A connection to a terminal: the constructor connects (SocketException when no terminal has
    /// the IP), Execute runs one command.
    /// </summary>
    public class FaceId : IDisposable
    {
        private static readonly Regex command = new Regex("^\\s*(\\w+)\\s*\\((.*)\\)\\s*$", RegexOptions.Singleline);
        private FaceIdDevice device;

        public FaceId(string ip, int port)
        {
            device = FaceIdDevice.Find(ip);
            if (device == null)
            {
                throw new SocketException((int)SocketError.ConnectionRefused);
            }
        }

        public string SecretKey { get; set; }

        public FaceId_ErrorCode Execute(string cmd, out string answer, int codePage)
        {
            if (device == null)
            {
                throw new ObjectDisposedException(nameof(FaceId));
            }
            Match m = command.Match(cmd ?? "");
            if (!m.Success)
            {
                answer = "Return(result=\"failed\")";
                return FaceId_ErrorCode.UnknownCommand;
            }
            return device.Run(m.Groups[1].Value, FaceId_Item.GetAllItems(m.Groups[2].Value), out answer);
        }

        public void Dispose()
        {
            device = null;
        }
    }
}
