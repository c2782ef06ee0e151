/*
 * Builds a key-to-text table from the "cn" text resource at start and answers lookups, returning
 * the key itself when no entry exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class Localization : MonoBehaviour
{
    private Dictionary<string, string> textDict =new Dictionary<string, string>();

	void Start ()
    {
	    Initialize();
	}
    public void Initialize()
    {
        var textfile = Resources.Load("cn", typeof(TextAsset)) as TextAsset;

        string[] lines = textfile.text.Split('\n');
        foreach (string line in lines)
        {
            // Splits on the ASCII or full-width comma; only three-field lines count, field 0 as
            // key and field 1 as text, and Add throws on a repeated key.
            string[] infor =  line.Split(new char[]{ ',', '，' });
            if (infor.Length == 3)
            {
                string key = infor[0];
                SystemLanguage lang = GlobalObject.Instance.getSystemLangauge();
                string value = infor[1];
               
                textDict.Add(key, value);
            }
        }    
    }
    
        
    public string GetLocalText(string key)
    {
        if (textDict.ContainsKey(key))
        {
            return textDict[key];
        }
        else
        {
            
            return key;
        }

    }

}
