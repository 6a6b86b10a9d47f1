/*
 * Scores a finished level and turns that score into one to three stars. DriftLevelScore takes the
 * rounded total from PointsManager, while LevelScore scales LevelScoreValues.TimeScoreMax by the
 * ratio of best time to elapsed time. Both classes grade stars against TimeScoreMax and half of
 * it, recomputing the score on every call. CalculatePoints is the method that stores finalScore
 * and StarCount, and LevelScoreData is a serializable per-level record of those results.
 */
using UnityEngine;

[System.Serializable]
public class DriftLevelScore : IScore {

    public int finalScore { get; set; }
    public bool isHighscore { get; set; }
    public bool isFirst { get; set; }
    public bool AllStars {
        get {
            return StarCount == 3;
        }
    }
    public int StarCount {
        get;
        private set;
    }

    public void CalculatePoints() {
        // In infinite-time mode nothing is written, so finalScore and StarCount keep whatever
        // values they held before.
        if (!GameManager.Instance.IsInfiniteTime) {
            if (GameManager.Instance.GameResult == GameResult.Finished) {
                finalScore = CalculateTimeScore();
                StarCount = CalculateStarsCount();
            } else {
                finalScore = 0;
                StarCount = 0;
            }
        }
    }

    /// <summary>
    /// Returns the fraction reached within the current star band. With TimeScoreMax 5000 the gold
    /// limit is 2500, so a score of 3750 gives (3750-2500)/2500 = 0.5, a score of 6000 gives
    /// (6000-5000)/5000 = 0.2, and anything below 2500 gives 1.
    /// </summary>
    public float CalculateStarsLimit() {
        int timeScore = CalculateTimeScore();

        float maxLimit = LevelScoreValues.TimeScoreMax;
        float goldLimit = LevelScoreValues.TimeScoreMax * 0.5f;

        if (timeScore >= maxLimit) {
            return (timeScore - maxLimit) / maxLimit;
        } else if (timeScore >= goldLimit) {
            return (timeScore - goldLimit) / (maxLimit - goldLimit);
        } else {
            return 1f;
        }
    }

    /// <summary>
    /// With TimeScoreMax 5000, scores of 5000 and up earn 3 stars, 2500 to 4999 earn 2, and lower
    /// scores earn 1, so a finished level never gets zero stars; only CalculatePoints sets zero,
    /// for unfinished runs.
    /// </summary>
    public int CalculateStarsCount() {
        int timeScore = CalculateTimeScore();

        float maxLimit = LevelScoreValues.TimeScoreMax;
        float goldLimit = LevelScoreValues.TimeScoreMax * 0.5f;

        if (timeScore >= maxLimit) {
            return 3;
        } else if (timeScore >= goldLimit) {
            return 2;
        } else {
            return 1;
        }
    }

    public int CalculateTimeScore() {
        float points = PointsManager.Instance.GetTotalPoints();
        
        return Mathf.RoundToInt(points);
    }
}

[System.Serializable]
public class LevelScore : IScore {

    public static float pointMultiplier = 100;

    public bool isGold;

    public int finalScore { get; set; }
    public bool isHighscore { get; set; }
    public bool isFirst { get; set; }
    public bool AllStars {
        get {
            return StarCount == 3;
        }
    }
    public int StarCount {
        get;
        private set;
    }

    /// <summary>
    /// Follows the same rules as DriftLevelScore.CalculatePoints, but with the time-based score.
    /// </summary>
    public void CalculatePoints() {
        if (!GameManager.Instance.IsInfiniteTime) {
            if (GameManager.Instance.GameResult == GameResult.Finished) {
                finalScore = CalculateTimeScore();
                StarCount = CalculateStarsCount();
            } else {
                finalScore = 0;
                StarCount = 0;
            }
        }
    }

    public float CalculateStarsLimit() {
        int timeScore = CalculateTimeScore();

        float maxLimit = LevelScoreValues.TimeScoreMax;
        float goldLimit = LevelScoreValues.TimeScoreMax * 0.5f;

        if (timeScore >= maxLimit) {
            return (timeScore - maxLimit) / maxLimit;
        } else if (timeScore >= goldLimit) {
            return (timeScore - goldLimit) / (maxLimit - goldLimit);
        } else {
            return 1f;
        }
    }

    public int CalculateStarsCount() {
        int timeScore = CalculateTimeScore();

        float maxLimit = LevelScoreValues.TimeScoreMax;
        float goldLimit = LevelScoreValues.TimeScoreMax * 0.5f;

        if (timeScore >= maxLimit) {
            return 3;
        } else if (timeScore >= goldLimit) {
            return 2;
        } else {
            return 1;
        }
    }

    /// <summary>
    /// Finishing faster than the best time pushes the score above TimeScoreMax. For example, a best
    /// time of 60 and an elapsed time of 75 gives 5000 * 0.8 = 4000, which earns 2 stars.
    /// </summary>
    public int CalculateTimeScore() {
        float bestTime = GameManager.Instance.BestTime;
        float time = GameManager.Instance.ElapsedTime;
        float maxScore = LevelScoreValues.TimeScoreMax;
        maxScore *= (bestTime / time);
        return Mathf.RoundToInt(maxScore);
    }
}

/// <summary>
/// TimeScoreMax alone sets both star thresholds: 3 stars at the full value and 2 stars at half of
/// it.
/// </summary>
public static class LevelScoreValues {

    //is lower than requirements
    public static readonly int TimeScoreMin;
    //is higher than requirements
    public static readonly int TimeScoreMax = 5000;
}

[System.Serializable]
public class LevelScoreData {
    public LevelState levelState;
    public int levelIndex;
    public int scoreFinal;    
    public int starCount;
    public float time;
}
