/*
 * Converts numbers, dates and text to and from the hex strings used in device command frames,
 * where multi-byte values are written as two-digit hex pairs with the low byte first. It also
 * checks card numbers, IP addresses and product serials. intToStr4, lngToStr8 and numToHexString
 * build these little-endian strings, and strToByt, strToInt and strToLng read them back.
 * msDateToWgDate and wgDateToMsDate pack and unpack a timestamp in four bytes. Two shared static
 * flags change output: isSqlServer sets the SQL literal style in PrepareStr, and CultureInfoStr
 * sets English or Chinese weekday names.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace WComm_UDP
{
	[ComVisible(false)]
	public class WComm_Tools
	{
		/// <summary>
		/// GetKeyVal looks for this file only in the current directory, not beside the executable.
		/// </summary>
		public const string customConfigureFileName = "iCCardCust.config";

		public static long FourDoorEndNo;

		public static long FourDoorStartNo;

		public static long KaoqinEndNo;

		public static long KaoqinStartNo;

		public static long SingleDoorEndNo;

		public static long SingleDoorStartNo;

		public static long TwoDoorEndNo;

		public static long TwoDoorStartNo;

		/// <summary>
		/// Empty selects English weekday abbreviations in weekdayToChsName; any other value selects
		/// single Chinese characters.
		/// </summary>
		public static string CultureInfoStr = "";

		/// <summary>
		/// Switches PrepareStr between CONVERT(datetime, ...) literals and #-delimited date
		/// literals.
		/// </summary>
		public static bool isSqlServer = false;

		/// <summary>
		/// Adds each two-character hex pair as a byte, counting a pair that is not hex as 0, keeps
		/// the sum modulo 65536 and returns it low byte first. For example, "7E01FF" sums 126+1+255
		/// = 382 = 0x017E, which is returned as "7E01". An odd final character is read as a
		/// one-digit pair.
		/// </summary>
		public static string _checkSum(string valString)
		{
			int sum = 0;
			int lastIndex = valString.Length - 1;
			int pos = 0;
			while (pos <= lastIndex)
			{
				sum = System.Convert.ToInt32(Operators.AddObject(sum, Interaction.IIf(Information.IsNumeric("&H" + Strings.Mid(valString, 1 + pos, 2)), Conversion.Val("&H" + Strings.Mid(valString, 1 + pos, 2)), 0)));
				pos += 2;
			}
			sum %= 0x10000;
			string hex = Conversion.Hex(sum).PadLeft(4, '0');
			return Strings.Mid(hex, 3, 2) + Strings.Mid(hex, 1, 2);
		}

		public static int ByteToLong(object HiByte, object LowByte)
		{
			int result;

			try
			{

				// Example: HiByte 0x12 and LowByte 0x34 give 0x12*256 + 0x34 = 4660.
				result = System.Convert.ToInt32(Operators.AddObject(Operators.MultiplyObject(HiByte, 0x100L), LowByte));
			}
			catch (Exception exception)
			{
				throw exception;
			}
			return result;
		}

		public static string bytToStr(byte valA)
		{
			// Hex returns uppercase digits, so 10 becomes "0A".
			return Conversion.Hex(valA).PadLeft(2, '0');
		}

		public static bool checkValidCardnum(long cardno)
		{
			// Splits the decimal number at the fifth digit: for 12345678, the low part 45678 must
			// be at most 65535 and the high part 123 below 256. Both sides are evaluated because &
			// does not short-circuit.
			return cardno % 100000 <= 65535 & Conversion.Int(cardno / 100000d) < 256;
		}

		public static string convDecToBin(long curNumber, int size = 64)
		{
			string result;
			result = "";
			try
			{

				// Walks powers of two from 2^size down to 2^0 and clears each set bit it finds.
				// Leading zeros are skipped because "0" is only appended once the result is
				// non-empty. For example, 5 gives "101", and 0 gives "".
				for (long i = size; i >= 0; i += -1)
				{
					if (Conversion.Int(curNumber / System.Math.Pow(2, i)) == 1.0)
					{
						result += "1";
						curNumber = (long)System.Math.Round(curNumber - System.Math.Pow(2, i));
					}
					else if (Operators.CompareString(result, "", false) != 0)
					{
						result += "0";
					}
				}
			}
			catch (Exception)
			{
			}
			return result;
		}

		public static byte[] ConvertStringToByteArray(string s)
		{
			// Produces UTF-16 little-endian bytes, two per character, not hex-decoded bytes.
			return new UnicodeEncoding().GetBytes(s);

		}
		public static byte[] ConvertStringToByteArrayHex(string s)
		{
			if (s.Length <= 0)
			{
				throw new ApplicationException("Error in s");
			}

			byte[] bytes;
			// Allocates ceil(length/2) bytes, so "ABC" gets 2 bytes and its last byte comes from
			// the lone "C", which is 0x0C.
			bytes = new byte[(int)System.Math.Round(Conversion.Int((s.Length - 1) / 2.0)) + 1];
			try
			{

				int lastIndex = s.Length - 1;

				for (int i = 0; i <= lastIndex; i += 2)
				{
					bytes[(int)System.Math.Round(Conversion.Int(i / 2.0))] = (byte)System.Math.Round(Conversion.Val("&H" + Strings.Mid(s, i + 1, 2)));
				}
				return bytes;

			}
			catch (Exception exception)
			{
				throw exception;
			}
		}

		public static long GetBaudrateBySn(string productSN)
		{
			long result;
			result = 9600;
			long sn;
			try
			{

				// Input that is not hex keeps the 9600 default.
				if (!Information.IsNumeric("&H" + productSN))
				{
					return result;
				}

				if (productSN.Length <= 4)
				{
					// Short serials are read as two hex bytes, low byte first: "1027" becomes
					// 0x2710 = 10000, which falls in the first 38400 range. Longer serials are
					// parsed as decimal, and a failed parse is swallowed, leaving 9600.
					sn = LongType.FromString("&H" + Strings.Mid(productSN, 3, 2) + Strings.Mid(productSN, 1, 2));
				}
				else
				{
					sn = LongType.FromString(productSN);
				}

				// Only the first thousand numbers of each of the four ten-thousand blocks get
				// 38400.
				if (sn >= 10000 && sn < 11000)
				{
					result = 38400;
				}
				if (sn >= 20000 && sn < 21000)
				{
					result = 38400;
				}
				if (sn >= 30000 && sn < 31000)
				{
					result = 38400;
				}
				if (sn >= 40000 && sn < 41000)
				{
					result = 38400;
				}
			}
			catch (Exception)
			{
			}
			return result;
		}

		public static int GetDoorNumberBySN(string productSN)
		{
			int result;
			result = 4;
			if (!Information.IsNumeric(productSN))
			{
				return result;
			}

			long sn = LongType.FromString(productSN);
			// Serials 10000–19999 and 50000–59999 give 1 door, and 20000–39999 give 2. Every other
			// numeric or non-numeric serial keeps the default of 4.
			if ((sn >= 10000 && sn <= 19999) || (sn >= 50000 && sn <= 59999))
			{
				result = 1;
			}
			if ((sn >= 20000 && sn <= 29999) || (sn >= 30000 && sn <= 39999))
			{
				result = 2;
			}
			if ((sn >= 40000 && sn <= 49999) || (sn >= 60000 && sn <= 64999))
			{
				return result;
			}

			return result;
		}

		public static string GetKeyVal(string key)
		{
			XmlDocument xmlDoc = new XmlDocument();
			string sPath = customConfigureFileName;
			string valA = "";

			try
			{

				sPath = Conversions.ToString(FileSystem.CurDir()) + "\\" + sPath;

				// A missing file skips loading, and any XML or attribute error is swallowed, so
				// callers get "" in both cases.
				if (Strings.Len(FileSystem.Dir(sPath, FileAttribute.Normal)) > 0)
				{
					xmlDoc.Load(sPath);

					foreach (var node in xmlDoc["configuration"]["appSettings"])
					{
						XmlNode node1 = (XmlNode)node;
						if (Operators.CompareString(node1.Name, "add", false) == 0)
						{
							// Key matching is case-sensitive. The loop does not stop at a match,
							// so the last matching add element wins.
							if (Operators.CompareString(node1.Attributes.GetNamedItem("key").Value, key, false) == 0)
							{
								valA = node1.Attributes.GetNamedItem("value").Value;
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
			return valA;
		}

		public static int getValidIPPort(string valA)
		{
			int result;

			try
			{
				// Any parsed integer is returned as it is. An empty or non-numeric string falls
				// back to 60000, the same value as COMM_UDP_PORT.
				if (Operators.CompareString(valA, "", false) != 0)
				{
					return IntegerType.FromString(valA);
				}
				result = 60000;
			}
			catch (Exception)
			{
				result = 60000;
			}
			return result;
		}

		public static string intToStr4(int ival)
		{
			// Masks to 16 bits and writes the low byte first: 0x1234 gives "3412", and -1 gives
			// "FFFF".
			string hex = Conversion.Hex(ival & 65535).PadLeft(4, '0');
			return Strings.Mid(hex, 3, 2) + Strings.Mid(hex, 1, 2);
		}

		public static bool isIPAddress(string ipstr)
		{
			bool result;
			result = false;

			try
			{

				if (Operators.CompareString(ipstr, "", false) == 0)
				{
					return result;
				}

				string[] array;
				array = ipstr.Split('.');

				if (array.Length != 4)
				{
					return result;
				}
				int num = 0;
				// Each of the four dot-separated parts must be numeric and in the range 0–255.
				do
				{

					if (!Information.IsNumeric(array[num]))
					{
						return result;
					}
					int digit;
					digit = (int)LongType.FromString(array[num]);

					if (digit < 0 | digit > 255)
					{
						return result;
					}
					num++;

				} while (num <= 3);

				if (LongType.FromString(array[0]) == 0)
				{
					return result;
				}

				if (LongType.FromString(array[3]) == 255)
				{
					return result;
				}
				result = true;

			}
			catch (Exception)
			{
			}
			return result;
		}

		public static bool isValidWg26Card(long cardNo)
		{
			// Equivalent to checkValidCardnum with the high part capped at 255: 25565535 passes,
			// and 25600000 fails.
			return cardNo % 100000 <= 65535 & cardNo < 25600000;
		}

		public static string lngToStr8(object ival)
		{
			string pad;
			// DBNull or non-numeric input is encoded as "00000000" instead of throwing.
			if (Information.IsDBNull(ival) || !Information.IsNumeric(ival))
			{
				pad = Conversion.Hex(0).PadLeft(8, '0');
			}
			else
			{
				pad = Conversion.Hex(Operators.AndObject(ival, -1)).PadLeft(8, '0');
			}
			// Reverses the four byte pairs, so 0x12345678 becomes "78563412".
			return Strings.Mid(pad, 7, 2) + Strings.Mid(pad, 5, 2) + Strings.Mid(pad, 3, 2) + Strings.Mid(pad, 1, 2);
		}

		/// <summary>
		/// The return value is always 0. The packed fields come back through the ref bytes. Seconds
		/// are stored halved, so an odd second loses 1.
		/// </summary>
		public static long msDateToWgDate(DateTime msDate, ref byte YMDH, ref byte YMDL, ref byte HMSH, ref byte HMSL)
		{
			long result;
			result = 0;

			try
			{

				// The bits are laid out as 7 for the two-digit year, 4 for the month, 5 for the
				// day, 5 for the hour, 6 for the minute and 5 for seconds/2. For year 23, month 12
				// and day 25, YMDH = 23*2 + 1 = 47 and YMDL = 4*32 + 25 = 153.
				YMDH = (byte)System.Math.Round((double)(DateAndTime.Year(msDate) % 100 * 2 + Conversion.Int((double)(DateAndTime.Month(msDate) / 8f))));
				YMDL = (byte)(DateAndTime.Month(msDate) % 8 * 32 + DateAndTime.Day(msDate));
				// For 13:45:30, HMSH = 13*8 + 5 = 109 and HMSL = 5*32 + 15 = 175.
				HMSH = (byte)System.Math.Round((double)(DateAndTime.Hour(msDate) * 8 + Conversion.Int((double)(DateAndTime.Minute(msDate) / 8f))));
				HMSL = (byte)System.Math.Round((double)(DateAndTime.Minute(msDate) % 8 * 32 + Conversion.Int((double)(DateAndTime.Second(msDate) / 2f))));
			}
			catch (Exception exception)
			{
				throw exception;
			}
			return result;
		}

		public static long msToTicks(long ms)
		{
			// One millisecond equals 10,000 of .NET's 100-nanosecond ticks, so 5 ms gives 50000.
			return ms * 1000 * 10;
		}

		public static string numToHexString(long num, int bytLength = 1)
		{
			string result;

			string hex;
			hex = "";
			result = "";

			try
			{

				// Pads to 16 digits so byte i can always be read from the right end, low byte
				// first. With num 0x1234 and bytLength 2, the result is "34" then "12", giving
				// "3412". Above 8 bytes, Mid throws and the error is swallowed, so only eight
				// bytes are returned.
				hex = Conversion.Hex(num).PadLeft(16, '0');

				int lastByte = bytLength - 1;
				for (int i = 0; i <= lastByte; i++)
				{
					result += Strings.Mid(hex, 16 - (i * 2 + 1), 2);
				}

			}
			catch (Exception)
			{
			}
			return result;
		}

		public static string PrepareStr(object obj, bool bDate = false, string dateFormat = "")
		{
			// DBNull, null and all-blank values all become the unquoted SQL keyword NULL.
			if (Information.IsDBNull(obj))
			{
				return "NULL";
			}

			if (ReferenceEquals(obj, null))
			{
				return "NULL";
			}

			object theStr;
			theStr = Conversions.ToString(obj);

			if (Operators.ConditionalCompareObjectEqual(NewLateBinding.LateGet(theStr, null, "Trim", new object[0], null, null, null), "", false))
			{
				return "NULL";
			}

			// Date values become CONVERT(datetime, '...') for SQL Server or #...# otherwise. If a
			// dateFormat is given, obj is reformatted as a date; otherwise the trimmed text is
			// used as it is.
			if (bDate)
			{
				if (isSqlServer)
				{
					if (Operators.CompareString(dateFormat, "", false) == 0)
					{
						theStr = Conversions.ToString(theStr).Replace("'", "''");
						return Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject("CONVERT( datetime, '", NewLateBinding.LateGet(theStr, null, "Trim", new object[0], null, null, null)), "')"));
					}
					else
					{
						return "CONVERT( datetime, '" + Strings.Format(Conversions.ToDate(obj), dateFormat) + "')";
					}
				}
				else if (Operators.CompareString(dateFormat, "", false) == 0)
				{
					return Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject("#", NewLateBinding.LateGet(theStr, null, "Trim", new object[0], null, null, null)), "#"));
				}
				else
				{
					return "#" + Strings.Format(Conversions.ToDate(obj), dateFormat) + "#";
				}
			}
			else if (!isSqlServer)
			{
				theStr = Conversions.ToString(theStr).Replace("'", "''");
				return Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject("'", NewLateBinding.LateGet(theStr, null, "Trim", new object[0], null, null, null)), "'"));
			}
			else if (Operators.CompareString(dateFormat, "", false) == 0)
			{
				theStr = Conversions.ToString(theStr).Replace("'", "''");
				return Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject("'", NewLateBinding.LateGet(theStr, null, "Trim", new object[0], null, null, null)), "'"));
			}
			else
			{
				return "'" + Strings.Format(Conversions.ToDate(obj), dateFormat) + "'";
			}
		}

		public static string ReadTextFile(string path)
		{
			string result;
			result = "";

			try
			{

				// Any error, such as a missing file, returns "".
				var sr = new System.IO.StreamReader(path);
				result = sr.ReadToEnd();
				sr.Close();
			}
			catch (Exception)
			{
			}
			return result;
		}

		public static string SetObjToStr(object valA)
		{
			if (Information.IsDBNull(valA))
			{
				return "";
			}
			else
			{
				return Strings.Trim(Conversions.ToString(valA));
			}
		}

		public static string streamDecrypt(string strEncryptedText)
		{
			string result;
			string fileName = "EncryptedFile.txt";
			// The hex input is written as raw bytes to a temporary file in the current directory,
			// then read back through a DES CryptoStream.
			System.IO.FileStream fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Create);
			byte[] bytMessage = new byte[(int)Strings.Len(strEncryptedText) / 2 + 1];

			byte[] res = ConvertStringToByteArray(strEncryptedText);

			try
			{

				int num1 = Strings.Len(strEncryptedText) - 1;

				// Each hex pair becomes one byte. An odd-length string throws from Substring on
				// its last character.
				for (int i = 0; i <= num1; i += 2)
				{
					bytMessage[(int)System.Math.Round(i / 2.0)] = ByteType.FromString("&h" + strEncryptedText.Substring(i, 2));
				}
				fileStream.Write(bytMessage, 0, (int)System.Math.Round(Strings.Len(strEncryptedText) / 2.0));
				// The write handle must be closed before the same file is reopened for reading.
				fileStream.Close();

				System.Text.ASCIIEncoding ascii;
				System.IO.FileStream stream;
				ICryptoTransform DecryptedKey;
				CryptoStream csDecrypt;
				string res2;

				ascii = new System.Text.ASCIIEncoding();
				stream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				DecryptedKey = new DESCryptoServiceProvider().CreateDecryptor(ascii.GetBytes("KEY_PLHD"), ascii.GetBytes("12345678"));
				csDecrypt = new CryptoStream(stream, DecryptedKey, CryptoStreamMode.Read);

				System.IO.StreamReader reader;
				// Decrypted bytes are decoded as UTF-16 text.
				reader = new System.IO.StreamReader(csDecrypt, new UnicodeEncoding());

				res2 = reader.ReadToEnd();
				csDecrypt.Close();
				// The temporary file is deleted only on success.
				FileSystem.Kill(fileName);
				result = res2;

			}
			catch (Exception exception)
			{
				throw exception;
			}
			finally
			{
				if (!ReferenceEquals(fileStream, null))
				{
					fileStream.Close();
					fileStream = null;
				}
			}
			return result;
		}

		public static byte strToByt(string strVal)
		{
			// A single digit is zero-padded on the left, so "A" gives 10. Only the first two
			// characters are read.
			string str = strVal.PadLeft(2, '0');
			return ByteType.FromString("&H" + Strings.Mid(str, 1, 2));
		}

		public static int strToInt(string strVal)
		{
			// The string is padded on the right and its byte pairs are swapped: "3412" gives
			// 0x1234, and "34" becomes "3400", giving 0x0034 = 52.
			string str = strVal.PadRight(4, '0');

			return IntegerType.FromString("&H" + Strings.Mid(str, 3, 2) + Strings.Mid(str, 1, 2));
		}

		public static long strToLng(string strVal)
		{
			long result;
			result = 0;

			try
			{
				// Right-padding to eight digits and reversing the pairs turns "78563412" into
				// 0x12345678.
				string str = strVal.PadRight(8, '0');
				result = LongType.FromString("&H" + Strings.Mid(str, 7, 2) + Strings.Mid(str, 5, 2) + Strings.Mid(str, 3, 2) + Strings.Mid(str, 1, 2));

			}
			catch (Exception exception)
			{
				throw exception;
			}
			return result;
		}

		public static string weekdayToChsName(string dayStr)
		{
			string result;

			int dayNo;
			result = "";

			try
			{
				//HEX转为DEC，开始为0作为首个
				dayNo = IntegerType.FromString("&H0" + dayStr);

				// An empty string yields 0 because "&H0" is still valid hex, so it maps to Sun.
				// Values above 6 or strings that are not hex return "".
				if (Operators.CompareString(CultureInfoStr, "", false) == 0)
				{
					switch (dayNo)
					{
						case 0:
							{
								return "Sun";
							}
						case 1:
							{
								return "Mon";
							}
						case 2:
							{
								return "Tue";
							}
						case 3:
							{
								return "Wed";
							}
						case 4:
							{
								return "Thu";
							}
						case 5:
							{
								return "Fri";
							}
						case 6:
							{
								return "Sat";
							}
						default:
							{
								break;
							}
					}
				}
				else
				{
					switch (dayNo)
					{
						case 0:
							{
								return "日";
							}
						case 1:
							{
								return "一";
							}
						case 2:
							{
								return "二";
							}
						case 3:
							{
								return "三";
							}
						case 4:
							{
								return "四";
							}
						case 5:
							{
								return "五";
							}
						case 6:
							{
								return "六";
							}
						default:
							{
								result = "";
								break;
							}
					}
				}

			}
			catch (Exception)
			{
			}
			return result;
		}

		public static DateTime wgDateToMsDate(object YMDH, object YMDL, object HMSH, object HMSL)
		{
			string tmpStr;
			object tYear;

			long tmpVal;

			try
			{

				// The century comes from the current clock, floored to hundreds with a minimum of
				// 2000, not from the packed bytes.
				tYear = DateAndTime.Year(DateAndTime.Now);
				// Bit 7 of YMDH is masked off before halving: YMDH 47 gives year 23.
				tmpVal = LongType.FromObject(Conversion.Int(Operators.DivideObject(Operators.AndObject(YMDH, 127), 2)));
				// When the current year's last two digits exceed 60, decoded years below 60 have
				// 60 added.
				if (Conversions.ToLong(Operators.ModObject(tYear, 100)) > 60 & tmpVal < 60)
				{
					tmpVal += 60;
				}

				if (Conversions.ToLong(tYear) < 2000)
				{
					tYear = 2000;
				}
				tYear = Operators.MultiplyObject(Conversion.Int(Operators.DivideObject(tYear, 100)), 100);
				tmpStr = Strings.Trim(Conversion.Str(Operators.AddObject(tmpVal, tYear))) + "-";
				// The month combines the low bit of YMDH with the top three bits of YMDL: 1*8 +
				// 153/32 = 12, and the day is 153 mod 32 = 25.
				tmpVal = LongType.FromObject(Operators.AddObject(Operators.MultiplyObject(Operators.ModObject(YMDH, 2), 8), Conversion.Int(Operators.DivideObject(YMDL, 32))));
				tmpStr = tmpStr + Strings.Trim(Conversion.Str(tmpVal)) + "-";
				tmpVal = LongType.FromObject(Operators.ModObject(YMDL, 32));
				tmpStr = tmpStr + Strings.Trim(Conversion.Str(tmpVal)) + " ";

				tmpVal = LongType.FromObject(Conversion.Int(Operators.DivideObject(HMSH, 8)));
				tmpStr = tmpStr + Strings.Trim(Conversion.Str(tmpVal)) + ":";
				// The minute takes the low three bits of HMSH and the top three bits of HMSL: 5*8
				// + 175/32 = 45, and the seconds are (175 mod 32)*2 = 30.
				tmpVal = LongType.FromObject(Operators.AddObject(Operators.MultiplyObject(Operators.ModObject(HMSH, 8), 8), Conversion.Int(Operators.DivideObject(HMSL, 32))));
				tmpStr = tmpStr + Strings.Trim(Conversion.Str(tmpVal)) + ":";
				tmpVal = LongType.FromObject(Operators.MultiplyObject(Operators.ModObject(HMSL, 32), 2));

				// A YMDH above 128 adds one second to the doubled value.
				if (Operators.ConditionalCompareObjectGreater(YMDH, 128, false))
				{
					tmpVal++;
				}
				tmpStr += Strings.Trim(Conversion.Str(tmpVal));
				// If the assembled text does not parse as a date, a fixed fallback is returned
				// instead of throwing.
				if (!Information.IsDate(tmpStr))
				{
					tmpStr = "2000-1-1 0:0:0";
				}

			}
			catch (Exception exception)
			{
				tmpStr = "2000-1-1 0:0:0";
				throw exception;
			}
			return DateType.FromString(tmpStr);
		}

		public static void WriteTextFile(string path, string value)
		{
			try
			{
				// Opens in append mode, creating the file if needed. Write errors are swallowed.
				var sw = new System.IO.StreamWriter(path, true);
				sw.WriteLine(value);
				sw.Close();

			}
			catch (Exception)
			{
			}
		}
	}
}
