// Stand-in for the Aopu access-controller class AcsTcpClass (vendor source not available): the
// members MachineDoor calls, plus the constructor and Open that MachineDoor's AopuInstance needs to make an opened
// client. Controllers are in-memory AcsDevice objects keyed by IP; nothing goes on the network.
// The card-state event carries AcsCardState, since MachineDoor's RAcsEvent is not visible from here.
using System;
using System.Collections.Generic;
using DeviceSdk;

namespace SYNEVAN.Labor.MachineDoor.AopuConnector
{
    /// <summary>
    /// A controller event; OpenDoor and Ack go back to the controller.
    /// </summary>
    public delegate void AcsEventHandler(byte EType, DateTime Datetime, byte Second, byte Minute, byte Hour, byte Day, byte Month, int Year,
        byte DoorStatus, byte Ver, byte FuntionByte, bool Online, byte CardsofPackage, uint CardNo,
        byte Door, byte EventType, ushort CardIndex, byte CardStatus, byte reader, string SerialNo,
        out bool OpenDoor, out bool Ack, string ControllerSN);

    /// <summary>
    /// The anti-passback state of one stored card.
    /// </summary>
    public struct AcsCardState
    {
        public ushort CardIndex;
        /// <summary>
        /// 0 = not yet seen, 1 = inside, 2 = outside.
        /// </summary>
        public byte CardStatus;
    }

    /// <summary>
    /// A card as stored on the controller.
    /// </summary>
    public class AcsCard
    {
        public uint CardNo;
        public ushort Index;
        public string Pin;
        public string Name;
        public DateTime Expiry;
        public byte Status;
        /// <summary>
        /// The five bytes between name and expiry, kept as sent.
        /// </summary>
        public byte[] Rights;
    }

    /// <summary>
    /// An Aopu controller: serial, anti-passback flag, cards by index, swipes and clock. Key: the
    /// IP; set SerialNo to the HardwareSN the configuration uses.
    /// </summary>
    public class AcsDevice : StandInDevice<AcsDevice>
    {
        public const byte EventInvalidCard = 1;
        public const byte EventIn = 10;
        public const byte EventOut = 11;

        public string SerialNo { get; set; }
        public bool AntiPassback { get; internal set; }
        public Dictionary<ushort, AcsCard> Cards { get; } = new Dictionary<ushort, AcsCard>();
        internal readonly List<AcsTcpClass> Clients = new List<AcsTcpClass>();

        /// <summary>
        /// A card swiped at a door. It passes when stored and not expired by the device clock and,
        /// with anti-passback on, when it does not enter twice or leave twice in a row. The swipe
        /// is logged and OnEventHandler is raised (EType 1, EventType 10 in / 11 out / 1 refused)
        /// on every open client; a pass under anti-passback changes the card's status and raises
        /// CardStateChanged.
        /// </summary>
        public StandInSwipe Swipe(uint card, bool enterIn, byte door = 1)
        {
            DateTime now = Clock;
            AcsCard stored = null;
            bool valid, changed = false;
            AcsTcpClass[] clients;
            lock (this)
            {
                foreach (var c in Cards.Values)
                {
                    if (c.CardNo == card) stored = c;
                }
                byte next = (byte)(enterIn ? 1 : 2);
                valid = stored != null && stored.Expiry >= now && !(AntiPassback && stored.Status == next);
                if (valid && AntiPassback)
                {
                    stored.Status = next;
                    changed = true;
                }
                clients = Clients.ToArray();
            }
            StandInSwipe swipe = Log(card, enterIn, valid, door, now);
            byte eventType = !valid ? EventInvalidCard : enterIn ? EventIn : EventOut;
            var state = new AcsCardState { CardIndex = stored == null ? (ushort)0 : stored.Index, CardStatus = stored == null ? (byte)0 : stored.Status };
            foreach (var client in clients)
            {
                client.Raise(swipe.Time, card, door, eventType, state, (byte)(enterIn ? 1 : 2), SerialNo);
                if (changed)
                {
                    client.RaiseCardState(state);
                }
            }
            return swipe;
        }
    }

    /// <summary>
    /// One TCP connection to an Aopu controller. AddCards collects cards and writes them to the
    /// controller on the call marked as the last of the batch.
    /// </summary>
    public class AcsTcpClass
    {
        private readonly string ip;
        private AcsDevice device;
        private readonly List<AcsCard> batch = new List<AcsCard>();

        public event AcsEventHandler OnEventHandler;
        public event Action<AcsCardState> CardStateChanged;

        public AcsTcpClass(string ip, int port)
        {
            this.ip = ip;
        }

        /// <summary>
        /// Connects and reads the controller serial; false when no controller has the IP.
        /// </summary>
        public bool Open()
        {
            device = AcsDevice.Find(ip);
            if (device == null)
            {
                return false;
            }
            lock (device)
            {
                if (!device.Clients.Contains(this)) device.Clients.Add(this);
            }
            ControllerSN = device.SerialNo;
            return true;
        }

        public string ControllerSN { get; private set; }

        public bool IsconnectSuccess()
        {
            return device != null;
        }

        public bool ClearAllCards()
        {
            if (device == null) return false;
            lock (device)
            {
                device.Cards.Clear();
            }
            return true;
        }

        /// <summary>
        /// Sets anti-passback on or off; every card's status goes back to 0.
        /// </summary>
        public bool InitMachine(bool antiPassback)
        {
            if (device == null) return false;
            lock (device)
            {
                device.AntiPassback = antiPassback;
                foreach (var card in device.Cards.Values) card.Status = 0;
            }
            return true;
        }

        /// <summary>
        /// Adds a card at a storage index; false when not connected or the card number exceeds 32
        /// bits. The call with lastOfBatch = true writes the collected cards to the controller.
        /// </summary>
        public bool AddCards(bool lastOfBatch, ushort index, ulong cardNo, string pin, string name, byte right1, byte right2, byte right3, byte right4, byte right5, DateTime expiry)
        {
            if (device == null || cardNo > uint.MaxValue) return false;
            batch.Add(new AcsCard { CardNo = (uint)cardNo, Index = index, Pin = pin, Name = name, Expiry = expiry, Rights = new[] { right1, right2, right3, right4, right5 } });
            if (lastOfBatch)
            {
                lock (device)
                {
                    foreach (var card in batch) device.Cards[card.Index] = card;
                }
                batch.Clear();
            }
            return true;
        }

        public bool SetTime(DateTime time)
        {
            if (device == null) return false;
            device.Clock = time;
            return true;
        }

        /// <summary>
        /// Sets the anti-passback status of the card at an index; false when no card is there.
        /// </summary>
        public bool SetCardStatus(ushort cardIndex, byte cardStatus)
        {
            if (device == null) return false;
            lock (device)
            {
                AcsCard card;
                if (!device.Cards.TryGetValue(cardIndex, out card)) return false;
                card.Status = cardStatus;
            }
            return true;
        }

        internal void Raise(DateTime time, uint card, byte door, byte eventType, AcsCardState state, byte reader, string serialNo)
        {
            bool openDoor, ack;
            OnEventHandler?.Invoke(1, time, (byte)time.Second, (byte)time.Minute, (byte)time.Hour, (byte)time.Day, (byte)time.Month, time.Year,
                0, 0, 0, true, 0, card, door, eventType, state.CardIndex, state.CardStatus, reader, serialNo, out openDoor, out ack, ControllerSN);
        }

        internal void RaiseCardState(AcsCardState state)
        {
            CardStateChanged?.Invoke(state);
        }
    }
}
