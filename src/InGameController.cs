/*
 * Runs the in-level HUD: it counts elapsed time, drains a time bar, shows timed "get ready"
 * messages and slides tutorial panels in and out. OpenScreen must run first, because it resets the
 * counters and stores the message count and tutorial positions that the other methods read.
 * ActivateTime then reads the level's maxTime and starts the clock, after which Update feeds
 * SetTime every frame. Collectible counters, the level name and the pause request arrive as calls
 * from outside. Coroutines are started and stopped by name so that a later call can cancel an
 * earlier animation.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InGameController : ScreenController
{
	public override void OpenScreen()
	{
		// The message count is cached here, so cancelReadyMessage and processReadyMessage do
		// nothing until OpenScreen has run.
		this.totalReadyMessages = this.GetReadyMessage.Count;
		this.TutorialWindowStartPosition = this.TutorialWindow.localPosition;
		this.TutorialWindowEndPosition = this.TutorialWindow.localPosition;
		// The slide-out target differs from the resting position only in x, so the tutorial window
		// moves horizontally.
		this.TutorialWindowEndPosition.x = -2046f;
		this.txtPeyote.text = "0 / 1";
		this.txtEspiritu.text = "0 / 4";
		this.timeBar.localPosition = Vector3.zero;
		this.timeBarWidth = this.timeBar.sizeDelta.x;
		this.timeBarImageColor = Color.white;
		this.stopShowingTime = false;
		this.timer.text = "00:00:00";
		this.collectedCoins = 0;
		this.timeCounter = 0f;
	}

	public void cancelReadyMessage()
	{
		base.StopCoroutine("processReadyMessage");
		for (int i = 0; i < this.totalReadyMessages; i++)
		{
			this.GetReadyMessage[i].gameObject.SetActive(false);
		}
	}

	public void showReadyMessage(float totalSeconds)
	{
		// Each message gets one hidden gap and one visible span of this length. With totalSeconds
		// 3 the sector is 0.5 s, so three messages take 3 s in all.
		this.secondsPerMessageSector = totalSeconds / 3f;
		this.secondsPerMessageSector /= 2f;
		// The coroutine is started by name so that the string-based StopCoroutine in
		// cancelReadyMessage can stop it.
		base.StartCoroutine("processReadyMessage");
	}

	private IEnumerator processReadyMessage()
	{
		float seconds = 0f;
		int nextMessage = 0;
		// Every pass hides all messages, waits one sector, shows the next message and waits
		// another sector. The loop ends once every message has had its turn.
		while (true)
		{
			for (int i = 0; i < this.totalReadyMessages; i++)
			{
				this.GetReadyMessage[i].gameObject.SetActive(false);
			}
			if (nextMessage >= this.totalReadyMessages)
			{
				break;
			}
			while (seconds < this.secondsPerMessageSector)
			{
				// Time is counted in physics steps using fixedDeltaTime, so the sequence follows
				// game time rather than frames.
				yield return new WaitForFixedUpdate();
				seconds += Time.fixedDeltaTime;
			}
			seconds = 0f;
			this.GetReadyMessage[nextMessage].gameObject.SetActive(true);
			while (seconds < this.secondsPerMessageSector)
			{
				yield return new WaitForFixedUpdate();
				seconds += Time.fixedDeltaTime;
			}
			seconds = 0f;
			nextMessage++;
		}
		yield break;
	}

	public void showTutorial(int windowID)
	{
		this.thePauseButton.SetActive(false);
		this.disableAllTutorialWindow();
		this.enableTutorialWindow(windowID);
		// This stops any slide-out in progress so the two animations cannot fight over
		// localPosition. It also means the pause button stays hidden until a later hide runs to
		// completion.
		base.StopCoroutine("doHideTutorial");
		base.StartCoroutine("doShowTutorial");
	}

	/// <summary>
	/// IDs 0 to 4 select a panel. Any other ID leaves every panel hidden, because showTutorial has
	/// just disabled them all.
	/// </summary>
	private void enableTutorialWindow(int windowID)
	{
		switch (windowID)
		{
		case 0:
			this.Tutorial0.gameObject.SetActive(true);
			return;
		case 1:
			this.Tutorial1.gameObject.SetActive(true);
			return;
		case 2:
			this.Tutorial2.gameObject.SetActive(true);
			return;
		case 3:
			this.Tutorial3.gameObject.SetActive(true);
			return;
		case 4:
			this.Tutorial4.gameObject.SetActive(true);
			return;
		default:
			return;
		}
	}

	private void disableAllTutorialWindow()
	{
		this.Tutorial0.gameObject.SetActive(false);
		this.Tutorial1.gameObject.SetActive(false);
		this.Tutorial2.gameObject.SetActive(false);
		this.Tutorial3.gameObject.SetActive(false);
		this.Tutorial4.gameObject.SetActive(false);
	}

	private IEnumerator doShowTutorial()
	{
		float seconds = 0f;
		float totalTime = 0.085f;
		while (seconds < totalTime)
		{
			// The lerp always starts from the resting position, so a window caught halfway through
			// hiding jumps back before it slides in.
			this.TutorialWindow.localPosition = Vector3.Lerp(this.TutorialWindowStartPosition, this.TutorialWindowEndPosition, seconds / totalTime);
			yield return new WaitForFixedUpdate();
			seconds += Time.fixedDeltaTime;
		}
		// The loop stops short of fraction 1, so the final position is set explicitly.
		this.TutorialWindow.localPosition = this.TutorialWindowEndPosition;
		yield break;
	}

	public void hideTutorial()
	{
		base.StopCoroutine("doShowTutorial");
		base.StartCoroutine("doHideTutorial");
	}

	private IEnumerator doHideTutorial()
	{
		float seconds = 0f;
		float totalTime = 0.25f;
		while (seconds < totalTime)
		{
			this.TutorialWindow.localPosition = Vector3.Lerp(this.TutorialWindowEndPosition, this.TutorialWindowStartPosition, seconds / totalTime);
			yield return new WaitForFixedUpdate();
			seconds += Time.fixedDeltaTime;
		}
		// Panels are cleared and the pause button comes back only after the slide has finished.
		this.disableAllTutorialWindow();
		this.TutorialWindow.localPosition = this.TutorialWindowStartPosition;
		this.thePauseButton.SetActive(true);
		yield break;
	}

	public void CoinAcquire()
	{
		this.collectedCoins++;
		// The display is not clamped, so a fifth call shows "5 / 4".
		this.txtEspiritu.text = this.collectedCoins.ToString() + " / 4";
	}

	public void PeyoteAcquire()
	{
		this.txtPeyote.text = "1 / 1";
	}

	public void ActivateTime()
	{
		this.currentLevelMaxTime = BaseManager<LevelGameManager>.GetInstance().ActualGameLevel.maxTime;
		// These cue times sit 40 and 20 seconds before the level's time limit, so a 60 s level
		// puts them at 20 s and 40 s.
		this.sonajasCue = this.currentLevelMaxTime - 40f;
		this.drumsCue = this.currentLevelMaxTime - 20f;
		this.activeTime = true;
		BaseManager<LevelGameManager>.GetInstance().Timer = Time.time;
	}

	public void SetLevelName(string _name)
	{
		this.levelName.text = _name;
	}

	public void StopTime()
	{
		this.activeTime = false;
	}

	public void Update()
	{
		if (this.activeTime)
		{
			// The counter keeps running after SetTime stops drawing, until StopTime clears
			// activeTime.
			this.timeCounter += Time.deltaTime;
			if (!this.stopShowingTime)
			{
				this.SetTime(this.timeCounter);
			}
		}
	}

	public void ResetTimeBar()
	{
		this.timeBarImage.color = Color.white;
	}

	public void SetTime(float time)
	{
		// Once the limit is reached the bar freezes at its last drawn state. This early return
		// also prevents division by zero when maxTime is 0.
		if (time >= this.currentLevelMaxTime)
		{
			this.stopShowingTime = true;
			return;
		}
		float progress = time / this.currentLevelMaxTime;
		Vector3 localPosition = this.timeBar.localPosition;
		// The bar slides left in proportion to the time used. With maxTime 60 and time 15,
		// progress is 0.25 and the bar moves a quarter of its width.
		localPosition.x = 0f - this.timeBarWidth * progress;
		this.timeBar.localPosition = localPosition;
		// Green and blue fade together, so the bar goes from white toward red. At 0.25 progress
		// the colour is (1, 0.75, 0.75).
		this.timeBarImageColor.g = 1f - progress;
		this.timeBarImageColor.b = 1f - progress;
		this.timeBarImage.color = this.timeBarImageColor;
	}

	public void OpenPauseScreen()
	{
		base.StartCoroutine("doOpenPauseScreen");
	}

	private IEnumerator doOpenPauseScreen()
	{
		// The pause screen and the control change take effect after the next physics step, not
		// inside the calling frame.
		yield return new WaitForFixedUpdate();
		BaseManager<UIManager>.GetInstance().ShowInGamePauseScreen();
		BaseManager<UIManager>.GetInstance().ShowButtonControls(false);
		yield break;
	}

	public override void CloseScreen()
	{
		// Closing only restores the camera background colour and leaves this object active.
		BaseManager<UIManager>.GetInstance().myCamera.backgroundColor = this.CameraColor;
	}

	public Color CameraColor;

	public List<GameObject> lstCoins;

	public GameObject peyote;

	public Text timer;

	public Text levelName;

	public TextMeshProUGUI txtEspiritu;

	public TextMeshProUGUI txtPeyote;

	public GameObject thePauseButton;

	private int collectedCoins;

	private float timeCounter;

	private bool activeTime;

	private float currentLevelMaxTime;

	private float sonajasCue;

	private float drumsCue;

	public RectTransform timeBar;

	private float timeBarWidth;

	public Image timeBarImage;

	private Color timeBarImageColor;

	private bool stopShowingTime;

	public RectTransform HUDarea;

	private Vector3 HUDstartPosition;

	private Vector3 HUDendPosition;

	public RectTransform TutorialWindow;

	private Vector3 TutorialWindowStartPosition;

	private Vector3 TutorialWindowEndPosition;

	public RectTransform Tutorial0;

	public RectTransform Tutorial1;

	public RectTransform Tutorial2;

	public RectTransform Tutorial3;

	public RectTransform Tutorial4;

	public List<Image> GetReadyMessage;

	private int totalReadyMessages;

	private float secondsPerMessageSector;
}
