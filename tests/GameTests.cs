// One short test for each thing a player can do, through the game's scene as the host drives it,
// then the rules those rest on. Each test loads the scene anew, with its own PlayerPrefs file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mellaria;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The constructor gives every test a fresh temporary PlayerPrefs file, clears the ad flag, seeds
/// Random with 1 and loads the scene; Dispose restores the static ball list and deletes that file.
/// Tests drive the game only through GameScene: Click and Touch for input and Wait to advance scene
/// time, then read labels, sprites and GameCtrl fields. Play sets Define._CreateBallList1 before
/// starting a round, so each test picks the order of ball ids. Parallel runs are turned off because
/// the scene, GameCtrl, PlayerPrefs.path and the ball list are all static and shared.
/// </summary>
public class GameTests : IDisposable {
    /// <summary>
    /// Play overwrites the static list, so the value found at construction is kept for Dispose to
    /// put back before the next test.
    /// </summary>
    readonly int[] createList = Define._CreateBallList1;

    public GameTests() {
        // A new empty file per test keeps saved scores and unlocked skins from reaching other
        // tests; it is set before GameScene.Load so that the lobby's best score starts at 0.
        PlayerPrefs.path = Path.GetTempFileName();
        // With AdWatched false, confirming an ad prompt grants nothing until a test sets it to
        // true.
        TTAdHolder.Instance.AdWatched = false;
        UnityEngine.Random.InitState(1);
        GameScene.Load();
    }

    public void Dispose() {
        Define._CreateBallList1 = createList;
        File.Delete(PlayerPrefs.path);
    }

    static GameCtrl Ctrl { get { return GameCtrl.GetInstance(); } }
    static Transform At(string path) { return GameScene.UIGame.transform.Find(path); }
    static bool Shown(string path) { return At(path).gameObject.activeInHierarchy; }
    static string Text(string path) { return At(path).GetComponent<UILabel>().text; }
    static string SpriteOf(string path) { return At(path).GetComponent<UISprite>().spriteName; }
    /// <summary>
    /// A non-null result from GameScene.Click fails the test here; tests that expect a refused
    /// click call GameScene.Click directly.
    /// </summary>
    static void Click(string path) { Assert.Null(GameScene.Click(path)); }
    /// <summary>
    /// Touches at screen height 900 of the 1280-pixel stub screen and then waits one second, so the
    /// ball has landed before the next step.
    /// </summary>
    static void Drop(float x) { Assert.Null(GameScene.Touch(x, 900)); GameScene.Wait(1); }
    static List<Ball> Balls() { return Ctrl.GetBallList().Select(b => b.GetComponent<Ball>()).ToList(); }
    /// <summary>
    /// Index 0 is the music source, which plays a BGList clip; index 1 is the one that plays
    /// one-shot effects such as the merge sound.
    /// </summary>
    static AudioSource[] Audio() { return AudioSourceControl.Instance.gameObject.GetComponents<AudioSource>(); }

    // ends the round as the first ball in play crossing the end line would
    static void EndRound() {
        Ctrl.BlinkBall = Balls()[0].gameObject;
        Ctrl.GameEnd();
        // Gives the end sequence five seconds of scene time before a test reads the end screen.
        GameScene.Wait(5);
    }

    /// <summary>
    /// The first id becomes the waiting ball and the second the preview: Play(3, 2, 1) waits with
    /// id 3 and previews "2".
    /// </summary>
    static void Play(params int[] ids) {
        Define._CreateBallList1 = ids;
        Click("UI_Login/Btn_Play");
    }

    // ids 1 and 2 taking turns do not merge; this column's 12th ball (id 3) reaches into the warning zone
    static readonly int[] column = { 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 3, 1, 2, 1, 1 };

    [Fact]
    public void Launch_ShowsLobbyWithMusicAndBestScore() {
        Assert.True(Shown("UI_Login"));
        Assert.False(Shown("UI_Main"));
        // The PlayerPrefs file is new, so no best score has been saved yet.
        Assert.Equal("历史最高得分:0", Text("UI_Login/MaxScoreLabel"));
        Assert.Contains(Audio()[0].clip, AudioSourceControl.Instance.BGList.Select(b => b.clip));
        Assert.True(Audio()[0].isPlaying);
    }

