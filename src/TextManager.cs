/*
 * Holds display strings as a serializable list of key/text entries, plus a dictionary for lookup
 * by key. The Deserialize wrappers rebuild the dictionary from list_text after loading. Integer
 * indexing reads list order, and string indexing reads the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextEntry
{
    public string key;
    public string text;

    public TextEntry()
    {
        
    }

    public TextEntry(string key, string text)
    {
        this.key = key;
        this.text = text;
    }
}

public class TextManager : SerializableObject<TextManager>
{
    Dictionary<string, string> dict;
    public List<TextEntry> list_text;

    public TextManager()
    {
        dict = new Dictionary<string, string>();
        list_text = new List<TextEntry>();
    }

    public string this[int index]
    {
        get { return this.list_text[index].text; }
    }
    
    public string this[string key]
    {
        // Throws KeyNotFoundException for a missing key.
        get { return dict[key]; }
    }

    new public static TextManager Deserialize(byte[] data, System.Type[] extraTypes)
    {
        TextManager new_obj = SerializableObject<TextManager>.Deserialize(data, extraTypes);
        new_obj.UpdateDictionary();

        return new_obj;
    }

    new public static TextManager Deserialize(string file_name, System.Type[] extraTypes)
    {
        TextManager new_obj = SerializableObject<TextManager>.Deserialize(file_name, extraTypes);
        new_obj.UpdateDictionary();

        return new_obj;
    }

    /// <summary>
    /// Uses Add, so a duplicate key, or calling this twice, throws ArgumentException. Only the
    /// dictionary gets literal backslash-n turned into a real newline; list_text keeps the raw
    /// text.
    /// </summary>
    public void UpdateDictionary()
    {
        foreach (TextEntry entry in this.list_text)
        {
            string text = entry.text;
            if (text.IndexOf("\\n") >= 0)
                text = text.Replace("\\n", "\n");
            
            dict.Add(entry.key, text);
        }
    }

    public string GetText(string key)
    {
        return dict[key];
    }

    public void AddText(string key, string text)
    {
        // An existing key is ignored. New text is stored unconverted in both the dictionary and
        // list_text.
        if (!dict.ContainsKey(key))
        {
            dict.Add(key, text);
            this.list_text.Add(new TextEntry(key, text));
        }
    }
}
