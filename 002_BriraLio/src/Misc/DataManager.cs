/*
 * Keeps string values by key in memory, and setting a key that already exists replaces its value
 * instead of adding another.
 */
using System;
using System.Collections.Generic;

namespace BriraLio.Misc
{
    public class DataManager
    {
        private Dictionary<String, String> Values = new Dictionary<string, string>();

        public void SetValue(string key, string value)
        {
            Values[key] = value;
        }

        public string GetValue(string key)
        {
            //未設定のキーはKeyNotFoundExceptionとなる
            return Values[key];
        }
    }
}