    [Fact]
    public void StartRound_ShowsMainScreenWaitingBallAndPreview() {
        Play(3, 2, 1);
        Assert.True(Shown("UI_Main"));
        Assert.False(Shown("UI_Login"));
        Assert.Equal("分数:0", Text("UI_Main/LabelScore"));
        Assert.Equal(3, Ctrl.newball.id);
        Assert.Equal(Ctrl.m_ballStartPos.transform.localPosition.y, Ctrl.newballObj.transform.localPosition.y);
        // With the first skin, the preview sprite name is the id itself; the skin test expects
        // other names.
        Assert.Equal("2", SpriteOf("UI_Main/Right/NextBall"));
    }

    [Fact]
    public void Drop_FollowsTouchInsideWallsFallsAndBringsPreviewedBall() {
        Play(3, 2, 1);
        // Screen x 0 is the far left edge; the asserts expect the ball held 46 units in from -330
        // and resting 46 above -440, not at the touch point.
        Drop(0);
        Ball dropped = Assert.Single(Balls());
        Assert.Equal(-330 + 46, dropped.transform.localPosition.x, 0.1);
        Assert.Equal(-440 + 46, dropped.transform.localPosition.y, 0.1);
        // After the drop, the previewed id 2 becomes the waiting ball and the third id, 1, is
        // previewed.
        Assert.Equal(2, Ctrl.newball.id);
        Assert.Equal("1", SpriteOf("UI_Main/Right/NextBall"));
    }

    [Fact]
    public void Merge_LowerBallGrowsAndScores() {
        // Two id-1 balls dropped at the same x land one on the other; the lower object is kept as
        // the id-2 ball, with radius 36 and 4 points.
        Play(1, 1, 3);
        Drop(360);
        Ball lower = Balls()[0];
        Drop(360);
        Ball merged = Assert.Single(Balls());
        Assert.Same(lower, merged);
        Assert.Equal(2, merged.id);
        Assert.Equal("2", merged.GetComponent<UISprite>().spriteName);
        Assert.Equal(36, merged.GetComponent<CircleCollider2D>().radius);
        Assert.Equal("分数:4", Text("UI_Main/LabelScore"));
        Assert.Equal("合成音", Audio()[1].lastOneShot.name);
    }

    [Fact]
    public void Merge_ABallAlreadyMergingIsNotTakenByAThird() {
        // The third ball is dropped at the midpoint between the first two; the asserts expect only
        // one merge, which leaves ids 1 and 2 and the same score of 4 as the single merge.
        Play(1, 1, 1, 3);
        Drop(360);
        Drop(464.6f);
        Drop(412.3f);
        Assert.Equal(new[] { 1, 2 }, Balls().Select(b => b.id));
        Assert.Equal("分数:4", Text("UI_Main/LabelScore"));
    }

    [Fact]
    public void Merge_MaxIdBallsStayApart() {
        // With two balls of id 11 stacked, the asserts expect no merge.
        Play(11, 11, 1);
        Drop(360);
        Drop(360);
        Assert.Equal(new[] { 11, 11 }, Balls().Select(b => b.id));
    }

    [Fact]
    public void Wildcard_MergesWithTheBallItTouches() {
        // Btn_YouQi turns the waiting id-3 ball into a wildcard; dropped onto the id-1 ball, it
        // merges, and a single id-2 ball is left.
        Play(1, 3, 1);
        Drop(360);
        Click("UI_Main/Buttom/Btn_YouQi");
        GameScene.Wait(1);
        Drop(360);
        Ball grown = Assert.Single(Balls());
        Assert.Equal(2, grown.id);
    }

