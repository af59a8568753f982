// Stand-in for the Fucong ZJT-100 gate SDK, class fuconginto.FCinfo (vendor assembly not
// available): only the members MachineDoor calls. Every call takes the gate IP and answers in text that
// contains 成功 on success. Gates are in-memory FcDevice objects keyed by IP; nothing goes on the
// network.
using System;
using System.Collections.Generic;
using System.Globalization;
using DeviceSdk;

namespace fuconginto
{
    /// <summary>
    /// A ZJT-100 gate: permitted cards with their expiry, swipes, read position and clock. Key: the
    /// IP.
    /// </summary>
    public class FcDevice : StandInDevice<FcDevice>
    {
        public Dictionary<long, DateTime> Cards { get; } = new Dictionary<long, DateTime>();

        /// <summary>
        /// Number of swipes already handed out by startcontrol.
        /// </summary>
        public int ReadPosition { get; internal set; }

        /// <summary>
        /// A card swiped at the gate: it has a permission (有) when stored and not expired at the
        /// swipe time. startcontrol hands it out on a later call.
        /// </summary>
        public StandInSwipe Swipe(long card, bool enterIn, DateTime? time = null)
        {
            DateTime at = time ?? Clock;
            DateTime expiry;
            bool valid;
            lock (this)
            {
                valid = Cards.TryGetValue(card, out expiry) && expiry >= at;
            }
            return Log(card, enterIn, valid, 1, at);
        }
    }

    public class FCinfo
    {
        private const string Unreachable = "连接失败";

        /// <summary>
        /// Clears all permissions of the gate.
        /// </summary>
        public string resetpower(string ip)
        {
            FcDevice device = FcDevice.Find(ip);
            if (device == null) return Unreachable;
            lock (device)
            {
                device.Cards.Clear();
            }
            return "清除权限成功";
        }

        /// <summary>
        /// Adds permissions for the cards, valid until expiry ("yyyy-MM-dd HH:mm:ss"); nothing is
        /// stored when the expiry or a card number does not parse.
        /// </summary>
        public string postpowers(string ip, string[] cards, string expiry)
        {
            FcDevice device = FcDevice.Find(ip);
            if (device == null) return Unreachable;
            DateTime until;
            if (!DateTime.TryParse(expiry, CultureInfo.InvariantCulture, DateTimeStyles.None, out until)) return "有效期错误";
            var numbers = new List<long>();
            foreach (string card in cards)
            {
                long no;
                if (!long.TryParse(card, out no)) return "卡号错误：" + card;
                numbers.Add(no);
            }
            lock (device)
            {
                foreach (long no in numbers) device.Cards[no] = until;
            }
            return "下发权限成功";
        }

        /// <summary>
        /// Sets the gate clock to this computer's time.
        /// </summary>
        public string updatetime(string ip)
        {
            FcDevice device = FcDevice.Find(ip);
            if (device == null) return Unreachable;
            device.Clock = DateTime.Now;
            return "校时成功";
        }

        /// <summary>
        /// Restarts the gate: startcontrol hands out the stored swipes again from the first.
        /// </summary>
        public string reset(string ip)
        {
            FcDevice device = FcDevice.Find(ip);
            if (device == null) return Unreachable;
            lock (device)
            {
                device.ReadPosition = 0;
            }
            return "复位成功";
        }

        /// <summary>
        /// Deletes the swipes already handed out by startcontrol.
        /// </summary>
        public string resetjl(string ip)
        {
            FcDevice device = FcDevice.Find(ip);
            if (device == null) return Unreachable;
            lock (device)
            {
                device.Swipes.RemoveRange(0, device.ReadPosition);
                device.ReadPosition = 0;
            }
            return "清除记录成功";
        }

        /// <summary>
        /// Hands out the next swipe not yet handed out as [card, 进门|出门, 有|无, time]; all four
        /// fields are blank when there is none (or the gate is unreachable).
        /// </summary>
        public string[] startcontrol(string ip)
        {
            FcDevice device = FcDevice.Find(ip);
            if (device == null) return new[] { "", "", "", "" };
            lock (device)
            {
                if (device.ReadPosition >= device.Swipes.Count) return new[] { "", "", "", "" };
                StandInSwipe swipe = device.Swipes[device.ReadPosition++];
                return new[] { swipe.Card.ToString(CultureInfo.InvariantCulture), swipe.EnterIn ? "进门" : "出门", swipe.Valid ? "有" : "无", swipe.Time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) };
            }
        }
    }
}
