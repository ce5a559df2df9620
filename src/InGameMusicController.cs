/*
 * Plays the game's music, ambient loops and sound effects through AudioSource references assigned
 * on the component. StartSoundFX maps each Game.SDFX_* id to one source, the Start* methods begin
 * ambient or theme loops, and StopAll silences the loops. Start reads clip lengths that
 * StartTimeRunningOut later uses to decide when to cut the music before a level's time runs out.
 * MusicFadeOut lowers the four theme volumes over fixed steps and then stops everything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DalnoRel.Constants;

public class InGameMusicController : MonoBehaviour
{
    public AudioSource AS_DayAmbientLoop;
    public AudioSource AS_NightAmbientLoop;
    public AudioSource AS_FluteLoop;
    public AudioSource AS_SonajaLoop;
    public AudioSource AS_DrumsLoop;


    public AudioSource AS_TimeRunningOutPre;
    public AudioSource AS_TimeRunningOut;

    public AudioSource AS_TemaPrincipalMenus, AS_TemaPrincipalMenus2, AS_TemaPrincipalTutoriales, AS_TemaPrincipalNiveles;

    public AudioSource ASFX_Footstep1;
    public AudioSource ASFX_Footstep2;
    public AudioSource ASFX_Death;
    public AudioSource ASFX_Ending;
    public AudioSource ASFX_ActivatorObject;
    public AudioSource ASFX_JumpLanding;
    public AudioSource ASFX_BreakingPlatform;
    public AudioSource ASFX_JumpStart;
    public AudioSource ASFX_PrizeSpirit;
    public AudioSource ASFX_PrizePeyote;
    public AudioSource ASFX_FireStart;
    public AudioSource ASFX_FireLoop;
    public AudioSource ASFX_FloatingPlatform;


    private float _endTime;
    private float _endRemateTime;
    private bool _timeRunningOutStarted;
    private float _melodyLoopTime, _adjustmentTime;
    private bool _currentAmbientIsDay;

    public void StartSoundFX(int sdfxId)
    {
        // An id without a matching case, such as 0, is ignored and plays nothing.
        switch (sdfxId)
        {
            case Game.SDFX_ActivatorObject:
                ASFX_ActivatorObject.Play();
                break;

            case Game.SDFX_BreakingPlatform:
                ASFX_BreakingPlatform.Play();
                break;

            case Game.SDFX_Death:
                ASFX_Death.Play();
                break;

            case Game.SDFX_Ending:
                ASFX_Ending.Play();
                break;

            case Game.SDFX_FireLoop:
                ASFX_FireLoop.Play();
                break;

            case Game.SDFX_FireStart:
                ASFX_FireStart.Play();
                break;

            case Game.SDFX_FloatingPlatform:
                ASFX_FloatingPlatform.Play();
                break;

            case Game.SDFX_Footstep1:
                ASFX_Footstep1.Play();
                break;

            case Game.SDFX_Footstep2:
                ASFX_Footstep2.Play();
                break;

            case Game.SDFX_JumpLanding:
                ASFX_JumpLanding.Play();
                break;

            case Game.SDFX_JumpStart:
                ASFX_JumpStart.Play();
                break;

            case Game.SDFX_PrizePeyote:
                ASFX_PrizePeyote.Play();
                break;

            case Game.SDFX_PrizeSpirit:
                ASFX_PrizeSpirit.Play();
                break;

        }
    }

    // Use this for initialization
    void Start()
    {

        // The warning window is four plays of the pre clip; for example, a 2 s pre clip gives 8 s.
        _endTime = AS_TimeRunningOutPre.clip.length * 4;
        _endRemateTime = AS_TimeRunningOut.clip.length;
        _timeRunningOutStarted = false;

        _melodyLoopTime = AS_FluteLoop.clip.length;

        // Expects a Camera component on the same GameObject and turns on depth textures for it.
        Camera mCamera = GetComponent<Camera>();
        mCamera.depthTextureMode = DepthTextureMode.Depth;
    }

    /// <summary>
    /// Only one of the two ambient loops is started; the other is not stopped here, so StopAll must
    /// run first to switch between day and night.
    /// </summary>
    public void StartAmbient(bool isDay=true)
    {
        _currentAmbientIsDay = isDay;
        if (_currentAmbientIsDay)
        {
            AS_DayAmbientLoop.Play();
        }
        else
        {
             AS_NightAmbientLoop.Play();
        }
       
    }

    public void StartMenuMusicLoop(int menuMusicID= 0)
    {
        StopAll();

		// Any id other than 0 selects the second menu theme.
		if (menuMusicID == 0)
		{
			AS_TemaPrincipalMenus.Play();

		}
		else
		{
			AS_TemaPrincipalMenus2.Play();
		}
       
    }

    public void StartFlute()
    {
        AS_TemaPrincipalTutoriales.Play();
        
    }

    public void StartSonaja()
    {
    }

    public void StartDrums()
    {
    }

    public void SetMusicTimes(float maxTime) 
    {
    }

    public void StartTimeRunningOut(float currentTime,float maxTime)
    {
         // Fires once, because the flag is reset only in Start. With a 2 s pre clip (_endTime 8)
         // and a 3 s final clip (_endRemateTime 3), a maxTime of 120 triggers once currentTime
         // reaches 109.
         if (_timeRunningOutStarted==false&&currentTime >= maxTime - (_endRemateTime+ _endTime))
        {
            _timeRunningOutStarted = true;
            StartCoroutine(endDrums( AS_TimeRunningOutPre.clip.length));
        }
    }

    /// <summary>
    /// Waits out the warning window, stops all audio, then waits the final clip's length before the
    /// coroutine ends.
    /// </summary>
    IEnumerator endDrums(float time)
    {
        yield return new WaitForSeconds(_endTime);
        StopAll();
        yield return new WaitForSeconds(_endRemateTime);
    }


    public void MusicFadeOut()
    {
        // Started by name, so StopCoroutine("StartFadeOut") can halt it.
        StartCoroutine("StartFadeOut");
    }


    IEnumerator StartFadeOut()
    {

        float _currentFrames = 0;
        // The fade always starts from 0.4, whatever the sources' current volume: 0.4 / 120 is
        // about 0.0033 per physics step, which reaches 0 after 120 steps.
        float _originalVolume = 0.4f, _newVolume = 0.4f, _totalFrames = 120;
        float _partialVolume = _originalVolume / _totalFrames;

        while (true)
        {
            // After the last step all audio stops and the four themes are set back to 0.4, so the
            // next Play is audible.
            if (_currentFrames >= _totalFrames)
            {
                StopAll();
                AS_TemaPrincipalMenus.volume = _originalVolume;
                AS_TemaPrincipalMenus2.volume = _originalVolume;
                AS_TemaPrincipalNiveles.volume = _originalVolume;
                AS_TemaPrincipalTutoriales.volume = _originalVolume;
                
                _newVolume = _originalVolume;
                yield break;
            }

            // Each step waits for a fixed update, so the fade lasts 120 physics steps, for example
            // 2.4 s at the default 0.02 s timestep.
            yield return new WaitForFixedUpdate();
            _newVolume -= _partialVolume;
            
            // Stops float rounding from pushing the volume below zero on the last step.
            if (_newVolume < 0)
            {
                _newVolume = 0; 
            }

            AS_TemaPrincipalMenus.volume = _newVolume;
            AS_TemaPrincipalMenus2.volume = _newVolume;
            AS_TemaPrincipalNiveles.volume = _newVolume;
            AS_TemaPrincipalTutoriales.volume = _newVolume;

            _currentFrames ++;

        }

    }

    /// <summary>
    /// Stops every loop plus the fire loop; the other one-shot effect sources keep playing.
    /// </summary>
    public void StopAll()
    {
        AS_DayAmbientLoop.Stop();
        AS_NightAmbientLoop.Stop();
        AS_FluteLoop.Stop();
        AS_SonajaLoop.Stop();
        AS_DrumsLoop.Stop();

        AS_TimeRunningOutPre.Stop();
        AS_TimeRunningOut.Stop();

        AS_TemaPrincipalMenus.Stop();
        AS_TemaPrincipalMenus2.Stop();
        AS_TemaPrincipalNiveles.Stop();
        AS_TemaPrincipalTutoriales.Stop();
        ASFX_FireLoop.Stop();
    }
}
