/// <summary>
/// Holds one static flag, false by default, that any code can change.
/// </summary>
public static class Cheats
{
    public static bool IgnoreSequencePenalties = false;
}
