/*
 * Builds command frames for controllers as hex text, sends them over UDP with retries, and reads
 * fields out of the hex text of received frames. CreateBstrCommand wraps a controller serial and
 * function data into a framed, checksummed string. udp_comm passes that string to comm_get, which
 * sends it through a lazily created WGUDPComm and picks a longer retry schedule for F810 and F910
 * function codes. The Get…FromRunInfo methods read fixed 1-based positions of a received frame's
 * hex text, and the date and number helpers convert through WComm_Tools. Every public method
 * catches its own exceptions and reports through ErrCode and ErrMessage, so this state always
 * belongs to the last call made on the instance.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace WComm_UDP
{
    public class WComm_Operate : IWCOMM_OPERATE
    {
        /// <summary>
        /// Holds exception.ToString() text of a failure. Only CreateBstrCommand and udp_comm clear
        /// it, so after a successful call to another method it can still show an older message
        /// while ErrCode is 0.
        /// </summary>
        private string m_strErrDesc;
        private WGUDPComm wgudp;
        /// <summary>
        /// 0 on success, WGCOMM_FAIL after a caught exception, -13 for function data that is too
        /// long, -14 for a door number outside 1-4 or an unknown function code; udp_comm stores
        /// comm_get's result here.
        /// </summary>
        private long m_lErrCode = 0L;
        /// <summary>
        /// comm_get sends at most triesMax + 1 times (4 with the default) and comm_get4Largeframe
        /// at most triesMax + 4 times (7).
        /// </summary>
        private int triesMax = 3;
        /// <summary>
        /// Base of the large-frame pause: after the n-th failed send it sleeps tryInterval * n / 2
        /// ms, so 50, 100, … 300 ms with the default.
        /// </summary>
        private int tryInterval = 100;
        /// <summary>
        /// Checked after each failed send; when set, the retry loop returns the last result at
        /// once. This class never clears it.
        /// </summary>
        public bool bStopComm = false;

        public WComm_Operate()
        {
        }

        /// <summary>
        /// Adds each two-character hex pair as a byte, counting pairs that don't parse as hex as 0,
        /// keeps the sum modulo 0x10000 and returns it as four hex digits, low byte first. For
        /// example "7E01" gives 0x7E + 0x01 = 0x7F, padded to "007F" and returned as "7F00".
        /// </summary>
        private string _checkSum(string valString)
        {
            int sum = 0;
            int lastIndex = valString.Length - 1;
            int pos = 0;
            while (pos <= lastIndex)
            {
                sum = Conversions.ToInteger(Operators.AddObject(sum, Interaction.IIf(Information.IsNumeric("&H" + Conversions.ToString(Strings.Mid(valString, 1 + pos, 2))), Conversion.Val("&H" + Strings.Mid(valString, 1 + pos, 2)), 0)));
                pos += 2;
            }
            sum %= 0x10000;
            string hex = Conversion.Hex(sum).PadLeft(4, '0');
            return (Strings.Mid(hex, 3, 2) + Strings.Mid(hex, 1, 2));
        }

        public string CardToStrHex(long cardId)
        {
            string str = "";
            this.m_lErrCode = 0L;
            try
            {
                // Splits the decimal card number into the part above 100000 and the remainder,
                // putting the first in the bits above 16. For example 12345678 gives 123 * 0x10000
                // + 45678 = 8106606. GetSwipeDateFromRunInfo reverses this.
                long cardValue = ((long) (((double) cardId) / 100000.0)) * 0x10000L + cardId % 100000L;
                str = WComm_Tools.numToHexString(cardValue, 3);
            }
            catch (Exception exception)
            {
                this.m_lErrCode = mdlGlobalComm.WGCOMM_FAIL;
                this.m_strErrDesc = exception.ToString();
            }
            return str;
        }

        /// <summary>
        /// Creates the shared WGUDPComm on first use. It then either hands the command to the
        /// large-frame path or sends it through udp_get until that returns 0, with no pause between
        /// tries.
        /// </summary>
        private long comm_get(string commMode, string ipaddr, string cmdString, int WaitMs, int tcpClientIndex, ref string recString, int ipPort = 60000)
        {
            int tries = 0;
            int maxRetries = this.triesMax;
            long rtn = mdlGlobalComm.WGCOMM_FAIL;
            try
            {
                if (this.wgudp == null)
                {
                    this.wgudp = new WGUDPComm();
                }
                // Characters 7-10 hold the function code in strings from CreateBstrCommand, after
                // "7E" and the four serial characters. A string shorter than 10 characters throws
                // here, and the catch sends it down the normal path.
                if ((Operators.CompareString(cmdString.Substring(6, 4), "F810", false) == 0) || (Operators.CompareString(cmdString.Substring(6, 4), "F910", false) == 0))
                {
                    return this.comm_get4Largeframe(ipaddr, cmdString, WaitMs, ref recString, ipPort);
                } 
            }
            catch (Exception exception)
            {
                this.m_strErrDesc = exception.ToString();
            }
            rtn = mdlGlobalComm.WGCOMM_FAIL;
            try
            {
                string ipAddress = ipaddr;
                // An empty address sends to the limited broadcast address.
                if (Operators.CompareString(ipAddress, "", false) == 0)
                {
                    ipAddress = "255.255.255.255";
                }
                // With triesMax 3, a success returns 0 at once. Otherwise tries becomes 1, 2, 3
                // and 4 after the four failed sends, and the fourth returns udp_get's last code.
                do
                {
                    rtn = this.wgudp.udp_get(cmdString, WaitMs, 0, ref recString, ipAddress, ipPort);
                    if (rtn == 0L)
                    {
                        return rtn;
                    }
                    tries++;
                    if (this.bStopComm)
                    {
                        return rtn;
                    }
                    if (tries > maxRetries)
                    {
                        return rtn;
                    }
                }
                while ((tries <= maxRetries) && !this.bStopComm);
            }
            catch (Exception exception)
            {
                this.m_strErrDesc = exception.ToString();
            }
            return rtn;
        }

        /// <summary>
        /// Relies on the wgudp that comm_get has already created. It allows three more retries than
        /// the normal path and pauses between them.
        /// </summary>
        private long comm_get4Largeframe(string ipaddr, string cmdString, int WaitMs, ref string recString, int ipPort = 60000)
        {
            int tries;
            int maxRetries = this.triesMax;
            long rtn = mdlGlobalComm.WGCOMM_FAIL;
            try
            {
                string ipAddress = ipaddr;
                if (Operators.CompareString(ipAddress, "", false) == 0)
                {
                    ipAddress = "255.255.255.255";
                }
                tries = 0;
                maxRetries = this.triesMax + 3;
                do
                {
                    rtn = this.wgudp.udp_get(cmdString, WaitMs, 0, ref recString, ipAddress, ipPort);
                    if (rtn == 0L)
                    {
                        return rtn;
                    }
                    tries++;
                    if (this.bStopComm)
                    {
                        return rtn;
                    }
                    if (tries > maxRetries)
                    {
                        return rtn;
                    }
                    // The pause grows with each failure: 100 * 1 / 2.0 = 50 ms after the first, up
                    // to 300 ms after the sixth. That adds 1050 ms of sleeping before the seventh
                    // and last send.
                    Thread.Sleep((int)Math.Round(this.tryInterval * tries / 2.0));
                }
                while ((tries <= maxRetries) && !this.bStopComm);
            }
            catch (Exception exception)
            {
                this.m_strErrDesc = exception.ToString();
            }
            return rtn;
        }

        /// <summary>
        /// Frames the function data as "7E" + serial (4 hex characters, low byte first) + data
        /// padded with '0' to 60 characters + 4-character checksum + "0D". That makes 68 hex
        /// characters, or 34 bytes, the short-frame size WGUDPComm_Watch accepts.
        /// </summary>
        public string CreateBstrCommand(long controllerSN, string strFuncData)
        {
            string str = "";
            this.m_lErrCode = 0L;
            this.m_strErrDesc = "";
            try
            {
                // Data longer than 56 characters would overflow the 60-character body, so it sets
                // -13 and returns "". A null string throws on Length and ends as WGCOMM_FAIL.
                if (!(!Information.IsDBNull(strFuncData) && (strFuncData.Length > 56)))
                {
                    // For serials above 0xFFFF, Hex gives more than four digits and only the first
                    // four are used.
                    string snHex = Conversion.Hex(controllerSN).PadLeft(4, '0');
                    str = "";
                    // Takes hex digits 3-4 and then 1-2 of the serial padded to four digits, so it
                    // comes out low byte first: 0x1A2B gives "2B1A", 0x64 gives "6400".
                    str = str + Strings.Mid(snHex, 3, 2) + Strings.Mid(snHex, 1, 2);
                    str += strFuncData;
                    str = str.PadRight(60, '0');
                    // The checksum covers the serial and the padded data, but not "7E" or "0D".
                    str = str + this._checkSum(str);
                    return ("7E" + str + "0D");
                }
                this.m_lErrCode = -13L;
            }
            catch (Exception exception)
            {
                this.m_lErrCode = mdlGlobalComm.WGCOMM_FAIL;
                this.m_strErrDesc = exception.ToString();
            }
            return str;
        }

        /// <summary>
        /// Function data is "8B10" followed by yy, MM, dd, a two-digit weekday, then HH, mm and ss
        /// from the local clock: 18 characters, built with CreateBstrCommand, whose error state
        /// replaces the one set here.
        /// </summary>
        public string CreateBstrCommandOfAdjustClockByPCTime(long controllerSN)
        {
            this.m_lErrCode = 0L;
            string str = "";
            try
            {
                string funcData = "";
                funcData = funcData + "8B10";
                DateTime now = DateAndTime.Now;
                funcData = ((funcData + Strings.Format(now, "yy"))+ Strings.Format(now, "MM")+ Strings.Format(now, "dd"));
                // Weekday with Monday as the first day gives 1 for Monday through 7 for Sunday.
                // Sunday is sent as "00", and the other days as "01" to "06".
                if (Operators.CompareString(Strings.Format(DateAndTime.Weekday(now, FirstDayOfWeek.Monday), "0#"), "07", false) == 0)
                {
                    funcData += "00";
                }
                else
                {
                    funcData += Strings.Format(DateAndTime.Weekday(now, FirstDayOfWeek.Monday), "0#");
                }
                funcData = ((funcData + Strings.Format(now, "HH") + Strings.Format(now, "mm") + Strings.Format(now, "ss")));
                str = this.CreateBstrCommand(controllerSN, funcData);
            }
            catch (Exception exception)
            {
                this.m_lErrCode = mdlGlobalComm.WGCOMM_FAIL;
                this.m_strErrDesc = exception.ToString();
            }
            return str;
        }

        /// <summary>
        /// Returns 1 if the door's bit is set, 0 if it is clear, and -1 when the door number is
        /// outside 1-4 (ErrCode -14) or parsing fails.
        /// </summary>
        public long GetButtonStatusFromRunInfo(string strRunInfo, long lngDoorNo)
        {
            long num = -1L;
            this.m_lErrCode = 0L;
            try
            {
                if ((lngDoorNo < 1L) || (lngDoorNo > 4L))
                {
                    this.m_lErrCode = -14L;
                    return num;
                }
                // Tests bit (door - 1) of the single hex character at position 54. Door 3, for
                // example, tests mask 4.
                if ((WComm_Tools.strToByt(Strings.Mid(strRunInfo, 54, 1)) & (1 << (int)(lngDoorNo - 1L))) > 0)
                {
                    return 1L;
                }
                num = 0L;
            }
            catch (Exception exception)
            {
                this.m_lErrCode = mdlGlobalComm.WGCOMM_FAIL;
                this.m_strErrDesc = exception.ToString();
            }
            return num;
        }

        public long GetCardRecordCountFromRunInfo(string strRunInfo)
        {
            long num = 0L;
            this.m_lErrCode = 0L;
            try
            {
                num = WComm_Tools.strToLng(Strings.Mid(strRunInfo, 25, 6));
                // Only the low 20 bits are kept, so a converted value of 0x123456 becomes 0x23456.
                num &= 0xfffffL;
            }
            catch (Exception exception)
            {
                this.m_lErrCode = mdlGlobalComm.WGCOMM_FAIL;
                this.m_strErrDesc = exception.ToString();
            }
            return num;
        }

        public string GetClockTimeFromRunInfo(string strRunInfo)
        {
            string str = "";
            this.m_lErrCode = 0L;
            try
            {
                int startIndex = 11;
                // Reads yy, MM and dd from positions 11-16, skips 17-18, and reads HH, mm and ss
                // from 19-24. This is the order the clock-adjust command writes after its function
                // code. The result is "20yy-MM-dd HH:mm:ss", with the digits copied as text and
                // not checked.
                str = "20" + Strings.Mid(strRunInfo, startIndex, 2) + "-" + Strings.Mid(strRunInfo, startIndex + 2, 2) + "-" + Strings.Mid(strRunInfo, startIndex + 4, 2) + " " + Strings.Mid(strRunInfo, startIndex + 8, 2) + ":" + Strings.Mid(strRunInfo, startIndex + 10, 2) + ":" + Strings.Mid(strRunInfo, startIndex + 12, 2);
            }
            catch (Exception exception)
            {
                this.m_lErrCode = mdlGlobalComm.WGCOMM_FAIL;
                this.m_strErrDesc = exception.ToString();
            }
            return str;
        }

        public long GetDoorStatusFromRunInfo(string strRunInfo, long lngDoorNo)
        {
            long num = -1L;
            this.m_lErrCode = 0L;
            try
            {
                if ((lngDoorNo < 1L) || (lngDoorNo > 4L))
                {
                    this.m_lErrCode = -14L;
                    return num;
                }
                // Same test as the button status, on the character at position 53.
                if ((WComm_Tools.strToByt(Strings.Mid(strRunInfo, 53, 1)) & (1 << (int)(lngDoorNo - 1L))) > 0)
                {
                    return 1L;
                }
                num = 0L;
            }
            catch (Exception exception)
            {
                this.m_lErrCode = mdlGlobalComm.WGCOMM_FAIL;
                this.m_strErrDesc = exception.ToString();
            }
            return num;
        }

        public long GetErrorNoFromRunInfo(string strRunInfo)
        {
            long num = 0L;
            this.m_lErrCode = 0L;
            try
            {
                // Two hex characters at positions 57-58.
                num = WComm_Tools.strToLng(Strings.Mid(strRunInfo, 57, 2));
            }
            catch (Exception exception)
            {
                this.m_lErrCode = mdlGlobalComm.WGCOMM_FAIL;
                this.m_strErrDesc = exception.ToString();
            }
            return num;
        }

        public long GetPrivilegeNumFromRunInfo(string strRunInfo)
        {
            long num = 0L;
            this.m_lErrCode = 0L;
            try
            {
                num = WComm_Tools.strToLng(Strings.Mid(strRunInfo, 29, 1));
                // The single character at 29 becomes the bits above 16, and the four characters at
                // 31-34 are added below them. If they convert to 2 and 5, the result is 0x20005 =
                // 131077, then masked to 20 bits.
                num = (num << 16) + WComm_Tools.strToLng(Strings.Mid(strRunInfo, 31, 4));
                num &= 0xfffffL;
            }
            catch (Exception exception)
            {
                this.m_lErrCode = mdlGlobalComm.WGCOMM_FAIL;
                this.m_strErrDesc = exception.ToString();
            }
            return num;
        }

        public long GetSNFromRunInfo(string strRunInfo)
        {
            long num = 0L;
            this.m_lErrCode = 0L;
            try
            {
                // The four serial characters that follow the leading two characters of the frame.
                num = WComm_Tools.strToLng(Strings.Mid(strRunInfo, 3, 4));
            }
            catch (Exception exception)
            {
                this.m_lErrCode = mdlGlobalComm.WGCOMM_FAIL;
                this.m_strErrDesc = exception.ToString();
            }
            return num;
        }

        /// <summary>
        /// Picks where the record starts by the function code at positions 7-10: 35 for "8110" and
        /// 11 for "8D10". Any other code gives -14 and "", and leaves cardId and status unchanged.
        /// </summary>
        public string GetSwipeDateFromRunInfo(string strRunInfo, ref long cardId, ref long status)
        {
            string swipeDate = "";
            this.m_lErrCode = 0L;
            try
            {
                string funcCode = Strings.Mid(strRunInfo, 7, 4);
                int startIndex;
                if( Operators.CompareString("8110", funcCode.ToUpper(), false) == 0 )
                {
                    startIndex = 35;
                }
                else if( Operators.CompareString(funcCode.ToUpper(), "8D10", false) == 0 )
                {
                    startIndex = 11;
                }
                else
                {
                    this.m_lErrCode = -14L;
                    return swipeDate;
                }
                swipeDate = "";
                // Bytes at start and start+2 are swapped into a 16-bit number, and the byte at
                // start+4 counts hundred-thousands. For example "39300B" gives 0x3039 = 12345 + 11
                // * 100000 = 1112345.
                long lngCardId = Conversions.ToLong("&H" + Strings.Mid(strRunInfo, startIndex + 2, 2) + Strings.Mid(strRunInfo, startIndex, 2));
                
                lngCardId = (Conversions.ToLong("&H" + Strings.Mid(strRunInfo, startIndex + 4, 2)) * 100000L) + lngCardId;
                // 25565535 is 255 * 100000 + 65535, the value all-FF card bytes produce. It is
                // reported as cardId -1 with an empty date, and status is left unchanged.
                if (lngCardId == 25565535L)
                {
                    cardId = -1L;
                    return "";
                }
                DateTime swipeTime;
                // Date bytes come low then high at start+8 and start+10, time bytes at start+12
                // and start+14, and the status byte at start+6. cardId and status are written only
                // after the date converts.
                swipeTime = WComm_Tools.wgDateToMsDate(WComm_Tools.strToByt(Strings.Mid(strRunInfo, startIndex + 10, 2)), WComm_Tools.strToByt(Strings.Mid(strRunInfo, startIndex + 8, 2)), WComm_Tools.strToByt(Strings.Mid(strRunInfo, startIndex + 14, 2)), WComm_Tools.strToByt(Strings.Mid(strRunInfo, startIndex + 12, 2)));
                cardId = lngCardId;
                swipeDate = Strings.Format(swipeTime, "yyyy-MM-dd HH:mm:ss");
                status = Conversions.ToInteger("&H" + Strings.Mid(strRunInfo, startIndex + 6, 2));
            }
            catch (Exception exception)
            {
                this.m_lErrCode = mdlGlobalComm.WGCOMM_FAIL;
                this.m_strErrDesc = exception.ToString();
            }
            return swipeDate;
        }

        public string MSDateHmsToWCDateHms(string strMSDateHMS)
        {
            string str = "";
            this.m_lErrCode = 0L;
            try
            {
                byte hmsHigh = 0;
                byte hmsLow = 0;
                byte ymdHigh = 0;
                byte ymdLow = 0;
                // A fixed date is joined to the time so that it parses, and only the two time
                // bytes are used. They come out low byte first, the order WCDateToMSDate reads.
                WComm_Tools.msDateToWgDate(Conversions.ToDate("2007-08-29 " + strMSDateHMS), ref ymdHigh, ref ymdLow, ref hmsHigh, ref hmsLow);
                str = WComm_Tools.bytToStr(hmsLow) + WComm_Tools.bytToStr(hmsHigh);
            }
            catch (Exception exception)
            {
                this.m_lErrCode = mdlGlobalComm.WGCOMM_FAIL;
                this.m_strErrDesc = exception.ToString();
            }
            return str;
        }

        public string MSDateYmdToWCDateYmd(string strMSDateYmd)
        {
            string str = "";
            this.m_lErrCode = 0L;
            try
            {
                byte hmsHigh = 0;
                byte hmsLow = 0;
                byte ymdHigh = 0;
                byte ymdLow = 0;
                // Midnight is appended so that the string parses, and only the two date bytes are
                // kept, low byte first.
                WComm_Tools.msDateToWgDate(Conversions.ToDate(strMSDateYmd + " 00:00:00"), ref ymdHigh, ref ymdLow, ref hmsHigh, ref hmsLow);
                str = WComm_Tools.bytToStr(ymdLow) + WComm_Tools.bytToStr(ymdHigh);
            }
            catch (Exception exception)
            {
                this.m_lErrCode = mdlGlobalComm.WGCOMM_FAIL;
                this.m_strErrDesc = exception.ToString();
            }
            return str;
        }

        public string NumToStrHex(long num, long Len)
        {
            string str = "";
            this.m_lErrCode = 0L;
            try
            {
                str = WComm_Tools.numToHexString(num, (int)Len);
            }
            catch (Exception exception)
            {
                this.m_lErrCode = mdlGlobalComm.WGCOMM_FAIL;
                this.m_strErrDesc = exception.ToString();
            }
            return str;
        }

        public long StrHexToNum(string strHex)
        {
            long num = 0L;
            this.m_lErrCode = 0L;
            try
            {
                num = WComm_Tools.strToLng(strHex);
            }
            catch (Exception exception)
            {
                this.m_lErrCode = mdlGlobalComm.WGCOMM_FAIL;
                this.m_strErrDesc = exception.ToString();
            }
            return num;
        }

        /// <summary>
        /// Waits 1000 ms per try and returns whatever udp_get left in recString. ErrCode becomes
        /// comm_get's result, where 0 means a reply arrived.
        /// </summary>
        public string udp_comm(string commandString, string ipAddr, int ipPort)
        {
            string recString = "";
            this.m_strErrDesc = "";
            try
            {
                this.m_lErrCode = this.comm_get("", ipAddr, commandString, 1000, 0, ref recString, ipPort);
            }
            catch (Exception exception)
            {
                this.m_lErrCode = mdlGlobalComm.WGCOMM_FAIL;
                this.m_strErrDesc = exception.ToString();
            }
            return recString;
        }

        public string WCDateToMSDate(string strWCDate)
        {
            string str = "";
            this.m_lErrCode = 0L;
            try
            {
                // Expects 8 hex characters: date low, date high, time low, time high. That is the
                // date output followed by the time output of the two MSDate… methods.
                byte ymdLow = (byte) Conversions.ToInteger("&H" + Strings.Mid(strWCDate, 1, 2));
                byte ymdHigh = (byte) Conversions.ToInteger("&H" + Strings.Mid(strWCDate, 3, 2));
                byte hmsLow = (byte) Conversions.ToInteger("&H" + Strings.Mid(strWCDate, 5, 2));
                byte hmsHigh = (byte) Conversions.ToInteger("&H" + Strings.Mid(strWCDate, 7, 2));
                str = Strings.Format(WComm_Tools.wgDateToMsDate(ymdHigh, ymdLow, hmsHigh, hmsLow), "yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception exception)
            {
                this.m_lErrCode = mdlGlobalComm.WGCOMM_FAIL;
                this.m_strErrDesc = exception.ToString();
            }
            return str;
        }

        public long ErrCode
        {
            get
            {
                return this.m_lErrCode;
            }
        }

        public string ErrMessage
        {
            get
            {
                return this.m_strErrDesc;
            }
        }

        /// <summary>
        /// The value is static on WGUDPComm, so setting it through any instance changes it for
        /// every user of that class.
        /// </summary>
        public long minUDPWaitTimeout
        {
            get
            {
                return WGUDPComm.minUDPWaitTimeout;
            }
            set
            {
                WGUDPComm.minUDPWaitTimeout = value;
            }
        }
    }
}
