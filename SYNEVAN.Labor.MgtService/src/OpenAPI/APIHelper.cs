/*
 * Calls the cloud API at GlobalData.CloudUrl as a form-style POST. BuildRequestInfo serializes the
 * payload to JSON and adds the project code as appid, the method name, a random nonce, a
 * timestamp, the version and a signature. BuildRequestParameters flattens that request into eight
 * key/value pairs for WebAPIClient. The response JSON is then deserialized into ResponseInfo. The
 * typed overload logs any failure code, and the untyped overload returns the response without
 * checking it.
 */
using System;
using System.Collections.Generic;
using SYNEVAN.Labor.Entity;
using SYNEVAN.Utility;
using SYNEVAN.Utility.ServiceClient;
using Newtonsoft.Json;

namespace SYNEVAN.Labor.MgtService.OpenAPI
{
    public class APIHelper
    {
        /// <summary>
        /// 调用接口(有返回数据)
        /// </summary>
        /// <typeparam name="R">返回数据</typeparam>
        /// <param name="methodName">接口名称</param>
        /// <param name="requestData">请求数据</param>
        /// <returns>返回数据</returns>
        public static ResponseInfo<R> Post<T, R>(string methodName, T requestData)
        {
            string url = GlobalData.CloudUrl;
            List<KeyValuePair<string, string>> parameters = BuildRequestParameters<T>(methodName, requestData);
            string json = WebAPIClient.SendRequest(url, parameters, "POST");
            // The response may be null, for example when the body is empty. Any code other than
            // the string "0" counts as a failure.
            ResponseInfo<R> responseInfo = JsonConvert.DeserializeObject<ResponseInfo<R>>(json);
            if (responseInfo == null || responseInfo.code != "0")
            {
                string message = responseInfo != null ? responseInfo.message : "";
                List<KeyValuePair<string, object>> properties = new List<KeyValuePair<string, object>>();
                var category = new KeyValuePair<string, object>("Category", EnumHelper.GetDescription(LogCategory.ExceptionLog));
                var detail = new KeyValuePair<string, object>("Detail", message);
                properties.Add(category);
                properties.Add(detail);
                // A failure is logged under the ExceptionLog category, with the server message
                // followed by the method name. The response, possibly null, is still returned, so
                // callers must check the code themselves.
                Logger.WriteLog(message + methodName, properties: properties);
            }
            return responseInfo;
        }

        /// <summary>
        /// 调用接口(没有返回数据)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="methodName">接口名称</param>
        /// <param name="requestData">请求数据</param>
        public static ResponseInfo Post<T>(string methodName, T requestData)
        {
            string url = GlobalData.CloudUrl;
            List<KeyValuePair<string, string>> parameters = BuildRequestParameters<T>(methodName, requestData);
            string json = WebAPIClient.SendRequest(url, parameters, "POST");

            // There is no code check or logging here. A null or failed response goes back to the
            // caller unexamined.
            ResponseInfo responseInfo = JsonConvert.DeserializeObject<ResponseInfo>(json);

            return responseInfo;
        }

        /// <summary>
        /// 构建请求参数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="methodName">接口名称</param>
        /// <param name="data">请求数据</param>
        /// <returns></returns>
        private static List<KeyValuePair<string, string>> BuildRequestParameters<T>(string methodName, T data)
        {
            RequestInfo requestInfo = BuildRequestInfo<T>(methodName, data);
            // The eight pairs go into the request in this order, with sign last.
            return new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("appid",requestInfo.appid),
                new KeyValuePair<string, string>("data",requestInfo.data),
                new KeyValuePair<string, string>("format",requestInfo.format),
                new KeyValuePair<string, string>("method",requestInfo.method),
                new KeyValuePair<string, string>("nonce",requestInfo.nonce),
                new KeyValuePair<string, string>("timestamp",requestInfo.timestamp),
                new KeyValuePair<string, string>("version",requestInfo.version),
                new KeyValuePair<string, string>("sign",requestInfo.sign)
            };
        }

        /// <summary>
        /// 构建Request对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="methodName">接口名称</param>
        /// <param name="data">请求数据</param>
        /// <returns></returns>
        private static RequestInfo BuildRequestInfo<T>(string methodName, T data)
        {
            RequestInfo requestInfo = new RequestInfo();
            // The appid is the project code with surrounding whitespace removed. A null
            // ProjectInfo or ProjectCode would throw here.
            requestInfo.appid = GlobalData.ProjectInfo.ProjectCode.Trim();
            requestInfo.format = "json";
            requestInfo.method = methodName;
            requestInfo.data = JsonConvert.SerializeObject(data);
            // A GUID with its hyphens removed gives a 32-character hex nonce that is new on every
            // call.
            requestInfo.nonce = Guid.NewGuid().ToString().Replace("-", "");
            requestInfo.version = GlobalData.Version;
            // Local time in 16 digits, down to hundredths of a second.
            requestInfo.timestamp = DateTime.Now.ToString("yyyyMMddHHmmssff");
            // The signature is computed only after every other field is set, from the assembled
            // request and the project secret key. Changing a field after this line would not be
            // reflected in the signature.
            requestInfo.sign = SignHelper.BuildSign(requestInfo, GlobalData.ProjectInfo.SecretKey);
            return requestInfo;
        }
    }
}
