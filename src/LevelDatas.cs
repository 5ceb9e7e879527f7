/*
 * Serializable list of per-level settings: stage order, goal, difficulty-group weights, a
 * start-to-end speed range, an enemy name and a relax index.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelDatas
{
    public List<LevelDataObj> LevelDataList = new List<LevelDataObj>();

    [System.Serializable]
    public class LevelDataObj
    {
        public int StageOrder = 1;
        public int Goal = 10;
        /// <summary>
        /// The defaults put all the weight, 100, on the easy group and 0 on the other five.
        /// </summary>
        public float GroupEasyProb = 100f;
        public float GroupNormalProb = 0f;
        public float GroupMiddleProb = 0f;
        public float GroupHardProb = 0;
        public float GroupExpertProb = 0;
        public float GroupExtremeProb = 0;

        public float StartGameSpeed = 15.384f;
        public float EndGameSpeed = 15.384f;
        public string EnemyName = string.Empty;

        public int RelaxIndex = 0;
    }
}
