/*
 * Declares the two contracts used to drive controllers over UDP: IWCOMM_OPERATE builds command
 * frames as hex strings, reads single fields out of a reply string, converts numbers and dates
 * between formats and performs one send-and-wait exchange; IWCOMM_WATCH is the listener that
 * collects the frames controllers send on their own. Both expose ErrCode and ErrMessage alongside
 * their results.
 */
namespace WComm_UDP
{
    /// <summary>
    /// The public members of WComm_Operate: frame building, reply decoding and the UDP exchange.
    /// </summary>
    public interface IWCOMM_OPERATE
    {
        string CardToStrHex(long cardId);
        string CreateBstrCommand(long controllerSN, string strFuncData);
        string CreateBstrCommandOfAdjustClockByPCTime(long controllerSN);
        long GetButtonStatusFromRunInfo(string strRunInfo, long lngDoorNo);
        long GetCardRecordCountFromRunInfo(string strRunInfo);
        string GetClockTimeFromRunInfo(string strRunInfo);
        long GetDoorStatusFromRunInfo(string strRunInfo, long lngDoorNo);
        long GetErrorNoFromRunInfo(string strRunInfo);
        long GetPrivilegeNumFromRunInfo(string strRunInfo);
        long GetSNFromRunInfo(string strRunInfo);
        /// <summary>
        /// Besides the returned string, this hands back two more values through the ref arguments
        /// cardId and status, so the caller must pass variables that are already assigned.
        /// </summary>
        string GetSwipeDateFromRunInfo(string strRunInfo, ref long cardId, ref long status);
        string MSDateHmsToWCDateHms(string strMSDateHMS);
        string MSDateYmdToWCDateYmd(string strMSDateYmd);
        string NumToStrHex(long num, long Len);
        long StrHexToNum(string strHex);
        string udp_comm(string commandString, string ipAddr, int ipPort);
        string WCDateToMSDate(string strWCDate);
        long ErrCode { get; }
        string ErrMessage { get; }
        long minUDPWaitTimeout { get; set; }
    }

    /// <summary>
    /// The public members of WComm_Watch: the listener that queues the frames controllers send.
    /// </summary>
    public interface IWCOMM_WATCH
    {
        long start(int ipPort);
        string getdata();
        long close();
        long ErrCode { get; }
        string ErrMessage { get; }
    }
}
