/*
 * Serializable records of timing, hit-frame window, wrong-side flag and previous and current ball
 * type for two game modes. The stage record adds goal, level, a missed-swing flag and a DeadAt
 * label that starts as "Pass"; the endless record adds retry count and score.
 */
using System;
using UnityEngine;

[System.Serializable]
public class StageModeAnalyticData
{
    public int Goal;
    public float Time;
    public float FrameInterval;
    public int Level = 1;
    public float HitFrame;
    public float HitStartFrame;
    public float HitEndFrame;
    public bool IsWrongSide;
    public bool IsDidntSwing;
    public string DeadAt = "Pass";
    public string PrevBallType = string.Empty;
    public string CurBallType = string.Empty;
}

[System.Serializable]
public class EndlessModeAnalyticsData
{
	public int RetryTime;
	public int Score;
	public float Time;
	public float FrameInterval;
	public float HitFrame;
	public float HitStartFrame;
	public float HitEndFrame;
	public bool IsWrongSide;
	public string PrevBallType = string.Empty;
	public string CurBallType = string.Empty;
}
