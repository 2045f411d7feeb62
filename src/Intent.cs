/*
 * A string-keyed bag of objects, with one process-wide instance that getIntent creates on first
 * use, for passing values between parts of the app. Add overwrites an existing key. Get<T> casts
 * the stored value and returns a default when the key is absent.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

public sealed class Intent
{
    Dictionary<string, object> dict;

    public Intent()
    {
        dict = new Dictionary<string, object>();
    }

    public static Intent intent = null;
    public static Intent getIntent()
    {
        if (intent == null)
        {
            intent = new Intent();
        }
        return intent;
    }

    public void Add(string key, object value)
    {
        if (dict.ContainsKey(key))
        {
            dict.Remove(key);
        }
        dict.Add(key, value); 
    }

    public object this[string key]
    {
        // Throws KeyNotFoundException for a missing key.
        get { return dict[key]; }
    }

    /// <summary>
    /// When oDefault is omitted, a missing key yields default(T). The cast throws if the stored
    /// value is not a T.
    /// </summary>
    public T Get<T>(string key, [Optional] T oDefault)
    {
        if (dict.ContainsKey(key))
        {
            return (T)this[key];
        }
        else
        {
            return oDefault;
        }
    }

    public void clearAll()
    {
        dict.Clear();
    }

    public bool clearKey(string key)
    {
        // Returns whether the key was present before removal.
        if(dict.ContainsKey(key)) { dict.Remove(key); return true; }
        return false;
    }
}
