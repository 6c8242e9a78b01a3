using System;

namespace CyviRa.Settings
{
    /// <summary>
    /// Read from T's own EasySettings attribute; path joins displayPath and filename.
    /// </summary>
    public class EasySettingsAttribute : Attribute
    {
        public readonly string displayPath;
        public readonly string filename;
        public readonly string title;
        public readonly string[] tags;

        public EasySettingsAttribute(bool readOnly = false)
        {
        }
    }
}
