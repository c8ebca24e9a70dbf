/*
 * Maps a Gender to a subject pronoun, capitalized on request.
 */
using UnityEngine;

public static class GenderUtil
{
    public const string MalePronoun = "he";
    public const string MalePronounCap = "He";
    public const string FemalePronoun = "she";
    public const string FenalePronounCap = "She";
    public const string Undefined = "it";
    public const string UndefinedCap = "It";

    public static string GetPronoun(Gender gender, bool capitalize)
    {
        switch (gender)
        {
            case Gender.Male:
                return capitalize ? MalePronounCap : MalePronoun;
            case Gender.Female:
                return capitalize ? FenalePronounCap : FemalePronoun;
        }

        // A gender other than Male or Female logs an error and falls back to "it" or "It".
        Debug.LogError("Unhandled gender: " + gender);

        return capitalize ? UndefinedCap : Undefined;
    }
}
