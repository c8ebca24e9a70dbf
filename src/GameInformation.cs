using ObleDor.Data;

/// <summary>
/// The build's version details, shown by VersionDisplay. Loaded as a library from
/// Resources/GameInformation.
/// </summary>
public class GameInformation : Library<GameInformation>
{
    public string version;
    public string build;
    public string date;
    public string state;
}
