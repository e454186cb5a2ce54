/*
 * Debug overlay for a running fight. It has a time-scale slider, a stage-jump input field, buttons
 * that kill a whole team, and toggles for the marker sliders and the AI debug logs. InitOnce wires
 * every control once and places seven marker sliders on CharacterLoader's spawn points. Update
 * then redraws the energy text and scrolls the markers every frame. Win, loss and base-attack
 * events restart the notification tweens, replace the message text and start a coroutine that
 * plays the second tween set three seconds later.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;
using ZendaRa.StrategyGameKit;

/// <summary>
/// Context that asks the UI manager for the UI type registered as "FightViewTest".
/// </summary>
public class FightViewTestContext : BaseContext
{
	public FightViewTestContext() : base(Singleton<UIManager>.Instance.GetUIType("FightViewTest"))
	{
	}
}

public class FightViewTest : BaseView
{
	public Slider timeScaleSlider;
	public Text timeScaleText;
	public InputField stageIdInputField;
	public Text stageIdText;
	public Button killPlayerButton;
	public Button KILLOpponentButton;
	public Text mpText;
	public Text zhujuexuli;
	private WeaponData weaponData;
	/// <summary>
	/// Seven markers are expected. Indices 0 to 3 sit on ground spawn points and 4 to 6 on sky
	/// spawn points, as set in InitOnce.
	/// </summary>
	public Slider[] groundSliders;
	public Button showLine;
	public Transform notification;
	public Text notificaitonContent;
	/// <summary>
	/// Tweens driven by id: "1" is restarted on each event and "2" by WaitDOTween.
	/// </summary>
	public DOTweenAnimation[] dota;
	public Button showLog;
	/// <summary>
	/// Scroll phase kept in [0, 1) and advanced by SliderChange each frame; markerValue only holds
	/// the per-slider result computed from it.
	/// </summary>
	private float value;
	private float markerValue;

	/// <summary>
	/// Listeners are paired with OnDisable so a hidden panel never reacts.
	/// </summary>
	private void OnEnable()
	{
		Singleton<XJEventManager>.Instance.AddListener(XJEventType.GAME_WIN, OnGameWin);
		Singleton<XJEventManager>.Instance.AddListener(XJEventType.GAME_FAIL, OnGameFail);
		Singleton<XJEventManager>.Instance.AddListener(XJEventType.BASE_UNDER_ATTACK, OnBaseAttack);
	}

	private void OnDisable()
	{
		Singleton<XJEventManager>.Instance.RemoveListener(XJEventType.GAME_WIN, OnGameWin);
		Singleton<XJEventManager>.Instance.RemoveListener(XJEventType.GAME_FAIL, OnGameFail);
		Singleton<XJEventManager>.Instance.RemoveListener(XJEventType.BASE_UNDER_ATTACK, OnBaseAttack);
	}

	private void Update()
	{
		// The energy is truncated, not rounded, so 12.9 shows as "12".
		this.zhujuexuli.text = string.Concat((int)FightSceneManager.Instance.CurrentEnergy);
		this.SliderChange();
	}

	/// <summary>
	/// Each win, loss or base-attack event restarts it, so "2" comes three seconds after the latest
	/// notification.
	/// </summary>
	private IEnumerator WaitDOTween()
	{
		yield return Yielders.GetWaitForSeconds(3f);

		for (int i = 0; i < this.dota.Length; i++)
		{
			this.dota[i].DORestartById("2");
		}
	}

	public override void InitOnce()
	{
		this.weaponData = StrategyGameData.Instance.weaponConfig.weaponDataDictionary[StrategyGameData.Instance.profile.WeaponId];
		// Needs at least seven sliders, four ground spawn positions and three sky spawn positions,
		// or these assignments throw.
		this.groundSliders[0].transform.position = CharacterLoader.Instance.groundBornPosition[0];
		this.groundSliders[1].transform.position = CharacterLoader.Instance.groundBornPosition[1];
		this.groundSliders[2].transform.position = CharacterLoader.Instance.groundBornPosition[2];
		this.groundSliders[3].transform.position = CharacterLoader.Instance.groundBornPosition[3];
		this.groundSliders[4].transform.position = CharacterLoader.Instance.skyBornPosition[0];
		this.groundSliders[5].transform.position = CharacterLoader.Instance.skyBornPosition[1];
		this.groundSliders[6].transform.position = CharacterLoader.Instance.skyBornPosition[2];
		// Starting the phase at zero puts each marker at its fixed offset of 0.1 times its index.
		this.value = 0f;
		// The slider and input field arguments are ignored; the handlers reread the control values
		// themselves.
		this.timeScaleSlider.onValueChanged.AddListener(v => this.ChangeTimeScale());
		this.stageIdInputField.onEndEdit.AddListener(text => this.ChangeStageId());
		this.killPlayerButton.onClick.AddListener(this.KillAllPlayer);
		this.KILLOpponentButton.onClick.AddListener(this.KillAllOpponent);
		this.showLine.onClick.AddListener(this.ToggleLine);
		this.showLog.onClick.AddListener(this.ToggleLog);
	}

	public override void OnEnter(BaseContext context)
	{
		base.OnEnter(context);
	}

	public override void OnExit(BaseContext context)
	{
		base.OnExit(context);
	}

	public override void OnPause(BaseContext context)
	{
		base.OnPause(context);
	}

	public override void OnResume(BaseContext context)
	{
		base.OnResume(context);
	}

	/// <summary>
	/// Restarts every tween with id "1", then cancels any pending WaitDOTween so only the newest
	/// notification schedules id "2". StopAllCoroutines stops every coroutine on this component,
	/// and WaitDOTween is the only one this class starts.
	/// </summary>
	private void OnGameWin(object sender, EventArgs e)
	{
		for (int i = 0; i < this.dota.Length; i++)
		{
			this.dota[i].DORestartById("1");
		}
		StopAllCoroutines();
		StartCoroutine(WaitDOTween());
		this.notificaitonContent.text = "你赢了";
	}

	/// <summary>
	/// Same sequence as OnGameWin, with the base-attack message.
	/// </summary>
	private void OnBaseAttack(object sender, EventArgs e)
	{
		for (int i = 0; i < this.dota.Length; i++)
		{
			this.dota[i].DORestartById("1");
		}
		StopAllCoroutines();
		StartCoroutine(WaitDOTween());
		this.notificaitonContent.text = "基地正在被攻击";
	}

	/// <summary>
	/// Same sequence as OnGameWin, with the loss message.
	/// </summary>
	private void OnGameFail(object sender, EventArgs e)
	{
		for (int i = 0; i < this.dota.Length; i++)
		{
			this.dota[i].DORestartById("1");
		}
		StopAllCoroutines();
		StartCoroutine(WaitDOTween());
		this.notificaitonContent.text = "你败了";
	}

	public void ChangeTimeScale()
	{
		TimeManager.Instance.SetTimeScale(this.timeScaleSlider.value);
		// The label reads Time.timeScale after the call, so it shows whatever scale TimeManager
		// actually applied, to one decimal; 0.5 gives "TimeMachine: x0.5".
		this.timeScaleText.text = "TimeMachine: x" + Time.timeScale.ToString("F1");
	}

	public void ChangeStageId()
	{
		// The raw typed text must match a stage key exactly; nothing is trimmed, so "1 " and "1"
		// are different keys.
		if (StrategyGameData.Instance.stageDataConfig.stageDataDictionary.ContainsKey(this.stageIdInputField.text))
		{
			this.stageIdText.text = "跳关(当前: " + this.stageIdInputField.text + ")";
			// currentStageId is set before InitForTest so the call runs with the new stage id
			// already in place.
			StrategyGameData.Instance.currentStageId = this.stageIdInputField.text;
			FightSceneManager.Instance.InitForTest();
		}
		else
		{
			// On a miss the field text is replaced with a message, and the current stage id stays
			// unchanged.
			this.stageIdInputField.text = "不存在";
		}
	}

	public void ToggleLine()
	{
		// Only slider 0 is checked, and all sliders are set to the opposite of its state, so mixed
		// states end up uniform.
		if (groundSliders[0].gameObject.activeSelf == true)
		{
			for (int i = 0; i < groundSliders.Length; i++)
			{
				groundSliders[i].gameObject.SetActive(false);
			}
		}
		else if (groundSliders[0].gameObject.activeSelf == false)
		{
			for (int i = 0; i < groundSliders.Length; i++)
			{
				groundSliders[i].gameObject.SetActive(true);
			}
		}
	}

	public void ToggleLog()
	{
		// Does nothing when no fight scene manager exists.
		if (FightSceneManager.Instance == null)
		{
			return;
		}
		// Flips the manager's flag and sets the debugLog objects of both teams to match. Only
		// AI_Mx100, AI_Mx107 and AI_Mx111 are touched; any other AI type is left as is.
		if (FightSceneManager.Instance.ShowDebugLog)
		{
			FightSceneManager.Instance.ShowDebugLog = false;
			for (int i = 0; i < CharacterLoader.Instance.OpponentTeamList.Count; i++)
			{
				AI opponentAi = CharacterLoader.Instance.OpponentTeamList[i].ai;
				if (opponentAi is AI_Mx100 mx100)
				{
					mx100.debugLog.gameObject.SetActive(false);
				}
				if (opponentAi is AI_Mx107 mx107)
				{
					mx107.debugLog.gameObject.SetActive(false);
				}
				if (opponentAi is AI_Mx111 mx111)
				{
					mx111.debugLog.gameObject.SetActive(false);
				}
			}
			for (int i = 0; i < CharacterLoader.Instance.PlayerTeamList.Count; i++)
			{
				AI playerAi = CharacterLoader.Instance.PlayerTeamList[i].ai;
				if (playerAi is AI_Mx100 mx100)
				{
					mx100.debugLog.gameObject.SetActive(false);
				}
				if (playerAi is AI_Mx107 mx107)
				{
					mx107.debugLog.gameObject.SetActive(false);
				}
				if (playerAi is AI_Mx111 mx111)
				{
					mx111.debugLog.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			// Same walk over both teams as above, with the logs switched on.
			FightSceneManager.Instance.ShowDebugLog = true;
			for (int i = 0; i < CharacterLoader.Instance.OpponentTeamList.Count; i++)
			{
				AI opponentAi = CharacterLoader.Instance.OpponentTeamList[i].ai;
				if (opponentAi is AI_Mx100 mx100)
				{
					mx100.debugLog.gameObject.SetActive(true);
				}
				if (opponentAi is AI_Mx107 mx107)
				{
					mx107.debugLog.gameObject.SetActive(true);
				}
				if (opponentAi is AI_Mx111 mx111)
				{
					mx111.debugLog.gameObject.SetActive(true);
				}
			}
			for (int i = 0; i < CharacterLoader.Instance.PlayerTeamList.Count; i++)
			{
				AI playerAi = CharacterLoader.Instance.PlayerTeamList[i].ai;
				if (playerAi is AI_Mx100 mx100)
				{
					mx100.debugLog.gameObject.SetActive(true);
				}
				if (playerAi is AI_Mx107 mx107)
				{
					mx107.debugLog.gameObject.SetActive(true);
				}
				if (playerAi is AI_Mx111 mx111)
				{
					mx111.debugLog.gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Advances the phase by 0.005 per frame, so one sweep takes 200 frames whatever Time.timeScale
	/// is. Each slider i gets the fractional part of phase + 0.1·i. For example, phase 0.95 gives
	/// slider 0 the value 0.95 and slider 6 the value 1.55 → 0.55, so neighbouring markers trail
	/// each other by 0.1.
	/// </summary>
	private void SliderChange()
	{
		this.value += 0.005f;
		// Subtracting the integer part keeps value below 1 so the float never keeps growing.
		this.value -= (int)this.value;
		for (int i = 0; i < groundSliders.Length; i++)
		{
			markerValue = value + i * 0.1f - (int)(value + i * 0.1f);
			groundSliders[i].value = markerValue;
		}

	}

	public void KillAllPlayer()
	{
		FightSceneManager.Instance.KillAllPlayer();
	}

	public void KillAllOpponent()
	{
		FightSceneManager.Instance.KillAllOpponent();
	}

	private void OnGUI()
	{
		// Shows Application.targetFrameRate, the configured target rather than a measured frame
		// rate, in a 200×100 box at the top-left corner.
		GUI.Label(new Rect(0f, 0f, 200f, 100f), Application.targetFrameRate + string.Empty);

	}
}
