using System;

/// <summary>
/// A price tier of ScoreManager: scores below Distance, down to the previous tier's Distance, cost
/// PriceValue.
/// </summary>
[Serializable]
public class Price
{
    public int Distance;
    public int PriceValue;

    /// <summary>
    /// The first tier: any score from 0 up to, not including, Distance.
    /// </summary>
    public bool IsDistanceInRange(int score)
    {
        return score < Distance;
    }

    /// <summary>
    /// From the previous tier's Distance up to, not including, this tier's Distance.
    /// </summary>
    public bool IsDistanceInRange(int score, Price previous)
    {
        return score >= previous.Distance && score < Distance;
    }

    /// <summary>
    /// The last tier also covers every score from its Distance on.
    /// </summary>
    public bool IsLastInRange(int score)
    {
        return score >= Distance;
    }
}
