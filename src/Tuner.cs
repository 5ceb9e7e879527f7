using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Deals the balls. A tuning set (Resources/LevelDatas/LevelDatasN) gives each stage its goal,
/// speeds and the probabilities of the six ball groups; GroupJson lists, per group, the
/// variations it draws from in GroupData.
/// </summary>
public class Tuner
{
    public string EnemyName = string.Empty;

    int tuningSetNumber = 1;
    LevelDatas levelDatas;
    GroupData groupData;
    GroupJson groupJson;
    LevelDatas.LevelDataObj curLevelData;

    // Stage mode: the balls of rounds 0 to Goal, keyed by round.
    SortedDictionary<int, RoundData> levelSequence = new SortedDictionary<int, RoundData>();

    // Endless mode: balls dealt and not taken yet, with the probabilities of the last
    // Endless_SetProb (all easy until then).
    Queue<RoundData> endlessSequence = new Queue<RoundData>();
    float[] endlessProbs = { 100f, 0f, 0f, 0f, 0f, 0f };

    /// <summary>
    /// The resource name of tuning set n, e.g. "LevelDatas3".
    /// </summary>
    public static string LevelDatasName(int setNumber)
    {
        return "LevelDatas" + setNumber;
    }

    public void SetWhichOneToUse(int setNumber)
    {
        tuningSetNumber = setNumber;
    }

    public void Init()
    {
        levelDatas = LoadJson<LevelDatas>("LevelDatas/" + LevelDatasName(tuningSetNumber));
        groupData = LoadJson<GroupData>("GroupData");
        groupJson = LoadJson<GroupJson>("GroupJson");
    }

    /// <summary>
    /// Makes the stage's entry current. A stage the set lacks keeps the current entry.
    /// </summary>
    public void LoadLevelProb(int stageOrder)
    {
        var data = levelDatas.LevelDataList.Find(d => d.StageOrder == stageOrder);
        if (data == null)
        {
            Debug.LogWarning("[Tuner] " + LevelDatasName(tuningSetNumber) + " has no stage " + stageOrder);
            return;
        }
        curLevelData = data;
        EnemyName = data.EnemyName;
    }

    #region Level

    public int Level_Goal()
    {
        return curLevelData.Goal;
    }

    public float Level_StartFrameInterval()
    {
        return 1f / curLevelData.StartGameSpeed;
    }

    public float Level_EndFrameInterval()
    {
        return 1f / curLevelData.EndGameSpeed;
    }

    public void RemakeLevelGroupSequence()
    {
        float[] probs =
        {
            curLevelData.GroupEasyProb, curLevelData.GroupNormalProb, curLevelData.GroupMiddleProb,
            curLevelData.GroupHardProb, curLevelData.GroupExpertProb, curLevelData.GroupExtremeProb
        };
        levelSequence.Clear();
        levelSequence[0] = Serve();
        for (int round = 1; round <= curLevelData.Goal; round++)
        {
            levelSequence[round] = DealRoundData(probs);
        }
    }

    public RoundData Level_GetRoundDataAndDelete(int round)
    {
        var data = levelSequence[round];
        levelSequence.Remove(round);
        return data;
    }

    /// <summary>
    /// The earliest ball still left, or null when none is.
    /// </summary>
    public RoundData Level_GetNextRoundData()
    {
        foreach (var pair in levelSequence)
        {
            return pair.Value;
        }
        return null;
    }

    #endregion

    #region Endless

    public void Endless_SetProb(float easy, float normal, float middle, float hard, float expert, float extreme)
    {
        endlessProbs = new float[] { easy, normal, middle, hard, expert, extreme };
    }

    /// <summary>
    /// Takes the waiting ball. At score 0 a run starts: the balls left from the last one are
    /// dropped and the ball is the serve.
    /// </summary>
    public RoundData Endless_GetRoundDataAndDelete(int score)
    {
        if (score == 0)
        {
            endlessSequence.Clear();
            return Serve();
        }
        if (endlessSequence.Count == 0)
        {
            endlessSequence.Enqueue(DealRoundData(endlessProbs));
        }
        return endlessSequence.Dequeue();
    }

    public RoundData Endless_GetNextRoundData()
    {
        if (endlessSequence.Count == 0)
        {
            endlessSequence.Enqueue(DealRoundData(endlessProbs));
        }
        return endlessSequence.Peek();
    }

    public void Endless_ForceSetToLeftFast()
    {
        var data = Endless_GetNextRoundData();
        data.IsFromLeft = true;
        data.MovementType = MovementType.Fast;
        data.SpeedType = SpeedType.Nothing;
    }

    #endregion

    /// <summary>
    /// The first ball of a stage or run is the opponent's serve, which always comes left, fast and
    /// with no speed change (StartBallAnim plays it so).
    /// </summary>
    static RoundData Serve()
    {
        return new RoundData { IsFromLeft = true, MovementType = MovementType.Fast, SpeedType = SpeedType.Nothing };
    }

    /// <summary>
    /// Draws a group by the six probabilities (percent, Easy to Extreme), then one variation of
    /// each kind from that group.
    /// </summary>
    RoundData DealRoundData(float[] probs)
    {
        float roll = Random.Range(0f, 100f);
        float sum = 0f;
        int group = 0;
        for (int i = 0; i < probs.Length; i++)
        {
            if (probs[i] <= 0f)
            {
                continue;
            }
            // A roll beyond the total (probabilities summing under 100) lands on the last group
            // that has any.
            group = i;
            sum += probs[i];
            if (roll < sum)
            {
                break;
            }
        }

        var groupObj = groupJson.GroupJsonLists[group];
        var first = groupData.FirstVariation[groupObj.FirstVariationIndexs[Random.Range(0, groupObj.FirstVariationIndexs.Count)]];
        var second = groupData.SecondVariation[groupObj.SecondVariationIndexs[Random.Range(0, groupObj.SecondVariationIndexs.Count)]];
        return new RoundData
        {
            IsFromLeft = first.IsFromLeft,
            MovementType = first.MovementType,
            SpeedType = second.SpeedType
        };
    }

    static T LoadJson<T>(string path)
    {
        var asset = Resources.Load<TextAsset>(path);
        if (asset == null)
        {
            throw new System.IO.FileNotFoundException("[Tuner] Missing resource " + path);
        }
        return JsonUtility.FromJson<T>(asset.text);
    }
}
