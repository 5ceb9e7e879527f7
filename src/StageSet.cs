/*
 * Serializable shapes for stage and endless settings. StageData pairs round numbers with movement
 * and side choices. StageJson and EndlessJson each wrap a list of entries that carry a direction
 * string and a list of slow round numbers. Stage entries also hold an order, a goal, start and end
 * frame intervals and an enemy name. EndlessSetsDataObj holds one side flag and one movement type.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MovementControl
{
    public int Round;
    public MovementPart MovementPart;
    public MovementType MoventType;
}

[System.Serializable]
public class DirectionControl
{
    public int Round;
    public bool IsLeft;
}

[System.Serializable]
public class StageData
{
    public int StageOrder;
    public int Goal;
    public List<MovementControl> MoventControl = new List<MovementControl>(); // 豐富度
    public List<DirectionControl> DirectionControl = new List<DirectionControl>(); // 豐富度
    public float FrameInterval;
}

[System.Serializable]
public class StageJson
{
    public List<StageJsonObj> StageJsonObjs = new List<StageJsonObj>();
}

[System.Serializable]
public class StageJsonObj
{
    public int Order;
    public int Goal; // 積分
    public string Direction = string.Empty;
    public List<int> SlowRound = new List<int>();
    /// <summary>
    /// Both intervals default to 0.07, so an entry that sets neither has equal start and end
    /// values.
    /// </summary>
    public float StartFrameInterval = 0.07f;
    public float EndFrameInterval = 0.07f;
    public string EnemyName = string.Empty;
}

[System.Serializable]
public class EndlessJson
{
    public List<EndlessJsonObj> EndlessJsonObjes = new List<EndlessJsonObj>();
}

[System.Serializable]
public class EndlessJsonObj
{
    public string Difficulty = string.Empty;

    public string Direction = string.Empty;

    public List<int> SlowRound = new List<int>();
}
#region Class
[System.Serializable]
public class EndlessSetsDataObj
{
    /// <summary>
    /// Normal is the movement type unless a value is assigned.
    /// </summary>
    public bool IsFromLeft;
    public MovementType MovementType = MovementType.Normal;
}

#endregion
