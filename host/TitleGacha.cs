// The gacha and the character select of the 00Title scene, built from the project's components.
using UnityEngine;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// Builds the gacha and character-select object trees in code and sets component fields by
    /// hand, so each assigned name must match a public member of Gacha or CharacterSelect. Objects
    /// meant to stay hidden at start are wrapped in Inactive.
    /// </summary>
    public static class TitleGacha
    {
        /// <summary>
        /// Number of icons CharacterSelectPanel creates, indices 0 to 50; the two-digit naming in
        /// its loop holds for counts up to 100.
        /// </summary>
        public const int Charas = 51;

        /// <summary>
        /// Returns the UI panel and hands back the camera rig through gachaCamera. The rig has no
        /// parent, so it sits outside the UI tree, and both come back inactive for the caller to
        /// show. Gacha sits on the rig's child, while its message, coin and window objects hang
        /// under the panel.
        /// </summary>
        public static GameObject GachaPanel(Transform ui, out GameObject gachaCamera)
        {
            GameObject panel = Inactive(Obj("GachaPanel", ui));
            GameObject rig = gachaCamera = Inactive(Obj("GachaCamera", null, 0, -50, -5));
            Add<Camera>(rig);
            GameObject go = Obj("Gacha", rig.transform, 0, 0, 5);
            Box(go, new Vector3(2, 3, 2));
            GameObject machine = Obj("GachaMachine", go.transform);
            Add<AnimationEvent>(machine);
            Transform lever = Obj("Lever", go.transform, 1, 0, 0).transform;
            GameObject getChara = Inactive(Obj("GetCharaWindow", panel.transform));
            Box(getChara, new Vector3(800, 480, 1));
            GameObject title = Obj("GachaTitle", panel.transform, 0, 200);
            Gacha gacha = Add<Gacha>(go, g =>
            {
                g.leverTransform = lever;
                g.titleObj = title;
                g.gachaObj = machine;
                g.gachaPlayAnim = Add<Animator>(machine);
                g.eggList = new[] { Inactive(Obj("Egg0", machine.transform)), Inactive(Obj("Egg1", machine.transform)), Inactive(Obj("Egg2", machine.transform)) };
                g.eggEffect = Add<ParticleSystem>(Inactive(Obj("EggEffect", go.transform)));
                Add<GachaEggEffect>(g.eggEffect.gameObject);
                // White with alpha 0, so the white-out starts invisible.
                g.whiteOut = Add<SpriteRenderer>(Obj("WhiteOut", rig.transform, 0, 0, 1), s => s.color = new Color(1, 1, 1, 0));
                g.messageWindow = Inactive(Obj("GachaMessage", panel.transform));
                g.messageLabel = Label("GachaMessageLabel", g.messageWindow.transform, "", "MenuGachaShortMessage");
                g.messageBase = Sprite("GachaMessageBase", g.messageWindow.transform);
                g.newIcon = Inactive(Obj("GachaNewIcon", getChara.transform));
                g.getCharaWindow = getChara;
                g.getCharaNameLabel = Label("GetCharaName", getChara.transform);
                g.getCharaEffect = Inactive(Obj("GachaGetCharaEffect", getChara.transform));
                g.coinCountTxt = Label("CoinCount", panel.transform);
                g.debugGachaCount = Label("GachaCount", panel.transform);
            });
            // EventDelegate.Set clears onClick first, so closeCharaWindow becomes the window's
            // only click callback.
            EventDelegate.Set(Add<UIEventTrigger>(getChara).onClick, gacha.closeCharaWindow);
            Button("DebugPlusCoinButton", panel.transform, gacha.debugPlusCoin, -330, 190);
            return panel;
        }

        /// <summary>
        /// Builds a scrolling row of Charas icons inside an 800 by 160 clipped panel, then the name
        /// label, check window, ticket counter and ticket windows. It returns the root, which
        /// carries CharacterSelect.
        /// </summary>
        public static GameObject CharacterSelectPanel(Transform ui)
        {
            GameObject go = Obj("CharacterSelect", ui);
            GameObject scroll = Obj("CharaScrollView", go.transform);
            // With 100-unit cells, eight icons fit across this clip width (800 / 100).
            UIPanel panel = Add<UIPanel>(scroll, p => p.clipSize = new Vector2(800, 160));
            Add<UIScrollView>(scroll);
            // The offset is minus half the 800 clip width plus half a 100-wide cell, which puts
            // icon 0 in the first slot at the clip's left edge.
            GameObject grid = Obj("CharaGrid", scroll.transform, -400 + 50, 0);
            // Created before the loop because each icon's tap closure captures select; its fields
            // are filled after the loop.
            CharacterSelect select = go.AddComponent<CharacterSelect>();
            for (int i = 0; i < Charas; i++)
            {
                // Two-digit names: i = 7 gives Chara07 and i = 42 gives Chara42, the same digits
                // SelectCharacterIcon.openCheck uses in its PlayerPrefs key.
                GameObject icon = Obj("Chara" + i / 10 + i % 10, grid.transform, i * 100, 0);
                // 30 is the released scale that SelectCharacterIcon.setRelease and endCheck
                // restore.
                icon.transform.localScale = Vector3.one * 30;
                Box(icon, Vector3.one * 2);
                Mesh("Body", icon.transform);
                // i is one variable shared by all loop passes, so characterIndex gets whatever
                // value i holds when this lambda runs.
                Add<SelectCharacterIcon>(icon, s => s.characterIndex = i);
                Add<UIDragScrollView>(icon, d => d.scrollView = scroll.GetComponent<UIScrollView>());
                // icon is declared inside the loop body, so each closure keeps its own icon.
                EventDelegate.Set(Add<UIEventTrigger>(icon).onClick, () => select.tapCharaMove(icon.transform));    // a tap centres it
            }
            select.childCenterObj = grid.transform;
            select.childCenter = Add<UICenterOnChild>(grid, c => c.enabled = false);
            // cellWidth 100 matches the i * 100 spacing above, so UIGrid.Reposition keeps the
            // layout: the fourth active child, Chara03, goes to x = 300.
            select.grid = Add<UIGrid>(grid, g => g.cellWidth = 100);
            select.uiPanel = panel;
            select.newIcon = Inactive(Obj("NewIcon", go.transform, 0, 100));
            select.selectCharaNameObj = Obj("SelectCharaName", go.transform, 0, 120);
            select.selectCharaName = Label("SelectCharaNameLabel", select.selectCharaNameObj.transform, "", "");
            Button("CharaDataButton", select.selectCharaNameObj.transform, select.checkSelectCharacterEvent);
            // Needs Button to have made a child named exactly CharaDataButton; Find returns null
            // otherwise, and the GetComponent call then throws.
            select.charaDataButtonCollider = select.selectCharaNameObj.transform.Find("CharaDataButton").GetComponent<Collider>();
            select.characterSelectColliderList = new Collider[] { select.charaDataButtonCollider };
            select.characterCheckWindow = Inactive(Obj("CharacterCheckWindow", go.transform));
            Transform check = select.characterCheckWindow.transform;
            select.checkCharaName = Label("CheckCharaName", check);
            Button("CheckCloseButton", check, select.endCheckEvent);
            select.socialButtonList = Obj("SocialButtonList", check);
            Button("TwitterButton", select.socialButtonList.transform, select.twitterButtonEvent);
            Button("FacebookButton", select.socialButtonList.transform, select.facebookButtonEvent);
            select.specialCharaMessageObj = Inactive(Obj("SpecialCharaMessage", check));
            select.getCharaEffect = Inactive(Obj("GetCharaEffect", check));
            Add<MeshRenderer>(select.getCharaEffect);
            select.getCharaWindow = Inactive(Obj("TicketGetCharaWindow", go.transform));
            Button("GetCharaButton", select.getCharaWindow.transform, select.getChara);
            Button("GetCharaCloseButton", select.getCharaWindow.transform, select.closeGetCharaWindow);
            select.ticketCountIcon = Obj("TicketCountIcon", go.transform, 300, 120);
            select.ticketCount = Label("TicketCount", select.ticketCountIcon.transform);
            select.ticketGetEffect = Add<ParticleSystem>(Obj("TicketGetEffect", select.ticketCountIcon.transform));
            Button("BuyTicketWindowButton", select.ticketCountIcon.transform, select.openBuyPiyoTicketWindow);
            Button("DebugPlusTicketButton", select.ticketCountIcon.transform, select.debugPlusTicketCount);
            select.buyPiyoTicketWindow = Inactive(Obj("BuyPiyoTicketWindow", go.transform));
            select.ticketPrice = Label("TicketPrice", select.buyPiyoTicketWindow.transform);
            select.ticketButtonCollider = Button("BuyTicketButton", select.buyPiyoTicketWindow.transform, select.buyTicketButtonEvent).GetComponent<Collider>();
            Button("BuyTicketCloseButton", select.buyPiyoTicketWindow.transform, select.closeBuyPiyoTicketWindow);
            select.nothingTicketMessageWindow = Inactive(Obj("NothingTicketMessageWindow", go.transform));
            Button("NothingTicketYesButton", select.nothingTicketMessageWindow.transform, select.nothingTicketMessageYesButtonEvent);
            Button("NothingTicketNoButton", select.nothingTicketMessageWindow.transform, select.nothingTicketMessageNoButtonEvent);
            return go;
        }
    }
}
