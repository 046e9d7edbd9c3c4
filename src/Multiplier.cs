using System;

/// <summary>
/// A score multiplier tier of ScoreManager: from Score on, scores count MultiplierValue times.
/// </summary>
[Serializable]
public class Multiplier
{
    public int Score;
    public int MultiplierValue;

    /// <summary>
    /// The last tier: any score from this tier's Score on.
    /// </summary>
    public bool IsDistanceInRange(int score)
    {
        return score >= Score;
    }

    /// <summary>
    /// From this tier's Score up to, not including, the next tier's Score.
    /// </summary>
    public bool IsDistanceInRange(int score, Multiplier next)
    {
        return score >= Score && score < next.Score;
    }
}
