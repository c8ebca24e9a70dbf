/*
 * Serializable sales floor task: target, extra task, texts, game-minute time, real-second length,
 * three scores and a seen flag.
 */
using System;
using UnityEngine;

[Serializable]
public class SalesFloorTask
{
    public StoreTargetType target;
    public StoreTargetAdditionalTask  additionalTask;
    public string description;
    public string buttonText;
    public string actionText;
    public int time;
    public float length;
    public int cffScore;
    public int oscaScore;
    public int salesScore;
    public bool seen;
}
