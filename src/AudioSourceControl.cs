using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 播放音乐和音效
/// </summary>
public class AudioSourceControl : MonoBehaviour {
    /// <summary>
    /// 背景音乐列表
    /// </summary>
    public List<BGSoundInfo> BGList;
    /// <summary>
    /// 背景音量
    /// </summary>
    public float bgvolum;
    /// <summary>
    /// 单例
    /// </summary>
    private static AudioSourceControl instance;
    /// <summary>
    /// 背景音乐AudioSource组件
    /// </summary>
    private AudioSource BG;
    /// <summary>
    /// 音效AudioSource组件
    /// </summary>
    private AudioSource YinXiao;
    /// <summary>
    /// 获取单例
    /// </summary>
    public static AudioSourceControl Instance { get { return instance; } }
    /// <summary>
    /// Setter only: true means full volume 1, false mutes to 0; the bgvolum inspector value is not
    /// restored when switched back on.
    /// </summary>
    public bool BGVolum {
        set {
            if (value) {
                BG.volume = 1;
            }
            else
                BG.volume = 0;
        }
    }
    public bool YinXiaoValum {
        set {
            if (value) {
                YinXiao.volume = 1;
            } else
                YinXiao.volume = 0;
        }
    }
    /// <summary>
    /// Other scripts reach this through Instance, so anything calling it before this Awake runs
    /// sees null.
    /// </summary>
    void Awake() {
        //生成单例
        instance = this;
        //添加AudioSource组件（背景音乐）
        BG = gameObject.AddComponent<AudioSource>();
        //设置其自动循环
        BG.loop = true;
        //添加AudioSource组件（音效）
        YinXiao = gameObject.AddComponent<AudioSource>();
        //初始化背景音
        PlayBG("背景音乐");
        //设置其不自动播放音乐
        YinXiao.playOnAwake = false;
        //设置背景音乐的音量
        BG.volume = bgvolum;
    }
    /// <summary>
    /// 播放音效
    /// </summary>
    public void PlayYinXiao(string name) {
        // The clip is loaded from Resources on every call; a missing name gives a null clip to
        // PlayOneShot.
        YinXiao.PlayOneShot(Resources.Load<AudioClip>("Audio/YinXiao/" + name));
    }
    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public void PlayBG(string name) {
        // The name argument is ignored and a random entry of BGList is picked; an empty BGList
        // throws here.
        BG.clip = BGList[Random.Range(0,BGList.Count)].clip;
        BG.Play();
    }
}
