/*
 * Builds the lobby scene. The objects kept across scenes are created only when a search finds
 * none; then come the dialog, popup and daily-offer objects, then the menu, and last the hidden
 * level select. BuildMenu builds the spin wheel, the shop, info, upgrade and chest panels, and the
 * rank screen. Every panel, label and button comes from LobbyUi, which parents each object and
 * sets its active state. Listeners are added in the order they must run, since a button calls them
 * in that order; the fight button gets its second listener only after BuildMenu returns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// G: the lobby. The menu (MenuEventListener) holds the lucky wheel, the rank screen and the
        /// info, shop, item upgrade, plane upgrade and chest panels; the level select (hidden) takes
        /// its place when the menu's fight button is tapped. Beside them: the dialog, the popup and
        /// the daily offer, and the objects kept across scenes, built on the first load only:
        /// PlayerPrefController with DataManager, VipController, TutorialController and
        /// UITutorialController. Buttons that only open or close a panel are wired as the inspector
        /// would; the host taps them with `tap <name>`.
        /// </summary>
        private static void BuildLobbyG()
        {
            // Each of these is created only when FindObjectOfType finds none, so a second load of
            // the Lobby reuses the ones from the first. PlayerPrefController and DataManager share
            // one object and are looked for through PlayerPrefController alone.
            if (Object.FindObjectOfType<PlayerPrefController>() == null)
            {
                var prefs = new GameObject("PlayerPrefController");
                prefs.AddComponent<PlayerPrefController>();
                prefs.AddComponent<DataManager>();
            }
            if (Object.FindObjectOfType<VipController>() == null) new GameObject("VipController").AddComponent<VipController>();
            if (Object.FindObjectOfType<TutorialController>() == null) new GameObject("TutorialController").AddComponent<TutorialController>();
            // Unlike the three above, the tutorial overlays are built on every load, with no
            // search first.
            BuildTutorialUi();

            var dialog = new GameObject("DialogSocial").AddComponent<DialogSocial>();
            // The dialog panel starts hidden and carries the Text itself, so txtContent and dialog
            // are one object.
            dialog.dialog = LobbyUi.Panel("Dialog", dialog.transform, false);
            dialog.txtContent = dialog.dialog.AddComponent<Text>();

            var popup = new GameObject("PopupManager").AddComponent<PopupManager>();
            // The popup's title, content and two buttons sit under its hidden panel, so they show
            // only when the panel does.
            popup.popup = LobbyUi.Panel("Popup", popup.transform, false);
            popup.txtTitle = LobbyUi.Label("TxtTitle", popup.popup.transform);
            popup.txtContent = LobbyUi.Label("TxtContent", popup.popup.transform);
            popup.btnOk = LobbyUi.Button("BtnOk", popup.popup.transform);
            popup.btnCancel = LobbyUi.Button("BtnCancel", popup.popup.transform);

            var daily = new GameObject("DailyRewardController").AddComponent<DailyRewardController>();
            daily.popupDailyOffer = LobbyUi.Panel("PopupDailyOffer", daily.transform, false);

            var menu = BuildMenu();

            // With a null parent the level select sits at the scene's root, beside the menu rather
            // than inside it, so hiding the menu leaves it free to show.
            var select = LobbyUi.Panel("SelectLevel", null, false).AddComponent<SelectLevelControl>();
            select.level1 = LobbyUi.Button("Level1", select.transform, true).gameObject;
            select.level3 = LobbyUi.Button("Level3", select.transform, true).gameObject;
            select.level4 = LobbyUi.Button("Level4", select.transform, true).gameObject;
            select.btnFight = LobbyUi.Button("BtnFightLevel", select.transform, true).gameObject;
            select.txtEnergy = LobbyUi.Label("TxtEnergyLevel", select.transform);
            select.txtCounter = LobbyUi.Label("TxtCounterLevel", select.transform);
            // These four lifted buttons call ClickTutorial and have no other listener here.
            foreach (var lifted in new[] { select.level1, select.level3, select.level4, select.btnFight })
                lifted.GetComponent<Button>().onClick.AddListener(select.ClickTutorial);

            // This listener is added after BuildMenu's own ClickFight listener, so a tap on the
            // fight button runs ClickFight first, then hides the menu and shows the level select.
            menu.fight.onClick.AddListener(() =>
            {
                menu.gameObject.SetActive(false);
                select.gameObject.SetActive(true);
            });
        }

        private static MenuEventListener BuildMenu()
        {
            // The menu panel sits at the scene's root and starts active; the panels below hang
            // under its transform t, most of them hidden.
            var menu = LobbyUi.Panel("Menu", null, true).AddComponent<MenuEventListener>();
            var t = menu.transform;
            menu.txtGold = LobbyUi.Label("TxtGold", t);
            menu.txtCrystal = LobbyUi.Label("TxtCrystal", t);
            menu.txtEnergy = LobbyUi.Label("TxtEnergy", t);
            menu.txtCounter = LobbyUi.Label("TxtCounter", t);
            menu.txtSpin = LobbyUi.Label("TxtSpin", t);
            menu.timeCountVip = LobbyUi.Label("TimeCountVip", t);
            menu.lockPlane = LobbyUi.Panel("LockPlane", t, false);
            menu.txtLevelPlane = LobbyUi.Label("TxtLevelPlane", t);
            menu.txtCardPlane = LobbyUi.Label("TxtCardPlane", t);
            // LastCanvas and showCanvas start shown; the spin button's listener hides them.
            menu.LastCanvas = LobbyUi.Panel("LastCanvas", t, true);
            menu.showCanvas = LobbyUi.Panel("ShowCanvas", t, true);
            menu.btnMarket = LobbyUi.Button("BtnMarket", t);
            menu.panelTurn = LobbyUi.Panel("PanelTurn", t, false);
            menu.txtTurn = LobbyUi.Label("TxtTurn", menu.panelTurn.transform);
            menu.luckyWheel = LobbyUi.Panel("LuckyWheel", t, false);
            var wheel = BuildSpinWheel(t);
            // The lambda reads menu.itemShop when tapped, so itemShop, assigned a few lines
            // further down, is in place by then. It shows the wheel and turn panel, hides the shop
            // button and both canvases, and sets isShowSpin.
            LobbyUi.Button("BtnSpin", t).onClick.AddListener(() =>
            {
                menu.luckyWheel.SetActive(true);
                menu.panelTurn.SetActive(true);
                menu.itemShop.gameObject.SetActive(false);
                menu.LastCanvas.SetActive(false);
                menu.showCanvas.SetActive(false);
                menu.isShowSpin = true;
                wheel.SetActive(true);
            });

            // The shop panel starts hidden and opens only from the ItemShop button.
            var shop = LobbyUi.Panel("PanelShop", t, false).AddComponent<UIItemControl>();
            shop.btnBuyVip = LobbyUi.Button("BtnBuyVip", shop.transform).gameObject;
            menu.itemShop = LobbyUi.Button("ItemShop", t);
            menu.itemShop.onClick.AddListener(() => shop.gameObject.SetActive(true));

            var info = LobbyUi.Panel("PanelInfo", t, false).AddComponent<PanelInfo>();
            info.vipCard = LobbyUi.Panel("VipCard", info.transform, false);
            // These three lifted buttons are parented to the info panel, so they are hidden
            // whenever it is, though the menu holds them.
            menu.tabMissile = LobbyUi.Button("TabMissile", info.transform, true).gameObject;
            menu.btnUpgradeItem = LobbyUi.Button("BtnUpgradeItem", info.transform, true).gameObject;
            menu.btnCloseInfo = LobbyUi.Button("BtnCloseInfo", info.transform, true).gameObject;
            menu.btnInfo = LobbyUi.Button("BtnInfo", t, true);
            menu.btnInfo.onClick.AddListener(() => info.gameObject.SetActive(true));
            // The close listener goes on before the tutorial listener added below, so the panel is
            // already hidden when ClickTutorialLevel3 runs.
            menu.btnCloseInfo.GetComponent<Button>().onClick.AddListener(() => info.gameObject.SetActive(false));
            var upgradeItem = LobbyUi.Panel("PanelUpgradeItem", t, false);
            upgradeItem.AddComponent<UIUpgradeItem>();
            menu.btnUpgradeItem.GetComponent<Button>().onClick.AddListener(() => upgradeItem.SetActive(true));

            var upgradePlane = LobbyUi.Panel("PanelUpgradePlane", t, false);
            // BtnUpgradeGold and BtnBack live inside the upgrade-plane panel. BtnBack closes that
            // panel, and BtnUpgrade on the menu opens it.
            menu.btnUpgradeGold = LobbyUi.Button("BtnUpgradeGold", upgradePlane.transform, true).gameObject;
            menu.back = LobbyUi.Button("BtnBack", upgradePlane.transform, true);
            menu.back.onClick.AddListener(() => upgradePlane.SetActive(false));
            menu.upgrade = LobbyUi.Button("BtnUpgrade", t, true);
            menu.upgrade.onClick.AddListener(() => upgradePlane.SetActive(true));
            menu.fight = LobbyUi.Button("BtnFight", t, true);
            menu.fight.onClick.AddListener(menu.ClickFight);

            // The chest panel starts hidden and no listener here opens it; btnBox calls
            // MenuEventListener.ClickBox instead.
            menu.panelBox = LobbyUi.Panel("PanelBox", t, false);
            var box = menu.panelBox.transform;
            menu.btnOpenBoxFree = LobbyUi.Button("BtnOpenBoxFree", box, true).gameObject;
            menu.btnOpenBoxFree2 = LobbyUi.Button("BtnOpenBoxFree2", box, true).gameObject;
            menu.btnAcceptBox = LobbyUi.Button("BtnAcceptBox", box, true).gameObject;
            menu.cardRewardBox = LobbyUi.Panel("CardRewardBox", box, true);
            // CardRewardBox gets a Canvas of its own, as the lifted buttons do.
            menu.cardRewardBox.AddComponent<Canvas>();
            menu.btnCloseBox = LobbyUi.Button("BtnCloseBox", box, true).gameObject;
            menu.btnCloseBox.GetComponent<Button>().onClick.AddListener(() => menu.panelBox.SetActive(false));
            menu.btnBox = LobbyUi.Button("BtnBox", t, true).gameObject;
            menu.btnBox.GetComponent<Button>().onClick.AddListener(menu.ClickBox);
            // The buttons that a tutorial lifts lead on to its next step, after their own work.
            foreach (var lifted in new[] { menu.btnInfo.gameObject, menu.tabMissile, menu.btnUpgradeItem, menu.btnCloseInfo })
                lifted.GetComponent<Button>().onClick.AddListener(menu.ClickTutorialLevel3);
            // BtnUpgradeGold has no listener but this one, while BtnUpgrade and BtnBack first open
            // or close the upgrade-plane panel.
            foreach (var lifted in new[] { menu.upgrade.gameObject, menu.btnUpgradeGold, menu.back.gameObject })
                lifted.GetComponent<Button>().onClick.AddListener(menu.ClickTutorialLevel4);
            // Of these four, only BtnCloseBox has a listener of its own, which hides the chest
            // panel before the tutorial step runs.
            foreach (var lifted in new[] { menu.btnOpenBoxFree, menu.btnAcceptBox, menu.btnOpenBoxFree2, menu.btnCloseBox })
                lifted.GetComponent<Button>().onClick.AddListener(menu.ClickTutorialBox);

            var rank = BuildUpgradeRank(t);
            LobbyUi.Button("BtnRank", t).onClick.AddListener(() => rank.SetActive(true));
            return menu;
        }

        /// <summary>The wheel with its twelve prize slots, slot n at (n - 1) x 30 degrees.</summary>
        private static GameObject BuildSpinWheel(Transform parent)
        {
            // The wheel starts hidden and is shown by BtnSpin's listener, through the GameObject
            // this method returns.
            var wheel = LobbyUi.Panel("SpinWheel", parent, false).AddComponent<SpinWheel>();
            var t = wheel.transform;
            wheel.spinControl = LobbyUi.Panel("SpinControl", t, true);
            wheel.groupItem = new Transform[12];
            for (int i = 0; i < 12; i++)
            {
                wheel.groupItem[i] = LobbyUi.Panel("Item" + (i + 1), wheel.spinControl.transform, true).transform;
                // Slot i is turned i x 30 degrees about z, so Item1 sits at 0, Item6 (index 5,
                // also kept in the Item6 field) at 150 and Item12 at 330 degrees.
                wheel.groupItem[i].localEulerAngles = new Vector3(0, 0, i * 30);
            }
            wheel.Item6 = wheel.groupItem[5].gameObject;
            wheel.handTrans = LobbyUi.Panel("HandTrans", t, true).transform;
            wheel.btnSpinCenter = LobbyUi.Button("BtnSpinCenter", t);
            wheel.btnSpinCenter.gameObject.AddComponent<Animator>();
            wheel.disableButton = LobbyUi.Panel("DisableButton", t, false);
            wheel.popupClose = LobbyUi.Panel("PopupClose", t, false);
            wheel.bgHand = LobbyUi.Panel("BgHand", t, false);
            wheel.hand = LobbyUi.Panel("Hand", t, false);
            wheel.popupGetPlane = LobbyUi.Panel("PopupGetPlane", t, false);
            wheel.closeGetPlanePop = LobbyUi.Button("BtnCloseGetPlane", wheel.popupGetPlane.transform);
            wheel.popupNotiSpin = LobbyUi.Panel("PopupNotiSpin", t, false);
            wheel.popupOkStart = LobbyUi.Panel("PopupOkStart", t, false);
            wheel.blackSpin = LobbyUi.Panel("BlackSpin", t, false);
            wheel.successEff = LobbyUi.Panel("SuccessEff", t, false);
            return wheel.gameObject;
        }

        private static GameObject BuildUpgradeRank(Transform parent)
        {
            // The rank screen starts hidden and opens from BtnRank.
            var rank = LobbyUi.Panel("UpgradeRank", parent, false).AddComponent<UpgradeRankController>();
            var t = rank.transform;
            rank.listPlane = new List<GameObject>();
            for (int i = 1; i <= 12; i++) rank.listPlane.Add(LobbyUi.Panel("RankPlane" + i, t, false));
            rank.listRank = new List<GameObject>();
            // Ranks go into listRank in the order D, C, B, A, S, so listRank[0] is RankD and
            // listRank[4] is RankS.
            foreach (var name in new[] { "D", "C", "B", "A", "S" }) rank.listRank.Add(LobbyUi.Panel("Rank" + name, t, false));
            rank.listButtonTab = new List<Button>();
            rank.listContentRank = new List<Text>();
            // Tab i and content label i are added together, so listButtonTab[i] and
            // listContentRank[i] belong to the same tab, for i from 0 to 3.
            for (int i = 0; i < 4; i++)
            {
                rank.listButtonTab.Add(LobbyUi.Button("TabRank" + i, t));
                rank.listContentRank.Add(LobbyUi.Label("TxtContentRank" + i, t));
            }
            rank.txtName = LobbyUi.Label("TxtNamePlane", t);
            rank.txtUpgradeTier = LobbyUi.Label("TxtUpgradeTier", t);
            rank.txtNumberCard = LobbyUi.Label("TxtNumberCard", t);
            rank.txtGetInStage = LobbyUi.Label("TxtGetInStage", t);
            rank.btnClose = LobbyUi.Button("BtnCloseRank", t);
            rank.btnBuyCard = LobbyUi.Button("BtnBuyCard", t);
            rank.btnUpgrade = LobbyUi.Button("BtnUpgradeRank", t);
            rank.txtUpgrade = LobbyUi.Label("TxtUpgradeRank", rank.btnUpgrade.transform);
            rank.maxRankBadge = LobbyUi.Panel("Be", t, false);
            rank.cardRequire = LobbyUi.Panel("CardRequire", t, true);
            // The two sprites are bare Sprite objects, told apart only by name.
            rank.spriteEnough = new Sprite { name = "enough" };
            rank.spriteNotEnough = new Sprite { name = "notEnough" };
            rank.fxUpgradeRank = LobbyUi.Panel("FxUpgradeRank", t, false);
            rank.colorActive = Color.white;
            rank.colorDisable = Color.gray;
            return rank.gameObject;
        }

        /// <summary>
        /// The tutorial overlays: a step panel for each step, the first ones carrying the step's text
        /// (7 and 5 for the item upgrade, 6 and 5 for the plane upgrade, 6 and 6 for the chest, 3
        /// and 3 for the first tutorial). A second copy destroys itself on a later load.
        /// </summary>
        private static void BuildTutorialUi()
        {
            var ui = new GameObject("UITutorialController").AddComponent<UITutorialController>();
            ui.panelDark = LobbyUi.Panel("PanelDark", ui.transform, false);
            // Steps makes count hidden panels named with a suffix that starts at 1, and puts a
            // Text on the first texts of them. For example, 7 and 5 give StepUpgradeItem1 to
            // StepUpgradeItem7, with a Text on 1 to 5, and txtUpgradeItem holds those five in
            // order.
            ui.stepTutorialLevel2 = LobbyUi.Steps("StepUpgradeItem", ui.transform, 7, 5, out ui.txtUpgradeItem);
            ui.stepTutorialLevel3 = LobbyUi.Steps("StepUpgradePlane", ui.transform, 6, 5, out ui.txtUpgradePlane);
            ui.stepTutorialBox = LobbyUi.Steps("StepBox", ui.transform, 6, 6, out ui.txtOpenBox);
            ui.stepTutorialFirst = LobbyUi.Steps("StepFirst", ui.transform, 3, 3, out ui.txtFirst);
        }

        /// <summary>Blank UI objects of the lobby.</summary>
        private static class LobbyUi
        {
            /// <summary>
            /// A blank object with a RectTransform. A null parent leaves it at the scene's root;
            /// otherwise it is parented with worldPositionStays false, and its active state is set
            /// after parenting.
            /// </summary>
            public static GameObject Panel(string name, Transform parent, bool active)
            {
                var go = new GameObject(name, typeof(RectTransform));
                if (parent != null) go.transform.SetParent(parent, false);
                go.SetActive(active);
                return go;
            }

            /// <summary>
            /// Labels are always built active, so only their parent decides whether they show.
            /// </summary>
            public static Text Label(string name, Transform parent) => Panel(name, parent, true).AddComponent<Text>();

            /// <summary>A button; one that a tutorial lifts has its own Canvas.</summary>
            public static Button Button(string name, Transform parent, bool lifted = false)
            {
                var go = Panel(name, parent, true);
                go.AddComponent<Image>();
                if (lifted) go.AddComponent<Canvas>();
                return go.AddComponent<Button>();
            }

            public static GameObject[] Steps(string name, Transform parent, int count, int texts, out List<Text> labels)
            {
                var steps = new GameObject[count];
                // labels is a new list on each call and is empty when texts is zero; a texts above
                // count still adds only count labels, since the loop stops at count.
                labels = new List<Text>();
                for (int i = 0; i < count; i++)
                {
                    steps[i] = Panel(name + (i + 1), parent, false);
                    if (i < texts) labels.Add(steps[i].AddComponent<Text>());
                }
                return steps;
            }
        }
    }
}
