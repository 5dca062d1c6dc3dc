// Stand-in for the game's Unity scene and prefabs, which can't be had here: it builds the objects that
// src/ looks up, their inspector values and the Resources, with blank art, and taps, touches and
// shows them as the player would, for the host and the tests. Screen pixels: 720 x 1280, y up.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class GameScene {
    public static GameObject UIGame { get; private set; }

    public static void Load() {
        Engine.Reset();
        GameObject root = Add(null, "UI Root");
        root.transform.localScale = new Vector3(1 / 640f, 1 / 640f, 1 / 640f);
        Camera camera = Add(root, "Camera").AddComponent<Camera>();
        GameObject game = UIGame = Add(root, "UI_Game");
        UI_Game ui = game.AddComponent<UI_Game>();
        GameCtrl ctrl = game.AddComponent<GameCtrl>();

        GameObject main = Add(game, "UI_Main", 0, 0, false);
        Label(main, "LabelScore", 0, 600);
        GameObject bg = Add(main, "Sprite_BG");
        Sprite(bg, "BG_2");
        Box(Add(bg, "biankuang1", 0, -470), 720, 60);
        Box(Add(bg, "biankuang2", -345, 0), 30, 1280);
        Box(Add(bg, "biankuang3", 345, 0), 30, 1280);
        GameObject balls = Add(main, "Balls");
        GameObject endLine = Add(balls, "EndLine", 0, 400);
        Sprite(endLine, "EndLine");
        GameObject zone = Add(balls, "YuJingXian", 0, 350);
        Box(zone, 660, 100).isTrigger = true;
        YuJingXian warning = zone.AddComponent<YuJingXian>();
        warning.Line = endLine;
        warning.ShowSpeed = 2;
        warning.BallList = new List<GameObject>();
        Sprite(Add(Add(main, "Right", 300, 580), "NextBall"), "");
        GameObject bottom = Add(main, "Buttom", 0, -560);
        Sprite(Add(bottom, "Btn_bingxiang", -240, 0), "BingXiang");
        Add(Tool(bottom, "ChuiZi", -80), "ChuiZiPanel", 0, 0, false);
        Tool(bottom, "YouQi", 80);
        Tool(bottom, "XuanFeng", 240);
        Add(main, "WaitGameEnd", 0, 0, false);

        GameObject login = Add(game, "UI_Login");
        Sprite(Add(login, "Sprite_BG"), "BG_1");
        Label(login, "MaxScoreLabel", 0, 300);
        Sprite(Add(login, "Btn_Play", 0, -200), "12");
        Sprite(Add(login, "Btn_PiFu", -200, -400), "13");
        Sprite(Add(login, "Btn_GameSet", 200, -400), "14");

        GameObject end = Add(game, "UI_GameEnd", 0, 0, false);
        Label(end, "ScoreLabel", 0, 200);
        Sprite(Add(end, "Btn_Play", -150, -200), "15");
        Sprite(Add(end, "Btn_BackLobby", 150, -200), "16");

        GameObject tip = Add(Add(game, "TipPanel"), "GuangGaoTanChuang", 0, 0, false);
        Sprite(Add(tip, "GGQueDing", -100, -100), "GGQueDing");
        Sprite(Add(tip, "GGQuXiao", 100, -100), "GGQuXiao");

        GameObject pifu = Add(game, "PiFu_Toggle", 0, 0, false);
        Add(pifu, "PiFu_Panel");
        Sprite(Add(pifu, "QueDing", 0, -400), "QueDing");
        GameObject times = Add(pifu, "TimeLable");
        foreach (string name in new[] { "YunDongLable", "ZuanShiLable", "XingQiuLable" }) Label(times, name, 0, 0);
        ui.PiFuToggleList = new List<UIToggle>();
        ui.PiFuLockList = new List<PiFu>();
        for (int i = 0; i < 4; i++) {
            UIToggle toggle = Spinner(pifu, "PiFu" + i, i == 0, ui.OnChangePiFuToggle);
            ui.PiFuToggleList.Add(toggle);
            if (i > 0) ui.PiFuLockList.Add(new PiFu { m_lock = Sprite(Add(toggle.gameObject, "Lock"), "Lock").gameObject });
        }

        GameObject audio = Add(game, "Audio_Toggle", 0, 0, false);
        Add(audio, "YinYuePanel");
        Sprite(Add(audio, "CloseButton", 300, 500), "Close");
        Spinner(audio, "BGSound", true, ui.BGSoundChange).GetComponent<UISprite>().spriteName = "17";
        Spinner(audio, "YinXiaoSound", true, ui.YinXiaoChange).GetComponent<UISprite>().spriteName = "18";
        GameObject score = Add(audio, "Score");
        Sprite(Add(score, "ScoreButton"), "19");
        GameObject scoreInfo = Add(score, "ScoreInfo", 0, 0, false);
        Add(scoreInfo, "ScorePanel");
        ui.m_Scorelist = Enumerable.Range(0, PlayerLocalData.ScoreCount).Select(i => Label(scoreInfo, "Score" + i, 0, 200 - 60 * i)).ToList();
        GameObject shuoMing = Add(audio, "ShuoMing");
        Sprite(Add(shuoMing, "ShuoMingButton"), "20");
        Add(Add(shuoMing, "Info", 0, 0, false), "ShuoMingPanel");
        Sprite(Add(game, "XuanFeng"), "XuanFeng").gameObject.AddComponent<XuanFeng>();

        ui.EndClearJianGe = 0.2f;
        ui.ToggleRotSpeed = 3;
        ctrl.maxId = 11;
        ctrl.HeChengWaitTime = 0.2f;
        ctrl.NextBallWaitTime = 0.5f;
        ctrl.YouQiWaitTime = 1;
        ctrl.BlinkTime = 1;
        ctrl.m_ballStartPos = Add(balls, "StartPos", 0, 480);
        ctrl.m_touchArea = Add(main, "TouchArea");
        ctrl.m_uiCamera = camera;

        AudioSourceControl sound = Add(root, "Audio").AddComponent<AudioSourceControl>();
        sound.bgvolum = 1;
        sound.BGList = new[] { "BG1", "BG2" }.Select(n => new BGSoundInfo { clip = new AudioClip { name = n } }).ToList();
        foreach (string n in new[] { "合成音", "刷子", "旋风" }) Resources.Register("Audio/YinXiao/" + n, new AudioClip { name = n });
        Add(root, "ErrorDisplay").AddComponent<ErrorDisplay>().Log = true;

        for (int id = 1; id <= ctrl.maxId; id++) {
            GameObject prefab = new GameObject("Ball" + id) { tag = "Ball" };
            int radius = 16 + 10 * id;
            UISprite sprite = Sprite(prefab, id.ToString());
            sprite.width = sprite.height = 2 * radius;
            prefab.AddComponent<Rigidbody2D>();
            prefab.AddComponent<CircleCollider2D>().radius = radius;
            Ball ball = prefab.AddComponent<Ball>();
            ball.id = id;
            ball.radius = radius;
            ball.size = 2 * radius;
            ball.baseScore = id;
            ball.composeScore = 2 * id;
            Resources.Register("Prefabs/Balls/Ball" + id, prefab);
        }
        Resources.Register("Prefabs/DaoJu/ChuiZi", Animated("ChuiZi", 0.5f));
        Resources.Register("Prefabs/DaoJu/ShuaZi", Animated("ShuaZi", 1));
        Resources.Register("Prefabs/Effect/BallDie", Animated("BallDie", 0.3f));
        Resources.Register("Prefabs/Effect/HeCheng", Animated("HeCheng", 0.3f));

        Engine.Load(root);
        Engine.Frame();
    }

    static GameObject Add(GameObject parent, string name, float x = 0, float y = 0, bool active = true) {
        GameObject obj = new GameObject(name);
        if (parent != null) obj.transform.SetParent(parent.transform);
        obj.transform.localPosition = new Vector3(x, y, 0);
        obj.SetActive(active);
        return obj;
    }

    static UISprite Sprite(GameObject obj, string name) {
        UISprite sprite = obj.AddComponent<UISprite>();
        sprite.spriteName = name;
        return sprite;
    }

    static UILabel Label(GameObject parent, string name, float x, float y) {
        return Add(parent, name, x, y).AddComponent<UILabel>();
    }

    static BoxCollider2D Box(GameObject obj, float width, float height) {
        BoxCollider2D box = obj.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        return box;
    }

    //道具按钮：数量、图标、锁
    static GameObject Tool(GameObject parent, string name, float x) {
        GameObject button = Add(parent, "Btn_" + name, x, 0);
        Sprite(button, name);
        Label(button, name + "Lable", 0, -40);
        Sprite(Add(button, name + "Icon"), name);
        Sprite(Add(button, name + "Lock", 0, 0, false), "Lock");
        return button;
    }

    //转动的开关
    static UIToggle Spinner(GameObject parent, string name, bool on, EventDelegate.Callback onChange) {
        GameObject obj = Add(parent, name);
        Sprite(obj, name);
        UIToggle toggle = obj.AddComponent<UIToggle>();
        toggle.value = on;
        toggle.onChange.Add(new EventDelegate(onChange));
        ButtonRotation rotation = obj.AddComponent<ButtonRotation>();
        rotation.speed = 3;
        rotation.enabled = on;
        return toggle;
    }

    static GameObject Animated(string name, float length) {
        GameObject prefab = new GameObject(name);
        Sprite(prefab, name);
        prefab.AddComponent<Chui>();
        Animation animation = prefab.AddComponent<Animation>();
        animation.length = length;
        animation.endEvent = "Des";
        return prefab;
    }

    /// <summary>A tap on the object at path under UI_Game: null, or why it can't be tapped.</summary>
    public static string Click(string path) {
        Transform target = UIGame.transform.Find(path);
        if (target == null) return "no object " + path;
        if (!target.gameObject.activeInHierarchy) return path + " is not shown";
        // NGUI gives the tap to what lies on top: a shown child that takes clicks covers its parent.
        for (int i = 0; i < target.childCount; i++) {
            GameObject child = target.GetChild(i).gameObject;
            UIEventListener listener = child.GetComponent<UIEventListener>();
            if (child.activeSelf && listener != null && listener.onClick != null) return path + " is covered by " + child.name;
        }
        // Unlike NGUI, which finds its target by raycasting from the camera, the tap goes straight
        // to the named object, and only its direct, shown children with an onClick count as
        // covering it.
        target.gameObject.SendMessage("OnClick");
        Engine.Frame();
        return null;
    }

    /// <summary>A press and release on the play area at screen pixels: null, or why it can't be touched.</summary>
    public static string Touch(float x, float y) {
        GameObject area = GameCtrl.GetInstance().m_touchArea;
        if (!area.activeInHierarchy) return "the play area is not shown";
        UICamera.lastEventPosition = new Vector2(x, y);
        // The press goes to the touch area whatever lies at x and y, and nothing is dragged
        // between press and release; NGUI instead sends the press to the collider under the point
        // and sends drags as the finger moves.
        area.SendMessage("OnPress", true);
        Engine.Frame();
        area.SendMessage("OnPress", false);
        Engine.Frame();
        return null;
    }

    public static void Wait(float seconds) {
        Engine.Run(seconds);
    }

    /// <summary>What the screen shows: the shown objects under UI_Game with their text, sprites and balls, the sound and the log.</summary>
    public static string Show() {
        StringBuilder text = new StringBuilder();
        Describe(UIGame.transform, "", text);
        AudioSource[] audio = AudioSourceControl.Instance.gameObject.GetComponents<AudioSource>();
        text.AppendLine("music: " + audio[0].clip.name + ", volume " + audio[0].volume + (audio[0].isPlaying ? ", playing" : ""));
        text.AppendLine("sound effects: volume " + audio[1].volume + ", last played " + (audio[1].lastOneShot == null ? "none" : audio[1].lastOneShot.name));
        foreach (string line in string.Join("", GUILayout.labels).Split('\n', System.StringSplitOptions.RemoveEmptyEntries).TakeLast(10)) text.AppendLine("log: " + line);
        return text.ToString();
    }

    static void Describe(Transform parent, string path, StringBuilder text) {
        for (int i = 0; i < parent.childCount; i++) {
            Transform t = parent.GetChild(i);
            if (!t.gameObject.activeSelf) continue;
            string line = path + t.name, at = line;
            UILabel label = t.GetComponent<UILabel>();
            UISprite sprite = t.GetComponent<UISprite>();
            UIToggle toggle = t.GetComponent<UIToggle>();
            Ball ball = t.GetComponent<Ball>();
            if (label != null) line += " \"" + label.text + "\"";
            if (sprite != null) line += " sprite " + sprite.spriteName + (sprite.alpha < 1 ? " alpha " + sprite.alpha.ToString("0.##") : "");
            if (toggle != null) line += toggle.value ? " on" : " off";
            if (t.rotation.eulerAngles.z != 0) line += " turned " + (t.rotation.eulerAngles.z % 360).ToString("0");
            if (ball != null) {
                Vector3 p = GameCtrl.GetInstance().m_uiCamera.WorldToScreenPoint(t.position);
                line += " ball " + ball.id + " at " + p.x.ToString("0") + " " + p.y.ToString("0") + (ball.m_launched ? "" : " waiting");
            }
            text.AppendLine(line);
            Describe(t, at + "/", text);
        }
    }
}
