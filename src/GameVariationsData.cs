/*
 * Data shapes for round settings and variation groups: GroupData holds the variation objects,
 * while GroupJson names each group and refers to variations by integer index lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class RoundData
{
       public SpeedType SpeedType;
       /// <summary>
       /// Rounds default to coming from the left with Fast movement, and SpeedType takes its enum's
       /// default value.
       /// </summary>
       public bool IsFromLeft = true;
       public MovementType MovementType = MovementType.Fast;
}

[System.Serializable]
public class GroupData
{
    public List<FirstVariation> FirstVariation = new List<FirstVariation>();
    public List<SecondVariation> SecondVariation = new List<SecondVariation>();
}

[System.Serializable]
public class GroupJson
{
    public List<GroupJsonObjs> GroupJsonLists = new List<GroupJsonObjs>();

    [System.Serializable]
    public class GroupJsonObjs
    {
        public string GroupName = string.Empty;

        public List<int> FirstVariationIndexs = new List<int>();
        public List<int> SecondVariationIndexs = new List<int>();
    }
}
