// Replacement for SmartLocalization's LanguageManager: one text file a language in Resources/Localization
// ("key=value" a line; "\n" in a value is a line break), loaded by ChangeLanguage.
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager : MonoBehaviour
    {
        static LanguageManager instance;
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();
        public string CurrentLanguage { get; private set; }

        public static LanguageManager Instance
        {
            get
            {
                if (!instance)
                {
                    var go = new GameObject("LanguageManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<LanguageManager>();
                    instance.ChangeLanguage("en");
                }
                return instance;
            }
        }

        public void ChangeLanguage(string languageCode)
        {
            var asset = Resources.Load<TextAsset>("Localization/" + languageCode);
            if (asset == null) { Debug.Log("LanguageManager: no texts for " + languageCode + ", keeping " + CurrentLanguage); return; }
            texts.Clear();
            foreach (var line in asset.text.Split('\n'))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) texts[line.Substring(0, eq)] = line.Substring(eq + 1).TrimEnd('\r').Replace("\\n", "\n");
            }
            CurrentLanguage = languageCode;
        }

        public string GetTextValue(string key)
        {
            return key != null && texts.TryGetValue(key, out var text) ? text : null;
        }
    }
}
