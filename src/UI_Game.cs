/*
 * Runs the game's NGUI screens. It finds every widget under three roots (login, main and game end)
 * and under the skin, audio and ad popups, and wires their clicks through Utils.AddClick. The
 * handlers then read and write state on the GameCtrl singleton. Awake builds the widget references
 * and Start fetches GameCtrl and applies the selected skin, so every handler depends on both
 * having run. Item buttons switch modes or start coroutines on GameCtrl's current ball and ball
 * list. Locked items and skins open an ad popup, and the ad's completion callback grants whatever
 * reward is pending. At game over, ClearBalls scores and removes the balls one at a time, then
 * ShowUI switches to the end screen.
 */
using Mellaria;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UI_Game : MonoBehaviour
{


    /// <summary>
    /// Cached in Start rather than Awake. Anything that runs before Start and touches it would hit
    /// null.
    /// </summary>
    private GameCtrl gameCtrlInstance;

    //主UI
    private GameObject UI_Main;
    private UILabel m_labelScore;         //分数
    private GameObject m_endLineObj;    //结束线
    private GameObject m_ballParent;
    /// <summary>
    /// Pause in seconds after the last ball is cleared, before the end screen appears.
    /// </summary>
    private float EndShowTime = 0.5f;
    /// <summary>
    /// Delay in seconds between clearing one ball and the next in ClearBallIE. It is set in the
    /// inspector.
    /// </summary>
    public float EndClearJianGe; //结束清算间隔

    //登录UI
    private GameObject UI_Login;
    private UILabel m_labelMaxScore;    //最高得分
    private GameObject m_btnBingxiang;    //冰箱按钮
    private GameObject m_btnStart;    //开始按钮
    private UISprite m_nextBall;    //下一个球
    private GameObject WaitEndPanel;
    private GameObject m_btnPiFu;//皮肤按钮
    private GameObject PiFuInfo;//皮肤界面
    private GameObject PiFuPanel;//皮肤区域
    private GameObject PiFuQueDing;//皮肤确定按钮
    /// <summary>
    /// Index in this list is the skin index. It is compared with and written to GameCtrl.PiFuMul.
    /// </summary>
    public List<UIToggle> PiFuToggleList;//皮肤
    private int pifuCurrent;
    public int PiFuCurrent
    {
        get
        {
            return pifuCurrent;
        }

        set
        {
            pifuCurrent = value;
            // Each skin has a pair of backgrounds: the game screen uses even numbers and the login
            // screen odd ones. For example, value 1 gives "BG_4" for the game and "BG_3" for
            // login, and value 0 gives "BG_2" and "BG_1".
            m_GameBG.GetComponent<UISprite>().spriteName = "BG_" + (value * 2 + 2).ToString();
            m_LogInBG.GetComponent<UISprite>().spriteName = "BG_" +( value*2+1).ToString();
        }
    }

    private GameObject m_LogInBG;
    /// <summary>
    /// Assigned in InitUIMain from the main root, which replaces any inspector value.
    /// </summary>
    public GameObject m_GameBG;

    /// <summary>
    /// Entry i is tied to the PlayerPrefs key "Lock" + i, which records whether that skin was
    /// unlocked.
    /// </summary>
    public List<PiFu> PiFuLockList;


    private UILabel YunDongTimeLable;
    private UILabel ZuanShiTimeLable;
    private UILabel XingQiuTimeLable;


    private GameObject m_btnYinYue;//音乐按钮
    private GameObject YinYueInfo;//音乐界面
    private GameObject m_btnCloseYinYuePanel;//关闭音乐界面
    private GameObject YinYuePanel;//音乐区域
    private GameObject m_YinYueToggle;//背景音乐开关
    private GameObject m_YinXiaoToggle;//背景音效开关
    public float ToggleRotSpeed;//开关转动速度
    public List<UILabel> m_Scorelist; //分数集合
    private GameObject ScorePanel;  //分数板区域
    private GameObject ScoreListInfo; //分数板
    private GameObject ScoreListButton; //分数
    private GameObject ShuoMingPanel;  //说明版区域
    private GameObject ShuoMingInfo; //说明板
    private GameObject ShuoMingButton; //说明


    //结束UI
    private GameObject UI_GameEnd;
    private UILabel m_gameEndScore;     //结束分数
    private GameObject m_btnReStart;    //重新开始按钮
    private GameObject m_BtnBackLobby;  //返回登录台
    private GameObject End_ZaiLaiYiCi;
    private GameObject End_FanHui;
    private UILabel m_ChuiZiLable;
    private UILabel m_XuanFengLable;
    private UILabel m_YouQiLable;
    private GameObject m_btnChuiZi;
    private GameObject m_btnYouQi;
    private GameObject m_btnXuanFeng;
    private GameObject ChuiZiIcon;
    private GameObject YouQiIcon;
    private GameObject XuanFengIcon;
    [HideInInspector]
    public GameObject ChuiZiPanel;
    [HideInInspector]
    public GameObject ChuiZiAni;
    [HideInInspector]
    public GameObject YouQiAni;
    [HideInInspector]
    public GameObject XuanFengAni;
    /// <summary>
    /// Seconds after a swap before WaitXuanFeng is cleared and another swap is allowed.
    /// </summary>
    private float XuanFengYanChi = 1.2f;


    /// <summary>
    /// Sprite name of the current ball, saved when the brush turns it into the "999" wildcard so a
    /// second click can restore it.
    /// </summary>
    private string BallSpr;//刷子暂存

    private GameObject ChuiZiLock;
    private GameObject XuanFengLock;
    private GameObject YouQiLock;

    private GameObject GuangGaoTip;
    private GameObject GGQueDingButton;
    private GameObject GGQuXiaoBtn;

    //解锁打开物体
    private GameObject LockOBJ;
    /// <summary>
    /// True while an item reward is pending. DaoJuName and DaoJuCount then say which counter to
    /// raise and by how much.
    /// </summary>
    private bool ADDDaoJu;
    private string DaoJuName;
    private int DaoJuCount;
    /// <summary>
    /// True while a skin unlock is pending. It is set only by OnClickPiFuLock.
    /// </summary>
    private bool PiFuLock;

    [HideInInspector]
    public bool WaitXuanFeng;

    /// <summary>
    /// Assigned in InitUIMain from the "biankuang1" child of the game background. Start shifts its
    /// collider offset to fit the screen shape.
    /// </summary>
    public BoxCollider2D DiBianKuang;

    private void Awake()
    {
        #region 结束UI显示
        // These three roots must be found before the Init calls, which all search under them.
        UI_Main = transform.Find("UI_Main").gameObject;
        UI_Login = transform.Find("UI_Login").gameObject;
        UI_GameEnd = transform.Find("UI_GameEnd").gameObject;
        #endregion

        // Every Init call looks up children of the three roots, so the roots above must be
        // assigned first. Start later calls handlers that use widgets from all three Init calls.
        InitUILogin();
        InitUIMain();
        InitUIGameEnd();
    }

    private void Start()
    {
        //底框设置

        DiBianKuang.offset -= new Vector2(0,( (float)Screen.width/Screen.height-0.5625f)/0.083f*30);

        PlayerLocalData.SetScore();

        // Must come before the calls below, which all read gameCtrlInstance.
        gameCtrlInstance = GameCtrl.GetInstance();
        //更新球信息
        RefreshScore(0);
        RefreshScoreList();
        // Applies whichever skin toggle is on, using this object as a dummy click source. It needs
        // PiFuToggleList, the button sprites and gameCtrlInstance to be ready.
        OnClickQueDingButton(this.gameObject);

        //重置皮肤解锁状态
        for (int i = 0; i < PiFuLockList.Count;i++)
        {
            PlayerPrefs.SetInt("Lock"+i.ToString(),0);
        }
    }















    #region 登陆UI
    private void InitUILogin()
    {
        //解锁图标注册
        for (int i = 0; i < PiFuLockList.Count;i++)
        {
            // A missing key and a stored 0 both leave the lock overlay shown. Only a stored 1
            // hides it.
            if (PlayerPrefs.HasKey("Lock" + i.ToString()))
            {
                if (PlayerPrefs.GetInt("Lock" + i.ToString()) == 1)
                {
                    PiFuLockList[i].m_lock.SetActive(false);
                }
            }

            // The click is registered even on hidden overlays, so re-showing one makes it
            // clickable again.
            Utils.AddClick(PiFuLockList[i].m_lock,OnClickPiFuLock);
        }

        //广告弹窗设置
        GuangGaoTip = transform.Find("TipPanel/GuangGaoTanChuang").gameObject;
        GGQueDingButton = GuangGaoTip.transform.Find("GGQueDing").gameObject;
        GGQuXiaoBtn = GuangGaoTip.transform.Find("GGQuXiao").gameObject;
        Utils.AddClick(GGQueDingButton,QueDingKanGuangGao);
        Utils.AddClick(GGQuXiaoBtn, QuXiaoGuangGao);

        m_labelMaxScore = UI_Login.transform.Find("MaxScoreLabel").GetComponent<UILabel>();

        m_btnStart = UI_Login.transform.Find("Btn_Play").gameObject;
        Utils.AddClick(m_btnStart, OnClickBtnStart);

        m_LogInBG= UI_Login.transform.Find("Sprite_BG").gameObject;


        m_btnPiFu = UI_Login.transform.Find("Btn_PiFu").gameObject;
        Utils.AddClick(m_btnPiFu, OnClickPiFuButton);

        // The skin and audio popups are direct children of this object, not of UI_Login.
        PiFuInfo = transform.Find("PiFu_Toggle").gameObject;

        PiFuPanel = PiFuInfo.transform.Find("PiFu_Panel").gameObject;
        Utils.AddClick(PiFuPanel, ClosePiFuToggle);

        PiFuQueDing = PiFuInfo.transform.Find("QueDing").gameObject;
        YunDongTimeLable = PiFuInfo.transform.Find("TimeLable/YunDongLable").GetComponent<UILabel>();
        ZuanShiTimeLable= PiFuInfo.transform.Find("TimeLable/ZuanShiLable").GetComponent<UILabel>();
        XingQiuTimeLable = PiFuInfo.transform.Find("TimeLable/XingQiuLable").GetComponent<UILabel>();

        Utils.AddClick(PiFuQueDing, OnClickQueDingButton);


        m_btnYinYue = UI_Login.transform.Find("Btn_GameSet").gameObject;
        Utils.AddClick(m_btnYinYue, OnClickYinYueButton);

        YinYueInfo= transform.Find("Audio_Toggle").gameObject;
        m_btnCloseYinYuePanel = YinYueInfo.transform.Find("CloseButton").gameObject;

        Utils.AddClick(m_btnCloseYinYuePanel, CloseYinYue);
        YinYuePanel =YinYueInfo.transform.Find("YinYuePanel").gameObject;
        Utils.AddClick(YinYuePanel, OnClickYinYuePanel);
        m_YinYueToggle = YinYueInfo.transform.Find("BGSound").gameObject;
        m_YinXiaoToggle = YinYueInfo.transform.Find("YinXiaoSound").gameObject;

        ScoreListButton = YinYueInfo.transform.Find("Score/ScoreButton").gameObject;
        Utils.AddClick(ScoreListButton, OnClickScoreListButton);
        ScorePanel= YinYueInfo.transform.Find("Score/ScoreInfo/ScorePanel").gameObject;
        Utils.AddClick(ScorePanel, OnClickScorePanel);
        ScoreListInfo= YinYueInfo.transform.Find("Score/ScoreInfo").gameObject;


        // Found by a full path from this object. The rest of the ShuoMing widgets are found under
        // YinYueInfo.
        ShuoMingButton = transform.Find("Audio_Toggle/ShuoMing/ShuoMingButton").gameObject;
        ShuoMingInfo = YinYueInfo.transform.Find("ShuoMing/Info").gameObject;
        Utils.AddClick(ShuoMingButton, OnClickShuoMingButton);
        ShuoMingPanel = ShuoMingInfo.transform.Find("ShuoMingPanel").gameObject;
        Utils.AddClick(ShuoMingPanel, OnClickShuoMingPanel);

    }
    #endregion

    #region 主UI
    private void InitUIMain()
    {
        #region 获取UI组件
        m_labelScore = UI_Main.transform.Find("LabelScore").GetComponent<UILabel>();
        m_endLineObj = UI_Main.transform.Find("Balls/EndLine").gameObject;
        m_btnBingxiang = UI_Main.transform.Find("Buttom/Btn_bingxiang").gameObject;
        Utils.AddClick(m_btnBingxiang, OnClickBingxiang);
        WaitEndPanel = UI_Main.transform.Find("WaitGameEnd").gameObject;
        m_ballParent= UI_Main.transform.Find("Balls").gameObject;
        m_nextBall = UI_Main.transform.Find("Right/NextBall").GetComponent<UISprite>();
        m_GameBG = UI_Main.transform.Find("Sprite_BG").gameObject;
        // Replaces any inspector value for DiBianKuang. Start uses this reference.
        DiBianKuang = m_GameBG.transform.Find("biankuang1").gameObject.GetComponent<BoxCollider2D>();


        m_YouQiLable = UI_Main.transform.Find("Buttom/Btn_YouQi/YouQiLable").GetComponent<UILabel>();
        m_XuanFengLable = UI_Main.transform.Find("Buttom/Btn_XuanFeng/XuanFengLable").GetComponent<UILabel>();
        m_ChuiZiLable = UI_Main.transform.Find("Buttom/Btn_ChuiZi/ChuiZiLable").GetComponent<UILabel>();


        m_btnChuiZi = UI_Main.transform.Find("Buttom/Btn_ChuiZi").gameObject;
        m_btnXuanFeng = UI_Main.transform.Find("Buttom/Btn_XuanFeng").gameObject;
        m_btnYouQi= UI_Main.transform.Find("Buttom/Btn_YouQi").gameObject;
        ChuiZiPanel = m_btnChuiZi.transform.Find("ChuiZiPanel").gameObject;
        ChuiZiIcon = m_btnChuiZi.transform.Find("ChuiZiIcon").gameObject;
        XuanFengIcon = m_btnXuanFeng.transform.Find("XuanFengIcon").gameObject;
        YouQiIcon = m_btnYouQi.transform.Find("YouQiIcon").gameObject;

        Utils.AddClick(m_btnChuiZi, OnClickChuiZi);
        Utils.AddClick(m_btnYouQi, OnClickYouQi);
        Utils.AddClick(m_btnXuanFeng, OnClickXuanFeng);

        // Prefabs loaded from Resources. YouQiAni is instantiated on each brush use, and ChuiZiAni
        // is exposed publicly.
        ChuiZiAni = Resources.Load<GameObject>("Prefabs/DaoJu/ChuiZi");
        YouQiAni = Resources.Load<GameObject>("Prefabs/DaoJu/ShuaZi");
        // GameObject.Find searches only active objects, so "XuanFeng" must be active in the scene
        // at Awake. It is then hidden until a swap plays it.
        XuanFengAni = GameObject.Find("XuanFeng");
        XuanFengAni.SetActive(false);



        ChuiZiLock= m_btnChuiZi.transform.Find("ChuiZiLock").gameObject;
        XuanFengLock = m_btnXuanFeng.transform.Find("XuanFengLock").gameObject;
        YouQiLock = m_btnYouQi.transform.Find("YouQiLock").gameObject;
        Utils.AddClick(ChuiZiLock, OnClickChuiZiLock);
        Utils.AddClick(XuanFengLock, OnClickXuanFengLock);
        Utils.AddClick(YouQiLock, OnClickYouQiLock);
        #endregion

    }
    #endregion

    #region 结束UI
    private void InitUIGameEnd()
    {
        m_btnReStart = UI_GameEnd.transform.Find("Btn_Play").gameObject;
        Utils.AddClick(m_btnReStart, OnClickReStart);
        m_gameEndScore = UI_GameEnd.transform.Find("ScoreLabel").GetComponent<UILabel>();
        m_BtnBackLobby = UI_GameEnd.transform.Find("Btn_BackLobby").gameObject;
        Utils.AddClick(m_BtnBackLobby, OnClickBtnLobby);

        // These look up the same objects as m_BtnBackLobby and m_btnReStart above, and are used
        // for skin sprite swaps.
        End_FanHui= UI_GameEnd.transform.Find("Btn_BackLobby").gameObject;
        End_ZaiLaiYiCi= UI_GameEnd.transform.Find("Btn_Play").gameObject;
    }
    #endregion



    private void OnClickBtnStart(GameObject go)
    {
        gameCtrlInstance.GameStart();
    }

    private void OnClickBtnLobby(GameObject go)
    {
        gameCtrlInstance.BackLobby();
    }

    private void OnClickBingxiang(GameObject go)
    {
        Debug.Log("点击冰箱");

        //没有球  不到时刻  是万能球  不能执行
        if (gameCtrlInstance.newball == null || !gameCtrlInstance.CanClick() || gameCtrlInstance.newball.WanNeng || gameCtrlInstance.GameStop) return;


        //冰箱没东西
        if (gameCtrlInstance.BingXiangball == null)
        {
            // Empty fridge: the current ball becomes frozen under the button, and GameCtrl's
            // current-ball fields are cleared before CreateBall spawns a replacement. Without the
            // nulling, the stored ball would still count as the ball in play.
            var ballObj = gameCtrlInstance.newballObj;
            ballObj.transform.SetParent(m_btnBingxiang.transform);
            ballObj.GetComponent<Rigidbody2D>().isKinematic = true;
            ballObj.transform.localScale = Vector3.one;
            ballObj.transform.localPosition = gameObject.transform.localPosition;
            gameCtrlInstance.BingXiangball = ballObj;
            gameCtrlInstance.newball = null;
            gameCtrlInstance.newballObj = null;
            gameCtrlInstance.CreateBall(gameCtrlInstance.CreateId());
        }
        else
        {
            var ballObj = gameCtrlInstance.newballObj;
            var IceBallObj = gameCtrlInstance.BingXiangball;

            // Full fridge: the stored ball goes back under UI_Main/Balls at the start position and
            // becomes the current ball. The current ball takes its place in the fridge, so the two
            // swap.
            IceBallObj.transform.SetParent(gameCtrlInstance.transform.Find("UI_Main/Balls"));
            IceBallObj.transform.localScale = Vector3.one;
            IceBallObj.transform.localPosition = gameCtrlInstance.m_ballStartPos.transform.localPosition;

            ballObj.transform.SetParent(m_btnBingxiang.transform);
            ballObj.GetComponent<Rigidbody2D>().isKinematic = true;
            ballObj.transform.localScale = Vector3.one;
            ballObj.transform.localPosition = gameObject.transform.localPosition;

            gameCtrlInstance.newballObj = IceBallObj;
            gameCtrlInstance.newball = IceBallObj.GetComponent<Ball>();
            // The rigidbody reference is refreshed along with the ball so that GameCtrl acts on
            // the returned ball and not on the one now in the fridge.
            gameCtrlInstance.newballRigid2D = IceBallObj.GetComponent<Rigidbody2D>();
            gameCtrlInstance.BingXiangball = ballObj;

        }
    }

    private void OnClickReStart(GameObject go)
    {
        gameCtrlInstance.GameStart();
    }

    public void RefreshScore(int score)
    {
        m_labelScore.text = "分数:" + score.ToString();
    }

    //创建下一个球
    public void CreateNextBall(int id)
    {
        // The displayed sprite name is GetNewID's result for id, not id itself.
        int spriteId = gameCtrlInstance.GetNewID(id);
        m_nextBall.spriteName = spriteId.ToString();
    }

    //  清算所有球
    public void ClearBalls()
    {
        // Runs as a coroutine so each ball can be scored and removed one at a time with a pause
        // between them.
        StartCoroutine(ClearBallIE());
    }

    IEnumerator ClearBallIE()
    {
        WaitEndPanel.SetActive(true);
        List<GameObject> BallList = gameCtrlInstance.GetBallList();
        // Highest balls are cleared first. The fridge ball, if any, is added after the sort, so it
        // always goes last.
        BallList = BallList.OrderByDescending(x => x.transform.position.y).ToList();

        if (gameCtrlInstance.BingXiangball != null)
        {
            BallList.Add(gameCtrlInstance.BingXiangball.gameObject);
        }
        for (var i = 0; i < BallList.Count; i++)
        {
            // Unity's overloaded null check also catches balls already destroyed since the list
            // was built.
            if (BallList[i].gameObject != null)
            {
                // Only balls with InScene set add their baseScore, play the merge effect and
                // sound. Others are just destroyed. Every ball reads a Ball component, including
                // the fridge ball.
                if (BallList[i].GetComponent<Ball>().InScene)
                {
                    gameCtrlInstance.AddScore(BallList[i].GetComponent<Ball>().baseScore);
                    gameCtrlInstance.NewEffect(BallList[i].GetComponent<Ball>().id - 1, BallList[i]);
                    AudioSourceControl.Instance.PlayYinXiao("合成音");
                    Destroy(BallList[i].gameObject);
                }
                else
                {
                    Destroy(BallList[i].gameObject);
                }
            }
            // The wait comes after every entry, scored or not. Total time is about count *
            // EndClearJianGe + EndShowTime.
            yield return new WaitForSeconds(EndClearJianGe);
        }
        yield return new WaitForSeconds(EndShowTime);
        // Clears GameCtrl's current-ball references, since the balls they pointed to have just
        // been destroyed.
        gameCtrlInstance.hitObj = null;
        gameCtrlInstance.newball = null;
        WaitEndPanel.SetActive(false);
        ShowUI("GameEnd");
    }

    //球是否超过结束线
    public float GetEndLinePosY()
    {
        // Local y of the end line under Balls. Callers must compare it with ball positions in the
        // same local space.
        return m_endLineObj.transform.localPosition.y;
    }

    //UI显示
    public void ShowUI(string uiType)
    {
        // Each recognised name shows one root and hides the other two. Any other string changes
        // nothing.
        if (uiType == "Main")
        {
            // The end line is made transparent rather than deactivated, so its position stays
            // readable through GetEndLinePosY.
            m_endLineObj.GetComponent<UISprite>().alpha = 0;
            UI_Main.SetActive(true);
            UI_Login.SetActive(false);
            UI_GameEnd.SetActive(false);
            RefreshScore(0);
        }
        else if (uiType == "Login")
        {
            UI_Login.SetActive(true);
            UI_Main.SetActive(false);
            UI_GameEnd.SetActive(false);
            m_labelMaxScore.text = "历史最高得分:" + PlayerLocalData.GetMaxScore();
        }
        else if (uiType == "GameEnd")
        {
            UI_GameEnd.SetActive(true);
            UI_Login.SetActive(false);
            UI_Main.SetActive(false);
            // Shows GameCtrl's score as it stands after ClearBallIE has added every cleared ball.
            m_gameEndScore.text = gameCtrlInstance.GetScore().ToString();
        }
    }

    private void OnClickChuiZi(GameObject go)
    {
        // Hammer mode can be switched only with hammers left, the game running, and a current ball
        // that is absent or not a wildcard. Each click flips both the panel and
        // GameCtrl.UseChuiZi.
        if (gameCtrlInstance.ChuiZiCount > 0 && !gameCtrlInstance.GameStop && (gameCtrlInstance.newball == null || !gameCtrlInstance.newball.WanNeng))
        {
            if (gameCtrlInstance.UseChuiZi)
            {
                ChuiZiPanel.SetActive(false);
                gameCtrlInstance.UseChuiZi = false;
            }
            else
            {
                ChuiZiPanel.SetActive(true);
                gameCtrlInstance.UseChuiZi = true;
            }
        }
    }

    private void OnClickYouQi(GameObject go)
    {
        // The brush is unavailable while hammer mode is on.
        if (gameCtrlInstance.YouQiCount > 0 && !gameCtrlInstance.GameStop && !gameCtrlInstance.UseChuiZi)
        {
            if (gameCtrlInstance.newball != null && !gameCtrlInstance.newball.WanNeng)
            {
                // First click: saves the ball's sprite, shows the wildcard sprite "999", marks the
                // ball WanNeng and calls GameCtrl.WaitYouQi.
                var youQiObj = Instantiate(YouQiAni);
                youQiObj.transform.position = gameCtrlInstance.newball.transform.position;
                BallSpr = gameCtrlInstance.newball.GetComponent<UISprite>().spriteName;
                gameCtrlInstance.newball.GetComponent<UISprite>().spriteName = "999";
                gameCtrlInstance.newball.WanNeng = true;
                gameCtrlInstance.WaitYouQi();
                AudioSourceControl.Instance.PlayYinXiao("刷子");
            }else if(gameCtrlInstance.newball!=null)
            {
                // Second click on a wildcard ball: restores the sprite saved in BallSpr and clears
                // WanNeng.
                gameCtrlInstance.newball.GetComponent<UISprite>().spriteName = BallSpr;
                gameCtrlInstance.newball.WanNeng=false;
            }
        }
    }


    private void OnClickXuanFeng(GameObject go)
    {
        // Logs the ball count before the checks below.
        Debug.Log(gameCtrlInstance.GetBallList().Count);
        // A swap needs at least two balls, a remaining use, a running game and no swap under way.
        if(gameCtrlInstance.XuanFengCount<=0|| gameCtrlInstance.GameStop||gameCtrlInstance.GetBallList().Count<=1||WaitXuanFeng)
        {
            return;
        }else
        {
            // Set before the coroutine starts so repeated clicks during the animation are refused.
            WaitXuanFeng = true;
            StartCoroutine(XuanFengIE());
        }
    }

    IEnumerator XuanFengIE()
    {
        // Turning the effect off and then on restarts it if it is still active from a previous
        // swap.
        XuanFengAni.SetActive(false);
        XuanFengAni.SetActive(true);
        // Balls are gathered only after the one-second animation delay, so balls spawned during it
        // are included.
        yield return new WaitForSeconds(1f);
        List<GameObject> BallList = gameCtrlInstance.GetBallList();//获取所有球
        // Positions are copied in list order before shuffling. Slot i of posList later receives
        // shuffledBalls[i].
        List<Vector3> posList = new List<Vector3>();//获取所有位置
        for(int i = 0; i < BallList.Count;i++)
        {
            posList.Add(BallList[i].transform.position);
        }
        List<GameObject>shuffledBalls=new List<GameObject>();
        int countNum = BallList.Count;
        while (shuffledBalls.Count<countNum)
        {
            // Each pass draws an index from the shrinking BallList and moves that ball across, so
            // the loop ends after one pass per ball. For example, A, B, C with draws 1, 0, 0 gives
            // B, A, C: B goes to A's old spot, A to B's, and C stays.
            int random= Random.Range(0, BallList.Count);
            if (!shuffledBalls.Contains(BallList[random]))
            {
                shuffledBalls.Add(BallList[random]);
                BallList.Remove(BallList[random]);
            }
        }
        for (int i = 0; i < shuffledBalls.Count; i++)
        {
            shuffledBalls[i].transform.position = posList[i];
        }
            // One use is spent only after the positions are applied.
            gameCtrlInstance.XuanFengCount--;
        AudioSourceControl.Instance.PlayYinXiao("旋风");
        yield return new WaitForSeconds(XuanFengYanChi);
        WaitXuanFeng = false;
    }

    /// <summary>
    /// At zero the count label is hidden and the lock overlay is shown, so the next click offers an
    /// ad. Any other number shows the label and icon and hides the lock. WaitTime is not read.
    /// </summary>
    public void ChuiZiCountChange(int num,int WaitTime)
    {
        m_ChuiZiLable.text = num.ToString();
        if (num == 0)
        {
            m_ChuiZiLable.gameObject.SetActive(false);
            ChuiZiLock.SetActive(true);
        }
        else
        {
            m_ChuiZiLable.gameObject.SetActive(true);
            ChuiZiIcon.SetActive(true);
            ChuiZiLock.SetActive(false);
        }
    }
    /// <summary>
    /// Same display rule as ChuiZiCountChange, for the brush.
    /// </summary>
    public void YouQiCountChange(int num, int WaitTime)
    {
        m_YouQiLable.text = num.ToString();
        if (num == 0)
        {
            m_YouQiLable.gameObject.SetActive(false);
            YouQiLock.SetActive(true);
        }
        else
        {
            m_YouQiLable.gameObject.SetActive(true);
            YouQiIcon.SetActive(true);
            YouQiLock.SetActive(false);
        }
    }
    /// <summary>
    /// Same display rule as ChuiZiCountChange, for the whirlwind.
    /// </summary>
    public void XuanFengCountChange(int num, int WaitTime)
    {
        m_XuanFengLable.text = num.ToString();
        if (num == 0)
        {
            m_XuanFengLable.gameObject.SetActive(false);
            XuanFengLock.SetActive(true);
        }
        else
        {
            m_XuanFengLable.gameObject.SetActive(true);
            XuanFengIcon.SetActive(true);
            XuanFengLock.SetActive(false);
        }
    }

    //皮肤选择
    public void OnClickPiFuButton(GameObject go)
    {
        // Toggles the popup open or closed, then sets exactly one toggle on: the one matching
        // GameCtrl.PiFuMul. If PiFuMul is outside the list, all toggles end up off.
        PiFuInfo.SetActive(!PiFuInfo.activeSelf);
        for (int i = 0; i < PiFuToggleList.Count;i++)
        {
            if (i == gameCtrlInstance.PiFuMul)
            {
                PiFuToggleList[i].value = true;
            }
            else
            {
                PiFuToggleList[i].value = false;
            }
        }
    }

    //手动确定皮肤
    public void OnClickQueDingButton(GameObject go)
    {
        PiFuInfo.SetActive(false);
        for(int i = 0; i < PiFuToggleList.Count;i++)
        {
            // If several toggles are on, the last one wins. If none is on, PiFuMul and PiFuCurrent
            // keep their values.
            if (PiFuToggleList[i].value)
            {
                gameCtrlInstance.PiFuMul = i;
                PiFuCurrent = i;
            }
        }


        // The start button's sprite name must parse as an integer, or int.Parse throws. It is the
        // reference for which skin the sprites currently show.
        int spriteId = int.Parse(m_btnStart.GetComponent<UISprite>().spriteName);
        // A trace of the loop: id 12 drops to 1 and then -10, ending at 0; id 45 passes 34, 23, 12
        // and 1, ending at 3 after all four passes.
        int shownSkin=-1;
        // shownSkin counts extra steps of 11 in the sprite id, capped by four passes. Id 5 gives 0,
        // id 20 gives 0, id 30 gives 1.
        for(int i = 1; i <= 4; i++)
        {
            spriteId -= 11;
            if (spriteId <= 0)
            {
                if (shownSkin <= 0)
                {
                    shownSkin=0;
                }
                break;
            }
            else
            {
                shownSkin++;
            }
        }


        // Every sprite below is shifted by the same amount, so all of them must share the same
        // numbering as the start button. Skin 0 with shownSkin > 0 subtracts
        // shownSkin * maxId + 3.
        if (gameCtrlInstance.PiFuMul == 0)
        {
            // Staying on skin 0 while already showing base sprites changes nothing.
            if (shownSkin == 0)
            {
                return;
            }
            else
            {
                // Logs the new start and skin button ids before they are applied.
                Debug.Log((int.Parse(m_btnStart.GetComponent<UISprite>().spriteName) - shownSkin * gameCtrlInstance.maxId - 3).ToString());
                Debug.Log((int.Parse(m_btnPiFu.GetComponent<UISprite>().spriteName) - shownSkin * gameCtrlInstance.maxId-3).ToString());
                m_btnStart.GetComponent<UISprite>().spriteName = (int.Parse(m_btnStart.GetComponent<UISprite>().spriteName) - shownSkin * gameCtrlInstance.maxId - 3).ToString();
                m_btnPiFu.GetComponent<UISprite>().spriteName = (int.Parse(m_btnPiFu.GetComponent<UISprite>().spriteName) - shownSkin * gameCtrlInstance.maxId - 3).ToString();
                m_btnYinYue.GetComponent<UISprite>().spriteName= (int.Parse(m_btnYinYue.GetComponent<UISprite>().spriteName) - shownSkin * gameCtrlInstance.maxId - 3).ToString();
                End_ZaiLaiYiCi.GetComponent<UISprite>().spriteName = (int.Parse(End_ZaiLaiYiCi.GetComponent<UISprite>().spriteName) - shownSkin * gameCtrlInstance.maxId - 3).ToString();
                End_FanHui.GetComponent<UISprite>().spriteName= (int.Parse(End_FanHui.GetComponent<UISprite>().spriteName) - shownSkin * gameCtrlInstance.maxId - 3).ToString();
                m_YinYueToggle.GetComponent<UISprite>().spriteName = (int.Parse(m_YinYueToggle.GetComponent<UISprite>().spriteName) - shownSkin * gameCtrlInstance.maxId - 3).ToString();
                m_YinXiaoToggle.GetComponent<UISprite>().spriteName = (int.Parse(m_YinXiaoToggle.GetComponent<UISprite>().spriteName) - shownSkin * gameCtrlInstance.maxId - 3).ToString();
                ScoreListButton.GetComponent<UISprite>().spriteName = (int.Parse(ScoreListButton.GetComponent<UISprite>().spriteName) - shownSkin * gameCtrlInstance.maxId - 3).ToString();
                ShuoMingButton.GetComponent<UISprite>().spriteName = (int.Parse(ShuoMingButton.GetComponent<UISprite>().spriteName) - shownSkin * gameCtrlInstance.maxId - 3).ToString();
            }
        }else
        {
            // Going from base sprites (shownSkin 0) to skin PiFuMul adds PiFuMul * maxId + 3.
            if (shownSkin == 0)
            {
                // Each of the nine sprites is shifted separately. A sprite left out here would
                // keep the old skin's look.
                m_btnStart.GetComponent<UISprite>().spriteName= (int.Parse(m_btnStart.GetComponent<UISprite>().spriteName)+ gameCtrlInstance.PiFuMul* gameCtrlInstance.maxId+3).ToString();
                m_btnPiFu.GetComponent<UISprite>().spriteName = (int.Parse(m_btnPiFu.GetComponent<UISprite>().spriteName)+ gameCtrlInstance.PiFuMul * gameCtrlInstance.maxId+3).ToString();
                m_btnYinYue.GetComponent<UISprite>().spriteName = (int.Parse(m_btnYinYue.GetComponent<UISprite>().spriteName)+ gameCtrlInstance.PiFuMul * gameCtrlInstance.maxId+3).ToString();
                End_ZaiLaiYiCi.GetComponent<UISprite>().spriteName = (int.Parse(End_ZaiLaiYiCi.GetComponent<UISprite>().spriteName) + gameCtrlInstance.PiFuMul * gameCtrlInstance.maxId + 3).ToString();
                End_FanHui.GetComponent<UISprite>().spriteName = (int.Parse(End_FanHui.GetComponent<UISprite>().spriteName) + gameCtrlInstance.PiFuMul * gameCtrlInstance.maxId + 3).ToString();
                m_YinYueToggle.GetComponent<UISprite>().spriteName = (int.Parse(m_YinYueToggle.GetComponent<UISprite>().spriteName) + gameCtrlInstance.PiFuMul * gameCtrlInstance.maxId + 3).ToString();
                m_YinXiaoToggle.GetComponent<UISprite>().spriteName = (int.Parse(m_YinXiaoToggle.GetComponent<UISprite>().spriteName) + gameCtrlInstance.PiFuMul * gameCtrlInstance.maxId + 3).ToString();
                ScoreListButton.GetComponent<UISprite>().spriteName = (int.Parse(ScoreListButton.GetComponent<UISprite>().spriteName) + gameCtrlInstance.PiFuMul * gameCtrlInstance.maxId + 3).ToString();
                ShuoMingButton.GetComponent<UISprite>().spriteName = (int.Parse(ShuoMingButton.GetComponent<UISprite>().spriteName) + gameCtrlInstance.PiFuMul * gameCtrlInstance.maxId + 3).ToString();
            }
            else
            {
                // Going between two non-base skins shifts by (PiFuMul - shownSkin) * maxId, with no +3.
                m_btnStart.GetComponent<UISprite>().spriteName = (int.Parse(m_btnStart.GetComponent<UISprite>().spriteName) - shownSkin * gameCtrlInstance.maxId+ gameCtrlInstance.maxId*gameCtrlInstance.PiFuMul).ToString();
                m_btnPiFu.GetComponent<UISprite>().spriteName = (int.Parse(m_btnPiFu.GetComponent<UISprite>().spriteName) - shownSkin * gameCtrlInstance.maxId+ gameCtrlInstance.maxId * gameCtrlInstance.PiFuMul).ToString();
                m_btnYinYue.GetComponent<UISprite>().spriteName = (int.Parse(m_btnYinYue.GetComponent<UISprite>().spriteName) - shownSkin * gameCtrlInstance.maxId+ gameCtrlInstance.maxId * gameCtrlInstance.PiFuMul).ToString();
                End_ZaiLaiYiCi.GetComponent<UISprite>().spriteName = (int.Parse(End_ZaiLaiYiCi.GetComponent<UISprite>().spriteName) - shownSkin * gameCtrlInstance.maxId + gameCtrlInstance.maxId * gameCtrlInstance.PiFuMul).ToString();
                End_FanHui.GetComponent<UISprite>().spriteName = (int.Parse(End_FanHui.GetComponent<UISprite>().spriteName) - shownSkin * gameCtrlInstance.maxId + gameCtrlInstance.maxId * gameCtrlInstance.PiFuMul).ToString();
                m_YinYueToggle.GetComponent<UISprite>().spriteName = (int.Parse(m_YinYueToggle.GetComponent<UISprite>().spriteName) - shownSkin * gameCtrlInstance.maxId + gameCtrlInstance.maxId * gameCtrlInstance.PiFuMul).ToString();
                m_YinXiaoToggle.GetComponent<UISprite>().spriteName = (int.Parse(m_YinXiaoToggle.GetComponent<UISprite>().spriteName) - shownSkin * gameCtrlInstance.maxId + gameCtrlInstance.maxId * gameCtrlInstance.PiFuMul).ToString();
                ScoreListButton.GetComponent<UISprite>().spriteName = (int.Parse(ScoreListButton.GetComponent<UISprite>().spriteName) - shownSkin * gameCtrlInstance.maxId + gameCtrlInstance.maxId * gameCtrlInstance.PiFuMul).ToString();
                ShuoMingButton.GetComponent<UISprite>().spriteName = (int.Parse(ShuoMingButton.GetComponent<UISprite>().spriteName) - shownSkin * gameCtrlInstance.maxId + gameCtrlInstance.maxId * gameCtrlInstance.PiFuMul).ToString();
            }
        }


    }


    public void ClosePiFuToggle(GameObject go)
    {
        // Closes without applying a choice. Toggles changed since opening stay set until the next
        // open resyncs them.
        PiFuInfo.SetActive(false);
    }

    //皮肤选择改变图片
    public void OnChangePiFuToggle()
    {
        // UIToggle.current is set by NGUI only during a toggle's change callback, so this must be
        // hooked to a toggle's event. The toggle spins while it is on.
        if (UIToggle.current.value)
        {
            UIToggle.current.GetComponent<ButtonRotation>().enabled = true;
        }
        else
        {
            UIToggle.current.GetComponent<ButtonRotation>().enabled = false;
        }
    }

    public void RefreshScoreList()
    {
        // The stored list must have at least as many entries as m_Scorelist, or indexing throws.
        List<int> TemScore= PlayerLocalData.GetScoreList();
        for(int i = 0; i < m_Scorelist.Count; i++)
        {
            m_Scorelist[i].text=TemScore[i].ToString();
        }
    }

    //音效打开
    public void OnClickYinYueButton(GameObject go)
    {
        YinYueInfo.SetActive(true);

        // Rotation is reset because ButtonRotation turns these toggles while it is enabled.
        m_YinXiaoToggle.transform.rotation = Quaternion.identity;
        m_YinYueToggle.transform.rotation = Quaternion.identity;
    }

    public void BGSoundChange()
    {
        // Same spin rule as OnChangePiFuToggle. The toggle state is also written to
        // AudioSourceControl as the music on/off flag.
        if (UIToggle.current.value)
        {
            UIToggle.current.GetComponent<ButtonRotation>().enabled = true;
        }
        else
        {
            UIToggle.current.GetComponent<ButtonRotation>().enabled = false;
        }
        AudioSourceControl.Instance.BGVolum = UIToggle.current.value;
    }

    public void YinXiaoChange()
    {
        // Same spin rule, applied to the sound-effect flag.
        if (UIToggle.current.value)
        {
            UIToggle.current.GetComponent<ButtonRotation>().enabled = true;
        }
        else
        {
            UIToggle.current.GetComponent<ButtonRotation>().enabled = false;
        }
        AudioSourceControl.Instance.YinXiaoValum = UIToggle.current.value;
    }

    public void CloseYinYue(GameObject go)
    {
        YinYueInfo.SetActive(false);
    }

    /// <summary>
    /// Clicking the backdrop closes the audio popup, like the close button does.
    /// </summary>
    public void OnClickYinYuePanel(GameObject go)
    {
        YinYueInfo.SetActive(false);
    }

    private void OnClickScorePanel(GameObject go)
    {
        ScoreListInfo.SetActive(false);
    }

    private void OnClickScoreListButton(GameObject go)
    {
        ScoreListInfo.SetActive(true);
    }

    private void OnClickShuoMingButton(GameObject go)
    {
        ShuoMingInfo.SetActive(true);
    }
    private void OnClickShuoMingPanel(GameObject go)
    {
        ShuoMingInfo.SetActive(false);
    }

    public void OnClickYouQiLock(GameObject go)
    {
        // Item unlock ads are offered only while the game is running. The pending reward is one
        // brush use.
        if (!gameCtrlInstance.GameStop)
        {
            GuangGaoTip.SetActive(true);
            LockOBJ = go;
            ADDDaoJu = true;
            DaoJuName = "YouQi";
            DaoJuCount = 1;
        }
    }
    public void OnClickChuiZiLock(GameObject go)
    {
        if (!gameCtrlInstance.GameStop)
        {
            GuangGaoTip.SetActive(true);
            LockOBJ = go;
            ADDDaoJu = true;
            DaoJuName = "ChuiZi";
            // Hammer reward: two uses.
            DaoJuCount = 2;
        }
    }
    public void OnClickXuanFengLock(GameObject go)
    {
        if (!gameCtrlInstance.GameStop)
        {
            GuangGaoTip.SetActive(true);
            LockOBJ = go;
            ADDDaoJu = true;
            DaoJuName = "XuanFeng";
            // Whirlwind reward: three uses.
            DaoJuCount = 3;
        }
    }
    public void OnClickPiFuLock(GameObject go)
    {
        // Skin unlocks are not gated on GameStop. Clearing ADDDaoJu stops an earlier item reward
        // from being granted by this ad.
        GuangGaoTip.SetActive(true);
        LockOBJ = go;
        ADDDaoJu = false;
        PiFuLock = true;
    }


    public void QueDingKanGuangGao(GameObject go)
    {
        // Sets GameCtrl.CanDownBall to false, then plays the ad. KanWanGuangGao runs as the
        // completion callback.
        gameCtrlInstance.CanDownBall = false;
        TTAdHolder.Instance.PlayHorizontalAD(KanWanGuangGao);
    }

    public void QuXiaoGuangGao(GameObject go)
    {
        // Closes the popup but leaves LockOBJ and any pending reward flags set. The next lock
        // click overwrites them.
        gameCtrlInstance.CanDownBall = false;
        GuangGaoTip.SetActive(false);
    }

    //广告看完回调
    public void KanWanGuangGao()
    {
        // Hides the overlay that opened the popup, whichever kind it was.
        LockOBJ.SetActive(false);
        if (ADDDaoJu)
        {
            if (DaoJuName == "ChuiZi")
            {
                // A DaoJuName matching none of the three branches grants nothing but still clears
                // the pending flag.
                gameCtrlInstance.ChuiZiCount+= DaoJuCount;
            }else if (DaoJuName=="XuanFeng")
            {
            gameCtrlInstance.XuanFengCount += DaoJuCount;
            }
            else if(DaoJuName=="YouQi")
            {
            gameCtrlInstance.YouQiCount += DaoJuCount;
            }
            ADDDaoJu = false;
        }

        if (PiFuLock)
        {
            // The skin index is found by matching LockOBJ by reference. Only that entry is hidden
            // and saved as unlocked under "Lock" + i, the key InitUILogin reads at startup.
            for(int i = 0; i < PiFuLockList.Count;i++)
            {
                if (PiFuLockList[i].m_lock.gameObject == LockOBJ)
                {
                    PiFuLockList[i].m_lock.SetActive(false);
                    PlayerPrefs.SetInt("Lock" + i.ToString(), 1);
                }
            }
            PiFuLock = false;
        }
        GuangGaoTip.SetActive(false);
    }



    private void OnApplicationQuit()
    {
    }

}