    [Fact]
    public void WarningLine_BlinksWhileABallIsInTheZoneAndHidesWhenItLeaves() {
        // Twelve drops put the column's id-3 ball into the warning zone, and within 0.2 s the end
        // line's alpha changes as it blinks.
        Play(column);
        for (int i = 0; i < 12; i++) Drop(360);
        UISprite line = At("UI_Main/Balls/EndLine").GetComponent<UISprite>();
        float before = line.alpha;
        GameScene.Wait(0.2f);
        Assert.NotEqual(before, line.alpha);
        YuJingXian zone = At("UI_Main/Balls/YuJingXian").GetComponent<YuJingXian>();
        // The 13th ball is dropped without waiting, and HasBall must stay true at each of the 20
        // checks over the next 0.4 s.
        Assert.Null(GameScene.Touch(360, 900));
        for (int i = 0; i < 20; i++) {
            GameScene.Wait(0.02f);
            Assert.True(zone.HasBall);
        }
        Ball top = Balls().Single(b => b.id == 3);
        Click("UI_Main/Buttom/Btn_ChuiZi");
        // The hammer is aimed by turning the ball's world position into a screen point; once the
        // id-3 ball is gone, the line's alpha is 0 after one second.
        Vector3 p = Ctrl.m_uiCamera.WorldToScreenPoint(top.transform.position);
        Assert.Null(GameScene.Touch(p.x, p.y));
        GameScene.Wait(1);
        Assert.Equal(0, line.alpha);
    }

    [Fact]
    public void GameOver_AfterOneSecondAboveTheLine_ClearsOnceAndShowsScore() {
        Play(column);
        for (int i = 0; i < 13; i++) Drop(360);
        Assert.Null(GameScene.Touch(360, 900));
        GameScene.Wait(0.9f);
        Assert.False(Ctrl.endflag);
        GameScene.Wait(0.3f);
        Assert.True(Ctrl.endflag);
        Assert.Equal(0, Ctrl.BlinkBall.GetComponent<UISprite>().alpha);
        GameScene.Wait(10);
        Assert.True(Shown("UI_GameEnd"));
        Assert.Empty(Balls());
        Assert.Equal("22", Text("UI_GameEnd/ScoreLabel"));
    }

    [Fact]
    public void ClearBalls_ScoresOnlyInSceneBalls() {
        // The dropped id-2 ball is scored, while Btn_bingxiang's stored ball (id 3) and the
        // waiting ball are not; the expected score is 2.
        Play(2, 3, 1);
        Drop(360);
        Click("UI_Main/Buttom/Btn_bingxiang");
        EndRound();
        Assert.Equal("2", Text("UI_GameEnd/ScoreLabel"));
    }

    [Fact]
    public void BestScore_IsSavedAndShownAfterARestart() {
        // GameScene.Load runs again with the same PlayerPrefs file, so the best score of 3 is read
        // back from it after the restart.
        Play(3, 1);
        Drop(360);
        EndRound();
        GameScene.Load();
        Assert.Equal("历史最高得分:3", Text("UI_Login/MaxScoreLabel"));
        Assert.Equal("3", Text("Audio_Toggle/Score/ScoreInfo/Score0"));
    }

    [Fact]
    public void SavedScores_KeepTheTopFiveBestFirst() {
        // Six scores are saved; the lowest (1) is dropped and the list comes back best first.
        PlayerLocalData.SetScore();
        foreach (int score in new[] { 5, 30, 1, 12, 7, 20 }) PlayerLocalData.SaveScore(score);
        Assert.Equal(new[] { 30, 20, 12, 7, 5 }, PlayerLocalData.GetScoreList());
        Assert.Equal(30, PlayerLocalData.GetMaxScore());
    }

    [Fact]
    public void EndScreen_RestartsOrGoesBackToLobby() {
        // Btn_Play on the end screen starts a new round with score 0 and no balls; the next
        // EndRound then leads to Btn_BackLobby.
        Play(1, 2);
        Drop(360);
        EndRound();
        Click("UI_GameEnd/Btn_Play");
        Assert.True(Shown("UI_Main"));
        Assert.Equal("分数:0", Text("UI_Main/LabelScore"));
        Assert.Empty(Balls());
        Drop(360);
        EndRound();
        Click("UI_GameEnd/Btn_BackLobby");
        Assert.True(Shown("UI_Login"));
    }

