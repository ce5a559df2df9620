/*
 * Checks the sound manager and the in-game music controller through the mixer values and the
 * isPlaying flags of their audio sources. Reflection pairs each sound-effect id constant with its
 * source by name, and also collects every source on the controller, so the "nothing plays" checks
 * cover all of them. The timing tests use Run to let game time pass and check when the timed
 * warning starts, when the fade ends, and when the music stops.
 */
using System.Linq;
using System.Reflection;
using DalnoRel.Constants;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
    /// <summary>
    /// Every public AudioSource field of the controller, read from the current music instance.
    /// StopAll and an unknown id are both checked against this full set.
    /// </summary>
    static AudioSource[] Sources => typeof(InGameMusicController).GetFields()
        .Where(f => f.FieldType == typeof(AudioSource)).Select(f => (AudioSource)f.GetValue(Music)).ToArray();

    [Fact]
    public void TheSoundManagerSetsTheMixerAndPlaysEffectsOnTheCameraAndMusicOnALoopingSourceOfItsOwn()
    {
        SoundManager sound = BaseManager<SoundManager>.GetInstance();

        Click(() => { sound.Mute(true); sound.SetVolumeFX(false); sound.SetVolumeMusic(false); });
        Assert.True(sound.isSoundMute);
        Assert.Equal(-80f, Mixer("Volume Master"));
        Assert.Equal(-80f, Mixer("Volume FXS"));
        Assert.Equal(-80f, Mixer("Volume Music"));
        Click(() => { sound.Mute(false); sound.SetVolumeFX(); sound.SetVolumeMusic(); });
        Assert.Equal(0f, Mixer("Volume Master"));
        Assert.Equal(0f, Mixer("Volume FXS"));
        Assert.Equal(0f, Mixer("Volume Music"));

        Click(() => sound.PlaySoundInCamera("Click", true));
        Assert.True(Camera.main.GetComponent<AudioSource>().isPlaying);

        // A non-camera call adds one looping source to the manager's own object. Playing the same
        // clip again, or an unknown name, adds no second source, so exactly one remains.
        Click(() => { sound.PlaySoundInCamera("MenuTheme", false); sound.PlaySoundInCamera("Nowhere", false); });
        Click(() => sound.PlaySoundInCamera("MenuTheme", false));
        AudioSource[] added = sound.gameObject.GetComponents<AudioSource>();
        Assert.Single(added);
        Assert.Equal("MenuTheme", added[0].clip.name);
        Assert.True(added[0].loop && added[0].isPlaying);

        Assert.Equal("Coin", sound.Play("Coin").name);
        Assert.Null(sound.Play("Nowhere"));
    }

    [Fact]
    public void EachSoundEffectIdPlaysItsSourceAndAnUnknownIdPlaysNothing()
    {
        Click(() => Music.StartSoundFX(999));
        Assert.DoesNotContain(Sources, s => s.isPlaying);

        foreach (FieldInfo id in typeof(Game).GetFields().Where(f => f.Name.StartsWith("SDFX_")))
        {
            // The id constant SDFX_X is paired with the field ASFX_X: Substring(5) drops the
            // five-character prefix. The test fails if any constant has no matching field.
            var source = (AudioSource)typeof(InGameMusicController).GetField("ASFX_" + id.Name.Substring(5)).GetValue(Music);
            Click(() => Music.StartSoundFX((int)id.GetValue(null)));
            Assert.True(source.isPlaying, id.Name);
        }
    }

    [Fact]
    public void TheMusicControllerSwitchesAmbientAndMenuLoopsAndStopsAll()
    {
        Click(() => Music.StartAmbient(false));
        Assert.True(Music.AS_NightAmbientLoop.isPlaying);
        Assert.False(Music.AS_DayAmbientLoop.isPlaying);
        Click(() => Music.StartAmbient());
        Assert.True(Music.AS_DayAmbientLoop.isPlaying);

        Click(() => Music.StartMenuMusicLoop(0));
        Assert.True(Music.AS_TemaPrincipalMenus.isPlaying);
        Assert.False(Music.AS_DayAmbientLoop.isPlaying);
        Click(() => Music.StartMenuMusicLoop(1));
        Assert.True(Music.AS_TemaPrincipalMenus2.isPlaying);
        Assert.False(Music.AS_TemaPrincipalMenus.isPlaying);

        Click(() => Music.StartFlute());
        Assert.True(Music.AS_TemaPrincipalTutoriales.isPlaying);

        Click(() => Music.StopAll());
        Assert.DoesNotContain(Sources, s => s.isPlaying);
    }

    [Fact]
    public void TimeRunningOutFiresOnceAtTheWarningWindowAndSilencesTheMusicAfterIt()
    {
        // With a limit of 120, the warning fires for a start at 109 but not at 108.9 or 115. When
        // it fires, the ambient loop keeps playing at 7.5 s and has stopped by 8 s.
        Click(() => { Music.StartAmbient(); Music.StartTimeRunningOut(108.9f, 120f); });
        Run(9f);
        Assert.True(Music.AS_DayAmbientLoop.isPlaying);

        Click(() => Music.StartTimeRunningOut(109f, 120f));
        Run(7.5f);
        Assert.True(Music.AS_DayAmbientLoop.isPlaying);
        Run(0.5f);
        Assert.False(Music.AS_DayAmbientLoop.isPlaying);

        Click(() => { Music.StartAmbient(); Music.StartTimeRunningOut(115f, 120f); });
        Run(9f);
        Assert.True(Music.AS_DayAmbientLoop.isPlaying);
    }

    [Fact]
    public void MusicFadesOutOverAHundredAndTwentyFixedStepsThenStopsAndResetsTheVolume()
    {
        // At 1.1 s the volume lies between 0.15 and 0.25 and the music is still playing. By 2.4 s
        // it has stopped, and both menu and level themes are back at volume 0.4.
        Click(() => { Music.StartMenuMusicLoop(0); Music.MusicFadeOut(); });
        Run(1.1f);
        Assert.InRange(Music.AS_TemaPrincipalMenus.volume, 0.15f, 0.25f);
        Assert.True(Music.AS_TemaPrincipalMenus.isPlaying);

        Run(1.3f);
        Assert.False(Music.AS_TemaPrincipalMenus.isPlaying);
        Assert.Equal(0.4f, Music.AS_TemaPrincipalMenus.volume);
        Assert.Equal(0.4f, Music.AS_TemaPrincipalNiveles.volume);
    }
}
