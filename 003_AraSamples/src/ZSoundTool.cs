/*
 * Plays background music through one AudioSource and one-shot effects through another, and gates
 * each on the user's Music and Sound settings. GetSound picks one name at random from a comma
 * list, then loads fight clips from Resources through a per-path cache, or UI clips from the
 * sounds bundle. PlaySound allows at most five overlapping plays per name by storing each play's
 * remaining time, which Update counts down. Looping fight sounds come from a CzfPool keyed by
 * sound name, and Load preloads a group of fight clips over several frames while reporting
 * progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ZSoundTool : MonoBehaviour {
    const string soundPath = "sounds";
    const int MAX_SOUND = 5;
    public static ZSoundTool instance;
    CzfPool<AudioSource> pool;
    public AudioSource music;
    public AudioSource sound;
    const string SOUND_PATH = "SkillPrefab/Sounds/";//战斗中声音相对路径

    /// <summary>
    /// For each sound name, the seconds left on each play still running; the list's length is the
    /// number of overlapping plays.
    /// </summary>
    Dictionary<string, List<float>> playCount = new Dictionary<string, List<float>>();

    const string assetName = "sounds";
    Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    public enum SoundType {
        fight,
        ui,
    }

    void Awake() {
        instance = this;
        pool = new CzfPool<AudioSource>(Pool_Create, Pool_Init, Pool_Retrieve);
    }

    public void Clear() {
        pool.Clear();
        // Empties the pool and the fight-clip cache; playCount is kept, so running caps keep
        // counting down.
        clips.Clear();
    }
    /// <summary>
    /// 获取AudioSource组件
    /// </summary>
    /// <param name="id">声音文件名</param>
    /// <returns></returns>
    AudioSource Pool_Create(string id) {

        // The object is named after the sound id, and StopSoundLoopFight later reads that name
        // back as the pool key, so the object must not be renamed.
        GameObject go = new GameObject(id);
        AudioSource audioSource = go.AddComponent<AudioSource>();

        // With Sound off, the source gets no clip and stays silent.
        if (ZUserData.instance.Sound) {
            AudioClip clip = GetSound(id, SoundType.fight);
            audioSource.clip = clip;
            audioSource.loop = true;
            audioSource.Play();
        }

        return audioSource;
    }

    void Pool_Init(string id, AudioSource sound) {
        sound.gameObject.SetActive(true);
        sound.Play();
    }

    void Pool_Retrieve(string id, AudioSource sound) {
        sound.Stop();
        sound.gameObject.SetActive(false);
        // Idle sources are parked under FightPool's transform, so they collect under one object.
        sound.transform.SetParent(CzfSingleton<FightPool>.current.transform);
    }

    /// <summary>
    /// 背景音效
    /// 从AB包获取音效文件
    /// </summary>
    /// <param name="name">文件名</param>
    /// <param name="type">来自声音文件夹 战斗中声音/UI整体声音</param>
    public void PlayMusic(string name, SoundType type) {
        AudioClip clip = GetSound(name, type);
        music.clip = clip;
        // The clip is assigned even with Music off, so the source already holds it if it is
        // started later.
        if (ZUserData.instance.Music) {
            music.Play();
        }
    }

    private void Update() {
        foreach (var pair in playCount.Values) {
            for (int i = 0; i < pair.Count; i++) {
                // A play whose remaining time is below this frame's delta is dropped, and i steps
                // back so the element shifted into its slot is not skipped. For example, a 1.5 s
                // clip at 0.5 s frames goes 1.5, 1.0, 0.5, 0 and is removed on the fourth frame.
                if (pair[i] < Time.deltaTime) {
                    pair.RemoveAt(i);
                    i--;
                    continue;
                }

                pair[i] -= Time.deltaTime;
            }
        }
    }
    /// <summary>
    /// 战斗音效
    /// 从AB包获取音效文件
    /// </summary>
    /// <param name="name"></param>
    /// <param name="type"></param>
    public void PlaySound(string name, SoundType type) {
        if (!ZUserData.instance.Sound)
            return;

        List<float> plays;
        if (!playCount.TryGetValue(name, out plays)) {
            plays = new List<float>();
            playCount[name] = plays;
        }

        // Five overlapping plays of one name is the limit; further calls return silently until
        // Update frees a slot.
        if (plays.Count >= MAX_SOUND)
            return;

        AudioClip clip = GetSound(name, type);
        if (clip == null)
            return;
        sound.PlayOneShot(clip);
        // The clip length becomes this play's remaining time.
        plays.Add(clip.length);
    }
    /// <summary>
    /// 创建声音游戏物体 获取AudioSource组件
    /// </summary>
    /// <param name="name">文件名</param>
    /// <returns></returns>
    public AudioSource CreateSoundLoopFight(string name) {
        return pool.Get(name);
    }

    public void StopSoundLoopFight(AudioSource sound) {
        pool.MyDestory(sound, sound.name);
    }
    /// <summary>
    /// 根据枚举加载音效文件
    /// </summary>
    /// <param name="type">音效类型</param>
    /// <returns></returns>
    AudioClip GetSound(string name, SoundType type) {
        // A comma list such as "a,b,c" picks one entry per call; Random.Range with int bounds
        // excludes the upper bound, so indices 0 to 2 are all possible.
        string[] soundNames = name.Split(',');
        if (soundNames.Length > 1) {
            name = soundNames[UnityEngine.Random.Range(0, soundNames.Length)];
        }
        if (type == SoundType.fight)   //加载路径上的战斗音效文件
        {
            string path = SOUND_PATH + name;
            AudioClip clip;
            // Cached by full path, so each fight clip is loaded from Resources only on its first
            // request; a failed load is not cached and is retried on the next call.
            if (!clips.TryGetValue(path, out clip)) {
                clip = Resources.Load<AudioClip>(path);
                if (clip == null) {
                    Debug.LogError(StringTool.CzfFormat("找不到声音: {0}", path));
                    return null;
                }
                clips[path] = clip;
            }

            return clip;
        } else  //UI音效文件
        {
            // UI clips are fetched from the bundle on every call, with the enum member name as the
            // folder.
            AudioClip clip = CzfSingleton<ZAssetBundle>.current.GetAsset<AudioClip>(soundPath, type.ToString(), name);
            if (clip == null) {
                Debug.LogError(StringTool.CzfFormat("找不到声音: {0}/{1}/{2}", soundPath, type.ToString(), name));
                return null;
            }

            return clip;
        }
    }

    public MyLoadAsync Load(MyAssetInfoGroup myGroup) {
        MyLoadAsync myAsync = new MyLoadAsync();
        StartCoroutine(LoadTask(myAsync, myGroup));
        return myAsync;
    }

    IEnumerator LoadTask(MyLoadAsync myAsync, MyAssetInfoGroup myGroup) {
        // Loads one sound per frame, so 4 sounds report progress 0.25, 0.5, 0.75 and 1. An empty
        // group skips the loop and goes straight to progress 1 and isDone.
        int maxCount = myGroup.sounds.Count;
        var nowCount = 0;
        foreach (var sound in myGroup.sounds) {
            if (!string.IsNullOrEmpty(sound.name)) {
                GetSound(sound.name, SoundType.fight);
            }
            yield return null;
            nowCount++;
            myAsync.progress = (float)nowCount / maxCount;
        }

        myAsync.progress = 1;
        myAsync.isDone = true;
    }
}
