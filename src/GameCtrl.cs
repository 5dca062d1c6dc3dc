/*
 * Runs one round of a game in which numbered balls are dropped into a walled play area, and
 * handles the way back to the lobby. GameStart resets the score, flags and tool counts, then holds
 * a kinematic ball at the start position while UI_Game shows the id that will follow it. Presses
 * and drags on the touch area move the held ball along x between the walls, and a release drops
 * it; NextBallIE then brings in the previewed ball. m_state, UseChuiZi, CanDownBall and GameStop
 * together decide what a touch does. GameEnd stops the round, blinks BlinkBall, has UI_Game clear
 * the balls and saves the score once the end screen is up.
 */
using System.Collections;
using System.Collections.Generic;
using Mellaria;
using UnityEngine;

/// <summary>
/// 游戏控制：一局的开始、落球、道具、结束和返回大厅
/// </summary>
public class GameCtrl : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so GetInstance returns null before then.
    /// </summary>
    private static GameCtrl instance;                   //单例
    public int maxId;                                   //最大小球编号
    public float HeChengWaitTime;                       //合成动画时间
    public float NextBallWaitTime;                      //落球后出下一个球的时间
    public float YouQiWaitTime;                         //刷子动画时间
    public float BlinkTime;                             //结束时小球闪烁时间
    public GameObject m_ballStartPos;                   //小球起始位置
    public GameObject m_touchArea;                      //落球触摸区域
    public Camera m_uiCamera;                           //UI相机
    [HideInInspector]
    public Ball newball;                                //等待落下的小球
    [HideInInspector]
    public GameObject newballObj;
    [HideInInspector]
    public Rigidbody2D newballRigid2D;
    [HideInInspector]
    public GameObject BingXiangball;                    //冰箱里的小球
    [HideInInspector]
    public GameObject BlinkBall;                        //越过结束线的小球
    [HideInInspector]
    public bool CanBlink;
    [HideInInspector]
    public bool endflag;                                //本局已结束
    [HideInInspector]
    public bool GameStop;
    [HideInInspector]
    public bool CanDownBall = true;                     //为false时下一次松手不落球
    [HideInInspector]
    public bool UseChuiZi;                              //锤子模式
    [HideInInspector]
    public GameObject hitObj;                           //锤子砸中的小球
    [HideInInspector]
    public int PiFuMul;                                 //当前皮肤
    /// <summary>
    /// Only WAIT_LAUNCH_STATE lets a touch move or drop the held ball, and NextBallIE makes a new
    /// ball only while the state is still DROP_STATE.
    /// </summary>
    private GameState m_state = GameState.WAIT_STATE;
    private UI_Game m_uiGame;
    private Transform m_balls;
    private float m_minX, m_maxX;                       //左右边框内侧
    private int m_score;
    private int m_createCount;                          //本局已生成的小球个数
    private int m_nextId;                               //下一个球
    private bool m_waitYouQi;
    private int chuiZiCount, youQiCount, xuanFengCount;

    public int ChuiZiCount {
        get { return chuiZiCount; }
        // Each setter also passes the new count to UI_Game, so the resets to 1 in GameStart reach
        // the screen without further calls.
        set { chuiZiCount = value; m_uiGame.ChuiZiCountChange(value, 0); }
    }
    public int YouQiCount {
        get { return youQiCount; }
        set { youQiCount = value; m_uiGame.YouQiCountChange(value, 0); }
    }
    public int XuanFengCount {
        get { return xuanFengCount; }
        set { xuanFengCount = value; m_uiGame.XuanFengCountChange(value, 0); }
    }

    public static GameCtrl GetInstance() {
        return instance;
    }

    void Awake() {
        instance = this;
        m_uiGame = GetComponent<UI_Game>();
        m_balls = transform.Find("UI_Main/Balls");
        //边框与小球在同一坐标系
        Transform bg = transform.Find("UI_Main/Sprite_BG");
        // For a left wall at x -345 that is 30 wide with no offset, m_minX = -345 + 15 = -330; a
        // matching right wall at 345 gives m_maxX = 345 - 15 = 330.
        m_minX = WallEdge(bg.Find("biankuang2"), 1);
        m_maxX = WallEdge(bg.Find("biankuang3"), -1);
        Utils.AddPress(m_touchArea, OnPressBalls);
        Utils.AddDrag(m_touchArea, OnDragBalls);
    }

    /// <summary>
    /// Returns the collider's edge that faces the play area: side 1 gives the right edge of the
    /// left wall, and -1 gives the left edge of the right wall.
    /// </summary>
    float WallEdge(Transform wall, int side) {
        BoxCollider2D box = wall.GetComponent<BoxCollider2D>();
        return wall.localPosition.x + box.offset.x + side * box.size.x / 2;
    }

    void Start() {
        m_uiGame.ShowUI("Login");
    }

    public int GetMaxId() {
        return maxId;
    }

    public float GetEndLinePosY() {
        return m_uiGame.GetEndLinePosY();
    }

    public void GameStart() {
        ClearRound();
        m_score = 0;
        endflag = false;
        GameStop = false;
        CanBlink = false;
        BlinkBall = null;
        CanDownBall = true;
        // The count restarts before the first CreateId, so every round begins the fixed opening
        // order from its first entry.
        m_createCount = 0;
        ChuiZiCount = 1;
        YouQiCount = 1;
        XuanFengCount = 1;
        m_uiGame.ShowUI("Main");
        // The held ball is drawn before the preview id, so the player gets the first opening entry
        // and the preview shows the second.
        CreateBall(CreateId());
        m_nextId = CreateId();
        m_uiGame.CreateNextBall(m_nextId);
    }

    public void BackLobby() {
        ClearRound();
        // GameStop keeps a release in hammer mode from hitting, and WAIT_STATE makes a NextBallIE
        // that is still waiting give up.
        GameStop = true;
        m_state = GameState.WAIT_STATE;
        m_uiGame.ShowUI("Login");
    }

    //清除本局剩下的小球
    void ClearRound() {
        ClearWaitingBall();
        // GetBallList holds only launched balls, which is why the held ball is removed through
        // ClearWaitingBall first.
        foreach (GameObject ball in GetBallList()) {
            Destroy(ball);
        }
        Destroy(BingXiangball);
        BingXiangball = null;
        hitObj = null;
    }

    //结束锤子模式，删掉等待落下的小球
    void ClearWaitingBall() {
        UseChuiZi = false;
        m_uiGame.ChuiZiPanel.SetActive(false);
        Destroy(newballObj);
        newball = null;
        newballObj = null;
        newballRigid2D = null;
    }

    //前几个球按顺序，之后随机
    public int CreateId() {
        // With three entries in _CreateBallList1, the first three calls of a round return them in
        // order and every later call picks from _CreateBallList2; the int Random.Range excludes
        // its upper bound, so every index of that list can come out.
        if (m_createCount < Define._CreateBallList1.Length) {
            return Define._CreateBallList1[m_createCount++];
        }
        return Define._CreateBallList2[Random.Range(0, Define._CreateBallList2.Length)];
    }

    //在起始位置生成等待落下的小球
    public void CreateBall(int id) {
        newballObj = Instantiate(Resources.Load<GameObject>("Prefabs/Balls/Ball" + id));
        newballObj.transform.SetParent(m_balls);
        newballObj.transform.localScale = Vector3.one;
        // The start marker's local position is copied unchanged, so it places the ball correctly
        // only when the marker and Balls share one coordinate space.
        newballObj.transform.localPosition = m_ballStartPos.transform.localPosition;
        newballObj.GetComponent<UISprite>().spriteName = GetNewID(id).ToString();
        newball = newballObj.GetComponent<Ball>();
        newballRigid2D = newballObj.GetComponent<Rigidbody2D>();
        // Kinematic keeps the ball from falling until DownBall hands it to physics.
        newballRigid2D.isKinematic = true;
        m_state = GameState.WAIT_LAUNCH_STATE;
    }

    //当前皮肤下小球的图片编号
    public int GetNewID(int id) {
        // With maxId 11 and PiFuMul 2, ball 3 uses sprite 25, so each skin takes the next block of
        // maxId sprite numbers.
        return id + PiFuMul * maxId;
    }

    public bool CanClick() {
        return m_state == GameState.WAIT_LAUNCH_STATE && !m_waitYouQi && !m_uiGame.WaitXuanFeng;
    }

    //按下和拖动时小球跟随，松手落下；锤子模式下松手砸球
    void OnPressBalls(GameObject go, bool state) {
        // In hammer mode only a release counts, and the held ball neither moves nor drops.
        if (UseChuiZi) {
            if (!state && !GameStop) {
                HitBall();
            }
            return;
        }
        if (!CanClick()) return;
        FollowTouch();
        // A press only moves the ball. A release moves it once more and then drops it, unless
        // CanDownBall was cleared; in that case the single release is swallowed and dropping is
        // allowed again.
        if (state) return;
        if (!CanDownBall) {
            CanDownBall = true;
            return;
        }
        DownBall();
    }

    void OnDragBalls(GameObject go, Vector2 delta) {
        if (!UseChuiZi && CanClick()) {
            FollowTouch();
        }
    }

    void FollowTouch() {
        Vector3 pos = Utils.ScreenToWorldPos(m_uiCamera, UICamera.lastEventPosition, newballObj);
        // x and z come from the touch, while y stays at the start height.
        newballObj.transform.position = new Vector3(pos.x, newballObj.transform.position.y, pos.z);
        Vector3 local = newballObj.transform.localPosition;
        // Clamping by the radius keeps the whole ball inside the walls: with edges at -330 and 330
        // and a radius of 26, x stays between -304 and 304.
        local.x = Mathf.Clamp(local.x, m_minX + newball.radius, m_maxX - newball.radius);
        newballObj.transform.localPosition = local;
    }

    void DownBall() {
        // m_launched makes the ball count in GetBallList, and the references are dropped so later
        // touches can no longer move it.
        newball.m_launched = true;
        newballRigid2D.isKinematic = false;
        newball = null;
        newballObj = null;
        newballRigid2D = null;
        m_state = GameState.DROP_STATE;
        StartCoroutine(NextBallIE());
    }

    IEnumerator NextBallIE() {
        yield return new WaitForSeconds(NextBallWaitTime);
        // If GameEnd or BackLobby ran during the wait, the state has changed, so no ball is made
        // for a round that is over.
        if (m_state != GameState.DROP_STATE) yield break;
        CreateBall(m_nextId);
        m_nextId = CreateId();
        m_uiGame.CreateNextBall(m_nextId);
    }

    //锤子砸掉点中的小球，动画结束时（Chui.Des）一起删除
    void HitBall() {
        Vector3 pos = Utils.ScreenToWorldPos(m_uiCamera, UICamera.lastEventPosition, m_balls.gameObject);
        Collider2D col = Physics2D.OverlapPoint(pos);
        // A tap that misses every dropped ball leaves hammer mode on and uses up no hammer.
        if (col == null || !GetBallList().Contains(col.gameObject)) return;
        hitObj = col.gameObject;
        PutAt(m_uiGame.ChuiZiAni, hitObj).GetComponent<Chui>().Target = hitObj;
        ChuiZiCount--;
        UseChuiZi = false;
        m_uiGame.ChuiZiPanel.SetActive(false);
    }

    //刷子：用掉一次，动画期间不能落球
    public void WaitYouQi() {
        // CanClick refuses to drop for YouQiWaitTime seconds after this call.
        YouQiCount--;
        StartCoroutine(WaitYouQiIE());
    }

    IEnumerator WaitYouQiIE() {
        m_waitYouQi = true;
        yield return new WaitForSeconds(YouQiWaitTime);
        m_waitYouQi = false;
    }

    public void AddScore(int score) {
        m_score += score;
        m_uiGame.RefreshScore(m_score);
    }

    public int GetScore() {
        return m_score;
    }

    //被合成的小球消失特效
    public void BallDieEffect(GameObject ball) {
        PutAt(Resources.Load<GameObject>("Prefabs/Effect/BallDie"), ball);
    }

    //合成出id+1号小球的特效
    public void NewEffect(int id, GameObject ball) {
        // The effect shows the next id in the current skin; for example, id 4 with skin 0 shows
        // sprite 5.
        PutAt(Resources.Load<GameObject>("Prefabs/Effect/HeCheng"), ball).GetComponent<UISprite>().spriteName = GetNewID(id + 1).ToString();
    }

    GameObject PutAt(GameObject prefab, GameObject ball) {
        GameObject obj = Instantiate(prefab);
        obj.transform.SetParent(m_balls);
        obj.transform.localScale = Vector3.one;
        // The position is copied in world space, so the effect lands on the ball whatever its
        // parent's scale is.
        obj.transform.position = ball.transform.position;
        return obj;
    }

    //已落下、还在场上的小球（不含等待的球和冰箱里的球）
    public List<GameObject> GetBallList() {
        List<GameObject> list = new List<GameObject>();
        for (int i = 0; i < m_balls.childCount; i++) {
            Ball ball = m_balls.GetChild(i).GetComponent<Ball>();
            // Effects have no Ball component and are skipped, and the held ball fails the
            // m_launched test.
            if (ball != null && ball.m_launched && ball.gameObject.activeSelf) {
                list.Add(ball.gameObject);
            }
        }
        return list;
    }

    //游戏结束：越线的球闪烁，然后清算所有球，显示结算界面后保存分数
    public void GameEnd() {
        endflag = true;
        GameStop = true;
        // GAMEEND_STATE shuts out NextBallIE and CanClick, and ClearWaitingBall removes the held
        // ball and leaves hammer mode.
        m_state = GameState.GAMEEND_STATE;
        ClearWaitingBall();
        StartCoroutine(GameEndIE());
    }

    IEnumerator GameEndIE() {
        // BlinkBall must already point at a ball, because its sprite is read at once.
        UISprite spr = BlinkBall.GetComponent<UISprite>();
        // The alpha flips every 0.1 s until BlinkTime runs out or CanBlink turns false: BlinkTime
        // 1 gives about ten flips, and a CanBlink that is already false gives none.
        for (float t = 0; t < BlinkTime && CanBlink; t += 0.1f) {
            spr.alpha = spr.alpha > 0 ? 0 : 1;
            yield return new WaitForSeconds(0.1f);
        }
        spr.alpha = 1;
        CanBlink = false;
        m_uiGame.ClearBalls();
        GameObject endUI = transform.Find("UI_GameEnd").gameObject;
        // Waits frame by frame until UI_GameEnd is active, so the score is saved only after the
        // end screen shows, and never if it does not show.
        while (!endUI.activeSelf) {
            yield return null;
        }
        PlayerLocalData.SaveScore(m_score);
        m_uiGame.RefreshScoreList();
    }
}