    [Fact]
    public void CreateId_FollowsTheFirstListThenPicksFromTheSecond() {
        // The asserts expect CreateId to return 1, 2, 3, the last three ids of the five-item list,
        // after GameStart. Later ids come from _CreateBallList2, and the seed of 1 makes those 50
        // draws the same on every run.
        Define._CreateBallList1 = new[] { 1, 1, 1, 2, 3 };
        Ctrl.GameStart();
        Assert.Equal(new[] { 1, 2, 3 }, new[] { Ctrl.CreateId(), Ctrl.CreateId(), Ctrl.CreateId() });
        for (int i = 0; i < 50; i++) Assert.Contains(Ctrl.CreateId(), Define._CreateBallList2);
    }

    [Fact]
    public void Fridge_KeepsTheBallThenSwaps_RefusedForAWildcard() {
        // The first click stores the waiting ball and leaves id 3 waiting; the second swaps the
        // stored and waiting balls. Once Btn_YouQi has made the waiting ball a wildcard, the third
        // click leaves it in place.
        Play(1, 2, 3, 4);
        GameObject first = Ctrl.newballObj;
        Click("UI_Main/Buttom/Btn_bingxiang");
        Assert.Same(first, Ctrl.BingXiangball);
        Assert.Equal(3, Ctrl.newball.id);
        GameObject second = Ctrl.newballObj;
        Click("UI_Main/Buttom/Btn_bingxiang");
        Assert.Same(first, Ctrl.newballObj);
        Assert.Same(second, Ctrl.BingXiangball);
        Click("UI_Main/Buttom/Btn_YouQi");
        GameScene.Wait(1);
        Click("UI_Main/Buttom/Btn_bingxiang");
        Assert.Same(first, Ctrl.newballObj);
    }

    [Fact]
    public void Hammer_SmashesTheTouchedBallAndSpendsAUse() {
        // Touching the ball at the screen point of its world position closes the ChuiZi panel and
        // spends the only use. The waiting ball is untouched, and after one second the ball and
        // the UI_Main/Balls/ChuiZi object are gone.
        Play(1, 2, 3);
        Drop(200);
        Click("UI_Main/Buttom/Btn_ChuiZi");
        Assert.True(Shown("UI_Main/Buttom/Btn_ChuiZi/ChuiZiPanel"));
        Vector3 p = Ctrl.m_uiCamera.WorldToScreenPoint(Balls()[0].transform.position);
        Assert.Null(GameScene.Touch(p.x, p.y));
        Assert.False(Shown("UI_Main/Buttom/Btn_ChuiZi/ChuiZiPanel"));
        Assert.Equal(0, Ctrl.ChuiZiCount);
        Assert.NotNull(Ctrl.newball);
        GameScene.Wait(1);
        Assert.Empty(Balls());
        Assert.Null(At("UI_Main/Balls/ChuiZi"));
    }

    [Fact]
    public void Brush_MakesAWildcardAndTurnsItBack() {
        // While the panel from the first ChuiZi click is open, Btn_YouQi does not make a wildcard;
        // after the second ChuiZi click it does. With a wildcard waiting, a ChuiZi click leaves
        // UseChuiZi false. Once the ad has given a use again, Btn_YouQi turns the ball back to
        // sprite "2".
        Play(2, 1);
        Click("UI_Main/Buttom/Btn_ChuiZi");
        Click("UI_Main/Buttom/Btn_YouQi");
        Assert.False(Ctrl.newball.WanNeng);
        Click("UI_Main/Buttom/Btn_ChuiZi");
        Click("UI_Main/Buttom/Btn_YouQi");
        Assert.True(Ctrl.newball.WanNeng);
        Click("UI_Main/Buttom/Btn_ChuiZi");
        Assert.False(Ctrl.UseChuiZi);
        Assert.Equal("999", Ctrl.newball.GetComponent<UISprite>().spriteName);
        Assert.Equal(0, Ctrl.YouQiCount);
        Assert.False(Ctrl.CanClick());
        TTAdHolder.Instance.AdWatched = true;
        Click("UI_Main/Buttom/Btn_YouQi/YouQiLock");
        Click("TipPanel/GuangGaoTanChuang/GGQueDing");
        Click("UI_Main/Buttom/Btn_YouQi");
        Assert.False(Ctrl.newball.WanNeng);
        Assert.Equal("2", Ctrl.newball.GetComponent<UISprite>().spriteName);
    }

