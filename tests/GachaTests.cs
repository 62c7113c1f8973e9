// Gacha and character select in 00Title, then the rules they rest on.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    [Collection("in-process engine")] // shares the engine statics with StageCreateTests
    public class GachaTests
    {
        /// <summary>
        /// Each of these arrays is a fixed list of host commands that Run joins in order.
        /// ToStageSelect leaves the title and waits 3 seconds. ToGacha goes on through the menu to
        /// the gacha screen. Pull drags the gacha handle 60 down, releases it and gives the machine
        /// 40 frames to react.
        /// </summary>
        static readonly string[] ToStageSelect = { "send GameStartButton OnClick", "wait 3" };
        static readonly string[] ToGacha = { "send GameStartButton OnClick", "wait 3", "send MenuButton OnClick", "wait 1.5", "send GachaButton OnClick", "frames 1" };
        static readonly string[] Pull = { "send Gacha OnDragStart", "send Gacha OnDrag 0,-60", "send Gacha OnPress false", "frames 40" };

        static HostRun New(params (string, object)[] prefs)
        {
            // Every run starts with both tutorial flags set to 1 and then appends the caller's
            // prefs. A test can therefore go straight to stage select without the tutorials.
            return new HostRun().Prefs(new (string, object)[] { ("StageTutorial", 1), ("CharaTutorial", 1) }.Concat(prefs).ToArray());
        }

        /// <summary>
        /// Flattens the command groups into one list so a single host run plays them all in
        /// sequence.
        /// </summary>
        static string Run(HostRun h, params string[][] parts) { return h.Run(parts.SelectMany(p => p).ToArray()); }

        static string Pref(string output, string key)
        {
            // Takes the last matching "key = value" line, because a run may print prefs more than
            // once and the final dump holds the end state. If no line matches, the result is null.
            Match m = Regex.Matches(output, "^" + key + " = (.*)$", RegexOptions.Multiline).LastOrDefault();
            return m == null ? null : m.Groups[1].Value.Trim();
        }

        /// <summary>
        /// Finds the Localization.txt line that starts with "chara_name" plus the unpadded index
        /// and a comma, such as "chara_name5,". It returns the second comma-separated field. First
        /// throws if no such line exists.
        /// </summary>
        static string Name(int i) { return File.ReadLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization.txt")).First(l => l.StartsWith("chara_name" + i + ",")).Split(',')[1]; }

        [Fact]
        public void GachaTurnsForCoins()
        {
            // Starting with 90 coins, the first pull must fail with the coin message, and the
            // debug coin button is pressed before the second pull. The asserts below expect 90 +
            // 1000 − 100 = 990 left after one paid draw.
            string o = Run(New(("coin", 90)), ToGacha, Pull, new[] { "show GachaMessageLabel", "send DebugPlusCoinButton OnClick" }, Pull,
                new[] { "send GachaMachine playEvent", "send GachaMachine playEvent2", "wait 4", "show GetCharaName", "show GachaNewIcon", "show SelectCharaNameLabel",
                    "show GachaCount", "send GetCharaWindow OnClick", "show GachaTitle", "show CoinCount", "prefs" });
            Assert.Contains("Not enough coins!", o);
            int drawn = int.Parse(Pref(o, "selectCharaIndex"));
            Assert.InRange(drawn, 1, 49);
            // The int parts append as digits, so the key is always two digits. For example, drawn
            // 7 gives "chara" + 0 + 7 = "chara07", and drawn 23 gives "chara23".
            Assert.Equal("1", Pref(o, "chara" + drawn / 10 + drawn % 10));
            Assert.Equal("990", Pref(o, "coin"));
            Assert.Equal("1", Pref(o, "gachaCount"));
            Assert.Matches("GachaCount .*text \"ガチャ：1回\"", o);
            Assert.Contains("GetCharaName active", o);
            Assert.Matches("SelectCharaNameLabel .*text \"" + Name(drawn) + "\"", o);
            Assert.Contains("GachaNewIcon active", o);
            Assert.Contains("Audio SE: plays SE_WhiteOut", o);
            Assert.Contains("GachaTitle active", o);
            Assert.Matches("CoinCount .*text \"×990\"", o);    // the counter rolled to the coins left
        }

        [Fact]
        public void NearestIconIsSelected()
        {
            // Only chick 5 is owned, and chicks 5, 9 and 50 are clicked in turn. The frame counts
            // let the selector finish moving before each label is shown.
            string o = Run(New(("chara05", 1)), ToStageSelect, new[] { "send Chara05 OnClick", "frames 60", "show SelectCharaNameLabel", "show CharacterSelect/NewIcon",
                "send Chara09 OnClick", "frames 120", "show SelectCharaNameLabel", "send Chara50 OnClick", "frames 200", "show SelectCharaNameLabel", "prefs" });
            Assert.Contains("text \"Red Piyo\"", o);
            Assert.Contains("NewIcon active", o);
            Assert.Contains("text \"Get it with a ticket!\"", o);
            Assert.Contains("text \"Not for tickets\"", o);
            // Clicking locked chicks 9 and 50 changes only the label text, so the saved selection
            // stays on the owned chick 5.
            Assert.Equal("5", Pref(o, "selectCharaIndex"));
        }

        [Fact]
        public void ChoosingChecksGetsOrAsks()
        {
            // One ticket is held at the start. Chick 5 is bought with it, which leaves 0 tickets,
            // so asking for chick 7 must open the no-ticket window. Answering no closes that
            // window, and answering yes opens the ticket shop.
            string o = Run(New(("ticketCount", 1)), ToStageSelect, new[] { "send CharaDataButton OnClick", "show SocialButtonList", "send CheckCloseButton OnClick",
                "send Chara05 OnClick", "frames 60", "send CharaDataButton OnClick", "show TicketGetCharaWindow", "send GetCharaButton OnClick", "show SpecialCharaMessage",
                "send CheckCloseButton OnClick", "send Chara07 OnClick", "frames 60", "send CharaDataButton OnClick", "show NothingTicketMessageWindow",
                "send NothingTicketNoButton OnClick", "show NothingTicketMessageWindow", "send CharaDataButton OnClick", "send NothingTicketYesButton OnClick",
                "show BuyPiyoTicketWindow", "prefs" });
            Assert.Contains("SocialButtonList active", o);
            Assert.Contains("TicketGetCharaWindow active", o);
            Assert.Contains("SpecialCharaMessage inactive", o);
            Assert.Equal("1", Pref(o, "chara05"));
            Assert.Equal("5", Pref(o, "selectCharaIndex"));
            Assert.Equal("0", Pref(o, "ticketCount"));
            Assert.Contains("NothingTicketMessageWindow active", o);
            Assert.Contains("NothingTicketMessageWindow inactive", o);
            Assert.Contains("BuyPiyoTicketWindow active", o);
            Assert.DoesNotContain("error:", o);
        }

        [Fact]
        public void TicketsNeedNetworkAndPayment()
        {
            HostRun off = New();
            // With GAME_NETWORK set to "none", the runtime reports no reachability, so opening the
            // shop must give the connection dialog and keep the shop window closed.
            off.Env["GAME_NETWORK"] = "none";
            string o = Run(off, ToStageSelect, new[] { "send BuyTicketWindowButton OnClick", "show BuyPiyoTicketWindow" });
            Assert.Contains("submit dialog: Cannot connect.", o);
            Assert.Contains("BuyPiyoTicketWindow inactive", o);
            // In a second run with the network on, the price stays at its loading text right after
            // opening. The purchase comes back canceled, and the debug ticket button raises the
            // count from 0 to 50.
            o = Run(New(), ToStageSelect, new[] { "send BuyTicketWindowButton OnClick", "wait 3", "show TicketPrice", "send BuyTicketButton OnClick",
                "send BuyTicketCloseButton OnClick", "send DebugPlusTicketButton OnClick", "prefs" });
            Assert.Matches("TicketPrice active .*text \"Loading...\"", o);
            Assert.Contains("submit dialog: Purchase canceled.", o);
            Assert.Equal("50", Pref(o, "ticketCount"));
        }

        // In-process (engine statics): a paid answer from the billing stand-in and the egg particles.
        [Fact]
        public void PaidTicketAndEggParticles_InProcess()
        {
            HostRun h = New();
            // The environment variable is set for this whole process, so PlayerPrefs here reads
            // and writes this run's folder. PlayerPrefs reloads its cache whenever the folder
            // changes.
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", h.DataPath);
            StringBuilder sb = new StringBuilder();
            Host.Shell shell = new Host.Shell(line => sb.AppendLine(line));
            shell.Start();
            foreach (string c in ToStageSelect) shell.Execute(c);
            // The billing answer is set before the buy button is pressed, so this purchase is
            // answered as paid and grants one ticket.
            GoogleIAB.testAnswerPaid("YOUR_PRODUCT_ID");
            foreach (string c in new[] { "send BuyTicketWindowButton OnClick", "send BuyTicketButton OnClick", "prefs" }) shell.Execute(c);
            Assert.Contains("submit dialog: You got a Piyo Ticket!", sb.ToString());
            Assert.Equal("1", Pref(sb.ToString(), "ticketCount"));

            UnityEngine.ParticleSystem ps = Host.Shell.Find("EggEffect", false).GetComponent<UnityEngine.ParticleSystem>();
            var given = new UnityEngine.ParticleSystem.Particle[2];
            given[0].velocity = new UnityEngine.Vector3(0, 3, 4); given[0].rotation = 45;
            given[1].velocity = new UnityEngine.Vector3(-2, 0, 0); given[1].rotation = 10;
            // Two particles with known velocities are seeded before the egg plays, so the axes
            // written during the gacha can be checked exactly.
            ps.SetParticles(given, 2);
            // The first two ToGacha steps are skipped because this shell is already at stage
            // select.
            foreach (string c in ToGacha.Skip(2).Append("send GachaMachine playEvent").Append("frames 2")) shell.Execute(c);
            var got = new UnityEngine.ParticleSystem.Particle[ps.maxParticles];
            Assert.Equal(2, ps.GetParticles(got));
            // Each velocity comes back normalized as the rotation axis. The first has length 5, so
            // (0, 3, 4) / 5 gives (0, 0.6, 0.8). The second gives (−2, 0, 0) / 2 = (−1, 0, 0).
            // Rotation is reset to 0.
            Assert.Equal(new UnityEngine.Vector3(0, 0.6f, 0.8f), got[0].axisOfRotation);
            Assert.Equal(new UnityEngine.Vector3(-1, 0, 0), got[1].axisOfRotation);
            Assert.Equal(0f, got[0].rotation);
        }

        [Fact]
        public void BonusChickIsGiven()
        {
            // The release bonus pref alone must give chick 50, select it and show its special
            // message. No ticket is spent, so the count stays 0.
            string o = Run(New(("releasebonus", 1)), ToStageSelect, new[] { "show SpecialCharaMessage", "show CheckCharaName", "prefs" });
            Assert.Contains("SpecialCharaMessage active", o);
            Assert.Contains("text \"Golden Piyo\"", o);
            Assert.Equal("1", Pref(o, "chara50"));
            Assert.Equal("50", Pref(o, "selectCharaIndex"));
            Assert.Equal("0", Pref(o, "ticketCount"));
        }

        [Fact]
        public void ShareWritesPngAndPosts()
        {
            HostRun h = New();
            // A stale image recorded under imagePath must be deleted when the new share image is
            // written.
            string old = Path.Combine(h.DataPath, "old.png");
            File.WriteAllText(old, "x");
            h.Prefs(("imagePath", old));
            string o = Run(h, ToStageSelect, new[] { "send CharaDataButton OnClick", "send TwitterButton OnClick", "frames 3", "prefs" });
            string image = Pref(o, "imagePath");
            Assert.False(File.Exists(old));
            Assert.StartsWith(h.DataPath, image);
            // The first four bytes of the new image are the standard PNG signature.
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(image).Take(4));
            Assert.Contains("share on Twitter: message \"New chick \"Piyo\" joined my team!\\nhttps://play.google.com/store/apps/details?id=YOUR_APP_ID\\n#PiyoRun\", url \"\", image " + image, o);
        }

        // Rules: 30 draws with every chick known and chick 7 selected never give 0, 7 or 50, each costs 100, none is new.
        [Fact]
        public void Rule_DrawRangeExclusionsAndCosts()
        {
            // Chicks 1 to 49 are all known (state 2), and chick 7 is selected. With 3000 coins, 30
            // draws at 100 each should end at exactly 0.
            var prefs = Enumerable.Range(1, 49).Select(i => ("chara" + i / 10 + i % 10, (object)2)).Append(("coin", 3000)).Append(("selectCharaIndex", 7)).ToArray();
            // Each draw pulls, prints the drawn name and resets the machine so the next pull can
            // start.
            string[] draws = Enumerable.Repeat(Pull.Concat(new[] { "show GetCharaName", "send Gacha gachaPlayReset" }), 30).SelectMany(d => d).ToArray();
            string o = Run(New(prefs), ToGacha, draws, new[] { "show GachaNewIcon", "prefs" });
            string[] names = Regex.Matches(o, "GetCharaName .*text \"(.*)\"").Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(30, names.Length);
            Assert.DoesNotContain(Name(0), names);
            Assert.DoesNotContain(Name(7), names);
            Assert.DoesNotContain(Name(50), names);
            // More than 10 distinct names out of 30 shows the draws are spread rather than stuck
            // on one chick.
            Assert.True(names.Distinct().Count() > 10);
            Assert.Equal("0", Pref(o, "coin"));
            Assert.Equal("30", Pref(o, "gachaCount"));
            Assert.Equal("7", Pref(o, "selectCharaIndex"));
            Assert.Contains("GachaNewIcon inactive", o);
            // No chara key may end at 1, since a draw of an already known chick must not mark it
            // as new again.
            Assert.DoesNotMatch("(?m)^chara\\d\\d = 1", o);
        }

        // Rules: lock states 0 locked (ticket text), 1 new (NEW), 2 known; chick 0 is known without a key; a ticket never goes below 0.
        [Fact]
        public void Rule_LockStatesAndTickets()
        {
            string o = Run(New(("chara01", 1), ("chara02", 2)), ToStageSelect, new[] { "show CharacterSelect/NewIcon",
                "send Chara01 OnClick", "frames 60", "show SelectCharaNameLabel", "show CharacterSelect/NewIcon",
                "send Chara02 OnClick", "frames 60", "show SelectCharaNameLabel", "show CharacterSelect/NewIcon",
                "send Chara03 OnClick", "frames 60", "show SelectCharaNameLabel", "send CharacterSelect getChara", "show TicketCount", "prefs" });
            // For each matched line, a NewIcon line yields its state word and a
            // SelectCharaNameLabel line yields its quoted text. This gives one ordered list to
            // compare.
            string[] shown = Regex.Matches(o, "^(SelectCharaNameLabel|NewIcon) (\\w+).*?(text \"(.*)\")?$", RegexOptions.Multiline)
                .Select(m => m.Groups[1].Value == "NewIcon" ? m.Groups[2].Value : m.Groups[4].Value).ToArray();
            // The icon is off at first, on for chick 1 (state 1, new) and off for chick 2 (state
            // 2, known). Locked chick 3 shows the ticket text.
            Assert.Equal(new[] { "inactive", Name(1), "active", Name(2), "inactive", "Get it with a ticket!" }, shown);
            // Calling getChara with no tickets must leave the count at 0, both in prefs and on the
            // label.
            Assert.Equal("0", Pref(o, "ticketCount"));
            Assert.Matches("TicketCount .*text \"0\"", o);
        }
    }
}
