/*
 * Builds the battle scene around the camera that BuildBattle makes just before, found here by
 * name. The map holds every scenery and battle part, switched off. Around it come edge triggers
 * past each side of the view, the plane with its skeleton and laser, an inactive ally and the
 * GamePlay screen. When Constants.currentLevel is 1, the scripted tutorial is added, its overlays
 * calling the screen's methods and part of them hanging under the screen's RightCanvas.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// H: the battle. The map with every scenery (MapControll turns on the one of the level), both
        /// wave managers and path lists, the data loader, the plane, the screen's edges, and, in level 1
        /// (the scripted first battle), the tutorial's overlays.
        /// </summary>
        private static void BuildBattleMap()
        {
            // An object named Main Camera must already exist, as BuildBattle makes it before
            // calling this. An orthographic size of 4 shows 8 units from top to bottom.
            var cameraObject = GameObject.Find("Main Camera");
            cameraObject.GetComponent<Camera>().orthographicSize = 4;

            new GameObject("LoadJson").AddComponent<LoadJson>();

            var map = new GameObject("Map").AddComponent<MapControll>();
            // Part defaults to an inactive child of the map, so every scenery and manager below
            // starts switched off unless it passes true.
            GameObject Part(string name, bool active = false, Transform parent = null)
            {
                var go = new GameObject(name);
                go.transform.SetParent(parent ?? map.transform);
                go.SetActive(active);
                return go;
            }
            GameObject Scenery(string name)
            {
                var go = Part(name);
                go.AddComponent<MeshRenderer>();
                go.AddComponent<QuadControl>().speed = 0.05f;
                return go;
            }
            map.machine = Scenery("Machine");
            map.darkSky = Scenery("DarkSky");
            map.jungle = Scenery("Jungle");
            map.volcano = Scenery("Volcano");
            map.meadow = Scenery("Meadow");
            // These two are built active under the inactive meadow, so they show as soon as the
            // meadow is turned on.
            map.meadowSup1 = Part("MeadowSup1", true, map.meadow.transform);
            map.meadowSup2 = Part("MeadowSup2", true, map.meadow.transform);
            map.desert = Scenery("Desert");
            map.galaxy = Scenery("Galaxy");
            map.sea = Scenery("Sea");
            map.rainEffect = Part("RainEffect");
            map.rainEffect2 = Part("RainEffect2");
            map.waveManager = Part("WaveManager");
            // The two wave managers sit on separate inactive objects, so each can be switched on
            // alone.
            map.waveManager.AddComponent<WaveManager>();
            map.waveManagerNew = Part("WaveManagerNew");
            map.waveManagerNew.AddComponent<WaveManager>();
            map.pathList = Part("PathList");
            map.pathListNew = Part("PathListNew");
            Part("StarCollect").AddComponent<StarCollect>().cameraObject = cameraObject;

            // The screen is 4.5 x 8 units: projectiles and items that reach a strip beyond an edge
            // are switched off.
            foreach (var (name, x, y, w, h) in new[] { ("Top", 0f, 5f, 8f, 2f), ("Bottom", 0f, -5f, 8f, 2f),
                ("Left", -3.25f, 0f, 2f, 12f), ("Right", 3.25f, 0f, 2f, 12f) })
            {
                // Each edge is a trigger strip 2 units deep just past the view. Top, at y = 5 with
                // height 2, covers y = 4 to 6 and begins where the 8-unit view ends at y = 4.
                // Left, at x = -3.25 with width 2, covers -4.25 to -2.25 and begins at the
                // 4.5-unit view's edge at -2.25.
                var edge = new GameObject("Boundary" + name);
                edge.transform.position = new Vector3(x, y, 0);
                var box = edge.AddComponent<BoxCollider2D>();
                box.size = new Vector2(w, h);
                box.isTrigger = true;
                edge.AddComponent<BoundaryControll>();
            }

            // The plane's controller wakes first: SpineCharacter's Awake uses it.
            var plane = new GameObject("MyPlane");
            plane.transform.position = new Vector3(0, -3, 0);
            plane.AddComponent<MyPlaneController>();
            var skeleton = new GameObject("Skeleton");
            skeleton.transform.SetParent(plane.transform);
            skeleton.AddComponent<SkeletonAnimation>().AnimationName = "idle";
            skeleton.AddComponent<CircleCollider2D>();
            var laser = new GameObject("LaserPlane9");
            laser.transform.SetParent(skeleton.transform);
            laser.transform.localScale = new Vector3(0.5f, 0.75f, 1f);
            var spine = skeleton.AddComponent<SpineCharacter>();
            spine.level1Anim = "level1";
            spine.level2Anim = "level2";
            // SpineCharacter gets the laser's transform, a child of the skeleton scaled to half
            // width and three-quarter height.
            spine.laserPlane9 = laser.transform;
            var ally = new GameObject("AISupport");
            ally.AddComponent<AISupportController>();
            // The ally starts hidden; in level 1 the tutorial holds it as aiSupport.
            ally.SetActive(false);

            var screen = new GameObject("GamePlay").AddComponent<GamePlayEventListener>();
            screen.RightCanvas = Part("RightCanvas", true, screen.transform);
            // The skip button is active only in level 1, the same check made below. In any other
            // level it is built hidden and gets no listener.
            screen.btnSkipTutorial = Part("BtnSkipTutorial", (int)Constants.currentLevel == 1, screen.transform).AddComponent<Button>();
            screen.winPopup = Part("WinPopup", false, screen.transform);
            screen.losePopup = Part("LosePopup", false, screen.transform);

            if ((int)Constants.currentLevel == 1)
            {
                BuildTutorial(screen, ally);
            }
        }

        /// <summary>
        /// The scripted first battle's manager and overlays, all hidden until their stage. A tap on a
        /// pause's overlay resumes, and the skip button ends the tutorial; the win's overlay is not under
        /// GroupPopup, which the win hides.
        /// </summary>
        private static void BuildTutorial(GamePlayEventListener screen, GameObject ally)
        {
            var tutorial = new GameObject("Tutorial").AddComponent<TutorialManager>();
            // This Part needs a parent and, like the map's, leaves the object inactive unless told
            // otherwise.
            GameObject Part(string name, Transform parent, bool active = false)
            {
                var go = new GameObject(name);
                go.transform.SetParent(parent);
                go.SetActive(active);
                return go;
            }
            var groupHand = Part("GroupHand", tutorial.transform, true);
            var groupPopup = Part("GroupPopup", tutorial.transform, true);
            tutorial.groupHand = groupHand;
            tutorial.groupPopup = groupPopup;
            tutorial.hand = new[] { Part("Hand0", groupHand.transform), Part("Hand1", groupHand.transform) };
            // Six overlays, but only the first five go under GroupPopup with a Button. index
            // copies i on each pass so each lambda passes its own value, 0 to 4; the shared loop
            // variable would read 5 once the loop had ended.
            tutorial.bgBlack = new GameObject[6];
            for (int i = 0; i < 5; i++)
            {
                int index = i;
                tutorial.bgBlack[i] = Part("BgBlack" + i, groupPopup.transform);
                tutorial.bgBlack[i].AddComponent<Button>().onClick.AddListener(() => screen.ClickBgBlack(index));
            }
            tutorial.bgBlack[5] = Part("BgBlack5", tutorial.transform);
            screen.btnSkipTutorial.onClick.AddListener(screen.ClickSkipTutorial);
            tutorial.effGood = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                tutorial.effGood[i] = Part("EffGood" + i, tutorial.transform);
                tutorial.effGood[i].AddComponent<SpineTextEff>();
            }
            tutorial.goldWave = Part("GoldWave", tutorial.transform);
            tutorial.support = Part("Support", tutorial.transform);
            tutorial.shield = Part("Shield", tutorial.transform);
            tutorial.aiSupport = ally;
            // PanelRight hangs hidden under the GamePlay screen's RightCanvas, while its three
            // buttons are active inside it.
            tutorial.panelRight = Part("PanelRight", screen.RightCanvas.transform);
            tutorial.buttonRocket = Part("ButtonRocket", tutorial.panelRight.transform, true);
            tutorial.buttonSupport = Part("ButtonSupport", tutorial.panelRight.transform, true);
            tutorial.buttonShield = Part("ButtonShield", tutorial.panelRight.transform, true);
        }
    }
}
