/*
 * Holds the parameters of one OpenAPI call as plain strings behind properties: identifier,
 * payload, response format, method name, nonce, timestamp, version and signature. The lowercase
 * property names are the same keys that SignHelper.BuildSign writes into the string it hashes.
 * Every value except sign feeds that signature, so changing a default here changes the hash of any
 * request that leaves the field unset.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace SYNEVAN.Labor.MgtService.OpenAPI
{
    [Serializable]
    public class RequestInfo
    {
        /// <summary>
        /// Identifier of the caller; SignHelper rejects a request whose appid is null, empty or
        /// whitespace.
        /// </summary>
        private string _appid;
        /// <summary>
        ///  针对data的动态加密值
        /// </summary>
        private string _data;
        /// <summary>
        ///  返回的格式(json/xml)，选填项，缺省为json
        /// </summary>
        private string _format="json";
        /// <summary>
        /// 调用WebAPI的方法名，格式采用如下“biz.模块.报文名”
        /// </summary>
        private string _method;
        /// <summary>
        /// 随机数（非0开始的九位随机数）
        /// </summary>
        private string _nonce;
        /// <summary>
        ///  请求时间
        /// </summary>
        private string _timestamp;
        /// <summary>
        /// Starts as "1.0"; like format, it enters the signature even when never set, so both ends
        /// of a call hash the same default.
        /// </summary>
        private string _version="1.0";
        /// <summary>
        /// 根据请求参数和对应API验签密钥计算出的签名值
        /// </summary>
        private string _sign;

        /// <summary>
        /// 基于SecretKey分配标识ID
        /// </summary>
        public string appid
        {
            get { return _appid; }
            set { _appid = value; }
        }
        /// <summary>
        /// 针对data的动态加密值
        /// </summary>
        public string data
        {
            get { return _data; }
            set { _data = value; }
        }
        /// <summary>
        /// 返回的格式(json/xml)，选填项，缺省为json
        /// </summary>
        public string format
        {
            get { return _format; }
            set { _format = value; }
        }
        /// <summary>
        /// 调用WebAPI的方法名，格式采用如下“biz.模块.报文名”
        /// </summary>
        public string method
        {
            get { return _method; }
            set { _method = value; }
        }
        /// <summary>
        /// 随机数（非0开始的九位随机数）
        /// </summary>
        public string nonce
        {
            get { return _nonce; }
            set { _nonce = value; }
        }
        /// <summary>
        /// 请求时间
        /// </summary>
        public string timestamp
        {
            get { return _timestamp; }
            set { _timestamp = value; }
        }
        /// <summary>
        /// Version string that is sent and signed; it keeps "1.0" unless a caller overwrites it.
        /// </summary>
        public string version
        {
            get { return _version; }
            set { _version = value; }
        }
        /// <summary>
        /// 根据请求参数和对应API验签密钥计算出的签名值
        /// </summary>
        public string sign
        {
            // Not part of the string BuildSign hashes, so setting it does not change the computed
            // value.
            get { return _sign; }
            set { _sign = value; }
        }
    }
}
