/*
 * Pause menu opened during play: it mirrors the sound mute state in its two icons and shows a
 * level name tag chosen by the level's numeric ID. Its buttons resume play, reload the level or
 * leave to the menu or map. The two leave paths report the session as a failed level to
 * LevelGameManager before they navigate and close the HUD.
 */
using System.Collections.Generic;
using DalnoRel.Constants;
using UnityEngine;
using UnityEngine.UI;

public class InGamePauseScreen : ScreenController
{
	public void OnEnable()
	{
		if (BaseManager<SoundManager>.GetInstance().isSoundMute)
		{
			this.buttonAudioActive.SetActive(false);
			this.buttonAudioInactive.SetActive(true);
		}
		else
		{
			this.buttonAudioActive.SetActive(true);
			this.buttonAudioInactive.SetActive(false);
		}
		int index = 0;
		// STRING_ID is read as a 1-based number. "3" selects sprite 2, and a non-numeric ID falls
		// back to the first sprite.
		if (!int.TryParse(BaseManager<LevelGameManager>.GetInstance().ActualGameLevel.STRING_ID, out index))
		{
			index = 1;
		}
		index--;
		this.LevelNameTag.sprite = this.LevelNameTagCollection[index];
	}

	public void ReloadLevel()
	{
		BaseManager<LevelGameManager>.GetInstance().resetAnalyticDataForSession();
		BaseManager<LevelGameManager>.GetInstance().SubmitAnalyticData(AnalyticType.StartLevel, string.Empty);
		BaseManager<LevelGameManager>.GetInstance().ReloadActualLevel();
		BaseManager<UIManager>.GetInstance().CloseAllScreens();
	}

	public override void CloseScreen()
	{
		// Game speed is reset to normal on every close, including the close that follows a leave
		// path.
		Time.timeScale = 1f;
		base.gameObject.SetActive(false);
	}

	public void ReturnToGame()
	{
		BaseManager<UIManager>.GetInstance().ShowButtonControls(true);
		this.CloseScreen();
	}

	public void CloseScreenAndLoadMenu()
	{
		// Before leaving, the session is marked as not completed and reported as FailLevel, and
		// the HUD timer is stopped.
		BaseManager<LevelGameManager>.GetInstance().updateAnalyticDataForSession(false);
		BaseManager<LevelGameManager>.GetInstance().SubmitAnalyticData(AnalyticType.FailLevel, string.Empty);
		BaseManager<UIManager>.GetInstance().InGame_StopTimer();
		BaseManager<LevelGameManager>.GetInstance().ReturnToMenu();
		BaseManager<UIManager>.GetInstance().ShowButtonControls(false);
		BaseManager<UIManager>.GetInstance().CloseInGameScreen();
		this.CloseScreen();
	}

	public void CloseScreenAndLoadMap()
	{
		BaseManager<LevelGameManager>.GetInstance().updateAnalyticDataForSession(false);
		BaseManager<LevelGameManager>.GetInstance().SubmitAnalyticData(AnalyticType.FailLevel, string.Empty);
		BaseManager<UIManager>.GetInstance().InGame_StopTimer();
		BaseManager<LevelGameManager>.GetInstance().ReturnToMap();
		BaseManager<UIManager>.GetInstance().ShowButtonControls(false);
		BaseManager<UIManager>.GetInstance().CloseInGameScreen();
		this.CloseScreen();
	}

	public void MuteAudio()
	{
		// This toggles the mute state. When sound is muted it is turned back on with the active
		// icon shown, and otherwise it is muted with the inactive icon shown.
		bool isSoundOn = !BaseManager<SoundManager>.GetInstance().isSoundMute;
		if (!isSoundOn)
		{
			this.buttonAudioActive.SetActive(true);
			this.buttonAudioInactive.SetActive(false);
			BaseManager<SoundManager>.GetInstance().Mute(false);
			return;
		}
		this.buttonAudioActive.SetActive(false);
		this.buttonAudioInactive.SetActive(true);
		BaseManager<SoundManager>.GetInstance().Mute(true);
	}

	public GameObject buttonAudioActive;

	public GameObject buttonAudioInactive;

	public Image LevelNameTag;

	public List<Sprite> LevelNameTagCollection;
}
