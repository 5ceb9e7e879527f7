using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Keeps one model of each type in memory, read from and written to
/// &lt;Application.persistentDataPath&gt;/&lt;TypeName&gt;.xml with XmlSerializer.
/// </summary>
public class OGDatastore : BasePlugin
{
    #region Fields

    string m_dataPath = null;

    Dictionary<Type, object> m_models = new Dictionary<Type, object>();

    #endregion

    #region Plugin

    public override void Init()
    {
        m_dataPath = Application.persistentDataPath;

        if (m_logEnabled) Debug.Log("[OGDatastore].Init: data path = " + m_dataPath);
    }

    #endregion

    #region Public API

    public GameDb GameDb
    {
        get { return GetModel<GameDb>(); }
    }

    public void SaveGameDbToDisk()
    {
        SaveModelToDisk<GameDb>();
    }

    /// <summary>
    /// The cached model of type T; on first use it is read from disk, or made new when there is no
    /// file or the file does not parse.
    /// </summary>
    public T GetModel<T>()
    {
        object model;
        if (m_models.TryGetValue(typeof(T), out model))
        {
            return (T)model;
        }

        T loaded = LoadModelFromDisk<T>();
        m_models[typeof(T)] = loaded;
        return loaded;
    }

    public void SaveModelToDisk<T>()
    {
        WriteModel(typeof(T), GetModel<T>());
    }

    /// <summary>
    /// Replaces the cached model of type T with model and writes it.
    /// </summary>
    public void OverwriteModelToDisk<T>(T model)
    {
        m_models[typeof(T)] = model;
        WriteModel(typeof(T), model);
    }

    public void _PrintModelFromCache<T>()
    {
        object model;
        if (!m_models.TryGetValue(typeof(T), out model))
        {
            Debug.Log("[OGDatastore]._PrintModelFromCache: no " + typeof(T).Name + " in cache.");
            return;
        }

        Debug.Log("[OGDatastore]._PrintModelFromCache: " + typeof(T).Name + " =\n" + ToXml(typeof(T), model));
    }

    #endregion

    #region Private Method

    string FilePath(Type type)
    {
        if (m_dataPath == null)
        {
            throw new InvalidOperationException("OGDatastore is used before its Init.");
        }

        return Path.Combine(m_dataPath, type.Name + ".xml");
    }

    T LoadModelFromDisk<T>()
    {
        string path = FilePath(typeof(T));

        if (File.Exists(path))
        {
            try
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    T model = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                    if (m_logEnabled) Debug.Log("[OGDatastore].GetModel: read " + path);
                    return model;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("[OGDatastore].GetModel: cannot read " + path + ", starting a new " + typeof(T).Name + ": " + e.Message);
            }
        }

        return (T)Activator.CreateInstance(typeof(T), true);
    }

    void WriteModel(Type type, object model)
    {
        // A saved GameDb always carries the schema version it was written with.
        GameDb gameDb = model as GameDb;
        if (gameDb != null)
        {
            gameDb.gameDbSchemaVersion = GameDb.LatestGameDbSchemaVersion;
        }

        string path = FilePath(type);
        Directory.CreateDirectory(m_dataPath);
        File.WriteAllText(path, ToXml(type, model));

        if (m_logEnabled) Debug.Log("[OGDatastore].SaveModelToDisk: wrote " + path);
    }

    static string ToXml(Type type, object model)
    {
        using (StringWriter writer = new Utf8StringWriter())
        {
            new XmlSerializer(type).Serialize(writer, model);
            return writer.ToString();
        }
    }

    /// <summary>
    /// Makes the XML declaration say UTF-8, the encoding the file is written in.
    /// </summary>
    class Utf8StringWriter : StringWriter
    {
        public override Encoding Encoding { get { return Encoding.UTF8; } }
    }

    #endregion
}
