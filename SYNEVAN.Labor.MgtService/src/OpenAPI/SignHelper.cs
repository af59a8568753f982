/*
 * Computes a request signature. It validates the required fields, joins seven request fields as
 * key=value pairs in a fixed alphabetical key order, and appends the secret key. It then
 * lowercases the whole string, MD5-hashes its UTF-8 bytes and returns the digest as 32 lowercase
 * hex characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;
using SYNEVAN.Labor.Entity;

namespace SYNEVAN.Labor.MgtService.OpenAPI
{
    public class SignHelper
    {

        public static string BuildSign(RequestInfo reqInfo,string secretKey)
        {
            string result;
            // Throws before any hashing if appid, method, nonce or timestamp is blank; data,
            // format and version may be null and then contribute an empty value after their key.
            CheckParameter(reqInfo);
            //1、排序，签名前先根据键值对进行排序(按照参数名的ASCII码字典排序)
            string sourceString = "appid=" + reqInfo.appid;
            sourceString += "&data=" + reqInfo.data;
            sourceString += "&format=" + reqInfo.format;
            sourceString += "&method=" + reqInfo.method;
            sourceString += "&nonce=" + reqInfo.nonce;
            sourceString += "&timestamp=" + reqInfo.timestamp;
            sourceString += "&version=" + reqInfo.version;

            //2、拼凑字符串
            sourceString = sourceString + "&appsecret=" + secretKey;
            // Lowercasing covers the values and the secret as well, so the signature ignores case
            // in every field: appid=AB and appid=ab hash the same.
            sourceString = sourceString.ToLower();

            //3、对拼接后的字符串进行md5加密
            MD5 md5Obj = new MD5CryptoServiceProvider();
            // MD5 yields 16 bytes, which become 32 hex characters in the next step.
            byte[] hash = md5Obj.ComputeHash(Encoding.UTF8.GetBytes(sourceString));

            //4、循环挨个赋值
            string hexHash = ConvertBinaryToHexValueString(hash);
            result = hexHash.ToLower();
            
            return result;
        }

        /// <summary>
        /// Rejects null, empty or whitespace-only values for the four fields a caller must supply;
        /// they are checked in this order, and only the first blank one is named in the exception.
        /// </summary>
        private static void CheckParameter(RequestInfo reqInfo)
        {
            if (string.IsNullOrWhiteSpace(reqInfo.appid))
            {
                throw new Exception(SYNEVAN.Labor.Entity.ExceptionMSG.ParameterNullOrEmpty("appid"));
            }
            if (string.IsNullOrWhiteSpace(reqInfo.method))
            {
                throw new Exception(SYNEVAN.Labor.Entity.ExceptionMSG.ParameterNullOrEmpty("method"));
            }
            if (string.IsNullOrWhiteSpace(reqInfo.nonce))
            {
                throw new Exception(SYNEVAN.Labor.Entity.ExceptionMSG.ParameterNullOrEmpty("nonce"));
            }
            if (string.IsNullOrWhiteSpace(reqInfo.timestamp))
            {
                throw new Exception(SYNEVAN.Labor.Entity.ExceptionMSG.ParameterNullOrEmpty("timestamp"));
            }

        }

        /// <summary>
        /// Formats each byte as lowercase hex and left-pads single digits with a zero, so 0x0A
        /// becomes "0a" and 0xFF stays "ff"; the output is always twice as long as the byte count.
        /// </summary>
        static string ConvertBinaryToHexValueString(IEnumerable<byte> bytes)
        {
            var sb = new StringBuilder();
            string hex;
            foreach (var b in bytes)
            {
                hex = b.ToString("x");
                if (hex.Length == 1)
                {
                    sb.Append("0");
                }
                sb.Append(hex);
            }
            return sb.ToString();
        }


    }
}
