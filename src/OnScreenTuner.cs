/*
 * Debug panel for editing frame values held on GameMgr.Instance at runtime. Init copies the eight
 * values into FrameTuner under keys equal to the GameMgr field names. Each edit updates one key,
 * chosen by the edited object's name, and then copies all eight back. The labels read GameMgr, not
 * the dictionary. The panel also jumps to a stage and toggles LockStage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OnScreenTuner : MonoBehaviour {
	public Text LeftFastValueText;
	public Text RightFastValueText;
	public Text LeftSlowValueText;
    public Text RightSlowValueText;
    public Text IsLevelLockedText;

    /// <summary>
    /// Mirror of the GameMgr frame values, keyed by field name; OnEndEdit and SetToDefaultValue
    /// write here first and then copy the eight entries back to GameMgr.
    /// </summary>
    public Dictionary<string, int> FrameTuner = new Dictionary<string, int>();

	void Start()
	{
		Init();
	}

	public void Init()
    {
		// Dictionary.Add throws on an existing key, so Init may run only once per instance; Start
		// already calls it.
		FrameTuner.Add("LeftFastPlayerHitBackStartFrame", GameMgr.Instance.LeftFastPlayerHitBackStartFrame);
		FrameTuner.Add("LeftFastPLayerHitBackEndFrame", GameMgr.Instance.LeftFastPLayerHitBackEndFrame);
		FrameTuner.Add("RightFastPlayerHitBackStartFrame", GameMgr.Instance.RightFastPlayerHitBackStartFrame);
		FrameTuner.Add("RightFastPLayerHitBackEndFrame", GameMgr.Instance.RightFastPLayerHitBackEndFrame);
		FrameTuner.Add("LeftSlowPlayerHitBackStartFrame", GameMgr.Instance.LeftSlowPlayerHitBackStartFrame);
		FrameTuner.Add("LeftSlowPlayerHitBackEndFrame", GameMgr.Instance.LeftSlowPlayerHitBackEndFrame);
		FrameTuner.Add("RightSlowPlayerHitBackStartFrame", GameMgr.Instance.RightSlowPlayerHitBackStartFrame);
		FrameTuner.Add("RightSlowPlayerHitBackEndFrame", GameMgr.Instance.RightSlowPlayerHitBackEndFrame);
		ShowCurValue();
    }

	public void OnEndEdit(Text text)
	{
		if (text.text != string.Empty)
		{
			// The edited field's GameObject name is the key, so it must equal one of the eight
			// keys. Any other name adds an entry that is never copied to GameMgr. Non-numeric text
			// makes int.Parse throw before anything is stored.
			FrameTuner[text.gameObject.name] = int.Parse(text.text);
            Debug.Log(int.Parse(text.text));
			// All eight entries are copied back, so a GameMgr value changed elsewhere since Init
			// is reset to the dictionary's copy.
			GameMgr.Instance.LeftFastPlayerHitBackStartFrame = FrameTuner["LeftFastPlayerHitBackStartFrame"];
			GameMgr.Instance.LeftFastPLayerHitBackEndFrame = FrameTuner["LeftFastPLayerHitBackEndFrame"];
			GameMgr.Instance.RightFastPlayerHitBackStartFrame = FrameTuner["RightFastPlayerHitBackStartFrame"];
			GameMgr.Instance.RightFastPLayerHitBackEndFrame = FrameTuner["RightFastPLayerHitBackEndFrame"];

			GameMgr.Instance.LeftSlowPlayerHitBackStartFrame = FrameTuner["LeftSlowPlayerHitBackStartFrame"];
			GameMgr.Instance.LeftSlowPlayerHitBackEndFrame = FrameTuner["LeftSlowPlayerHitBackEndFrame"];
			GameMgr.Instance.RightSlowPlayerHitBackStartFrame = FrameTuner["RightSlowPlayerHitBackStartFrame"];
			GameMgr.Instance.RightSlowPlayerHitBackEndFrame = FrameTuner["RightSlowPlayerHitBackEndFrame"];
		}
		// Runs even for empty input, so the labels still show the current GameMgr values.
		ShowCurValue();
	}

	public void ShowCurValue()
	{
		// Each label shows the start frame, two spaces, then the end frame; after
		// SetToDefaultValue this one reads "FastLeft : 6  11".
		LeftFastValueText.text = "FastLeft : " + GameMgr.Instance.LeftFastPlayerHitBackStartFrame + "  " + GameMgr.Instance.LeftFastPLayerHitBackEndFrame;
		RightFastValueText.text = "FastRight : " + GameMgr.Instance.RightFastPlayerHitBackStartFrame + "  " + GameMgr.Instance.RightFastPLayerHitBackEndFrame;
		LeftSlowValueText.text = "SlowLeft : " + GameMgr.Instance.LeftSlowPlayerHitBackStartFrame + "  " + GameMgr.Instance.LeftSlowPlayerHitBackEndFrame;
		RightSlowValueText.text = "SlowRight : " + GameMgr.Instance.RightSlowPlayerHitBackStartFrame + "  " + GameMgr.Instance.RightSlowPlayerHitBackEndFrame;
	}

	public void SetToDefaultValue()
	{
		// Defaults go into the dictionary first, so FrameTuner and GameMgr match afterwards.
		FrameTuner["LeftFastPlayerHitBackStartFrame"] = 6;
		FrameTuner["LeftFastPLayerHitBackEndFrame"] = 11;
		FrameTuner["RightFastPlayerHitBackStartFrame"] = 6;
		FrameTuner["RightFastPLayerHitBackEndFrame"] = 12;

		FrameTuner["LeftSlowPlayerHitBackStartFrame"] = 10;
		FrameTuner["LeftSlowPlayerHitBackEndFrame"] = 15;
		FrameTuner["RightSlowPlayerHitBackStartFrame"] = 13;
		FrameTuner["RightSlowPlayerHitBackEndFrame"] = 19;

		GameMgr.Instance.LeftFastPlayerHitBackStartFrame = FrameTuner["LeftFastPlayerHitBackStartFrame"];
		GameMgr.Instance.LeftFastPLayerHitBackEndFrame = FrameTuner["LeftFastPLayerHitBackEndFrame"];
		GameMgr.Instance.RightFastPlayerHitBackStartFrame = FrameTuner["RightFastPlayerHitBackStartFrame"];
		GameMgr.Instance.RightFastPLayerHitBackEndFrame = FrameTuner["RightFastPLayerHitBackEndFrame"];

		GameMgr.Instance.LeftSlowPlayerHitBackStartFrame = FrameTuner["LeftSlowPlayerHitBackStartFrame"];
		GameMgr.Instance.LeftSlowPlayerHitBackEndFrame = FrameTuner["LeftSlowPlayerHitBackEndFrame"];
		GameMgr.Instance.RightSlowPlayerHitBackStartFrame = FrameTuner["RightSlowPlayerHitBackStartFrame"];
		GameMgr.Instance.RightSlowPlayerHitBackEndFrame = FrameTuner["RightSlowPlayerHitBackEndFrame"];

		ShowCurValue();
		LogValue();
	}

	public void LogValue()
	{
		foreach(KeyValuePair<string, int> item in FrameTuner)
		{
			Debug.Log(item.Key + " " + item.Value);
		}
	}

	public void OnJumpStageEndEdit(Text text)
	{
		if (text.text != string.Empty)
		{
			// The typed number is one-based and CurStageOrder is zero-based, so entering 3 stores
			// 2. ChangeEnemyAfterWin is then called on the first GameScene found.
			GameMgr.Instance.CurStageOrder = int.Parse(text.text) - 1;
			GameObject.FindObjectOfType<GameScene>().ChangeEnemyAfterWin();
		}
		ShowCurValue();
	}

	public void OnLevelLockedClick()
	{
		// The label is set only here, from the new value, so before the first click it keeps its
		// scene text.
		GameMgr.Instance.LockStage = !GameMgr.Instance.LockStage;
		if(GameMgr.Instance.LockStage)
		{
			IsLevelLockedText.text = "LOCKED";
		}
		else
		{
			IsLevelLockedText.text = "DIDNT LOCKED";
		}
	}
}
