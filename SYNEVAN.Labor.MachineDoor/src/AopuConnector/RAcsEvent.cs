using System;

namespace SYNEVAN.Labor.MachineDoor.AopuConnector
{
    /// <summary>
    /// Holds one device event; the date parts and the Datetime field are both kept, and nothing
    /// here keeps them in step.
    /// </summary>
    public struct RAcsEvent
    {
        ///<summary>
        /// event type
        ///</summary>
        public byte EType;
        ///<summary>
        /// seconds
        ///</summary>
        public byte Second;
        ///<summary>
        /// minutes
        ///</summary>
        public byte Minute;
        ///<summary>
        /// hours
        ///</summary>
        public byte Hour;
        ///<summary>
        /// day of month
        ///</summary>
        public byte Day;
        ///<summary>
        /// month
        ///</summary>
        public byte Month;
        /// <summary>
        /// Only field without a doc comment; it is the combined time of the separate parts.
        /// </summary>
        public DateTime Datetime;
        ///<summary>
        /// Year
        ///</summary>
        public int Year;
        ///<summary>
        /// Door sensor initial status
        ///</summary>
        public byte DoorStatus;
        ///<summary>
        /// Version number(firmware)
        ///</summary>
        public byte Ver;
        /// <summary>
        /// Controller is online
        /// </summary>
        public bool Online;
        /// <summary>
        /// every bit means
        /// </summary>
        public byte FuntionByte;
        ///<summary>
        /// cardnumber of packages for same card
        ///</summary>
        public byte CardNumInPack;
        /// <summary>
        /// Card No
        /// </summary>
        public uint CardNo;
        ///<summary>
        /// Current open door
        ///</summary>
        public byte Door;
        ///<summary>
        /// Event type
        ///</summary>
        public byte EventType;
        ///<summary>
        /// Card stored index
        ///</summary>
        public ushort CardIndex;
        ///<summary>
        /// Card validate Index
        ///</summary>
        public byte CardStatus;
        ///<summary>
        /// Which Reader card be swipped
        ///</summary>
        public byte Reader;
        ///<summary>
        /// No Use
        ///</summary>
        public string SerialNo;
    }
}
