using UnityEngine;
using System;
using System.Xml.Serialization;
using System.IO;

/// <summary>
/// Thiết lập sẵn để tạo ra các đối tượng có thể load được bằng XML
/// Mọi class con phải có default constructor và phải lấy nó làm base
/// </summary>
public abstract class SerializableObject<T> where T :SerializableObject<T>, new() 
{
    /// <summary>
    /// Loads through Res, so a language-specific asset is preferred; the asset must exist or
    /// reading its bytes throws.
    /// </summary>
    public static T Deserialize (string file_name, Type[] extraTypes)
    {
        TextAsset text_asset = Res.Load<TextAsset> (file_name);
        return SerializableObject<T>.Deserialize (text_asset.bytes, extraTypes);
    }

    /// <summary>
    /// extraTypes lists the subclasses the serializer must know to read polymorphic elements.
    /// </summary>
    public static T Deserialize(byte[] data, Type[] extraTypes)
    {
        T object_ret = null;

        using (MemoryStream stream = new MemoryStream(data))
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T), extraTypes);
            object_ret = (T)serializer.Deserialize(stream);
        }

        return object_ret;
    }

    public void Serialize(string file_name, Type[] extraTypes)
    {
        XmlSerializer serializer = new XmlSerializer(this.GetType(), extraTypes);
        // Overwrites the file; if serializing throws, the writer is not closed.
        TextWriter writer = new StreamWriter(file_name);
        serializer.Serialize(writer, this);
        writer.Close();
    }    
}
