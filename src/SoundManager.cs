/*
 * Plays the game's audio through one BGM source, dedicated sources for voice, game-state and skill
 * sounds, and a pool of effect sources that calls borrow from. Init publishes the singleton and
 * applies and saves the volumes. LoadSoundResources then copies the clip tables out of a
 * SoundManager_Resource object, destroys it and sets isInit, and the play methods look sounds up
 * in those tables. BGM methods share one named loop coroutine used by the clear music, so each BGM
 * change stops it first. Voice effects go through a queue drained by a second coroutine, and
 * PauseAll and ResumeAll set a flag that the loop coroutine checks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set only in Init, so Instance is null until Init has run.
    /// </summary>
    private static SoundManager instance;  //※プレハブにスクリプトあると自動追加できなくなる
    //管理するAudiores
    public AudioSource audioSource_BGM;
    /// <summary>
    /// Plays the queued voice effects one after another, fed by the PlayVoiceEffect coroutine.
    /// </summary>
    public AudioSource audioSource_VoiceEffect;
    public AudioSource audioSource_GameStateEffect; //彼らが来た、ブーストなどのゲーム状態用効果音
    public AudioSource audioSource_SkillEffect;     //キャラガスキルを発動した
    /// <summary>
    /// Ordinary effects take the first source here that is not playing, so when all are busy the
    /// sound is dropped.
    /// </summary>
    public List<AudioSource> audioSources_Effect;

    //初めの部分だけメインのBGM
    public AudioClip bgm_Main;

    //リスト初期化する
    public System.Collections.Generic.Dictionary<List_BGM, AudioClip> list_BGM;
    /// <summary>
    /// Built by LoadSoundResources from paired lists; null until it has run.
    /// </summary>
    public System.Collections.Generic.Dictionary<List_EffectSound, AudioClip> list_Effects;
    public List<SoundResourceCharacter_Info> list_CharacterVoice;
    public List<SoundResourceCharacterSkill_Info> list_CharacterSkill;
    /// <summary>
    /// LoadSoundResources destroys this object and sets the field to null, so loading can run only
    /// once per instance.
    /// </summary>
    public SoundManager_Resource soundManager_Resource;


    //セットするリスト
    List<List_EffectSound> voiceEffectQueue = new System.Collections.Generic.List<List_EffectSound>();

    //↑に読み込んでいるなど準備ができているかどうか
    public bool isInit;

    //音量表示に必要
    float bgmVolume;
    /// <summary>
    /// Kept apart from the source volumes because PlayEffect and PlayCharacterVoice set pooled
    /// sources to fixed volumes whenever this is above zero.
    /// </summary>
    float effectVolume;
    /// <summary>
    /// Read from PlayerPrefs in Init with a default of 1; Vibrate only checks whether it is above
    /// zero.
    /// </summary>
    float vibrationVolume;

    //コルーチン関係
    readonly string loopBgmCoroutineName = "DoPlayLoopBGM";
    /// <summary>
    /// Coroutines are started and stopped by these strings, so they must match the method names
    /// DoPlayLoopBGM and PlayVoiceEffect exactly.
    /// </summary>
    readonly string voiceEffectCoroutineName = "PlayVoiceEffect";
    // Set between PauseAll and ResumeAll: a paused BGM is not one that has ended.
    bool isPausedAll;


    public static SoundManager Instance
    {
        get
        {
            return instance;
        }
    }

    public float BgmVolume { get { return bgmVolume; } }
    public float EffectVolume { get { return effectVolume; } }
    public float VibrationVolume { get { return vibrationVolume; } }


    //******** 管理設定 ********************************
    public void Init(float bgmValue, float effectValue)
    {
        instance = this;
        isInit = false;
        // Each setter writes its value to PlayerPrefs and saves, so Init overwrites the stored BGM
        // and effect volumes with whatever the caller passes.
        SetBgmVolume(bgmValue);
        SetEffectVolume(effectValue);
        vibrationVolume = PlayerPrefs.GetFloat(StringKeys.VibrateVolumeKey, 1.0f);
        // Keeps the manager and all its sources alive across scene loads.
        GameObject.DontDestroyOnLoad(this.gameObject);
    }
    public void SetBgmVolume(float volume)
    {
        bgmVolume = volume;
        this.audioSource_BGM.volume = bgmVolume;
        PlayerPrefs.SetFloat(StringKeys.MusicVolumeKey, bgmVolume);
        // Flushes PlayerPrefs to storage on every call, not only when the app closes.
        PlayerPrefs.Save();
    }

    public void SetEffectVolume(float volume)
    {
        effectVolume = volume;
        this.audioSource_VoiceEffect.volume = effectVolume;
        this.audioSource_GameStateEffect.volume = effectVolume;
        this.audioSource_SkillEffect.volume = effectVolume;
        // Pooled sources get the volume too, though PlayEffect and PlayCharacterVoice can
        // overwrite it later.
        for (int i = 0; i < this.audioSources_Effect.Count; i++)
        {
            this.audioSources_Effect[i].volume = effectVolume;
        }
        PlayerPrefs.SetFloat(StringKeys.SoundsVolumeKey, effectVolume);
        PlayerPrefs.Save();
    }

    public void SetVibrationVolume(float volume)
    {
        vibrationVolume = volume;
        PlayerPrefs.SetFloat(StringKeys.VibrateVolumeKey, vibrationVolume);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// バイブレーション
    /// </summary>
    public void Vibrate()
    {
        // The volume works only as an on/off switch, because Handheld.Vibrate takes no strength.
        if (vibrationVolume > 0.0f)
        {
            Handheld.Vibrate();
        }
    }


    //**** 初期化 *****
    public IEnumerator LoadSoundResources()
    {
        //データをそれぞれの管理に送る
        list_BGM = new System.Collections.Generic.Dictionary<List_BGM, AudioClip>();
        list_Effects = new System.Collections.Generic.Dictionary<List_EffectSound, AudioClip>();
        list_CharacterVoice = new List<SoundResourceCharacter_Info>();
        list_CharacterSkill = new List<SoundResourceCharacterSkill_Info>();

        //BGMの一括設定
        for (int i = 0; i < soundManager_Resource.listBGMEnum.Count; i++)
        {
            // Enum and clip lists are paired by index, so each clip list must be at least as long
            // as its enum list. A duplicate enum makes Dictionary.Add throw, which stops the
            // coroutine before isInit is set.
            list_BGM.Add(soundManager_Resource.listBGMEnum[i], soundManager_Resource.listBGMClip[i]);
        }
        for (int i = 0; i < soundManager_Resource.listEffectsEnum.Count; i++)
        {
            list_Effects.Add(soundManager_Resource.listEffectsEnum[i], soundManager_Resource.listEffectsClip[i]);
        }
        for (int i = 0; i < soundManager_Resource.listCharacter.Count; i++)
        {
            // Entries are copied into fresh lists, so clearing the resource's lists below leaves
            // these intact.
            list_CharacterVoice.Add(soundManager_Resource.listCharacter[i]);
        }
        for (int i = 0; i < soundManager_Resource.listCharacterSkill.Count; i++)
        {
            list_CharacterSkill.Add(soundManager_Resource.listCharacterSkill[i]);
        }

        //BGMは全て消す
        soundManager_Resource.listBGMEnum = null;
        soundManager_Resource.listBGMClip = null;
        soundManager_Resource.listEffectsEnum = null;
        soundManager_Resource.listEffectsClip = null;
        soundManager_Resource.listCharacter = null;
        soundManager_Resource.listCharacterSkill = null;
        // DestroyImmediate removes the resource object at once rather than at the end of the
        // frame.
        DestroyImmediate(soundManager_Resource.gameObject);
        soundManager_Resource = null;
        // isInit turns true one frame after the tables are filled.
        yield return null;
        isInit = true;
    }



    //******** BGM再生 ********************************
    public void PlayBGM(List_BGM bgm)
    {
        //既にループ再生中ならコルーチンの再生は中止する
        this.StopCoroutine(loopBgmCoroutineName);

        // An unknown track is ignored, but the loop coroutine has already been stopped.
        if (list_BGM.ContainsKey(bgm))
        {
            AudioClip tempClip = list_BGM[bgm];
            if (audioSource_BGM.clip != tempClip)
            {
                audioSource_BGM.clip = tempClip;
            }
            audioSource_BGM.loop = true;
            // These two tracks call Play even while playing. Every other track calls Play only
            // when the source is stopped, so asking again for a track that is already playing
            // leaves it running without a restart.
            if(bgm == List_BGM.BGM_PartyTime || bgm == List_BGM.BGM_BonusTime)
            {//ボーナスタイム、パーティー２つはタイム世紀再生位置を保持するので、頭だし判定ナシ
                audioSource_BGM.Play();
            }
            else if (!audioSource_BGM.isPlaying)
            {
                audioSource_BGM.Play();
            }
        }
    }

    //******** BGM再生 ********************************
    public void PlayBGM(List_BGM bgm, float time)
    {
        //既にループ再生中ならコルーチンの再生は中止する
        this.StopCoroutine(loopBgmCoroutineName);

        if (list_BGM.ContainsKey(bgm))
        {
            AudioClip tempClip = list_BGM[bgm];
            if (audioSource_BGM.clip != tempClip)
            {
                audioSource_BGM.clip = tempClip;
            }
            audioSource_BGM.loop = true;
            // The position is set before the Play check. For example, PlayBGM(BGM_BonusTime,
            // 12.5f) starts the bonus track 12.5 seconds in, while for an ordinary track that is
            // already playing the call only seeks.
            audioSource_BGM.time = time;
            if(bgm == List_BGM.BGM_PartyTime || bgm == List_BGM.BGM_BonusTime)
            {//ボーナスタイム、パーティー２つはタイム世紀再生位置を保持するので、頭だし判定ナシ
                audioSource_BGM.Play();
            }
            else if (!audioSource_BGM.isPlaying)
            {
                audioSource_BGM.Play();
            }
        }
    }


    //******** BGM再生 ********************************
    public void PlayMainBGM()
    {
        // The clear music's loop coroutine stops, as in PlayBGM.
        this.StopCoroutine(loopBgmCoroutineName);
        if (bgm_Main != null)
        {
            // Restarts only if another clip is loaded or nothing is playing, so repeated calls do
            // not jump back to the start.
            if (audioSource_BGM.clip != bgm_Main || !audioSource_BGM.isPlaying)
            {
                audioSource_BGM.loop = true;
                audioSource_BGM.clip = bgm_Main;
                audioSource_BGM.Play();
            }
        }
    }


    //******** 特殊BGM ********************************
    /// <summary>
    /// タイムアタックなどのステージクリア音楽専用処理
    /// </summary>
    public void PlayCongratulationBGM()
    {

        // Needs both the intro and the loop clip; if either is missing, nothing happens.
        if (list_BGM.ContainsKey(List_BGM.BGM_Congraturation) && list_BGM.ContainsKey(List_BGM.BGM_Congraturation_Loop))
        {
            AudioClip firstClip = list_BGM[List_BGM.BGM_Congraturation];
            AudioClip loopClip = list_BGM[List_BGM.BGM_Congraturation_Loop];

            //日本語版
            if (CharacterUnlockRules.defaultLanguage == SystemLanguage.Japanese)
            {
                // For Japanese the intro is swapped for the Jp clip when one is registered; the
                // loop clip is the same for every language.
                if( list_BGM.ContainsKey(List_BGM.BGM_Congraturation_Jp))
                {
                    firstClip = list_BGM[List_BGM.BGM_Congraturation_Jp];
                }
            }


            //初頭だし用楽曲ではない場合は、変更する
            if (audioSource_BGM.clip != firstClip && audioSource_BGM.clip != loopClip)
            {
                //まずは初頭だしを再生する
                audioSource_BGM.loop = false;
                audioSource_BGM.clip = firstClip;
                // Stopping makes isPlaying false, so the check below starts the new intro.
                audioSource_BGM.Stop();
            }

            //再生中では無い
            if (!audioSource_BGM.isPlaying)
            {
                // If the intro or the loop clip was already playing, this block is skipped and
                // playback carries on untouched.
                audioSource_BGM.Play();

                //初頭だしの場合のみループをセットする
                if (audioSource_BGM.clip == firstClip)
                {
                    // Only a freshly started intro schedules the loop clip, which the coroutine
                    // swaps in when the non-looping intro ends. A stopped source already holding
                    // the loop clip just plays again, with its loop flag as it was.
                    StopCoroutine(loopBgmCoroutineName);
                    StartCoroutine(loopBgmCoroutineName, list_BGM[List_BGM.BGM_Congraturation_Loop]);
                }
            }
        }
    }

    /// <summary>
    /// クリア音楽のループ用コルーチン
    /// </summary>
    IEnumerator DoPlayLoopBGM(AudioClip clip)
    {
        //制御消失したらまたループ再生を行う
        while (true)
        {
            // Also fires if anything else stops the BGM, so StopBGM must stop this coroutine
            // first. A pause waits for the resume.
            if (!audioSource_BGM.isPlaying && !isPausedAll)
            {
                // For example, when the intro ends, the loop clip is set, looped and played, and
                // the coroutine exits.
                audioSource_BGM.clip = clip;
                audioSource_BGM.loop = true;
                audioSource_BGM.Play();
                yield break;
            }
            // Checks once per frame.
            yield return null;
        }
    }

    //******** BGM再生 ********************************
    public void StopBGM()
    {
        //ループ用処理が走っていた場合は解除する
        this.StopCoroutine(loopBgmCoroutineName);
        audioSource_BGM.Stop();
    }

    //******** Effect再生 ********************************
    public AudioSource PlayEffect(List_EffectSound effect)
    {
        if (list_Effects.ContainsKey(effect))
        {
            AudioClip tempClip = list_Effects[effect];
            // Takes the first idle source in list order; if none is idle, nothing plays and null
            // is returned.
            AudioSource source = audioSources_Effect.Find(x => !x.isPlaying);
            if (source != null)
            {
                if (effectVolume > 0.0f)
                {
                    // BoxStop plays at half volume and everything else at full, but only while
                    // effects are not muted; at zero the source keeps whatever volume it had.
                    if (effect == List_EffectSound.BoxStop)
                    {
                        source.volume = 0.5f;
                    }
                    else
                    {
                        source.volume = 1.0f;
                    }
                }
                source.loop = false;
                source.clip = tempClip;
                source.Play();
            }
            // Returns the source so the caller can stop or adjust it; the result is null when the
            // effect is unknown or the pool is busy.
            return source;
        }
        return null;
    }

    //******** Effect再生 ********************************
    public void PlayGameStateEffect(List_EffectSound effect)
    {
        //優先度を高める
        if(this.audioSource_GameStateEffect.isPlaying)
        {
            // A new game-state sound cuts off the current one instead of waiting for it.
            this.audioSource_GameStateEffect.Stop();
        }
        // There is no key check here, so the effect must be registered or the indexer throws.
        this.audioSource_GameStateEffect.clip = list_Effects[effect];   //予めセットしておくか何があってもInit時に登録する感じ→
        this.audioSource_GameStateEffect.Play();
    }

    //******** VoiceEffect再生 ********************************
    public void QueueVoiceEffect(List_EffectSound effect)
    {
        if (list_Effects.ContainsKey(effect))
        {
            //そもそもリストにない物は無視する
            //短いものなので、優先で再生中のものは切る。
            if (voiceEffectQueue.Count == 0 &&
                audioSource_VoiceEffect.clip == list_Effects[effect])
            {
                //再生中であるかを再生対象
                audioSource_VoiceEffect.Stop();
                // If the queue is empty and this clip is already loaded, the voice is stopped and
                // queued again, so it replays from the start instead of being skipped.
                voiceEffectQueue.Add(effect);
            }
            else if (!voiceEffectQueue.Contains(effect))
            {
                // Otherwise an effect already waiting is not added twice: queuing A, B, A leaves
                // A, B.
                voiceEffectQueue.Add(effect);
            }
        }

        //待機中でその他ないであれば、ループ再生を行う
        if (voiceEffectQueue.Count == 1)
        {
            // The drain coroutine is restarted only when the queue has just reached one entry;
            // with more entries it is already running.
            this.StopCoroutine(voiceEffectCoroutineName);
            this.StartCoroutine(voiceEffectCoroutineName);
        }
    }

    IEnumerator PlayVoiceEffect()
    {
        while (voiceEffectQueue.Count > 0)
        {
            if (!audioSource_VoiceEffect.isPlaying)
            {
                //再生中ではないので次の再生
                audioSource_VoiceEffect.clip = list_Effects[voiceEffectQueue[0]];    //予めセットしておくか何があってもInit時に登録する感じ→
                audioSource_VoiceEffect.Play();
                voiceEffectQueue.RemoveAt(0);
            }
            //終端まで待つ
            yield return new WaitForEndOfFrame();
        }
    }


    //******** Effect再生 ********************************
    public void PlayLoopEffect(List_EffectSound effect)
    {
        if (list_Effects.ContainsKey(effect))
        {
            AudioClip tempClip = list_Effects[effect];
            // A looping source stays busy until StopLoopEffect, so starting the same loop twice
            // uses two pool sources.
            AudioSource source = audioSources_Effect.Find(x => !x.isPlaying);
            if (source != null)
            {//ループ
                source.loop = true;
                source.clip = tempClip;
                source.Play();
            }
        }
    }

    //******** Effect再生 ********************************
    public void StopLoopEffect(List_EffectSound effect)
    {
        if (list_Effects.ContainsKey(effect))
        {
            AudioClip tempClip = list_Effects[effect];
            // Matches the first looping source holding this clip, so with two copies of a loop
            // running, one call stops only one.
            AudioSource source = audioSources_Effect.Find(x => x.clip == tempClip && x.loop);
            if (source != null)
            {
                source.Stop();
                // Clearing loop keeps the next StopLoopEffect call from matching this source
                // again.
                source.loop = false;
            }
        }
    }

    //******** Effect再生 ********************************
    public void PlayEffectDelayed(List_EffectSound effect, float delay)
    {
        if (list_Effects.ContainsKey(effect))
        {
            AudioClip tempClip = list_Effects[effect];
            AudioSource source = audioSources_Effect.Find(x => !x.isPlaying);
            if (source != null)
            {
                source.loop = false;
                source.clip = tempClip;
                // Unlike PlayEffect, the volume is not set, so the source keeps its last volume.
                source.PlayDelayed(delay);
            }
        }
    }

    //******** Effect再生 ********************************
    public AudioSource PlayUniqueEffect(List_EffectSound effect)
    {
        if (list_Effects.ContainsKey(effect))
        {
            AudioClip tempClip = list_Effects[effect];
            // Prefers a source already holding this clip, even one that is playing, so the effect
            // restarts there instead of stacking. Finished sources keep their clip, so later calls
            // land on the same source.
            AudioSource source = audioSources_Effect.Find(x => x.clip == tempClip);
            //なければ使われていないものから指定
            if (source == null)
            {
                source = audioSources_Effect.Find(x => !x.isPlaying);
                if (source != null)
                {
                    //取得してからクリップ変更
                    source.clip = tempClip;
                }
            }

            if (source != null)
            {
                // Stop followed by Play restarts the clip from the beginning.
                source.Stop();
                source.loop = false;
                source.Play();
            }
            return source;
        }
        return null;
    }

    //******** Effect予約再生 ********************************
    public void PlayUniqueEffectDelayed(List_EffectSound effect, float delay)
    {
        if (list_Effects.ContainsKey(effect))
        {
            AudioClip tempClip = list_Effects[effect];
            AudioSource source = audioSources_Effect.Find(x => x.clip == tempClip);
            //なければ使われていないものから指定
            if (source == null)
            {
                source = audioSources_Effect.Find(x => !x.isPlaying);
                if (source != null)
                {
                    //取得してからクリップ変更
                    source.clip = tempClip;
                }
            }

            if (source != null)
            {
                source.loop = false;
                // Source choice is the same as in PlayUniqueEffect, but there is no Stop call
                // first.
                source.PlayDelayed(delay);
            }
        }
    }

    //******** Effect停止 ********************************
    public void StopAllEffects()
    {
        for (int i = 0; i < audioSources_Effect.Count; i++)
        {
            // Sources holding Button_00 keep playing, so a click survives the stop; Button_00 must
            // be registered or the indexer throws.
            if (audioSources_Effect[i].clip != list_Effects[List_EffectSound.Button_00])
            {
                audioSources_Effect[i].Stop();
            }
        }
        // Clearing the queue before stopping the voice source leaves the drain coroutine nothing
        // more to play. The BGM is not touched.
        voiceEffectQueue.Clear();
        audioSource_VoiceEffect.Stop();
        audioSource_GameStateEffect.Stop();
        audioSource_SkillEffect.Stop();
    }


    //******** BGM_Effect一時停止 ********************************
    public void PauseAll()
    {
        //効果音になにが再生されているか
        isPausedAll = true;
        audioSource_BGM.Pause();
        audioSource_VoiceEffect.Pause();
        audioSource_GameStateEffect.Pause();
        audioSource_SkillEffect.Pause();
        for (int i = 0; i < audioSources_Effect.Count; i++)
        {
            // Sources holding Button_00 or Button_01 are not paused, so clicks on a pause screen
            // still sound; both keys must be registered.
            if (audioSources_Effect[i].clip != list_Effects[List_EffectSound.Button_00] &&
                audioSources_Effect[i].clip != list_Effects[List_EffectSound.Button_01])
            {
                audioSources_Effect[i].Pause();
            }
        }
    }
    //******** BGM_Effect再開 ********************************
    public void ResumeAll()
    {
        // Clearing the flag lets a waiting DoPlayLoopBGM swap in the loop clip again once the BGM
        // has stopped.
        isPausedAll = false;
        audioSource_BGM.UnPause();
        audioSource_VoiceEffect.UnPause();
        audioSource_GameStateEffect.UnPause();
        audioSource_SkillEffect.UnPause();
        for (int i = 0; i < audioSources_Effect.Count; i++)
        {
            audioSources_Effect[i].UnPause();
        }
    }


    //******** BGM変換 ********************************
    public List_BGM GetMapBgm(MapKind mapKind)
    {
        if (mapKind == MapKind.Forest_001)
        {
            return List_BGM.BGM_Game_Forest;
        }
        else if (mapKind == MapKind.Desert_001)
        {
            return List_BGM.BGM_Game_Desert;
        }
        else if (mapKind == MapKind.Snow_001)
        {
            return List_BGM.BGM_Game_Snow;
        }
        else
        {
            // Any map kind not listed above falls back to the magma track.
            return List_BGM.BGM_Game_Magma;
        }
    }


    //******** SE再生 ********************************
    public AudioSource PlayCharacterVoice(string voiceName)
    {
        SoundResourceCharacter_Info voiceInfo = list_CharacterVoice.Find(x=>x._name == voiceName);
        // An entry whose _name is null or empty is treated as not found.
        if (!string.IsNullOrEmpty(voiceInfo._name))
        {
            AudioClip tempClip = voiceInfo._clip;
            AudioSource source = audioSources_Effect.Find(x => !x.isPlaying);
            if (source != null)
            {
                if (effectVolume > 0.0f)
                {
                    // When effects are on, the pooled source is set to full volume, as in
                    // PlayEffect.
                    source.volume = 1.0f;
                }
                source.loop = false;
                source.clip = tempClip;
                source.Play();
            }
            return source;
        }
        return null;
    }
    //******** SE再生 ********************************
    public void PlayCharacterSkill(int characterNumber)
    {
        // Matches on the numeric value of _kind, so characterNumber must equal that enum value.
        SoundResourceCharacterSkill_Info skillInfo = list_CharacterSkill.Find(x=>(int)x._kind == characterNumber);
        // Skill sounds share the single skill source, so a new one replaces the one that is
        // playing.
        if (!string.IsNullOrEmpty(skillInfo._name))
        {
            AudioClip tempClip = skillInfo._clip;
            if (audioSource_SkillEffect != null)
            {
                audioSource_SkillEffect.clip = tempClip;
                audioSource_SkillEffect.Play();
            }
        }
    }

    //******** SE再生 ********************************
    public void StopSkillEffect()
    {
        if (audioSource_SkillEffect.isPlaying)
        {
            audioSource_SkillEffect.Stop();
        }
    }
}
