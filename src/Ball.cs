/*
 * Runs one ball in the merge game. Every physics step it searches for same-id neighbours, and
 * CollisionBall decides which of two touching balls absorbs the other. The surviving ball runs a
 * coroutine that plays the effect and waits GameCtrl's merge time. It then destroys the absorbed
 * ball, increments its own id and copies size and score values from the matching prefab. BeenCol
 * marks a ball as already taken by a merge. Update moves stray balls back inside the bounds and
 * ends the game when a launched ball stays above the end line for a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ball : MonoBehaviour {
    /// <summary>
    /// 是否是特殊小球
    /// </summary>
    public bool isSpecial;                              //是否是特殊小球

    public int radius;                              //半径
    public int id;                              //ID
    public int baseScore;                               //初始化本体分数
    public int composeScore;                            //合成此小球获得分数
    public new string name;                             //名称
    public float mass;                              //重量
    public int size;                                //大小
    public float Speed;
    public GameObject otherObj;
    [HideInInspector]
    public bool m_launched;                             //是否已经发射
    private Ball otherBall;
    private Rigidbody2D otherRigid2D;
    private Rigidbody2D rigid2D;                        //刚体组件
    private CircleCollider2D cc2D;                      //碰撞器组件
    private UISprite spr;                               //精灵组件
    /// <summary>
    /// Seconds a launched ball may stay above the end line; m_endDiff accumulates time toward it.
    /// </summary>
    private float m_endTime = 1.0f;                     //小球离终点线多久判定游戏结束的时间
    private float m_endDiff = 0;                            //小球离终点时间的变量
    /// <summary>
    /// 是否被其他小球接触
    /// </summary>
    public bool BeenCol;                                //是否被其他小球接触
    /// <summary>
    /// 当前贴图皮肤
    /// </summary>
    public int PiFuCurrent;                             //当前贴图皮肤
    public float gizmo;
    /// <summary>
    /// 游戏控制单例
    /// </summary>
    private GameCtrl gameCtrlInstance;                  //游戏控制单例 

    public bool InScene;
    /// <summary>
    /// 特殊小球：是否是万能小球
    /// </summary>
    public bool WanNeng;
    void Awake() {
        rigid2D = GetComponent<Rigidbody2D>();          //获取刚体组件
        spr = GetComponent<UISprite>();					//获取精灵组件
        cc2D = GetComponent<CircleCollider2D>();        //获取圆碰撞器组件  
    }

    void Start() {
        // GameCtrl is read in Start rather than Awake, so every method using gameCtrlInstance
        // relies on Start having already run.
        gameCtrlInstance = GameCtrl.GetInstance();      //游戏控制单例赋值
    }

    /// <summary>
    /// Any contact runs the merge decision; ball-tagged contacts also mark the ball as in the
    /// scene.
    /// </summary>
    void OnCollisionEnter2D(Collision2D col) {
        CollisionBall(col.gameObject);
        if (col.gameObject.tag == "Ball") { 
            InScene = true;
        }
    }
    void OnCollisionStay2D(Collision2D col) {
    }
    /// <summary>
    /// 碰撞后小球判定
    /// </summary>
    public void CollisionBall(GameObject col) {
        // Only the walls named biankuang2 and biankuang3 leave InScene unchanged; touching
        // anything else sets it.
        if (col.name!= "biankuang2" && col.name != "biankuang3") {
            InScene = true;
        }
        // A ball already claimed ignores all further contacts until its merge coroutine clears the
        // flag.
        if (BeenCol) return;
        //判定是否是万能小球的碰撞优先级
        otherObj = col.gameObject;
        // otherBall is null for objects without a Ball, which skips the whole merge block.
        otherBall = otherObj.GetComponent<Ball>();
        otherRigid2D = otherObj.GetComponent<Rigidbody2D>();
        bool merge = false;
        //不会碰撞剑和光墙的脚本
        if (otherBall != null) {
            #region 特殊小球碰撞
                // Between two WanNeng balls, this one absorbs the other only if the other moves
                // faster, or at equal speed lies to its left. For example, squared speeds of 4 for
                // the other and 1 for this ball mean this ball survives. The return keeps the
                // ordinary same-id rules from also running.
                if (WanNeng && otherBall.WanNeng) {
                Debug.Log("都是万能");
                //如果这个万能的速度大           
                if (otherRigid2D.velocity.sqrMagnitude > rigid2D.velocity.sqrMagnitude) {
                    BeenCol = true;
                    merge = true;
                }
                else if (otherRigid2D.velocity.sqrMagnitude == rigid2D.velocity.sqrMagnitude) {
                    //如果这个对象在被碰对象的左方
                    if (otherObj.transform.localPosition.x < transform.localPosition.x) {
                        BeenCol = true;
                        merge = true;
                    }
                }
                if (merge && id< gameCtrlInstance.GetMaxId()) {
                    //这个万能的合成
                    ChangeBall(true, otherObj, gameObject);
                }
                return;
            }
                else if (WanNeng && otherBall.id< gameCtrlInstance.GetMaxId()&&!otherBall.BeenCol) {
                    //这个万能的优先级更大
                    BeenCol = true;
                    otherBall.ChangeBall(true, gameObject, otherObj);
                }
            #endregion
            else {
                #region 普通小球
                // For equal ids the merge runs on this ball when the other is higher, or at the
                // same height and further left. For example, this ball at y -100 and the other at
                // y -50 means this lower ball survives and the upper one is destroyed.
                if (otherBall.id == id) {
                //如果被碰的小球与这个小球id相同 && 被碰的小球没有被碰
                if (!otherBall.BeenCol) {
                    BeenCol = true;
                }
                if (otherObj.transform.localPosition.y > transform.localPosition.y) { //如果这个对象在被碰对象的上方
                    merge = true;
                }
                else if (otherObj.transform.localPosition.y == transform.localPosition.y) { //如果这个对象在被碰对象的左方
                    if (otherObj.transform.localPosition.x < transform.localPosition.x) {
                        merge = true;
                    }
                }
            }
            else {
                BeenCol = false;
            }
            // Balls at the max id never merge further, and a ball already in another merge is not
            // taken: it may only be merged by the ball whose contact claimed it.
            if (merge && id < gameCtrlInstance.GetMaxId() && (!otherBall.BeenCol || otherBall.otherObj == gameObject)) {
                ChangeBall(true, otherObj, gameObject);
            }
            }
        }
    #endregion
    }
    /// <summary>
    /// 碰撞检测
    /// </summary>
    void PengZhuangJianCe() {
        //进行碰撞检测所有碰撞器对象
        if (Physics2D.OverlapCircleAll(transform.position, (radius * transform.parent.parent.parent.parent.transform.lossyScale.x)+0.001f)!=null) {
            // The search radius is the local radius times the world x scale of the fourth
            // ancestor, plus 0.001 so balls exactly touching are still found. For example, a
            // radius of 50 at a scale of 0.002 gives 0.101.
            Collider2D[] col2D = Physics2D.OverlapCircleAll(transform.position, (radius * transform.parent.parent.parent.parent.transform.lossyScale.x)+0.001f);

            for (int i = 0; i < col2D.Length; i++) {
                //如果检测到的碰撞器是小球 && 不是自身 && 相撞小球没被碰 && 小球id相同
                if (col2D[i].tag == "Ball" &&
                col2D[i].gameObject != gameObject &&
                !col2D[i].GetComponent<Ball>().BeenCol &&
                id == col2D[i].GetComponent<Ball>().id) {
                    // Both balls run the decision, so whichever one the position rule picks as
                    // survivor starts the merge even when no contact event fired.
                    col2D[i].GetComponent<Ball>().CollisionBall(gameObject);
                    CollisionBall(col2D[i].gameObject);
                }
            }
        }
    }


    void Update() {
        #region 防止小球出界
        // A ball outside x ±0.57 or y ±1 in world space is moved to a random point inside x ±0.3
        // and y ±0.5.
        if (transform.position.x < -0.57f || transform.position.x > 0.57f || transform.position.y < -1f || transform.position.y > 1f) {
            transform.position = new Vector2(Random.Range(-0.3f, 0.3f), Random.Range(-0.5f,0.5f));
        }
        #endregion
        //小球离终点线多久实现游戏结束
        if (m_launched) { //如果已经发射
            // The top edge is the local y plus the radius. The timer grows only while that edge
            // stays above the line, and the return skips the reset below.
            if (transform.localPosition.y + radius > gameCtrlInstance.GetEndLinePosY()) { //如果小球的上边缘大于了终点线
                m_endDiff += Time.deltaTime;
                if (m_endDiff >= m_endTime) { //如果单位时间超过设定的时间，进行GameEnd 
                    gameCtrlInstance.BlinkBall = gameObject;
                    gameCtrlInstance.CanBlink = true;
                    // endflag keeps GameEnd from running twice; the timer restarts, so BlinkBall
                    // is reassigned each further second spent above the line.
                    if (!gameCtrlInstance.endflag) {
                        gameCtrlInstance.GameEnd();
                    }
                    m_endDiff = 0;
                }
                return;
            }
        }
        // Any frame below the line or before launch resets the timer, so a stay above the line
        // shorter than a second never ends the game.
        m_endDiff = 0;
    }
    private void FixedUpdate() {
        PengZhuangJianCe();
    }

    //合成小球
    void ChangeBall(bool addScore, GameObject m_ball, GameObject Target) {
        StartCoroutine(ChangeBallIE(addScore, m_ball, Target));
    }
    /// <summary>
    /// 增加槌子的个数
    /// </summary>
    public void AddChuiZiCount() {
        gameCtrlInstance.ChuiZiCount++;
    }

    /// <summary>
    /// Adds one to the item count that matches this object's tag, then destroys the object; an
    /// object with any other tag is only destroyed.
    /// </summary>
    public void AnimationEnd() {
        if (gameObject.tag == "ChuiZi") {
            gameCtrlInstance.ChuiZiCount++;
        }
        if (gameObject.tag == "YouQi") {
            gameCtrlInstance.YouQiCount++;
        }
        if (gameObject.tag == "XuanFeng") {
            gameCtrlInstance.XuanFengCount++;
        }
        Destroy(gameObject);
    }

    private void OnDrawGizmos() {
        Gizmos.DrawSphere(transform.position , radius * transform.parent.parent.parent.parent.transform.localScale.x);
    }

    /// <summary>
    /// one is the ball being absorbed and this ball survives. BeenCol stays true through the wait,
    /// so this ball ignores contacts while the effect plays.
    /// </summary>
    IEnumerator ChangeBallIE(bool addScore, GameObject one, GameObject Target) {
        if (one != null) {
            gameCtrlInstance.BallDieEffect(one);
        }
        BeenCol = true;
        //动画时间
        yield return new WaitForSeconds(gameCtrlInstance.HeChengWaitTime);


        if (one != null) {
            // Deactivating first hides the ball and stops its collider at once, because Destroy
            // takes effect only at the end of the frame.
            one.SetActive(false);
            Destroy(one);
            //合成声音
            AudioSourceControl.Instance.PlayYinXiao( "合成音");
            //合成特效
            gameCtrlInstance.NewEffect(id, gameObject);
            //合成新的小球
            id++;
            //获取随机皮肤
            int skinId = gameCtrlInstance.GetNewID(id);
            
            // The next level's prefab is loaded by the already incremented id; an id of 3 becomes
            // 4 and loads Ball4.
            GameObject newBall = (GameObject)Resources.Load("Prefabs/Balls/Ball" + id);
            //读取小球数据
            Ball ball = newBall.GetComponent<Ball>();
            // Level values are copied from the prefab's Ball. WanNeng and Speed are not copied, so
            // they carry over unchanged.
            isSpecial = ball.isSpecial;
            radius = ball.radius;
            baseScore = ball.baseScore;
            composeScore = ball.composeScore;
            name = ball.name;
            mass = ball.mass;
            size = ball.size;
            //修改大小、图片、半径
            spr.spriteName = skinId.ToString();
            // The sprite takes the prefab's size, and the collider takes the new radius, so later
            // overlap searches use the larger ball.
            spr.width = ball.size;
            spr.height = ball.size;
            cc2D.radius = radius;
            //加分
            if (addScore) {
                GameCtrl.GetInstance().AddScore(composeScore);
            }
            BeenCol = false;
        }
        // The flag is cleared even when the absorbed ball vanished during the wait, so this ball
        // can merge again.
        BeenCol = false;
        yield return 0;
    }
}
