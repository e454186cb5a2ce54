/*
 * Pause menu for a fight. Pushing PauseContext opens PauseView, which pauses TimeManager on enter,
 * unpauses on exit and then destroys its own object. InitOnce first looks up buttons and labels by
 * fixed child paths under "box_2" and fills localized text. It then registers click handlers, an
 * order Regist relies on because it uses the fields Init fills. Music and sound buttons flip
 * AudioManager flags and swap their on/off icons, close and continue pop the context, and exit
 * acts differently per game mode.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ZendaRa;
using ZendaRa.StrategyGameKit;

public class PauseContext : BaseContext
{
	public PauseContext()
		: base(Singleton<UIManager>.Instance.GetUIType("PauseView"))
	{
	}
}

public class PauseView : BaseView
{
	private Button music;

	private Button sound;

	private Button exit;

	private Button close;

	private Button Continue;

	private Text quitGame;

	private Text title;

	private Text resume;

	public override void InitOnce()
	{
		base.InitOnce();
		this.Init();
		this.Regist();
	}

	public override void OnEnter(BaseContext context)
	{
		TimeManager.Instance.Pause(true);
		base.OnEnter(context);
	}

	public override void OnExit(BaseContext context)
	{
		base.OnExit(context);
		// The object is destroyed right after unpausing, so this view does not outlive its exit.
		TimeManager.Instance.UnPause(true);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public override void OnPause(BaseContext context)
	{
		base.OnPause(context);
	}

	public override void OnResume(BaseContext context)
	{
		base.OnResume(context);
	}

	private void OnClickMusic()
	{
		// The flag is toggled before the icons refresh so RefreshMusicButton shows the new state;
		// the click tone plays last.
		AudioManager.Instance.MusicStatus = !AudioManager.Instance.MusicStatus;
		this.RefreshMusicButton();
		AudioManager.Instance.PlayTone("UI_Click");
	}

	private void OnClickSound()
	{
		AudioManager.Instance.SoundStatus = !AudioManager.Instance.SoundStatus;
		this.RefreshSoundButton();
		AudioManager.Instance.PlayTone("UI_Click");
	}

	private void OnClickClose()
	{
		AudioManager.Instance.PlayTone("UI_Click");
		// Close and Continue both pop the context; only Close plays the click tone.
		Singleton<ContextManager>.Instance.Pop();
	}

	private void OnClickExit()
	{
		AudioManager.Instance.PlayTone("UI_Click");
		// Game modes other than Endless and Normal get only the click tone.
		if (StrategyGameData.Instance.currentGameMode == GameMode.Endless)
		{
			// Endless mode shows the tip with key "1037" and stays in the scene. Only the first
			// Mech in the player team gets MaxBlood and Blood set to 100000, because the break
			// ends the search.
			Singleton<ContextManager>.Instance.Push(new CommonTipContext("1037", false, true, false));
			for (int i = 0; i < CharacterLoader.Instance.PlayerTeamList.Count; i++)
			{
				if (CharacterLoader.Instance.PlayerTeamList[i].CharacterData.selfType == CharacterType.Mech)
				{
					Character character = CharacterLoader.Instance.PlayerTeamList[i];
					character.MaxBlood = 100000f;
					character.Blood = 100000f;
					break;
				}
			}
		}
		else if (StrategyGameData.Instance.currentGameMode == GameMode.Normal)
		{
			// Sound is switched off only if it was on, and isEndCloseSound records that this exit
			// did it. When sound was already off, the flag is left untouched.
			if (AudioManager.Instance.SoundStatus)
			{
				AudioManager.Instance.SoundStatus = false;
				StrategyGameData.Instance.isEndCloseSound = true;
			}
			// The home scene load is requested and the entry mode set before the first player Mech
			// and the first opponent Base get 100000 MaxBlood and Blood.
			SMSceneManager.Instance.LoadScreen(SceneType.HOMESCENE);
			HomeSceneManager.enterHomeSceneMode = EnterHomeSceneMode.HomeView_Map;
			for (int j = 0; j < CharacterLoader.Instance.PlayerTeamList.Count; j++)
			{
				if (CharacterLoader.Instance.PlayerTeamList[j].CharacterData.selfType == CharacterType.Mech)
				{
					Character character = CharacterLoader.Instance.PlayerTeamList[j];
					character.MaxBlood = 100000f;
					character.Blood = 100000f;
					break;
				}
			}
			for (int k = 0; k < CharacterLoader.Instance.OpponentTeamList.Count; k++)
			{
				if (CharacterLoader.Instance.OpponentTeamList[k].CharacterData.selfType == CharacterType.Base)
				{
					Character character = CharacterLoader.Instance.OpponentTeamList[k];
					character.MaxBlood = 100000f;
					character.Blood = 100000f;
					break;
				}
			}
			// Time is unpaused here rather than by OnExit, since this path does not pop the
			// context.
			TimeManager.Instance.UnPause(true);
		}
	}

	private void OnclickContinue()
	{
		Singleton<ContextManager>.Instance.Pop();
	}

	private void Init()
	{
		// Every path is fixed. Renaming or moving a child under box_2 makes Find return null, and
		// the GetComponent call then throws.
		this.music = base.transform.Find("box_2/Button_music").GetComponent<Button>();
		this.sound = base.transform.Find("box_2/Button_sound").GetComponent<Button>();
		this.close = base.transform.Find("box_2/Button_close").GetComponent<Button>();
		this.exit = base.transform.Find("box_2/Button_suggestion").GetComponent<Button>();
		this.quitGame = base.transform.Find("box_2/Button_suggestion/Text").GetComponent<Text>();
		this.title = base.transform.Find("box_2/titlebg/title").GetComponent<Text>();
		this.resume = base.transform.Find("box_2/Button_continue/Text").GetComponent<Text>();
		this.Continue = base.transform.Find("box_2/Button_continue").GetComponent<Button>();
		// Icons are refreshed here so they match AudioManager's current flags before any click.
		this.RefreshMusicButton();
		this.RefreshSoundButton();
		this.quitGame.text = LTLocalization.GetText("1023");
		this.title.text = LTLocalization.GetText("1025");
		this.resume.text = LTLocalization.GetText("1024");
	}

	public void RefreshMusicButton()
	{
		// Both icons are looked up by path on each call, and exactly one of musicOn and musicOff
		// is active afterwards.
		if (AudioManager.Instance.MusicStatus)
		{
			base.transform.Find("box_2/Button_music/musicOn").gameObject.SetActive(true);
			base.transform.Find("box_2/Button_music/musicOff").gameObject.SetActive(false);
		}
		else
		{
			base.transform.Find("box_2/Button_music/musicOn").gameObject.SetActive(false);
			base.transform.Find("box_2/Button_music/musicOff").gameObject.SetActive(true);
		}
	}

	public void RefreshSoundButton()
	{
		if (AudioManager.Instance.SoundStatus)
		{
			base.transform.Find("box_2/Button_sound/soundOn").gameObject.SetActive(true);
			base.transform.Find("box_2/Button_sound/soundOff").gameObject.SetActive(false);
		}
		else
		{
			base.transform.Find("box_2/Button_sound/soundOn").gameObject.SetActive(false);
			base.transform.Find("box_2/Button_sound/soundOff").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Runs once from InitOnce; calling it again would add each handler a second time, since
	/// AddListener does not skip duplicates.
	/// </summary>
	private void Regist()
	{
		this.music.onClick.AddListener(OnClickMusic);
		this.sound.onClick.AddListener(OnClickSound);
		this.exit.onClick.AddListener(OnClickExit);
		this.close.onClick.AddListener(OnClickClose);
		this.Continue.onClick.AddListener(OnclickContinue);
	}
}
