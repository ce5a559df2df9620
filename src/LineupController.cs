/*
 * Shows the band lineup for each stage of a concert, read from DatabaseManager. It requires a
 * database login, and if the player is not logged in it offers a Facebook sign-in and polls for
 * the result. Saved star results from every GameLevel asset are added up to unlock the stage
 * buttons. The lineup strings are split on commas into one array per stage. Choosing a stage
 * instantiates one row per band, and D-pad input pages through the rows with an animated scroll.
 * While an animation runs, the _moving flag makes further scroll requests return without effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using InControl;
using UnityEngine;
using UnityEngine.UI;

public class LineupController : ScreenController
{
	/// <summary>
	/// Stopping coroutines here ends any scroll mid-animation, so _moving is cleared with them.
	/// </summary>
	private void OnDisable()
	{
		base.StopAllCoroutines();
		this._moving = false;
		BaseManager<UIManager>.GetInstance().SwipeVisible(false);
	}

	private void OnEnable()
	{
		// Without a login, the player gets an accept/cancel prompt instead of the lineup.
		if (!BaseManager<DatabaseManager>.GetInstance().bIsLoggedIn)
		{
			this.ShowNotificationWith("Es necesario conectarse con la cuenta de Facebook para ver el lineup del concierto Lordator 2019", false, true);
		}
		else
		{
			this.StartLineupController();
		}
		this.ClearSelected();
		BaseManager<UIManager>.GetInstance().SwipeVisible(true);
	}

	private void Start()
	{
		this.localActions = new LineupNavActions();
		this.localActions.SwipeDown.AddDefaultBinding(InputControlType.DPadDown);
		this.localActions.SwipeUp.AddDefaultBinding(InputControlType.DPadUp);
	}

	private void Update()
	{
		// PlayerAction converts to true while held, so holding the D-pad pages again as soon as
		// each animation clears _moving. Up calls ScrollDown, which advances toward later rows.
		if (this.localActions.SwipeUp)
		{
			this.ScrollDown();
		}
		if (this.localActions.SwipeDown)
		{
			this.ScrollUp();
		}
	}

	private void StartLineupController()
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
		int spiritCount = 0;
		int earthCount = 0;
		int wisdomCount = 0;
		this.TotalLogros = 0;
		// LineupRect is set only here, and the stage buttons unlock only through DesbloquearLineup
		// below. This is why ShowLineup and scrolling depend on this method having run.
		this.LineupRect = this.LineupObjectContainer.GetComponent<RectTransform>();
		this.LimpiaLineup();
		// Each level asset loads its saved state from persistentDataPath before its stars are
		// counted. Ten levels with earth and spirit stars would give a total of 20.
		foreach (GameLevel gameLevel in Resources.LoadAll<GameLevel>("GameLevelData"))
		{
			gameLevel.Load(Application.persistentDataPath);
			if (gameLevel.Star_Earth)
			{
				earthCount++;
			}
			if (gameLevel.Star_Spirit)
			{
				spiritCount++;
			}
			if (gameLevel.Star_Wisdom)
			{
				wisdomCount++;
			}
		}
		this.TotalLogros = earthCount + wisdomCount + spiritCount;
		this.txtTotalEspiritu.text = spiritCount.ToString();
		this.txtTotalTierra.text = earthCount.ToString();
		this.txtTotalSabiduria.text = wisdomCount.ToString();
		this.txtTotalLogros.text = this.TotalLogros.ToString();
		for (int i = 0; i < this.LineupButtonCollection.Count; i++)
		{
			this.LineupButtonCollection[i].DesbloquearLineup(this.TotalLogros);
		}
		base.StartCoroutine("LoadLineupData");
	}

	private void ShowNotificationWith(string text = "", bool showLoading = false, bool isDesicion = false)
	{
		// Decision mode shows Accept and Cancel. Otherwise the spinner and the Close button are
		// shown one at a time, so a loading message cannot be dismissed.
		if (isDesicion)
		{
			this.NotificationScreenButtonAccept.SetActive(true);
			this.NotificationScreenButtonCancel.SetActive(true);
			this.NotificationScreenButtonClose.SetActive(false);
			this.NotificationScreenLoadingAnimation.SetActive(false);
		}
		else
		{
			this.NotificationScreenButtonClose.SetActive(!showLoading);
			this.NotificationScreenLoadingAnimation.SetActive(showLoading);
			this.NotificationScreenButtonAccept.SetActive(false);
			this.NotificationScreenButtonCancel.SetActive(false);
		}
		this.NotifiactionScreenText.text = text;
		this.NotificationScreen.SetActive(true);
	}

	public void CloseNotificationWindow()
	{
		this.NotificationScreen.SetActive(false);
	}

	public void NotificationWindowAccept()
	{
		this.CloseNotificationWindow();
		this.controlDeLogin.SignInWithFacebook();
		base.StartCoroutine("WaitForLoginNotification");
	}

	private IEnumerator WaitForLoginNotification()
	{
		this.ShowNotificationWith("Conectando con la base de datos...", true, false);
		// Polls each physics step while the login result still equals the enum's default value.
		while (this.controlDeLogin.returnResult == default(LogInScreenController.lordatorLoginErrorCode))
		{
			yield return new WaitForFixedUpdate();
		}
		this.CloseNotificationWindow();
		// Success waits half a second and then builds the lineup. Each known error shows its code
		// with a Close button, and any other value leaves the window closed.
		switch (this.controlDeLogin.returnResult)
		{
		case LogInScreenController.lordatorLoginErrorCode.NoError:
			yield return new WaitForSeconds(0.5f);
			this.StartLineupController();
			break;
		case LogInScreenController.lordatorLoginErrorCode.DataError:
			this.ShowNotificationWith("Hubo un error al conectar con la base de datos, intente de nuevo mas tarde (ErrorCode 2000)", false, false);
			break;
		case LogInScreenController.lordatorLoginErrorCode.DBLoginError:
			this.ShowNotificationWith("Hubo un error al conectar con la base de datos, intente de nuevo mas tarde (ErrorCode 2001)", false, false);
			break;
		case LogInScreenController.lordatorLoginErrorCode.FacebookLoginError:
			this.ShowNotificationWith("Hubo un error al conectar con tu usuario de Facebook (ErrorCode 2003)", false, false);
			break;
		}
		yield break;
	}

	public void NotificationWindowCancel()
	{
		this.CloseNotificationWindow();
		this.ReturnToMenu();
	}

	private IEnumerator LoadLineupData()
	{
		DatabaseManager dbMan = BaseManager<DatabaseManager>.GetInstance();
		// While the database is still loading, a spinner is shown and the coroutine waits for it
		// to finish.
		if (dbMan.LoadingData)
		{
			this.ShowNotificationWith("Descargando informacion del lineup desde la base de datos", true, false);
			while (dbMan.LoadingData)
			{
				yield return new WaitForFixedUpdate();
			}
			this.CloseNotificationWindow();
		}
		yield return new WaitForFixedUpdate();
		if (dbMan != null && dbMan.bIsLoggedIn)
		{
			if (dbMan.Escenarios != null && dbMan.Escenarios.Count > 0)
			{
				Debug.LogError(">>> ESCENARIOS ??? >>> " + dbMan.Escenarios[0]);
			}
			// With exactly two stage names, the first button takes the second name and the second
			// button takes the first.
			if (dbMan.Escenarios != null && dbMan.Escenarios.Count == 2)
			{
				this.LineupButtonCollection[0].SetText(dbMan.Escenarios[1]);
				this.LineupButtonCollection[1].SetText(dbMan.Escenarios[0]);
			}
			if (dbMan.LineUpList != null && dbMan.LineUpList.Count == 3)
			{
				// Split does not trim, so "A, B" yields "A" and " B", and each piece becomes one
				// row as written.
				this.tmpLineupGrupo1 = dbMan.LineUpList[0].ArtistName.Split(new char[]
				{
					','
				});
				this.tmpLineupGrupo2 = dbMan.LineUpList[1].ArtistName.Split(new char[]
				{
					','
				});
				this.tmpLineupGrupo3 = dbMan.LineUpList[2].ArtistName.Split(new char[]
				{
					','
				});
			}
			else
			{
				this.ShowNotificationWith("La información sobre el Lineup para el concierto de Lordator 2019 aún no ha sido cargada", false, false);
			}
		}
		else
		{
			this.ShowNotificationWith("Ha habido un error en la conexión, intente mas tarde", false, false);
		}
		yield break;
	}

	public void MuteAudio()
	{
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

	/// <summary>
	/// Moves back one page of bandNumberPerScreen rows, or to the top if less than a page remains.
	/// With 5 rows per page and 160 units per row, index 3 goes to 0 with y -= 480, and index 8
	/// goes to 3 with y -= 800.
	/// </summary>
	public void ScrollUp()
	{
		if (this._currentObject == 0 || this._moving)
		{
			return;
		}
		Vector2 anchoredPosition = this.LineupRect.anchoredPosition;
		if (this._currentObject < this.bandNumberPerScreen)
		{
			anchoredPosition.y -= this.SegmentLength * this._currentObject;
			this._currentObject = 0;
		}
		else
		{
			this._currentObject -= this.bandNumberPerScreen;
			anchoredPosition.y -= this.SegmentLength * this.bandNumberPerScreen;
		}
		this._moving = true;
		// The target is computed from the current position, which is correct only because _moving
		// blocks overlapping animations.
		base.StartCoroutine(this.AnimateMove(this.LineupRect.anchoredPosition, anchoredPosition, this.DesplazamientoSegundos));
	}

	public void ScrollDown()
	{
		if (this._currentObject == this.EndingCounter || this._moving)
		{
			return;
		}
		Vector2 anchoredPosition = this.LineupRect.anchoredPosition;
		// EndingCounter is the last valid top index, so the final page is short. With 12 bands and
		// 5 per page it is 7: index 0 goes to 5 with y += 800, then 5 goes to 7 with y += 320.
		if (this._currentObject + this.bandNumberPerScreen > this.EndingCounter)
		{
			anchoredPosition.y += this.SegmentLength * (this.EndingCounter - this._currentObject);
			this._currentObject = this.EndingCounter;
		}
		else
		{
			this._currentObject += this.bandNumberPerScreen;
			anchoredPosition.y += this.SegmentLength * this.bandNumberPerScreen;
		}
		this._moving = true;
		base.StartCoroutine(this.AnimateMove(this.LineupRect.anchoredPosition, anchoredPosition, this.DesplazamientoSegundos));
	}

	private IEnumerator AnimateMove(Vector2 origin, Vector2 target, float duration)
	{
		float journey = 0f;
		while (journey <= duration)
		{
			journey += Time.deltaTime;
			// The clamp makes the frame that passes duration land exactly on target before the
			// loop exits.
			float percent = Mathf.Clamp01(journey / duration);
			this.LineupRect.anchoredPosition = Vector2.Lerp(origin, target, percent);
			yield return null;
		}
		// Apart from OnDisable, this is the only place that releases the scroll lock.
		this._moving = false;
		yield break;
	}

	public void ReturnToMap()
	{
		BaseManager<UIManager>.GetInstance().ShowMapArea();
		this.CloseScreen();
	}

	public void ReturnToMenu()
	{
		BaseManager<UIManager>.GetInstance().mainScreen.gameObject.SetActive(true);
		this.CloseScreen();
	}

	private void LimpiaLineup()
	{
		this.bandCollection = new List<string>();
		for (int i = 0; i < this.LineupObjectCollection.Count; i++)
		{
			// Destroy takes effect at the end of the frame, and the list is then replaced so that
			// stale references are dropped.
			Destroy(this.LineupObjectCollection[i]);
		}
		this.LineupObjectCollection = new List<GameObject>();
	}

	public void ShowLineup(int idEscenario, int logrosNecesarios = 60)
	{
		this.LimpiaLineup();
		// IDs 0 to 2 pick a stage. An unknown ID builds an empty list. A stage with no data
		// returns right after clearing, leaving the scroll position and counters as they were.
		switch (idEscenario)
		{
		case 0:
			if (this.tmpLineupGrupo1 == null || this.tmpLineupGrupo1.Length == 0)
			{
				return;
			}
			for (int i = 0; i < this.tmpLineupGrupo1.Length; i++)
			{
				this.bandCollection.Add(this.tmpLineupGrupo1[i]);
			}
			break;
		case 1:
			if (this.tmpLineupGrupo2 == null || this.tmpLineupGrupo2.Length == 0)
			{
				return;
			}
			for (int j = 0; j < this.tmpLineupGrupo2.Length; j++)
			{
				this.bandCollection.Add(this.tmpLineupGrupo2[j]);
			}
			break;
		case 2:
			if (this.tmpLineupGrupo3 == null || this.tmpLineupGrupo3.Length == 0)
			{
				return;
			}
			for (int k = 0; k < this.tmpLineupGrupo3.Length; k++)
			{
				this.bandCollection.Add(this.tmpLineupGrupo3[k]);
			}
			break;
		}
		Vector2 anchoredPosition = this.LineupRect.anchoredPosition;
		anchoredPosition.y = 0f;
		this.LineupRect.anchoredPosition = anchoredPosition;
		this._currentObject = 0;
		for (int l = 0; l < this.bandCollection.Count; l++)
		{
			GameObject lineupItem = UnityEngine.Object.Instantiate<GameObject>(this.LineupObject, this.LineupObjectContainer);
			// Rows are stacked downward 160 units apart, so row 3 sits at y = -480.
			lineupItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, l * this.SegmentLength * -1f);
			lineupItem.GetComponent<LineupObjectController>().NombreGrupo.text = this.bandCollection[l];
			this.LineupObjectCollection.Add(lineupItem);
			lineupItem.SetActive(true);
		}
		// When there are fewer bands than fit on one page, EndingCounter is clamped to 0 and
		// ScrollDown has nothing to do. For example, 3 bands with 5 per page gives -2, which
		// becomes 0.
		this.EndingCounter = this.bandCollection.Count - this.bandNumberPerScreen;
		if (this.EndingCounter < 0)
		{
			this.EndingCounter = 0;
		}
	}

	public override void CloseScreen()
	{
		base.gameObject.SetActive(false);
	}

	public void ClearSelected()
	{
		for (int i = 0; i < this.LineupButtonCollection.Count; i++)
		{
			this.LineupButtonCollection[i].objSeleccionado.SetActive(false);
		}
	}

	private LineupNavActions localActions;

	/// <summary>
	/// Comma-split band names for stages 0, 1 and 2, filled by LoadLineupData and read by
	/// ShowLineup.
	/// </summary>
	private string[] tmpLineupGrupo1;

	private string[] tmpLineupGrupo2;

	private string[] tmpLineupGrupo3;

	public LogInScreenController controlDeLogin;

	public GameObject buttonAudioActive;

	public GameObject buttonAudioInactive;

	public GameObject LineupObject;

	public Transform LineupObjectContainer;

	private RectTransform LineupRect;

	public List<LineupBotonEscenario> LineupButtonCollection;

	/// <summary>
	/// Length of each scroll animation, in seconds of scaled time.
	/// </summary>
	public float DesplazamientoSegundos = 0.3f;

	/// <summary>
	/// Page size: the number of rows one scroll step moves by.
	/// </summary>
	public int bandNumberPerScreen = 5;

	public Text txtTotalLogros;

	public Text txtTotalEspiritu;

	public Text txtTotalTierra;

	public Text txtTotalSabiduria;

	public GameObject NotificationScreen;

	public Text NotifiactionScreenText;

	public GameObject NotificationScreenButtonClose;

	public GameObject NotificationScreenLoadingAnimation;

	public GameObject NotificationScreenButtonAccept;

	public GameObject NotificationScreenButtonCancel;

	private List<string> bandCollection = new List<string>();

	/// <summary>
	/// Vertical spacing between rows, used both for placing rows and for scroll distances.
	/// </summary>
	private float SegmentLength = 160f;

	private int StartingCounter;

	/// <summary>
	/// Highest top-row index that scrolling may reach, set by ShowLineup.
	/// </summary>
	private int EndingCounter;

	private bool _moving;

	/// <summary>
	/// Index of the row currently at the top of the visible area.
	/// </summary>
	private int _currentObject;

	private List<GameObject> LineupObjectCollection = new List<GameObject>();

	private int TotalLogros;
}
