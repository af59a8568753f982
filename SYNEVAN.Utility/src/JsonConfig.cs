using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace SYNEVAN.Labor.Common
{
    /// <summary>
    /// Site settings kept in config.json beside the application (for example
    /// {"InOutConvert": true}).
    /// </summary>
    public static class JsonConfig
    {
        /// <summary>
        /// Reads config.json on each call. Without the file the result is empty, so every
        /// setting reads as null (InOutConvert is then off).
        /// </summary>
        public static dynamic GetConfig()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.json");
            return File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
        }
    }
}
