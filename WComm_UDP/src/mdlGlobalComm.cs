/*
 * Holds the framing constants for the UDP device protocol: the start and end bytes with their
 * hex-string forms, default port 60000, frame size and result codes. isWaitBack reads the four
 * characters of a hex command string starting at the seventh (1-based) and returns false for five
 * listed function codes. Every other command, including null or short input, returns true.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Runtime.InteropServices;

namespace WComm_UDP
{
	[Microsoft.VisualBasic.CompilerServices.StandardModule]
	[ComVisible(false)]
	internal sealed class mdlGlobalComm
	{
		public const string COMM_ENDFLAG = "0D";

		public const string COMM_STARTFLAG = "7E";

		public const long COMM_UDP_PORT = 60000;

		public const byte conFrameEnd = 0xD;

		public const byte conFrameStart = 0x7E;

		public const int FRAME_SIZE = 34;

		public const int WGCOMM_FAIL = -53;

		public const int WGCOMM_FRAMEINVALID = -14;

		public const int WGCOMM_OK = 0;

		public static bool isWaitBack(string cmdString)
		{
			bool result = true;

			try
			{

				if (ReferenceEquals(cmdString, null))
				{
					return result;
				}
				// Strings of 20 characters or fewer are not inspected and default to true.
				if (cmdString.Length <= 20)
				{
					return result;
				}

				string funcCode;
				// The match is case-insensitive because the code is uppercased before comparison.
				funcCode = Strings.UCase(Strings.Mid(cmdString, 7, 4));

				if (Operators.CompareString(funcCode, "0D11", false) == 0)
				{
					return false;
				}
				else if (Operators.CompareString(funcCode, "FF11", false) == 0)
				{
					return false;
				}
				else if (Operators.CompareString(funcCode, "FF10", false) == 0)
				{
					return false;
				}
				else if (Operators.CompareString(funcCode, "0211", false) == 0)
				{
					return false;
				}
				else if (Operators.CompareString(funcCode, "F211", false) == 0)
				{
					return false;
				}
				result = true;
			}
			catch (Exception exception)
			{
				throw exception;
			}
			return result;
		}
	}
}
