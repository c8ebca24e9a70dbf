/*
 * Gives one save slot a shared front end. Public Setup, Save, Load and Delete record the file name
 * or callback, then hand off to an abstract Do method that a subclass implements. The subclass
 * reports completion through the protected helpers. These convert between text and bytes as UTF-8
 * when the stored form differs from what the caller asked for.
 */
using System;
using UnityEngine;

/// <summary>
/// Base for one storage slot. Each public call stores its callback in a field, and the subclass
/// reports back through the helper methods below. Each helper calls the callback once and
/// clears it. Only one callback per operation is held, so starting a second Save before the first
/// reports replaces the first callback.
/// </summary>
public abstract class SaveSystem
{
    /// <summary>
    /// Stays null until Setup stores it, so Setup has to run before the other calls.
    /// </summary>
    protected string fileName;
    
    protected Action<bool> setupCallback;
    protected Action<bool> saveCallback;
    protected Action<bool, byte[]> loadByteCallback;
    protected Action<bool, string> loadStringCallback;
    protected Action<bool> deleteCallback;

    public void Setup(string fileName, Action<bool> setupCallback)
    {
        this.fileName = fileName;
        this.setupCallback = setupCallback;

        DoSetup();
    }

    protected abstract void DoSetup();

    public void Save(string jsonData, double playTime, Action<bool> saveCallback)
    {
        byte[] data = System.Text.Encoding.UTF8.GetBytes(jsonData);
        Save(data, playTime, saveCallback);
    }

    public void Save(byte[] data, double playTime, Action<bool> saveCallback)
    {
        this.saveCallback = saveCallback;

        DoSave(data, playTime);
    }

    protected abstract void DoSave(byte[] data, double playTime);

    public void Load(Action<bool, byte[]> loadByteCallback)
    {
        Load(loadByteCallback, null);
    }

    public void Load(Action<bool, string> loadStringCallback)
    {
        Load(null, loadStringCallback);
    }

    /// <summary>
    /// Passing both callbacks lets one read deliver the same data as bytes and as text.
    /// </summary>
    public void Load(Action<bool, byte[]> loadByteCallback, Action<bool, string> loadStringCallback)
    {
        this.loadByteCallback = loadByteCallback;
        this.loadStringCallback = loadStringCallback;

        DoLoad();
    }

    protected abstract void DoLoad();

    public void Delete(Action<bool> deleteCallback)
    {
        this.deleteCallback = deleteCallback;

        DoDelete();
    }

    protected abstract void DoDelete();

    protected void SetupFinished(bool success)
    {
        if (setupCallback != null)
        {
            setupCallback(success);
            setupCallback = null;
        }
    }

    protected void SaveFinished(bool success)
    {
        if (saveCallback != null)
        {
            // The field is cleared before the callback runs, so a callback that starts another
            // Save keeps its new callback instead of having it wiped.
            Action<bool> callback = saveCallback;
            saveCallback = null;
            callback(success);
        }
    }

    protected void LoadFailed()
    {
        if (loadByteCallback != null)
        {
            // On failure both callbacks get null data, so callers must check the flag before using
            // it.
            loadByteCallback(false, null);
            loadByteCallback = null;
        }

        if (loadStringCallback != null)
        {
            loadStringCallback(false, null);
            loadStringCallback = null;
        }
    }

    protected void LoadSucess(byte[] data)
    {
        if (loadByteCallback != null)
        {
            loadByteCallback(true, data);
            loadByteCallback = null;
        }

        if (loadStringCallback != null)
        {
            // Decoded only when a text callback is waiting, so loads that want bytes alone skip
            // the conversion.
            string jsonData = System.Text.Encoding.UTF8.GetString(data);
            loadStringCallback(true, jsonData);
            loadStringCallback = null;
        }
    }

    protected void LoadSucess(string jsonData)
    {
        if (loadByteCallback != null)
        {
            // Encoded only when a byte callback is waiting, so loads that want text alone skip the
            // conversion.
            byte[] data = System.Text.Encoding.UTF8.GetBytes(jsonData);
            loadByteCallback(true, data);
            loadByteCallback = null;
        }
        
        if (loadStringCallback != null)
        {
            loadStringCallback(true, jsonData);
            loadStringCallback = null;
        }
    }

    protected void DeleteSuccss(bool success)
    {
        if (deleteCallback != null)
        {
            deleteCallback(success);
            deleteCallback = null;
        }
    }
}
