using System.IO;
using ObleDor.IO;

/// <summary>
/// Keeps the slot in a file named fileName under the persistent-data folder. Every call reports
/// at once.
/// </summary>
public class FileSaveSystem : SaveSystem
{
    private string FilePath
    {
        get { return FileIO.UseApplicationDirectory(fileName); }
    }

    protected override void DoSetup()
    {
        SetupFinished(true);
    }

    protected override void DoSave(byte[] data, double playTime)
    {
        try
        {
            File.WriteAllBytes(FilePath, data);
        }
        catch (IOException)
        {
            SaveFinished(false);
            return;
        }

        SaveFinished(true);
    }

    protected override void DoLoad()
    {
        if (File.Exists(FilePath))
        {
            LoadSucess(File.ReadAllBytes(FilePath));
        }
        else
        {
            LoadFailed();
        }
    }

    protected override void DoDelete()
    {
        // Reports false when there was no file to delete.
        bool exists = File.Exists(FilePath);
        File.Delete(FilePath);
        DeleteSuccss(exists);
    }
}
