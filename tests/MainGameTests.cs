// The main game (01MainGame) played through the host, then the rules they rest on.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class MainGameTests
    {
        // Up to the ready sign and through its clip event; then three short taps that clear StageData/0000.
        static readonly string[] Start = { "load 01MainGame", "frames 160", "send ReadyGo readyGoEvent" };
        static readonly string[] Taps = { "frames 70", "send TouchArea OnPress true", "frames 2", "send TouchArea OnPress false",
            "frames 80", "send TouchArea OnPress true", "frames 2", "send TouchArea OnPress false",
            "frames 80", "send TouchArea OnPress true", "frames 2", "send TouchArea OnPress false", "frames 200" };

        static HostRun Stage(string stage) { HostRun run = new HostRun(); if (stage != null) run.Env["GAME_STAGE"] = stage; return run; }
        /// <summary>
        /// MyStage writes the caller's text unchanged to CSV/0102.csv in the run's own folder
        /// before any run starts, so CRLF endings and a final newline reach the host as given. Rows
        /// are name, x, y, z and rotation, as in "Bokan,8,6,0,0".
        /// </summary>
        static HostRun MyStage(string csv)
        {
            HostRun run = Stage("0,1,2");                                // my stage: <persistent>/CSV/0102.csv
            Directory.CreateDirectory(Path.Combine(run.DataPath, "CSV"));
            File.WriteAllText(Path.Combine(run.DataPath, "CSV", "0102.csv"), csv);
            return run;
        }
        /// <summary>
        /// Cmds flattens its arguments. Each part is either a string[] that is spread out or a
        /// single string that is cast, so any other type throws InvalidCastException. For example,
        /// Cmds(Start, "frames 70") gives four commands.
        /// </summary>
        static string[] Cmds(params object[] parts) { return parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray(); }
        /// <summary>
        /// The text is escaped so that parentheses in names such as "block(Clone)" match literally.
        /// Matches do not overlap, and the whole output is searched, including every tree and show
        /// it printed.
        /// </summary>
        static int Count(string output, string text) { return Regex.Matches(output, Regex.Escape(text)).Count; }

        [Fact]
        public void StageIsBuiltFromItsFileInSets()
        {
            // Stage "0,1" asks for data 0102. The show of DebugDataID then shows which file was
            // really built.
            string o = Stage("0,1").Run("load 01MainGame", "frames 2", "tree StageGroup", "show DebugDataID", "show GoalArea");
            Assert.Contains("text \"0000\"", o);                     // 0102 is missing: 0000
            Assert.Equal(37, Count(o, "block(Clone)"));
            Assert.Equal(8, Count(o, "Coin(Clone)"));
            Assert.Equal(4, Count(o, "StageSet00(Clone)"));          // 13 units a set up to x 39
            Assert.Equal(1, Count(o, "Set (inactive)"));             // the one the ActiveArea has not reached
            Assert.Contains("GoalArea(Clone) active position (39.0, 0.0, 0.0)", o);
            // CRLF lines and a last newline, read in a comma-decimal locale
            HostRun crlf = MyStage("blockLeft,5,1.5,0,0\r\nBokan,7,2,0,0\r\n");
            // LANG is set only for the child process, so the host reads this file under a culture
            // whose decimal separator is a comma.
            crlf.Env["LANG"] = "de_DE.UTF-8";
            o = crlf.Run("load 01MainGame", "frames 2", "show blockLeft", "show GoalArea");
            // The position (5.0, 1.5, 0.0) proves that "1.5" was read with a dot despite the
            // locale. It also proves that the \r before the line break did not end up in the
            // number.
            Assert.Contains("blockLeft(Clone) active position (5.0, 1.5, 0.0)", o);
            // The goal is expected at the last row's coordinates (7, 2), just as it sits at x 39
            // in the first half of this test.
            Assert.Contains("GoalArea(Clone) active position (7.0, 2.0, 0.0)", o);
        }

        [Fact]
        public void PlayerDropsInAndReadyGoStartsTheGame()
        {
            // Prefs stores selectCharaIndex as "i:3" in PlayerPrefs.txt before the host starts.
            // The first show comes before any frame runs, so it catches the character at its
            // drop-in height.
            string o = Stage("0,1").Prefs(("selectCharaIndex", 3)).Run("load 01MainGame", "show PlayerCharacter03", "frames 160",
                "show ReadyGo", "show TouchArea", "send ReadyGo readyGoEvent", "show MainUI", "show PauseButton", "show CoinCounter", "show TouchArea", "prefs");
            Assert.Contains("PlayerCharacter03(Clone) active position (0.0, 30.0, 0.0)", o);
            Assert.Contains("ReadyGo active", o);
            // TouchArea is shown twice, before and after readyGoEvent. Each Contains finds one of
            // the two lines, so together they show that input is switched on only at the start
            // signal.
            Assert.Contains("TouchArea inactive", o);
            Assert.Contains("MainUI active", o);
            Assert.Contains("PauseButton active", o);
            Assert.Contains("CoinCounter active", o);
            Assert.Contains("TouchArea active", o);
            Assert.Contains("chara03 = 2", o);
        }

        [Fact]
        public void PlayJumpsGlidesTakesCoinsAndGathersChicks()
        {
            // The first tap keeps the finger down for two frames, with a show of JumpPoint in
            // between. Taps.Skip(4).Take(8) then adds the second and third taps from "frames 80"
            // on, leaving out the final "frames 200".
            string o = Stage("0,1").Run(Cmds(Start, "frames 70", "send TouchArea OnPress true", "frames 2", "show JumpPoint",
                "send TouchArea OnPress false", Taps.Skip(4).Take(8).ToArray(), "frames 110", "tree", "show CoinCount", "show MainCamera", "prefs"));
            Assert.Contains("JumpPoint(Clone) active", o);
            Assert.Contains("plays SE_Jump_Flying", o);              // landing
            Assert.Contains("CoinCount active", o);
            Assert.Contains("coin = 1", o);
            Assert.Contains("text \"1\"", o);
            // \(3\d\. accepts any x from 30.0 to 39.9, because the camera's exact spot varies with
            // the player.
            Assert.Matches(@"MainCamera active position \(3\d\.", o); // follows the player
            Assert.Contains("ChaseCharacter(Clone)", o);
        }

        [Fact]
        public void ClearGivesKeyBonusAndButtonsThenGoesHome()
        {
            // This runs the full three taps to clear, then opens the bonus box, presses the time
            // present, takes the Next button and prints prefs twice. The second prefs dump comes
            // after the return to the title scene.
            string o = Stage("0,1").Run(Cmds(Start, Taps, "show BonusCoinCount", "show NextGachaCount", "send BonusBox playEvent", "frames 30",
                "show BonusMessage", "frames 200", "show NextButton", "show MovieButton", "send TimePresent_Open OnClick", "frames 60",
                "show MessageLabel", "show CoinCount", "show NextPresentCoinTime", "prefs", "send NextOn OnClick", "frames 60", "show StageGroup", "prefs"));
            Assert.Contains("stage_00-01 = 3", o);
            // "50" is the first-clear bonus for stage 00-01, the same value that ClearKeyAndBonus
            // expects for "0,1".
            Assert.Contains("text \"50\"", o);
            Assert.Contains("text \"49\"", o);                       // coins still missing for the gacha
            Assert.Contains("BonusMessage active", o);
            Assert.Contains("NextButton active", o);
            Assert.Contains("MovieButton inactive", o);              // no ad video here
            Assert.Contains("Time bonus!\\n20 coins!", o);
            Assert.Contains("text \"0:59:", o);
            // In this regex "." does not match a newline, so "71" must appear on CoinCount's own
            // output line.
            Assert.Matches("CoinCount .*text \"71\"", o);          // the counter rolled up to the bonus
            Assert.Contains("no object StageGroup", o);              // back at 00Title
            // The persisted total shows up in the prefs dump once the present and the bonus have
            // been added.
            Assert.Contains("coin = 71", o);
        }

        [Fact]
        public void SeaEndsThePlayAndRetryReloads()
        {
            // With no taps in 300 frames the player is expected to fall into the sea. The retry
            // reloads the scene, and the player appears again at the drop-in height. After a
            // second fall, Back leaves for the title scene.
            string o = Stage("0,1").Run(Cmds(Start, "frames 300", "show Splash", "show TouchArea", "frames 90", "send RetryButton OnClick",
                "frames 2", "show DebugRetryCount", "show PlayerCharacter00", "frames 460", "send ReadyGo readyGoEvent", "frames 390",
                "send BackButton OnClick", "frames 2", "show StageGroup"));
            Assert.Contains("Splash(Clone) active", o);
            Assert.Contains("TouchArea inactive", o);
            // The debug retry label is expected to show 1 after the single retry.
            Assert.Contains("リトライ回数 : 1", o);
            Assert.Contains("PlayerCharacter00(Clone) active position (0.0, 30.0, 0.0)", o);
            Assert.Contains("no object StageGroup", o);
        }

        [Fact]
        public void PauseStopsTimeAndSwitchesSound()
        {
            string o = Stage("0,1").Run(Cmds(Start, "frames 30", "send PauseButton OnClick", "show PlayerCharacter00", "frames 60",
                "show PlayerCharacter00", "show PauseWindow", "send BGMOnButton OnClick", "send SEOnButton OnClick", "show BGMOffButton",
                "show SEOffButton", "send PlayButton OnClick", "frames 30", "show PauseWindow", "show PlayerCharacter00", "prefs"));
            // The same position is printed twice, 60 frames apart while paused. A count of 2 shows
            // that the player did not move.
            Assert.Equal(2, Count(o, "PlayerCharacter00(Clone) active position (0.4, 0.5, 0.0)"));
            Assert.Contains("PauseWindow active", o);
            Assert.Contains("BGMOffButton active", o);
            Assert.Contains("SEOffButton active", o);
            Assert.Contains("PauseWindow inactive", o);
            // After PlayButton and 30 frames, x has grown from 0.4 to 1.5, so time runs again.
            Assert.Contains("PlayerCharacter00(Clone) active position (1.5, 0.5, 0.0)", o);
            // Both switches are saved as 0 in prefs, not just shown on the buttons.
            Assert.Contains("BGM = 0", o);
            Assert.Contains("SE = 0", o);
        }

        [Fact]
        public void TutorialPausesAtItsTriggersAndATapGoesOn()
        {
            // A null stage leaves GAME_STAGE unset, so the host's default stage runs, and that
            // stage shows the tutorial messages.
            string o = Stage(null).Run(Cmds(Start, "show MessageLabel", "show PauseButton", "frames 140", "show MessageLabel",
                "show TutorialPauseWindow", "show PlayerCharacter00", "frames 10", "show PlayerCharacter00", "send TouchArea OnPress true",
                "frames 1", "send TouchArea OnPress false", "frames 60", "show MessageLabel", "show TutorialPauseWindow"));
            Assert.Contains("Let's run to the goal!", o);
            Assert.Contains("PauseButton inactive", o);
            Assert.Contains("Tap to jump!", o);
            Assert.Contains("TutorialPauseWindow active", o);
            // The player sits at x 8.2 both before and after 10 more frames, so the tutorial pause
            // holds it until the tap.
            Assert.Equal(2, Count(o, "PlayerCharacter00(Clone) active position (8.2, 0.5, 0.0)"));
            Assert.Contains("Nice jump!", o);
            Assert.Contains("TutorialPauseWindow inactive", o);
        }

        [Fact]
        public void BossRisesChasesAndEatsTheStage()
        {
            // Stage "2,15" is the boss stage. The final tree lists BossCharacter's damage marks
            // after the three taps.
            string o = Stage("2,15").Run(Cmds("load 01MainGame", "show BossObj", "tree StageGroup", "frames 160",
                "send ReadyGo readyGoEvent", Taps, "tree BossCharacter", "show MessageLabel"));
            Assert.Contains("BossObj active", o);
            Assert.Contains("BBokan(Clone)", o);
            Assert.Contains("Boss start chase", o);
            Assert.Contains("ステージが\\nとってもうまいぴよ♪", o);     // the eating boss started too
            Assert.Contains("plays SE_BossEat", o);
            // tree indents a child by two spaces. The trailing \n rules out a " (inactive)"
            // suffix, so DamageMark1 must be active. The \r is stripped so the check also passes
            // with Windows line endings.
            Assert.Contains("  DamageMark1\n", o.Replace("\r", ""));    // one mark each cleared area
            Assert.Contains("DamageMark2 (inactive)", o);
            // A separate host run on stage "0,1" shows that ordinary stages have no boss.
            Assert.Contains("no object BossObj", Stage("0,1").Run("load 01MainGame", "show BossObj"));
        }

        [Fact]
        public void DebugSlidersAndNextStage()
        {
            // A slider drag of 0.75 is expected to show up as the label text "75", and 0.25 as
            // "25".
            string o = Stage("0,1").Run(Cmds(Start, "frames 10", "send DashSpeedSlider drag 0.75", "send JumpPowSlider drag 0.25",
                "show DashSpeedLabel", "show JumpPowLabel", "frames 60", "show PlayerCharacter00", "send DebugNextStageButton OnClick",
                "frames 2", "show DebugDataID", "show StageNum"));
            Assert.Contains("text \"75\"", o);
            Assert.Contains("text \"25\"", o);
            Assert.Contains("text \"0101 tutorial\"", o);           // no 0103 nor 0201: back to the first
            Assert.Contains("text \"1-1\"", o);
        }

        [Fact]
        public void EffectsAndJumpPointsGoAway()
        {
            // JumpEffect is gone 70 frames after the jump. JumpPoint lasts longer and is gone
            // after a further 150 frames.
            string o = Stage("0,1").Run(Cmds(Start, "frames 60", "send TouchArea OnPress true", "frames 2", "send TouchArea OnPress false",
                "show JumpEffect", "show JumpPoint", "frames 70", "show JumpEffect", "frames 150", "show JumpPoint"));
            Assert.Contains("JumpEffect(Clone) active", o);
            Assert.Contains("no object JumpEffect", o);
            Assert.Contains("no object JumpPoint", o);
            // an enemy out of view (EnabledCheck) stops falling, and falls again in view
            o = MyStage("Bokan,8,6,0,0").Run("load 01MainGame", "frames 1", "send Bokan OnBecameInvisible", "frames 20", "show Bokan",
                "send Bokan OnBecameVisible", "frames 20", "show Bokan");
            // The Bokan keeps y 6.0 through the 20 frames it spends out of view.
            Assert.Contains("Bokan(Clone) active position (8.0, 6.0, 0.0)", o);
            // Back in view, it has dropped from 6.0 to 5.4 over 20 frames.
            Assert.Contains("Bokan(Clone) active position (8.0, 5.4, 0.0)", o);
        }

        [Theory]
        [InlineData("0,0", 1, false)]       // tutorial: the H row is left out, the tutorial runs
        [InlineData("0,0,1", 2, true)]      // hard mode: the H row is placed, no tutorial
        public void HardRowsOnlyInHardMode(string stage, int bokans, bool pauseButton)
        {
            // Start already sends readyGoEvent, so the tree and the PauseButton state are read
            // after the game has begun.
            string o = Stage(stage).Run(Cmds(Start, "tree StageGroup", "show PauseButton"));
            Assert.Equal(bokans, Count(o, "Bokan(Clone)"));
            Assert.Contains(pauseButton ? "PauseButton active" : "PauseButton inactive", o);
        }

        [Theory]
        [InlineData("0,0", 0, "stage_00-00 = 3", 100)]         // first tutorial clear
        [InlineData("0,0,1", 0, "stage_00-00_hard = 3", 100)]  // the tutorial's bonus goes with the stage, not the mode
        [InlineData("0,1", 0, "stage_00-01 = 3", 50)]          // another first clear
        [InlineData("0,1", 4, "stage_00-01 = 4", 10)]          // a repeat (the title marks a seen clear 4)
        public void ClearKeyAndBonus(string stage, int cleared, string key, int bonus)
        {
            // Every case seeds stage_00-01 and coin = 60, including the "0,0" stages. So the first
            // two rows still start from 60 coins, while only the third and fourth rows depend on
            // the seeded clear value.
            HostRun run = Stage(stage).Prefs(("stage_00-01", cleared), ("coin", 60));
            // playerClear is sent straight to the player, so the clear needs no play.
            string o = run.Run(Cmds(Start, "send PlayerCharacter00 playerClear", "frames 2", "tree GachaButton", "prefs"));
            Assert.Contains(key, o);
            Assert.Contains("coin = " + (60 + bonus), o);
            // Gacha_Open stays inactive exactly when the total is below 100. For example, 60 + 10
            // = 70 keeps it inactive, while 60 + 50 = 110 opens it.
            Assert.Equal(60 + bonus < 100, o.Contains("Gacha_Open (inactive)"));
            // StageTutorial = 1 is expected in prefs only for the tutorial stages, whose index
            // starts with "0,0".
            Assert.Equal(stage.StartsWith("0,0"), o.Contains("StageTutorial = 1"));
        }

        [Theory]
        [InlineData("Bokan,17", "SE_PushEnemy", "TouchArea active")]   // from above: knocked away, the player bounces
        [InlineData("Bokan,19", "SE_HitEnemy", "TouchArea inactive")]  // from the side: damage
        [InlineData("Toge,17", "SE_HitEnemy", "TouchArea inactive")]   // invincible: damage
        public void StompOrDamage(string enemy, string sound, string touch)
        {
            // This builds a floor of 61 blocks at x 0 to 60, y 0, then the enemy row. For example,
            // "Bokan,17" + ",1,0,0" gives "Bokan,17,1,0,0", an enemy at x 17 standing on the
            // floor.
            HostRun run = MyStage(string.Join("\n", Enumerable.Range(0, 61).Select(x => "block," + x + ",0,0,0")) + "\n" + enemy + ",1,0,0");
            string o = run.Run(Cmds(Start, "frames 70", "send TouchArea OnPress true", "frames 2", "send TouchArea OnPress false",
                "frames 200", "show TouchArea"));
            // One jump decides the outcome by the enemy's x and kind. The sound names which
            // outcome happened, and TouchArea shows whether play goes on.
            Assert.Contains(sound, o);
            Assert.Contains(touch, o);
        }
    }

    // In-process: the sound state behind the pause window's switches.
    [Collection("in-process engine")]
    public class MainGameSoundTests
    {
        [Fact]
        public void SeSwitchAlsoMutesTheLoopingSe_InProcess()
        {
            // The variable is set in this test process, because the engine runs in-process here.
            // new HostRun() is used only for its fresh folder name and does not create the folder.
            System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", new HostRun().DataPath);
            // Printed lines are dropped; this test checks the AudioSource directly.
            Host.Shell shell = new Host.Shell(line => { });
            shell.Start();
            // setStageIndex(0, 1) chooses the stage in place of GAME_STAGE, which only a host
            // process reads.
            MainGame_Master.setStageIndex(0, 1);
            foreach (string c in new[] { "load 01MainGame", "frames 160", "send ReadyGo readyGoEvent", "frames 30", "send PauseButton OnClick", "send SEOnButton OnClick" })
                shell.Execute(c);
            // After the SE switch is turned off, the looping SE source must be muted as well, not
            // only the one-shot sounds.
            Assert.True(Host.Shell.Find("SE_Loop", false).GetComponent<UnityEngine.AudioSource>().mute);
            shell.Execute("send SEOffButton OnClick");
            shell.Execute("send PlayButton OnClick");    // sound on and unpaused for the next in-process test
        }
    }
}