    [Fact]
    public void Whirlwind_SwapsTheBallsAfterASecond_RefusedWithOneBall() {
        // With one ball in play, a click leaves XuanFengCount at 1. With three balls, the second
        // quick click is refused while CanClick is false; after 1.1 s one use is spent and the x
        // positions are the same set in a different order.
        Play(1, 2, 3, 4);
        Drop(150);
        Click("UI_Main/Buttom/Btn_XuanFeng");
        Assert.Equal(1, Ctrl.XuanFengCount);
        Drop(350);
        Drop(550);
        List<Ball> balls = Balls();
        List<float> before = balls.Select(b => b.transform.localPosition.x).ToList();
        Click("UI_Main/Buttom/Btn_XuanFeng");
        Click("UI_Main/Buttom/Btn_XuanFeng");
        Assert.False(Ctrl.CanClick());
        GameScene.Wait(1.1f);
        Assert.Equal(0, Ctrl.XuanFengCount);
        List<float> after = balls.Select(b => b.transform.localPosition.x).ToList();
        Assert.NotEqual(before, after);
        Assert.Equal(before.OrderBy(x => x), after.OrderBy(x => x));
    }

    [Fact]
    public void ToolLocks_OpenTheAdPromptAndOnlyAWatchedAdGivesUses() {
        // With every count at 0, the tool button is refused and its lock opens the ad prompt.
        // GGQuXiao closes the prompt; GGQueDing grants nothing until AdWatched is true, and then
        // gives ChuiZi 2 uses, YouQi 1 and XuanFeng 3.
        Play(1, 2);
        Ctrl.ChuiZiCount = 0;
        Ctrl.YouQiCount = 0;
        Ctrl.XuanFengCount = 0;
        Assert.False(Shown("UI_Main/Buttom/Btn_ChuiZi/ChuiZiLable"));
        Assert.NotNull(GameScene.Click("UI_Main/Buttom/Btn_ChuiZi"));
        Click("UI_Main/Buttom/Btn_ChuiZi/ChuiZiLock");
        Assert.True(Shown("TipPanel/GuangGaoTanChuang"));
        Click("TipPanel/GuangGaoTanChuang/GGQuXiao");
        Assert.False(Shown("TipPanel/GuangGaoTanChuang"));
        Click("UI_Main/Buttom/Btn_ChuiZi/ChuiZiLock");
        Click("TipPanel/GuangGaoTanChuang/GGQueDing");
        Assert.Equal(0, Ctrl.ChuiZiCount);
        Assert.True(Shown("UI_Main/Buttom/Btn_ChuiZi/ChuiZiLock"));
        TTAdHolder.Instance.AdWatched = true;
        foreach (string tool in new[] { "ChuiZi", "YouQi", "XuanFeng" }) {
            Click("UI_Main/Buttom/Btn_" + tool + "/" + tool + "Lock");
            Click("TipPanel/GuangGaoTanChuang/GGQueDing");
            Assert.False(Shown("UI_Main/Buttom/Btn_" + tool + "/" + tool + "Lock"));
        }
        Assert.Equal(new[] { 2, 1, 3 }, new[] { Ctrl.ChuiZiCount, Ctrl.YouQiCount, Ctrl.XuanFengCount });
        Assert.Equal("3", Text("UI_Main/Buttom/Btn_XuanFeng/XuanFengLable"));
        Assert.False(Shown("TipPanel/GuangGaoTanChuang"));
    }

    [Fact]
    public void AdPromptTap_DoesNotDropTheBall() {
        // The first touch after the ad prompt is cancelled does not drop a ball; only the second
        // one does.
        Play(1, 2);
        Ctrl.ChuiZiCount = 0;
        Click("UI_Main/Buttom/Btn_ChuiZi/ChuiZiLock");
        Click("TipPanel/GuangGaoTanChuang/GGQuXiao");
        Drop(360);
        Assert.Empty(Balls());
        Drop(360);
        Assert.Single(Balls());
    }

