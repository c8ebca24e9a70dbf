/*
 * Serializable data holders: AsmTaskDetails bundles a task's target type, extra task, display
 * texts, time, length and three scores, while AsmTask pairs those details with a target string,
 * display and seen flags and an age.
 */
using System;
using ObleDor.Data;

[Serializable]
public class AsmTaskDetails
{
    public StoreTargetType target;
    public StoreTargetAdditionalTask additionalTask;
    public string note;
    public string buttonText;
    public string actionText;
    public int time;
    public float length;
    public int cffScore;
    public int oscaScore;
    public int salesScore;
}

[Serializable]
public class AsmTask
{
    public AsmTaskDetails details;
    public string target;
    public bool display;
    public bool seen;
    public int age;
}
