using System;
using System.Configuration;
using System.Globalization;

namespace AlriDor.Funkce
{
    /// <summary>
    /// Čtení appSettings aplikace.
    /// </summary>
    public static class AppConfiguration
    {
        /// <summary>Hodnota klíče převedená na T (invariantní kultura), výchozí hodnota když chybí nebo je prázdná.</summary>
        public static T GetAppSetting<T>(string key, T defaultValue)
        {
            string hodnota = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(hodnota) ? defaultValue : (T)Convert.ChangeType(hodnota, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
