/*
 * Plays background music, one-shot sound effects and one looping sound effect through three
 * AudioSources. Awake finds them as the BGM, SE and SE_Loop children of this object and stores
 * them in static fields, so the static methods only work after Awake has run. Mute and volume come
 * from the PlayerPrefs keys BGM, BGM_Volume, SE and SE_Volume, where a mute key of 0 means off and
 * every key defaults to 1. iTween drives BGM fades, and isPause records whether pauseSwitch last
 * paused or resumed.
 */
using UnityEngine;
using System.Collections.Generic;

public class SEInfo : MonoBehaviour
{
    public int index;
    public float curTime;
    public float volume;
}

public class Sound : MonoBehaviour
{
    private static GameObject soundObj;
    private static GameObject bgmObj;
    private static AudioSource bgm;
    private static AudioSource se;
    private static AudioSource se_loop;

    //　ポーズ状態か
    public static bool isPause
    {
        get;
        set;
    }
    
    // Use this for initialization
    void Awake ()
    {
        soundObj = this.gameObject;
        // The children must exist under these exact names, since each lookup result is
        // dereferenced at once.
        bgmObj   = this.transform.FindChild("BGM").gameObject;
        bgm      = bgmObj.GetComponent<AudioSource>();
        se       = this.transform.FindChild("SE").GetComponent<AudioSource>();
        se_loop  = this.transform.FindChild("SE_Loop").GetComponent<AudioSource>();

        //各ソースの初期化
        bgm.mute            = PlayerPrefs.GetInt("BGM", 1)           == 0;
        bgm.volume          = PlayerPrefs.GetFloat("BGM_Volume", 1f);
        // The chained assignment gives SE_Loop the same mute and volume as SE; the looping source
        // has no keys of its own.
        se_loop.mute        = se.mute   = PlayerPrefs.GetInt("SE", 1) == 0;
        se_loop.volume      = se.volume = PlayerPrefs.GetFloat("SE_Volume", 1f);
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update () {
	
	}

    //BGM再生
    public static void playBGM(string sound, bool isLoop)
    {
        AudioClip audioData = (AudioClip)Resources.Load(sound);

        //頭から再生
        if (bgm.clip == null || getIsPlayBGM() == false)
        {
            // The clip is replaced only when none is set or the BGM is not playing, so calling
            // with another name while music plays is ignored; stopBGM must come first to switch
            // tracks.
            bgm.clip = audioData;

            //BGMのスイッチ、音量セット
            bgm.mute    = PlayerPrefs.GetInt("BGM", 1)           == 0;
            bgm.volume  = PlayerPrefs.GetFloat("BGM_Volume", 1f);

            bgm.pitch   = 1f;
            bgm.loop    = isLoop;
            bgm.Play();
        }
    }

    //BGM再生(フェードイン）
    public static void playBGM(string sound, float fadeTime, bool isLoop)
    {
        // Unlike the other overload, this one always restarts from sample 0, even if the same or
        // another track is playing.
        AudioClip audioData = (AudioClip)Resources.Load(sound);

        //頭から再生
        bgm.clip = audioData;
        bgm.pitch = 1f;
        bgm.loop = isLoop;
        bgm.timeSamples = 0;
        bgm.Play();

        //BGMのスイッチセット
        bgm.mute = PlayerPrefs.GetInt("BGM", 1) == 0;

        //音量調整
        float volume = PlayerPrefs.GetFloat("BGM_Volume", 1f);
        // Volume starts at 0 and iTween raises it to the saved BGM_Volume over fadeTime with an
        // ease-in-quad curve.
        bgm.volume = 0f;
        iTween.AudioTo(soundObj, iTween.Hash("audiosource", bgm, "volume", volume, "time", fadeTime, "easetype", iTween.EaseType.easeInQuad));
    }
    
    //BGM停止
    public static void stopBGM()
    {
        // Clearing the clip makes getIsPlayBGM false and lets the first playBGM overload start a
        // new track.
        bgm.Stop();

        //clip破棄
        bgm.timeSamples = 0;
        bgm.clip = null;
    }

    //BGM停止（フェードアウト）
    public static void stopBGM(float fadeTime)
    {
        // Fades to 0, then iTween calls the method named stop on soundObj, which is the instance
        // stop below and clears the clip; the next playBGM reads the saved volume again.
        iTween.AudioTo(soundObj, iTween.Hash("audiosource", bgm, "volume", 0f, "time", fadeTime, "oncomplete", "stop", "oncompletetarget", soundObj));
    }

    //BGM停止（戻す時専用）
    public void stop()
    {
        bgm.Stop();

        // clip破棄
        bgm.timeSamples = 0;
        bgm.clip = null;
    }

    //ポーズ・ポーズ解除
    public static bool pauseSwitch()
    {
        // Returns the new state: true right after pausing, false after resuming. The looping
        // source is neither paused nor resumed here.
        if (isPause == false)
        {
            bgm.Pause();
            se.Pause();

            isPause = true;

            return true;
        }
        else
        {
            bgm.Play();
            se.Play();

            isPause = false;

            return false;
        }
    }

    //BGMの再生速度音を変更（タイトル用）
    public static void changeBgmPitch(float pitch)
    {
        bgm.pitch = pitch;
    }

    //SE再生
    public static void playSE(string sound)
    {
        // Skipped when SE is missing or muted; the volume is read again on each call and the pitch
        // reset to 1 so a pitch left by the other overload does not carry over.
        if (se != null && se.mute == false)
        {
            se.volume = PlayerPrefs.GetFloat("SE_Volume", 1f);

            se.pitch = 1f;
            se.PlayOneShot((AudioClip)Resources.Load(sound));
        }
    }

    //SE再生（速度変更）
    public static void playSE(string sound, float pitch)
    {
        if (se != null && se.mute == false)
        {
            se.volume = PlayerPrefs.GetFloat("SE_Volume", 1f);

            // This pitch stays on the SE source until the next playSE call sets it again.
            se.pitch = pitch;
            se.PlayOneShot((AudioClip)Resources.Load(sound));
        }
    }

    /// <summary>
    /// The looping source holds a single clip, so this replaces whatever loop was playing.
    /// </summary>
    public static void playLoopSE(string sound)
    {
        se_loop.clip = (AudioClip)Resources.Load(sound);

        //SEのスイッチ、音量セット
        se_loop.mute = PlayerPrefs.GetInt("SE", 1) == 0;
        se_loop.volume = PlayerPrefs.GetFloat("SE_Volume", 1f);

        se_loop.pitch = 1f;
        se_loop.loop = true;
        se_loop.Play();
    }

    public static void stopLoopSE()
    {
        se_loop.Stop();

        // clip破棄
        se_loop.timeSamples = 0;
        se_loop.clip = null;
    }
    
    //BGM再生中か
    public static bool getIsPlayBGM()
    {
        // False whenever a stop call has cleared the clip, whatever isPlaying reports.
        return (bgm.clip != null ? bgm.isPlaying : false);
    }

    //BGMオンオフ
    public static bool switchBGM()
    {
        // Toggles mute, saves 0 or 1 under BGM and returns true when music is now on; turning it
        // on also sets the volume to 1 without saving BGM_Volume.
        bgm.mute = !bgm.mute;
        if (bgm.mute == true)
        {
            PlayerPrefs.SetInt("BGM", 0);
        }
        else
        {
            PlayerPrefs.SetInt("BGM", 1);

            bgm.volume = 1f;
        }

        return !bgm.mute;
    }

    //SEオンオフ
    public static bool switchSE()
    {
        // Both sources are muted together, but turning sound on resets only the SE volume to 1,
        // not the looping source's.
        se_loop.mute = se.mute = !se.mute;
        if (se.mute == true)
        {
            PlayerPrefs.SetInt("SE", 0);
        }
        else
        {
            PlayerPrefs.SetInt("SE", 1);

            se.volume = 1f;
        }

        return !se.mute;
    }
    
    //BGMボリューム
    public static void bgmVolumeSet(float volume)
    {
        // Not saved to PlayerPrefs; a positive volume also unmutes, while 0 leaves mute as it was.
        // AdController calls this with 1 after a rewarded video result.
        bgm.volume = volume;
        if(bgm.volume > 0)
        {
            bgm.mute = false;
        }
    }

    //SEボリューム
    public static void seVolumeSet(float volume)
    {
        // Only the SE source is unmuted by a positive volume; the looping source keeps its mute
        // state.
        se.volume = se_loop.volume = volume;
        if(se.volume > 0)
        {
            se.mute = false;
        }
    }

    private static List<SEInfo> seInfoList = new List<SEInfo>();
    private static int seCountLimit = 30;
}
