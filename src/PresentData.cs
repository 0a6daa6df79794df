using System;

/// <summary>
/// A gift waiting in the present box.
/// </summary>
[Serializable]
public class PresentData
{
    /// <summary>
    /// A Common.PresentType value.
    /// </summary>
    public int type;
    public int amount;
    public string message;
    /// <summary>
    /// Unix seconds when the present was sent.
    /// </summary>
    public int timestamp;

    public PresentData(int type, int amount, string message, int timestamp)
    {
        this.type = type;
        this.amount = amount;
        this.message = message;
        this.timestamp = timestamp;
    }
}
