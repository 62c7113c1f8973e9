/*
 * Tests the stage-select screen and its menu by scripting a HostRun and asserting on the text it
 * prints. Each test seeds preferences, and Run puts the start-button click and a three-second wait
 * in front of the test's own touch, message, wait and inspection commands. Played marks both
 * tutorials done so input is unlocked; keys such as stage_00-15 then set box, boss-coin and area
 * states. Tap and Concat only build command arrays, and the assertions read object trees,
 * positions, sound names and the final preference dump.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    // Stage select and menu, driven through the host's 00Title scene.
    public class StageSelectTests
    {
        /// <summary>
        /// Every Run call sends this prefix first, so later commands act on stage select rather
        /// than the title; TitleTests shows the camera already at its stage-select position after
        /// two seconds.
        /// </summary>
        static readonly string[] ToStageSelect = { "send GameStartButton OnClick", "wait 3" };

        /// <summary>
        /// Both tutorial flags are set to 1 before the caller's pairs, so Played() with no
        /// arguments is a player past both tutorials; InputLockedStageSelectDoesNotMove leaves them
        /// out to keep input locked.
        /// </summary>
        static HostRun Played(params (string, object)[] prefs)
        {
            return new HostRun().Prefs(("StageTutorial", 1), ("CharaTutorial", 1)).Prefs(prefs);
        }

        /// <summary>
        /// The prefix and the test's commands go to the host in one Run call, in that order.
        /// </summary>
        static string Run(HostRun run, params string[] commands)
        {
            return run.Run(Concat(ToStageSelect, commands));
        }

        // A tap at a screen point: finger down with the panel's press, then up with its release.
        static string[] Tap(string xy, params string[] then)
        {
            // The pointer is moved before the press message and removed before the release, so the
            // panel sees the press and the release at the tapped point.
            return Concat(new[] { "touch " + xy, "send StageSelectPanel OnPress true", "untouch", "send StageSelectPanel OnPress false" }, then);
        }

        /// <summary>
        /// Copies a and then b into a new array without changing either; for example, 2 and 4
        /// entries give 6, with b starting at index 2. An empty side just yields a copy of the
        /// other.
        /// </summary>
        static string[] Concat(string[] a, string[] b)
        {
            string[] all = new string[a.Length + b.Length];
            a.CopyTo(all, 0); b.CopyTo(all, a.Length);
            return all;
        }

        [Fact]
        public void ProgressDisplayShowsBoxStatesGemsAndNewClear()
        {
            // Stage 0 is at 4 and stage 1 at 3; the display plays the gem sounds and then rewrites
            // stage 1 to 4, which the prefs dump at the end shows.
            string output = Run(Played(("stage_00-00", 4), ("stage_00-01", 3)),
                "wait 1", "tree StageBox00-00", "tree StageBox00-01", "tree Area0", "prefs");
            Assert.Contains("SE_FlyingGem", output);
            Assert.Contains("SE_SetGem", output);
            Assert.Contains("stage_00-01 = 4", output);
            // An open box shows its number and hides its lock icon, and its children print in this
            // fixed order.
            Assert.Matches(@"StageBox00-01\n  Num ""2""\n  LockIcon \(inactive\)\n  NormalBase\n  HardBase\n  Clown\n", output);
            // Gem1 is active, and some later line shows Gem2 inactive; the lines in between can be
            // anything.
            Assert.Matches(@"  Gem1\n(.*\n)*  Gem2 \(inactive\)", output);
        }

        [Fact]
        public void BoxStatesFollowTutorialAndPreviousBoss()
        {
            // before the stage tutorial only the first stage is open
            string first = new HostRun().Run(Concat(ToStageSelect, new[] { "tree StageBox00-01", "prefs" }));
            // With no tutorial flags, box 2 hides its number and shows its lock, and stage_00-00
            // is written as 1.
            Assert.Contains("StageBox00-01\n  Num (inactive) \"2\"\n  LockIcon\n", first);
            Assert.Contains("stage_00-00 = 1", first);
            // area 1 boxes stay locked until area 0's boss key is over 2, and its symbol until it is over 3
            Assert.Contains("StageBox01-00 (inactive)\n  Num (inactive)", Played(("stage_00-15", 2)).Run("tree StageBox01-00"));
            Assert.Contains("StageBox01-00 (inactive)\n  Num \"1\"", Played(("stage_00-15", 4)).Run("tree StageBox01-00"));
        }

        [Fact]
        public void DragMovesCameraWithinOpenAreasThenSnapsToNearest()
        {
            // The finger goes down at x 400 and moves to 300 with a drag of -100,0. The camera is
            // read after one frame while still dragging, then again after release and a two-second
            // wait for the snap.
            string[] drag = { "touch 400 100", "send StageSelectPanel OnPress true", "send StageSelectPanel OnDragStart",
                "touch 300 100", "send StageSelectPanel OnDrag -100,0", "frames 1", "show MainCamera",
                "untouch", "send StageSelectPanel OnPress false", "wait 2", "show MainCamera", "show StageBox01-00" };
            string output = Run(Played(("stage_00-15", 4)), drag);
            // Captures the x of every camera print; the last two are the mid-drag and the snapped
            // positions.
            MatchCollection cams = Regex.Matches(output, @"MainCamera active position \(([-0-9.]+),");
            // Mid-drag the camera is no longer at its stage-select x of -1.7.
            Assert.Equal("-0.1", cams[cams.Count - 2].Groups[1].Value);
            Assert.Equal("10.3", cams[cams.Count - 1].Groups[1].Value);   // snapped to area 1
            Assert.Contains("SE_MoveArea", output);
            Assert.Contains("StageBox01-00 active", output);
            // only area 0 reached: the drag stops at its position
            string locked = Run(Played(("stage_00-15", 4), ("stage_01-15", 0), ("stage_02-15", 0)), drag);
            // Area 2 sits at x 22.3, and these boss keys must keep the camera from getting there.
            Assert.DoesNotContain("(22.3,", locked);
            Assert.Contains("MainCamera active position (10.3,", Run(Played(("stage_00-15", 4)), drag));
        }

        [Fact]
        public void InputLockedStageSelectDoesNotMove()
        {
            // No tutorial flags are set here, so the drag must leave the camera at its starting x
            // of -1.7.
            string output = new HostRun().Prefs(("stage_00-15", 4)).Run("send GameStartButton OnClick", "wait 3",
                "touch 400 100", "send StageSelectPanel OnPress true", "send StageSelectPanel OnDrag -100,0", "show MainCamera");
            Assert.Contains("MainCamera active position (-1.7,", output);
        }

        [Fact]
        public void PressAndReleaseOnOpenBoxStartsStage()
        {
            HostRun run = Played();
            // Asks the host where box 2 is on screen; the last line of that output is the point as
            // "x y".
            string point = Run(run, "point StageBox00-02");
            // Takes the text after the last newline of the trimmed output; for example, "...\n384
            // 256" gives "384 256", which the touch command then uses.
            string xy = point.Trim().Substring(point.Trim().LastIndexOf('\n') + 1);
            // Holding for ten frames shows the pressed scale of 1.2. After the release, 2.5
            // seconds gives the loading panel and stage group time to appear.
            string output = Run(run, "touch " + xy, "send StageSelectPanel OnPress true", "frames 10", "show StageBox00-02",
                "untouch", "send StageSelectPanel OnPress false", "frames 5", "tree SelectUI", "wait 2.5", "prefs", "show StageGroup");
            Assert.Contains("StageBox00-02 active position (-2.0, 0.0, 0.0) scale (1.2, 1.2, 1.2)", output);
            Assert.Contains("UI_LoadingGamePanel(Clone)", output);
            Assert.Contains("LastPlayAreaIndex = 0", output);
            Assert.Contains("StageGroup active", output);
            // a locked box does nothing, with input unlocked
            string locked = Run(Played(("stage_00-02", 0)), Tap(xy, "frames 5", "tree SelectUI"));
            Assert.DoesNotContain("UI_LoadingGamePanel", locked);
            // the boss coin stays locked until all gems are in and its open event has run (boss key 2); open, it starts the boss stage
            string[] tapCoin = Tap("608 304", "wait 2.5", "show StageLabel");
            // Only two gems are in, so the coin does not start anything.
            Assert.Contains("no object StageLabel", Run(Played(("stage_00-00", 4), ("stage_00-01", 4)), tapCoin));
            (string, object)[] allGems = Enumerable.Range(0, 15).Select(i => ("stage_00-" + i / 10 + i % 10, (object)4)).Append(("stage_00-15", 2)).ToArray();
            Assert.Contains("text \"Boss Stage\"", Run(Played(allGems), tapCoin));
        }

        [Fact]
        public void BossCoinOpensWhenBossKeyIsOne()
        {
            // Boss key 1 plays the coin-open event and stores 2. CharacterSelect is checked at y
            // -100 after that event.
            string output = Run(Played(("stage_00-15", 1)), "wait 3", "prefs", "show CharacterSelect");
            Assert.Contains("SE_CoinOpen", output);
            Assert.Contains("stage_00-15 = 2", output);
            Assert.Contains("CharacterSelect active position (0.0, -100.0,", output);
        }

        [Fact]
        public void ClearedBossOpensNextAreaWithMessage()
        {
            // Boss key 3 opens the next area: the message says Area 2 for index 1, the camera goes
            // to area 1 at x 12, the key becomes 4 and LastPlayAreaIndex becomes 1.
            string output = Run(Played(("stage_00-15", 3)), "tree UI_OpenAreaMessage", "show MainCamera", "wait 3", "prefs");
            Assert.Contains("Message \"Area 2 is open!\"", output);
            Assert.Contains("MainCamera active position (12.0,", output);
            Assert.Contains("stage_00-15 = 4", output);
            Assert.Contains("LastPlayAreaIndex = 1", output);
            // With area 3's boss cleared as the last played area, the message says all areas are
            // cleared, and clicking it brings character select back.
            string last = Run(Played(("stage_00-15", 4), ("stage_01-15", 4), ("stage_02-15", 4), ("stage_03-15", 3), ("LastPlayAreaIndex", 3)),
                "wait 1.5", "show UI_OpenAreaMessage/MessageObj/Message", "send UI_OpenAreaMessage OnClick", "wait 1", "show CharacterSelect");
            Assert.Contains("All areas cleared!", last);
            Assert.Contains("CharacterSelect active", last);
            // the last area's boss cleared: no next area to open, input comes back
            string end = Run(Played(("stage_00-15", 4), ("stage_01-15", 4), ("stage_02-15", 4), ("stage_03-15", 4), ("stage_04-15", 3), ("LastPlayAreaIndex", 4)),
                "show CharacterSelect", "prefs");
            Assert.Contains("CharacterSelect active", end);
            Assert.Contains("LastPlayAreaIndex = 4", end);
        }

        [Fact]
        public void StageTutorialWindowSlidesInAndUnlocksInput()
        {
            // the first box, at 212 232: nothing before the tutorial, its stage after
            string[] tapFirst = Tap("212 232", "wait 2.5", "show StageGroup");
            // A fresh run with no tutorial flag ignores the tap, so no stage group appears.
            Assert.Contains("no object StageGroup", Run(new HostRun(), tapFirst));
            // The tutorial window is clicked and given 0.6 seconds to slide in before the same
            // tap, which now starts the stage.
            string output = Run(new HostRun(), Concat(new[] { "show StageTutorial", "send StageTutorial OnClick", "wait 0.6", "show StageTutorialMask" }, tapFirst));
            Assert.Contains("StageTutorial active", output);
            Assert.Contains("StageTutorialMask active", output);
            Assert.Contains("StageGroup active", output);
        }

        [Fact]
        public void StageModeCyclesLabels()
        {
            // Five reads around four clicks; the regex expects the four labels in order and then
            // the first label again, so the cycle wraps.
            string output = Run(Played(), "show StageModeLabel", "send StageModeButton OnClick", "show StageModeLabel",
                "send StageModeButton OnClick", "show StageModeLabel", "send StageModeButton OnClick", "show StageModeLabel",
                "send StageModeButton OnClick", "show StageModeLabel");
            Assert.Matches("ノーマル\"(.|\n)*ハード\"(.|\n)*自作ノーマル\"(.|\n)*自作ハード\"(.|\n)*\"ノーマル\"", output);
        }

        [Fact]
        public void MenuOpensWindowsAndLinks()
        {
            // The menu is opened, each window is opened and closed, and the link buttons are
            // pressed. The menu is then closed and opened again to reach stage create.
            string output = Run(Played(), "send MenuButton OnClick", "wait 1.5", "show MainCamera", "show HelpButton", "show MenuButtonLabel",
                "send HelpButton OnClick", "show PlayHelpPanel", "send PlayHelpPanel/CloseButton OnClick", "show PlayHelpPanel",
                "send GachaButton OnClick", "show GachaCamera", "send GachaCloseButton OnClick", "send PresentButton OnClick",
                "show PresentPanel", "send PresentPanel/CloseButton OnClick", "send ParkAppButton OnClick", "send RankingButton OnClick",
                "send MenuButton OnClick", "wait 2", "show MainCamera", "show MenuButtonLabel",
                "send MenuButton OnClick", "wait 1.5", "send GoStageCreate OnClick", "frames 2", "show StageCreateUI");
            // The camera position while the menu is open; 4.5, -6.5 below is where it returns
            // after the menu is closed.
            Assert.Contains("MainCamera active position (-1.7, 3.4, 35.0)", output);
            Assert.Contains("HelpButton active", output);
            Assert.Contains("text \"Back\"", output);
            Assert.Contains("PlayHelpPanel active", output);
            Assert.Contains("PlayHelpPanel inactive", output);
            Assert.Contains("GachaCamera active", output);
            Assert.Contains("PresentPanel active", output);
            Assert.Contains("OpenURL: http://apps.example/ad/applink/app_android.html", output);
            Assert.Contains("MainCamera active position (-1.7, 4.5, -6.5)", output);
            Assert.Contains("text \"Menu\"", output);
            Assert.Contains("StageCreateUI active", output);
        }

        [Fact]
        public void SmallPartsTagDebugLocalizeComingSoonAspect()
        {
            // The tags, debug area open and localized coming-soon text are all checked in one run.
            string output = Run(Played(), "tree StageTag00-00", "tree StageTag00-01", "show StageTag00-04", "show ComingSoon",
                "send DebugAreaOpenButton OnClick", "frames 2", "prefs");
            Assert.Contains("Comment \"作者A STAGE\"", output);
            Assert.Contains("StageTag00-01\n  Num (inactive) \"2\"\n  TagBase\n  LockIcon\n", output);
            Assert.Contains("StageTag00-04 active position (0.0, -100.0, 0.0) scale (1.0, 1.0, 1.0)", output);
            Assert.Contains("text \"Coming soon!\"", output);
            // After the debug area-open button, area 0's boss key is 3 and area 1's is 2.
            Assert.Contains("stage_00-15 = 3", output);
            Assert.Contains("stage_01-15 = 2", output);
            // the camera rect is fitted to 960x640 on an 800x480 screen (x from 40 to 760)
            string point = Played().Run(Concat(ToStageSelect, new[] { "point StageBox00-02" }));
            Assert.Contains("\n384 256", point);
        }
    }
}
