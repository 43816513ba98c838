using System.Collections.Generic;

namespace DataReports.Design
{
    /// <summary>
    /// Translated designer texts by key (q1 Insert … q15 File Not Found). A key without a
    /// translation gives the default text.
    /// </summary>
    public class Languages
    {
        private Dictionary<string, string> _Texts_pm = new Dictionary<string, string>();

        public Languages()
        {
        }

        public Languages(IDictionary<string, string> texts)
        {
            foreach (KeyValuePair<string, string> item in texts)
                _Texts_pm[item.Key] = item.Value;
        }

        public string GetResText(string key, string defaultText)
        {
            string text;
            if (key != null && _Texts_pm.TryGetValue(key, out text) && !string.IsNullOrEmpty(text))
                return text;
            return defaultText;
        }
    }
}
