/*
 * Serializable record of three integer scores: sales, cff and osca.
 */
using System;

[Serializable]
public class TaskScore
{
    public int sales;
    public int cff;
    public int osca;
}
