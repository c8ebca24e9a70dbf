/*
 * Routes save, load and delete calls by file name to one SaveSystem per name, which is created on
 * that name's first Setup. Setup must come first for a name: Save, Load and Delete on an
 * unregistered name only log a warning and never call their callback. The string overload of Save
 * encodes the text as UTF-8 and then takes the byte path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MasterSaveSystem
{
    /// <summary>
    /// Created lazily on the first access to Instance and kept in this static field afterwards.
    /// </summary>
    private static MasterSaveSystem instance;
    /// <summary>
    /// Keyed by file name. There is at most one SaveSystem per name, since Setup skips names
    /// already present.
    /// </summary>
    private Dictionary<string, SaveSystem> saveSystems = new Dictionary<string, SaveSystem>();

    public static MasterSaveSystem Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MasterSaveSystem();
            }

            return instance;
        }
    }

    private bool Get(string fileName, out SaveSystem saveSystem)
    {
        return saveSystems.TryGetValue(fileName, out saveSystem);
    }

    private static SaveSystem Create()
    {
        // Every slot gets a FileSaveSystem, whatever its file name.
        return new FileSaveSystem();
    }

    public void Setup(string fileName, Action<bool> setupCallback)
    {
        SaveSystem saveSystem = null;
        if(!Get(fileName, out saveSystem))
        {
            saveSystem = Create();
            
            // Registered before its Setup runs, so a Save or Load for this name issued during
            // setup reaches the new instance instead of being dropped.
            saveSystems.Add(fileName, saveSystem);

            saveSystem.Setup(fileName, setupCallback);
        }
        else
        {
            // A repeated Setup leaves the existing slot untouched and never invokes the new
            // setupCallback.
            Debug.LogWarning("SaveSystem already exists for fileName");
        }
    }

    public void Save(string fileName, string jsonData, double playTime, Action<bool> saveCallback)
    {
        byte[] data = System.Text.Encoding.UTF8.GetBytes(jsonData);
        
        Save(fileName, data, playTime, saveCallback);
    }

    public void Save(string fileName, byte[] data, double playTime, Action<bool> saveCallback)
    {
        SaveSystem saveSystem = null;

        if (Get(fileName, out saveSystem))
        {
            saveSystem.Save(data, playTime, saveCallback);
        }
        else
        {
            Debug.LogWarning("SaveSystem does NOT exist for fileName");
        }
    }

    public void Load(string fileName, Action<bool, byte[]> loadByteCallback)
    {
        Load(fileName, loadByteCallback, null);
    }

    public void Load(string fileName, Action<bool, string> loadStringCallback)
    {
        Load(fileName, null, loadStringCallback);
    }

    /// <summary>
    /// Either callback may be null; the slot fills only the ones given.
    /// </summary>
    public void Load(string fileName, Action<bool, byte[]> loadByteCallback, Action<bool, string> loadStringCallback)
    {
        SaveSystem saveSystem = null;

        if (Get(fileName, out saveSystem))
        {
            saveSystem.Load(loadByteCallback, loadStringCallback);
        }
        else
        {
            Debug.LogWarning("SaveSystem does NOT exist for fileName");
        }
    }

    public void Delete(string fileName, Action<bool> deleteCallback)
    {
        SaveSystem saveSystem = null;

        if (Get(fileName, out saveSystem))
        {
            saveSystem.Delete(deleteCallback);
        }
        else
        {
            Debug.LogWarning("SaveSystem does NOT exist for fileName");
        }
    }
}
