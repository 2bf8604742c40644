// Part of the stand-in for the MadMilkman.Ini library (see IniFile.cs).
using System;
using System.Globalization;
using IniParser.Model;

namespace MadMilkman.Ini
{
    public class IniKey
    {
        private readonly KeyData key;

        // A key that belongs to no section.
        public IniKey(IniFile parentFile, string keyName) : this(new KeyData(keyName))
        {
        }

        internal IniKey(KeyData key)
        {
            this.key = key;
        }

        public string Value
        {
            get => key.Value;
            set => key.Value = value;
        }

        // Reads the value as a string, float, DateTime or bool; false when it is empty or doesn't parse.
        public bool TryParseValue<T>(out T result)
        {
            result = default;
            var text = Value;
            if (string.IsNullOrEmpty(text))
                return false;

            object parsed = null;
            if (typeof(T) == typeof(string))
                parsed = text;
            else if (typeof(T) == typeof(float) && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                parsed = number;
            else if (typeof(T) == typeof(DateTime) && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                parsed = date;
            else if (typeof(T) == typeof(bool) && bool.TryParse(text, out var flag))
                parsed = flag;
            if (parsed == null)
                return false;

            result = (T)parsed;
            return true;
        }
    }
}