    [Fact]
    public void Skins_AWatchedAdUnlocksAndQueDingAppliesTheSkin() {
        // The locked PiFu1 toggle is refused, and a confirm without the ad keeps its lock. With
        // the ad watched, the unlock is saved under key Lock0. QueDing applies the skin:
        // background and button sprites change, and ids 2 and 1 show as "13" and "12".
        Click("UI_Login/Btn_PiFu");
        Assert.True(At("PiFu_Toggle/PiFu0").GetComponent<UIToggle>().value);
        Assert.NotNull(GameScene.Click("PiFu_Toggle/PiFu1"));
        Click("PiFu_Toggle/PiFu1/Lock");
        Click("TipPanel/GuangGaoTanChuang/GGQueDing");
        Assert.True(Shown("PiFu_Toggle/PiFu1/Lock"));
        TTAdHolder.Instance.AdWatched = true;
        Click("TipPanel/GuangGaoTanChuang/GGQueDing");
        Assert.False(Shown("PiFu_Toggle/PiFu1/Lock"));
        Assert.Equal(1, PlayerPrefs.GetInt("Lock0"));
        Click("PiFu_Toggle/PiFu0");
        Click("PiFu_Toggle/PiFu1");
        Click("PiFu_Toggle/QueDing");
        Assert.False(Shown("PiFu_Toggle"));
        Assert.Equal("BG_3", SpriteOf("UI_Login/Sprite_BG"));
        Assert.Equal("BG_4", SpriteOf("UI_Main/Sprite_BG"));
        Assert.Equal("26", SpriteOf("UI_Login/Btn_Play"));
        Play(2, 1);
        Assert.Equal("13", Ctrl.newball.GetComponent<UISprite>().spriteName);
        Assert.Equal("12", SpriteOf("UI_Main/Right/NextBall"));
        Click("UI_Main/Buttom/Btn_bingxiang");
        Assert.Equal(1, Ctrl.PiFuMul);
    }

    [Fact]
    public void SkinShift_MovesButtonSpritesBetweenSkinsAndBack() {
        // Setting the toggle values and calling OnClickQueDingButton(null) directly skips the
        // locks. Skins 2, 1 and 0 give Btn_Play 37, 26 and 12, and backgrounds BG_5, BG_3 and BG_1
        // (2 * skin + 1); after going back to skin 0, ShuoMingButton shows "20".
        UI_Game ui = GameScene.UIGame.GetComponent<UI_Game>();
        foreach (var (skin, sprite) in new[] { (2, "37"), (1, "26"), (0, "12") }) {
            for (int i = 0; i < 4; i++) ui.PiFuToggleList[i].value = i == skin;
            ui.OnClickQueDingButton(null);
            Assert.Equal(sprite, SpriteOf("UI_Login/Btn_Play"));
            Assert.Equal("BG_" + (2 * skin + 1), SpriteOf("UI_Login/Sprite_BG"));
        }
        Assert.Equal("20", SpriteOf("Audio_Toggle/ShuoMing/ShuoMingButton"));
    }

    [Fact]
    public void Settings_TogglesTurnSoundOnAndOffAndSpinWhileOn() {
        // The music toggle spins while music is on and stops once both toggles have set both
        // volumes to 0; turning music back on restores volume 1 on source 0. Both YinYuePanel and
        // CloseButton hide the panel.
        Click("UI_Login/Btn_GameSet");
        Transform music = At("Audio_Toggle/BGSound");
        float angle = music.rotation.eulerAngles.z;
        GameScene.Wait(0.1f);
        Assert.NotEqual(angle, music.rotation.eulerAngles.z);
        Click("Audio_Toggle/BGSound");
        Click("Audio_Toggle/YinXiaoSound");
        Assert.Equal(new[] { 0f, 0f }, Audio().Select(a => a.volume));
        angle = music.rotation.eulerAngles.z;
        GameScene.Wait(0.1f);
        Assert.Equal(angle, music.rotation.eulerAngles.z);
        Click("Audio_Toggle/BGSound");
        Assert.Equal(1, Audio()[0].volume);
        Click("Audio_Toggle/YinYuePanel");
        Assert.False(Shown("Audio_Toggle"));
        Click("UI_Login/Btn_GameSet");
        Click("Audio_Toggle/CloseButton");
        Assert.False(Shown("Audio_Toggle"));
    }

