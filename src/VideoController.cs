/*
 * Plays cinematic clips from a list through a VideoPlayer and tracks whether one is running.
 * PlayCinematic checks the index, stops level music if a controller exists, sets the flag and
 * starts the VideoStatus coroutine. That coroutine clears the render texture, hides button
 * controls, shows and plays the player, shows the cinematic screen half a second later, then polls
 * until playback stops. SkipCinematic stops and hides the player directly, and either path clears
 * the flag that PlayingCinematic reports.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class VideoController : MonoBehaviour
{
    private bool _playingCinematic;
    public bool PlayingCinematic
    {
        get { return _playingCinematic; }
    }             
    public VideoPlayer thePlayer;
    public RenderTexture _renderTexture;

    public List<VideoClip> CinematicCollection;

    private void Start()
    {
        _playingCinematic = false;
        thePlayer.clip = null;

        thePlayer.gameObject.SetActive(false);
    }

    public void PlayCinematic(int CinematicID)
    {
        // Only the upper bound is checked: with three clips, IDs 0 to 2 can play and 3 logs an
        // error; a null entry also logs it.
        if( (CinematicCollection.Count > CinematicID) && CinematicCollection[CinematicID] != null)
        {
            if ((BaseManager<LevelGameManager>.GetInstance().MyMusicController != null))
                BaseManager<LevelGameManager>.GetInstance().MyMusicController.StopAll();
            
            _playingCinematic = true;

            thePlayer.clip = CinematicCollection[CinematicID];

            StartCoroutine("VideoStatus");
        }
        else
        {
            Debug.LogError(">>> Cinematic not found!!!");
        }
    }



    /// <summary>
    /// Stops any previous playback and discards the render texture before waiting one fixed update,
    /// so the player object is reactivated only after that wait.
    /// </summary>
    IEnumerator VideoStatus()
    {
        thePlayer.Stop();
        _renderTexture.DiscardContents(true,true);
        yield return new WaitForFixedUpdate();
        BaseManager<UIManager>.GetInstance().ShowButtonControls(false);        
        thePlayer.gameObject.SetActive(true);                        
        thePlayer.Play();

        yield return new WaitForSeconds(0.5f);
        BaseManager<UIManager>.GetInstance().CinematicScreen.SetActive(true);
        
        // Polls every fixed update; once isPlaying is false, whether the clip ended or
        // SkipCinematic stopped it, the player is hidden, its clip cleared and the flag reset.
        while (true)
        {
            if (!thePlayer.isPlaying)
            {
                thePlayer.gameObject.SetActive(false);
                thePlayer.clip = null;
                _playingCinematic = false;
                break;
            }
            yield return new WaitForFixedUpdate(); 
        }
    }

    public void SkipCinematic()
    {         
        thePlayer.Stop();
        thePlayer.gameObject.SetActive(false);
        thePlayer.clip = null;
        _playingCinematic = false;        
    }
}
