using UnityEngine;

/// <summary>
/// States of one round, listed roughly in play order.
/// </summary>
public enum GameState
{
    WAIT_STATE,
    WAIT_LAUNCH_STATE,
    DROP_STATE,
    PLAYGAME_STATE,
    GAMEEND_STATE,
}

/// <summary>
/// Called after an ad finishes successfully.
/// </summary>
public delegate void AdOKFunc();//成功后执行

public enum LockType
{
	YunDong,
	ZuanShi,
	XingQiu,
	ShuiGuo,
}