    [Fact]
    public void ScorePanel_OpensWithTheScoresAndCloses() {
        // The score is saved before the panel opens, and RefreshScoreList is called directly
        // before Score0 is read.
        PlayerLocalData.SaveScore(42);
        Click("UI_Login/Btn_GameSet");
        Click("Audio_Toggle/Score/ScoreButton");
        Assert.True(Shown("Audio_Toggle/Score/ScoreInfo"));
        GameScene.UIGame.GetComponent<UI_Game>().RefreshScoreList();
        Assert.Equal("42", Text("Audio_Toggle/Score/ScoreInfo/Score0"));
        Click("Audio_Toggle/Score/ScoreInfo/ScorePanel");
        Assert.False(Shown("Audio_Toggle/Score/ScoreInfo"));
    }

    [Fact]
    public void Instructions_OpenAndClose() {
        Click("UI_Login/Btn_GameSet");
        Click("Audio_Toggle/ShuoMing/ShuoMingButton");
        Assert.True(Shown("Audio_Toggle/ShuoMing/Info"));
        Click("Audio_Toggle/ShuoMing/Info/ShuoMingPanel");
        Assert.False(Shown("Audio_Toggle/ShuoMing/Info"));
    }

    [Fact]
    public void OnScreenLog_DrawsTheLogLines() {
        // The Btn_bingxiang click writes a log line, and the text drawn by GameScene.Show holds it
        // after "log: ".
        Play(1, 2);
        Click("UI_Main/Buttom/Btn_bingxiang");
        Assert.Contains("log: 点击冰箱", GameScene.Show());
    }

    [Fact]
    public void Utils_AddsAndRemovesListeners_AndTurnsScreenPointsIntoWorldPoints() {
        // RemoveClick runs first, so that only this test's listeners are heard. After all five are
        // removed, sending the messages again adds nothing and the count stays 5. Screen point
        // (424, 512) is 64 pixels right of and 128 below the middle of the 720 by 1280 screen. The
        // expected 0.1 and -0.2 match 640 pixels per world unit, which is 1280 / (2 * 1) for an
        // orthographicSize of 1 with the camera at x and y 0; z comes from the target.
        GameObject target = At("UI_Login/Btn_Play").gameObject;
        List<string> heard = new List<string>();
        Utils.RemoveClick(target);
        Utils.AddClick(target, go => heard.Add("click"));
        Utils.AddDoubleClick(target, go => heard.Add("double"));
        Utils.AddPress(target, (go, down) => heard.Add("press " + down));
        Utils.AddDragStart(target, go => heard.Add("start"));
        Utils.AddDrag(target, (go, delta) => heard.Add("drag " + delta.x));
        target.SendMessage("OnClick");
        target.SendMessage("OnDoubleClick");
        target.SendMessage("OnPress", true);
        target.SendMessage("OnDragStart");
        target.SendMessage("OnDrag", new Vector2(3, 0));
        Assert.Equal(new[] { "click", "double", "press True", "start", "drag 3" }, heard);
        Utils.RemoveClick(target);
        Utils.RemoveDoubleClick(target);
        Utils.RemovePress(target);
        Utils.RemoveDragStart(target);
        Utils.RemoveDrag(target);
        foreach (string message in new[] { "OnClick", "OnDoubleClick", "OnDragStart" }) target.SendMessage(message);
        target.SendMessage("OnPress", false);
        Assert.Equal(5, heard.Count);
        Vector3 world = Utils.ScreenToWorldPos(GameCtrl.GetInstance().m_uiCamera, new Vector2(360 + 64, 640 - 128), target);
        Assert.Equal(0.1f, world.x, 4);
        Assert.Equal(-0.2f, world.y, 4);
        Assert.Equal(target.transform.position.z, world.z, 4);
    }
}
