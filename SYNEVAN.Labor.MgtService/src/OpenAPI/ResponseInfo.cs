/*
 * Defines the reply envelope: a code string where "0" means success, a message, and a generic
 * subclass that adds a typed data payload. The constructor presets code to "0" and message to
 * empty, so a reply reads as successful until code is changed.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SYNEVAN.Labor.MgtService.OpenAPI
{
    [Serializable]
    [DataContract(Name = "ResponseInfo")]
    [XmlRoot("ResponseInfo")]
    public class ResponseInfo
    {
        ///<summary>
        /// 返回码，0正常，其他均为错误返回码
        ///</summary>
        [DataMember]
        public string code { get; set; }
        ///<summary>
        /// 返回码对应的说明
        ///</summary>
        [DataMember]
        public string message { get; set; }

        public ResponseInfo()
        {
            code = "0";
            message = string.Empty;
        }
    }

    public class ResponseInfo<T> : ResponseInfo
    {
        /// <summary>
        /// Payload of type T; it stays at T's default until assigned.
        /// </summary>
        [DataMember]
        public T data { get; set; }
    }
}
