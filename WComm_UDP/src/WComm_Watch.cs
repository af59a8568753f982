/*
 * Wraps a WGUDPComm_Watch listener behind calls that report errors through ErrCode and ErrMessage
 * instead of throwing. start closes any current listener and creates a new one on the given port,
 * getdata takes one queued frame's hex text, and close stops the listener.
 */
using System;
using System.Threading;

namespace WComm_UDP
{
    public class WComm_Watch : IWCOMM_WATCH
    {
        private long m_lErrCode = 0L;
        private string m_strErrDesc;
        private WGUDPComm_Watch wgudp;
        /// <summary>
        /// Where start sends its 0D 0D greeting (port 60000): the limited broadcast address unless set.
        /// </summary>
        public static string greetIP = "255.255.255.255";
        
        public WComm_Watch()
        {
        }

        /// <summary>
        /// Any error is already caught inside start and kept in ErrCode and ErrMessage, so the
        /// empty catch hides nothing further.
        /// </summary>
        public WComm_Watch(int ipPort)
        {
            try
            {
                this.start(ipPort);
            }
            catch (Exception)
            {
            }
        }

        public long close()
        {
            this.m_strErrDesc = "";
            this.m_lErrCode = 0L;
            try
            {
                if (this.wgudp != null)
                {
                    // The stop flag is set first, so that a listener which wakes from Receive
                    // leaves its loop. The sleeps give the listener thread time to react before
                    // and after the socket is closed.
                    this.wgudp.bUDPListenStop = true;
                    Thread.Sleep(100);
                    this.wgudp.stopWatch();
                    Thread.Sleep(50);
                    this.wgudp = null;
                }
            }
            catch (Exception exception)
            {
                this.m_strErrDesc = exception.ToString();
                this.m_lErrCode = mdlGlobalComm.WGCOMM_FAIL;
            }
            return this.m_lErrCode;
        }

        public string getdata()
        {
            string recString = "";
            this.m_strErrDesc = "";
            this.m_lErrCode = 0L;
            try
            {
                // Before start or after close, wgudp is null, so this throws and ErrCode becomes
                // WGCOMM_FAIL. An empty queue gives -3 and "".
                this.m_lErrCode = this.wgudp.getdata(ref recString);
            }
            catch (Exception exception)
            {
                this.m_strErrDesc = exception.ToString();
                this.m_lErrCode = mdlGlobalComm.WGCOMM_FAIL;
            }
            return recString;
        }

        public long start(int ipPort)
        {
            // A listener already running is stopped first, so that its port is free again.
            this.close();
            this.m_strErrDesc = "";
            this.m_lErrCode = 0L;
            try
            {
                this.wgudp = null;
                this.wgudp = new WGUDPComm_Watch(ipPort);
            }
            catch (Exception exception)
            {
                this.m_strErrDesc = exception.ToString();
                this.m_lErrCode = mdlGlobalComm.WGCOMM_FAIL;
            }
            return this.m_lErrCode;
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
    }
}
