/*
 * Serializable record of an event's accumulated points, required points and redeem string.
 */
using System;

[Serializable]
public class EventData
{
    public int accumulatedpoints;
    public int requiredpoints;
    public string redeem;
}
