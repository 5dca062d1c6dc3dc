/*
 * Declares game-wide types: game states, a no-argument callback delegate, lock categories, and
 * serializable holders for a skin's lock icon and a background music clip.
 */
using UnityEngine;

public enum GameState
{
    WAIT_STATE,
    WAIT_LAUNCH_STATE,
    DROP_STATE,
    PLAYGAME_STATE,
    GAMEEND_STATE,
}

public delegate void AdOKFunc();//成功后执行

public enum LockType
{
	YunDong,
	ZuanShi,
	XingQiu,
	ShuiGuo,
}

/// <summary>
/// 皮肤：解锁图标
/// </summary>
[System.Serializable]
public class PiFu
{
    public GameObject m_lock;
}

/// <summary>
/// 背景音乐
/// </summary>
[System.Serializable]
public class BGSoundInfo
{
    public AudioClip clip;
}
