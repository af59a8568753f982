// Stand-in for the WG3000 access-controller SDK, namespace WG3000_COMM.Core (vendor assembly not
// available): only the members MachineDoor calls. Controllers are in-memory WgDevice objects keyed by
// serial; nothing goes on the network.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using DeviceSdk;

namespace WG3000_COMM.Core
{
    /// <summary>
    /// Raised by wgWatchingService with one text message per controller event.
    /// </summary>
    public delegate void OnEventHandler(string message);

    /// <summary>
    /// A WG controller: the privilege table of the last upload, swipes and clock. Key: the serial.
    /// </summary>
    public class WgDevice : StandInDevice<WgDevice>
    {
        public static WgDevice Get(int sn)
        {
            return Get(sn.ToString(CultureInfo.InvariantCulture));
        }

        internal static WgDevice Find(int sn)
        {
            return Find(sn.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Number of swipes handed over by GetSwipeRecords so far (numbers their f_Index).
        /// </summary>
        internal int Read;

        /// <summary>
        /// Copy of the rows of the last UploadIP (columns as uploaded), null before any upload.
        /// </summary>
        public DataTable Privileges { get; internal set; }

        public List<uint> Cards
        {
            get
            {
                lock (this)
                {
                    return Privileges == null ? new List<uint>() : Privileges.Rows.Cast<DataRow>().Select(r => Convert.ToUInt32(r["f_CardNO"])).ToList();
                }
            }
        }

        /// <summary>
        /// A card swiped at a door (1-4). It passes when a privilege row has the card, the date lies
        /// in f_BeginYMD..f_EndYMD and the door's f_ControlSegID is not 0 (eventCategory 0);
        /// otherwise eventCategory is 1. The swipe is logged and every running wgWatchingService
        /// gets its message.
        /// </summary>
        public StandInSwipe Swipe(uint card, bool enterIn, int door = 1)
        {
            DateTime now = Clock;
            bool valid;
            lock (this)
            {
                valid = Privileges != null && Privileges.Rows.Cast<DataRow>().Any(r =>
                    Convert.ToUInt32(r["f_CardNO"]) == card
                    && Convert.ToDateTime(r["f_BeginYMD"]).Date <= now.Date
                    && Convert.ToDateTime(r["f_EndYMD"]).Date >= now.Date
                    && Convert.ToByte(r["f_ControlSegID" + door]) != 0);
            }
            StandInSwipe swipe = Log(card, enterIn, valid, door, now);
            wgWatchingService.Deliver(wgMjControllerSwipeRecord.ToMessage(int.Parse(Key, CultureInfo.InvariantCulture), card, enterIn, valid ? 0 : 1));
            return swipe;
        }
    }

    /// <summary>
    /// Addresses one controller by serial (an empty IP means search by serial).
    /// </summary>
    public class wgMjController
    {
        public int ControllerSN { get; set; }
        public string IP { get; set; }
        public int PORT { get; set; }

        /// <summary>
        /// Sets the controller clock. Returns 1, or -1 when no controller has the serial.
        /// </summary>
        public int AdjustTimeIP(DateTime time)
        {
            WgDevice device = WgDevice.Find(ControllerSN);
            if (device == null)
            {
                return -1;
            }
            device.Clock = time;
            return 1;
        }
    }

    /// <summary>
    /// Reads a controller's swipe records into a table the caller has made.
    /// </summary>
    public class wgMjControllerSwipeOperate : IDisposable
    {
        /// <summary>
        /// Resets the object before a read; the stand-in's object holds no state to reset.
        /// </summary>
        public void Clear()
        {
        }

        /// <summary>
        /// Hands over the swipes the controller logged since the last call, oldest first, as rows of
        /// records (the caller's columns f_Index, f_ReadDate, f_CardNO, f_DoorNO, f_InOut, f_ReaderNO,
        /// f_EventCategory (0 = passed), f_ReasonNo, f_ControllerSN, f_RecordAll: the watch message of the
        /// swipe) and forgets them. Returns the number of rows, or -1 when no controller has the serial.
        /// </summary>
        public int GetSwipeRecords(int controllerSN, string ip, int port, ref DataTable records)
        {
            WgDevice device = WgDevice.Find(controllerSN);
            if (device == null)
            {
                return -1;
            }
            StandInSwipe[] swipes;
            int first;
            lock (device)
            {
                swipes = device.Swipes.ToArray();
                device.Swipes.Clear();
                first = device.Read + 1;
                device.Read += swipes.Length;
            }
            foreach (var swipe in swipes)
            {
                DataRow row = records.NewRow();
                row["f_Index"] = first++;
                row["f_ReadDate"] = swipe.Time;
                row["f_CardNO"] = (uint)swipe.Card;
                row["f_DoorNO"] = swipe.Door;
                row["f_InOut"] = swipe.EnterIn ? 1 : 0;
                row["f_ReaderNO"] = swipe.Door;
                row["f_EventCategory"] = swipe.Valid ? 0 : 1;
                row["f_ReasonNo"] = swipe.Valid ? 1 : 2;
                row["f_ControllerSN"] = controllerSN;
                row["f_RecordAll"] = wgMjControllerSwipeRecord.ToMessage(controllerSN, (uint)swipe.Card, swipe.EnterIn, swipe.Valid ? 0 : 1);
                records.Rows.Add(row);
            }
            return swipes.Length;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Uploads a whole privilege table to a controller.
    /// </summary>
    public class wgMjControllerPrivilege : IDisposable
    {
        private bool allowed;

        public void AllowUpload()
        {
            allowed = true;
        }

        /// <summary>
        /// Replaces the controller's privileges with the rows of the table and returns the number
        /// of rows; -200 when f_CardNO is not strictly ascending (nothing is stored); -1 when
        /// AllowUpload was not called or no controller has the serial.
        /// </summary>
        public int UploadIP(int sn, string ip, int port, string doorName, DataTable privileges)
        {
            WgDevice device = WgDevice.Find(sn);
            if (!allowed || device == null)
            {
                return -1;
            }
            uint last = 0;
            for (int i = 0; i < privileges.Rows.Count; i++)
            {
                uint card = Convert.ToUInt32(privileges.Rows[i]["f_CardNO"]);
                if (i > 0 && card <= last)
                {
                    return -200;
                }
                last = card;
            }
            lock (device)
            {
                device.Privileges = privileges.Copy();
            }
            return privileges.Rows.Count;
        }

        public void Dispose()
        {
            allowed = false;
        }
    }

    /// <summary>
    /// Listens for controller events. It runs from the first time WatchingController is set until
    /// StopWatch, and passes every controller's swipe to EventHandler (the listener filters).
    /// </summary>
    public class wgWatchingService
    {
        private static readonly List<wgWatchingService> running = new List<wgWatchingService>();

        public event OnEventHandler EventHandler;

        private Dictionary<int, wgMjController> watchingController;

        public Dictionary<int, wgMjController> WatchingController
        {
            get { return watchingController; }
            set
            {
                watchingController = value;
                lock (running)
                {
                    if (!running.Contains(this))
                    {
                        running.Add(this);
                    }
                }
            }
        }

        public void StopWatch()
        {
            lock (running)
            {
                running.Remove(this);
            }
        }

        internal static void Deliver(string message)
        {
            wgWatchingService[] services;
            lock (running)
            {
                services = running.ToArray();
            }
            foreach (var service in services)
            {
                service.EventHandler?.Invoke(message);
            }
        }
    }

    /// <summary>
    /// A swipe parsed from a watch message "WGSWIPE sn card in(1|0) category". Any other message
    /// leaves ControllerSN 0.
    /// </summary>
    public class wgMjControllerSwipeRecord
    {
        public uint ControllerSN { get; private set; }
        public uint CardID { get; private set; }
        public bool IsEnterIn { get; private set; }
        /// <summary>
        /// 0 = the card passed; otherwise refused.
        /// </summary>
        public int eventCategory { get; private set; }

        public wgMjControllerSwipeRecord(string message)
        {
            string[] parts = (message ?? "").Split(' ');
            uint sn, card;
            int category;
            if (parts.Length == 5 && parts[0] == "WGSWIPE" && uint.TryParse(parts[1], out sn) && uint.TryParse(parts[2], out card)
                && (parts[3] == "1" || parts[3] == "0") && int.TryParse(parts[4], out category))
            {
                ControllerSN = sn;
                CardID = card;
                IsEnterIn = parts[3] == "1";
                eventCategory = category;
            }
        }

        internal static string ToMessage(int sn, uint card, bool enterIn, int category)
        {
            return string.Format(CultureInfo.InvariantCulture, "WGSWIPE {0} {1} {2} {3}", sn, card, enterIn ? 1 : 0, category);
        }
    }
}
