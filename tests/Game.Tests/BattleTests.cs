/*
 * Loads the Battle scene at chosen levels and checks, frame by frame, which scenery and rain
 * effects are on, how the wave manager spawns and advances waves, how the first level's tutorial
 * stops and resumes time, which projectiles are switched off outside the screen, and the plane's
 * skin and camera effects. LoadBattle sets Constants.currentLevel before loading, so the level is
 * in place when the scene starts. Most tests then Step once or twice, so the scene's start-up has
 * run before anything is asserted.
 */
using System.Linq;
using ALLATRO.Sdk.SecurityHelper;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class BattleTests : TestEngine
    {
        /// <summary>
        /// Stores the level, loads the scene and returns the map singleton of the new scene.
        /// </summary>
        private static MapControll LoadBattle(int level)
        {
            Constants.currentLevel = (LEVEL)level;
            EngineLoop.LoadScene("Battle");
            return MapControll.instance;
        }

        /// <summary>
        /// The position in this array is the level band number used by the scenery test: 0 is
        /// meadow and 7 is sea.
        /// </summary>
        private static GameObject[] Sceneries(MapControll m) =>
            new[] { m.meadow, m.volcano, m.jungle, m.darkSky, m.machine, m.desert, m.galaxy, m.sea };

        [Fact]
        public void LevelBandsPickOneSceneryAndRainOnlyWhereItFalls()
        {
            // A fixed seed keeps the rain count the same from run to run.
            Random.InitState(7);
            int rainy = 0;
            // Two rounds over levels 1 to 60 make 120 loads. Rain can appear only on levels 2–8,
            // 9–16, 17–23 and 54–60, which is 29 levels, or 58 loads.
            for (int round = 0; round < 2; round++)
                for (int level = 1; level <= 60; level++)
                {
                    var map = LoadBattle(level);
                    // The band is the index of the first upper bound at or above the level. Level
                    // 9 gives 1 (volcano), level 23 gives 2 (jungle) and level 54 gives 7 (sea).
                    int band = level == 1 ? 0 : new[] { 8, 16, 23, 30, 38, 45, 53, 60 }.ToList().FindIndex(top => level <= top);
                    // Exactly one scenery is active, and it is the one for the band.
                    Assert.Equal(new[] { Sceneries(map)[band] }, Sceneries(map).Where(s => s.activeSelf));
                    // meadowSup1 is on for every level except 1.
                    Assert.Equal(level > 1, map.meadowSup1.activeSelf);
                    // rainEffect may appear only in the meadow, jungle and sea bands, and never on
                    // level 1. rainEffect2 may appear only in the volcano band.
                    bool rainBand = band == 0 || band == 2 || band == 7;
                    Assert.True(level > 1 && rainBand || !map.rainEffect.activeSelf);
                    Assert.True(band == 1 || !map.rainEffect2.activeSelf);
                    if (map.rainEffect.activeSelf || map.rainEffect2.activeSelf) rainy++;
                }
            Assert.InRange(rainy, 15, 43); // about half of the 58 loads in rainy bands
        }

        [Fact]
        public void MapLoadsTheLevelAndWaveManagerRunsItsWaves()
        {
            // Level 5 uses the new wave manager and path list, and the old pair stays off.
            var map = LoadBattle(5);
            EngineLoop.Step();
            Assert.True(map.waveManagerNew.activeSelf && map.pathListNew.activeSelf);
            Assert.False(map.waveManager.activeSelf || map.pathList.activeSelf);
            var waves = WaveManager.instance;
            Assert.Same(map.waveManagerNew.GetComponent<WaveManager>(), waves);
            EngineLoop.Step();
            // Skip(1) drops the manager's own transform, which GetComponentsInChildren returns
            // first. The first wave is four Drones.
            var first = waves.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.gameObject).ToArray();
            Assert.Equal(new[] { "Drone", "Drone", "Drone", "Drone" }, first.Select(e => e.name));
            Assert.Equal(0, waves.numberWave);

            // Switching off every enemy of wave 0 ends it, and the next frame moves to wave 1.
            foreach (var enemy in first) enemy.SetActive(false);
            EngineLoop.Step();
            Assert.Equal(1, waves.numberWave);
            // Wave 1 lasts past 9.8 s, and wave 2 has begun by 10.2 s.
            EngineLoop.Run(9.8f);
            Assert.Equal(1, waves.numberWave);
            EngineLoop.Run(0.4f);
            Assert.Equal(2, waves.numberWave);
            Assert.True(EngineLoop.RunUntil(() => waves.numberWave == 5, 60));
            // childCount also counts inactive children, so the four switched-off drones stay in
            // the tally: 4 + 3 + 3 + 4 + 3 = 17 for waves 0 to 4.
            Assert.Equal(4 + 3 + 3 + 4 + 3, waves.transform.childCount);

            // Level 20 uses jungle scenery with the old wave manager and path list. Its level data
            // holds 6 waves, and the manager has 4 children after two frames.
            map = LoadBattle(20);
            EngineLoop.Step();
            EngineLoop.Step();
            Assert.True(map.jungle.activeSelf && map.waveManager.activeSelf && map.pathList.activeSelf);
            Assert.False(map.waveManagerNew.activeSelf);
            Assert.Same(map.waveManager.GetComponent<WaveManager>(), WaveManager.instance);
            Assert.Equal(6, LoadJson.instance.levelData.waves.Count);
            Assert.Equal(4, WaveManager.instance.transform.childCount);
        }

        [Fact]
        public void FirstBattlePausesAtItsStagesTapsResumeItAndTheLastOrTheSkipWins()
        {
            // Cleared so that the final check sees the win set by this run.
            Constants.won = false;
            LoadBattle(1);
            EngineLoop.Step();
            var tutorial = TutorialManager.instance;
            var plane = MyPlaneController.instance;
            var waves = WaveManager.instance;
            // Invokes the named button and steps a frame, so its handler's effects are visible.
            void Tap(string name)
            {
                GameObject.Find(name).GetComponent<Button>().onClick.Invoke();
                EngineLoop.Step();
            }
            // Taps the black overlay of one stage. Time must run again, the pause flag must be
            // cleared, and that overlay and every hand must be hidden.
            void Resume(int overlay)
            {
                Tap("BgBlack" + overlay);
                Assert.True(Time.timeScale == 1 && !Constants.isTutorialPause);
                Assert.False(tutorial.bgBlack[overlay].activeSelf || tutorial.hand.Any(h => h.activeSelf));
            }
            Assert.True(tutorial.goldWave.activeSelf);
            // Loading level 1 already stores DoneTutorial as 1.
            Assert.Equal(1, PlayerPrefs.GetInt("DoneTutorial", 0));

            // Stage 1 stops time at 3.6 s. Ten more seconds at timeScale 0 spawn no wave.
            EngineLoop.Run(3.6f);
            Assert.True(Time.timeScale == 0 && Constants.isTutorialPause);
            Assert.True(tutorial.hand[0].activeSelf && tutorial.bgBlack[0].activeSelf);
            EngineLoop.Run(10);
            Assert.Equal(0, waves.numberWave);

            Resume(0);
            Assert.True(EngineLoop.RunUntil(() => waves.numberWave == 1));
            EngineLoop.Step();
            Assert.True(tutorial.effGood[0].activeSelf);
            // About 17.6 s after wave 1 appears, stage 2 stops time with the AI support shown. The
            // plane has reached level 4.
            EngineLoop.Run(17.6f);
            Assert.Equal(0, Time.timeScale);
            Assert.True(tutorial.aiSupport.activeSelf && tutorial.bgBlack[1].activeSelf);
            Assert.Equal(4, plane.level);

            Resume(1);
            // After wave 4 starts, stage 3 stops time 3.1 s later, with the support and shield
            // buttons still hidden.
            Assert.True(EngineLoop.RunUntil(() => waves.numberWave == 4, 20));
            EngineLoop.Step();
            Assert.True(tutorial.effGood[1].activeSelf);
            EngineLoop.Run(3.1f);
            Assert.Equal(0, Time.timeScale);
            Assert.True(tutorial.panelRight.activeSelf && tutorial.hand[1].activeSelf && tutorial.bgBlack[2].activeSelf);
            Assert.False(tutorial.buttonSupport.activeSelf || tutorial.buttonShield.activeSelf);

            // Resumed while wave 4 still runs, stage 3 does not start again.
            Resume(2);
            Assert.Equal(4, waves.numberWave);
            // Time keeps running after the resume, because stage 3 is not started again.
            EngineLoop.Run(3.1f);
            Assert.Equal(1, Time.timeScale);
            // Firing is forced on, so the test can see it being switched off when wave 9 begins.
            plane.isFire = plane.fireRocket = true;
            Assert.True(EngineLoop.RunUntil(() => waves.numberWave == 9, 60));
            EngineLoop.Step();
            Assert.False(plane.isFire || plane.fireRocket || AISupportController.instance.isAttack);
            // Stage 4 stops time about 5 s after wave 9 starts. The plane is at level 8.
            EngineLoop.Run(5.1f);
            Assert.Equal(0, Time.timeScale);
            Assert.True(tutorial.buttonSupport.activeSelf && tutorial.bgBlack[4].activeSelf);
            Assert.Equal(8, plane.level);

            // The last resume hides the popups, the right canvas and the skip button, turns firing
            // back on and shows overlay 5. Firing stops within 4.1 s, and the win is set within
            // one more second.
            Resume(4);
            Assert.False(tutorial.groupPopup.activeSelf || tutorial.groupHand.activeSelf);
            Assert.False(GamePlayEventListener.instance.RightCanvas.activeSelf || GamePlayEventListener.instance.btnSkipTutorial.gameObject.activeSelf);
            Assert.True(plane.isFire && tutorial.bgBlack[5].activeInHierarchy);
            EngineLoop.Run(4.1f);
            Assert.False(plane.isFire);
            Assert.False(Constants.won);
            EngineLoop.Run(1);
            Assert.True(Constants.won);

            // The skip button, here before stage 2 has started, wins too, and no later stage pauses the game.
            Constants.won = false;
            LoadBattle(1);
            EngineLoop.Step();
            // As before, stage 1 stops time at 3.6 s. Its overlay is tapped before the skip, so
            // time is already running when the skip is pressed.
            EngineLoop.Run(3.6f);
            Tap("BgBlack0");
            Tap("BtnSkipTutorial");
            Assert.True(Time.timeScale == 1 && TutorialManager.instance.bgBlack[5].activeInHierarchy);
            EngineLoop.Run(30);
            Assert.True(Constants.won && Time.timeScale == 1);
        }

        [Fact]
        public void ProjectilesLeavingTheScreenAreSwitchedOffAndGoldOnlyOutsideLevelOne()
        {
            // Levels 1 and 5 run the same checks, and only the gold result differs between them.
            foreach (int level in new[] { 1, 5 })
            {
                LoadBattle(level);
                EngineLoop.Step();
                // Builds an object tagged with the given tag and gives it a 2D circle collider of
                // radius 0.1.
                GameObject Shot(string tag)
                {
                    var go = new GameObject(tag) { tag = tag };
                    go.AddComponent<CircleCollider2D>().radius = 0.1f;
                    return go;
                }
                var shots = new[] { ListTag.TAG_DANTA, ListTag.TAG_DANTA2, ListTag.TAG_DAN5, ListTag.TAG_DANDICH, ListTag.TAG_DANDICH2 }.Select(Shot).ToArray();
                var gold = Shot(ListTag.TAG_ITEMGOLD);
                var other = Shot("Untagged");
                // After one frame at the origin, every shot and the gold piece are still active.
                EngineLoop.Step();
                Assert.All(shots.Append(gold), s => Assert.True(s.activeSelf));

                // y = ±4.5 and x = ±2.5 count as outside the screen. The untagged object sits
                // where the gold is and must stay active.
                shots[0].transform.position = new Vector3(0, 4.5f, 0);
                shots[3].transform.position = new Vector3(0, -4.5f, 0);
                shots[4].transform.position = new Vector3(2.5f, 1, 0);
                shots[1].transform.position = shots[2].transform.position = gold.transform.position = other.transform.position = new Vector3(-2.5f, 0, 0);
                EngineLoop.Step();
                Assert.All(shots, s => Assert.False(s.activeSelf));
                // Gold outside the screen is switched off at level 5 but kept at level 1.
                Assert.Equal(level == 1, gold.activeSelf);
                Assert.True(other.activeSelf);
            }
        }

        [Fact]
        public void PlaneSkinScrollingSceneryTextEffectAndStarZoom()
        {
            // Plane 9 is selected while level 5 is stored at index 8. The battle plane reads level
            // 5, uses the skin's collider, plays "level2" and has a laser scale of 0.8.
            Constants.currentPlane = new SecuredInt(9);
            Constants.SetLevelPlane(8, 5);
            var map = LoadBattle(5);
            EngineLoop.Step();
            var skin = MyPlaneController.instance.GetComponentInChildren<SkeletonAnimation>();
            var laser = MyPlaneController.instance.GetComponentInChildren<SpineCharacter>().laserPlane9;
            Assert.Equal(5, MyPlaneController.instance.level);
            Assert.Same(skin.GetComponent<CircleCollider2D>(), MyPlaneController.instance.colliderPlayer);
            Assert.Equal("level2", skin.AnimationName);
            Assert.Equal(0.8f, laser.localScale.x);

            var material = map.meadow.GetComponent<Renderer>().sharedMaterial;
            EngineLoop.Run(1);
            // Over one second the meadow texture's y offset grows by 0.04 to 0.06.
            float offset = material.GetTextureOffset("_MainTex").y;
            EngineLoop.Run(1);
            Assert.InRange(material.GetTextureOffset("_MainTex").y - offset, 0.04f, 0.06f);

            var camera = Camera.main;
            // Switching on a star collect sets the camera size to 3.9 at once, and it is back at 4
            // by 0.3 s.
            map.GetComponentsInChildren<StarCollect>(true)[0].gameObject.SetActive(true);
            Assert.Equal(3.9f, camera.orthographicSize);
            EngineLoop.Run(0.3f);
            Assert.Equal(4f, camera.orthographicSize);

            // At plane level 2 the skin is still "level2", but the laser scale is 0.5.
            Constants.SetLevelPlane(8, 2);
            LoadBattle(1);
            EngineLoop.Step();
            skin = MyPlaneController.instance.GetComponentInChildren<SkeletonAnimation>();
            Assert.Equal("level2", skin.AnimationName);
            Assert.Equal(0.5f, MyPlaneController.instance.GetComponentInChildren<SpineCharacter>().laserPlane9.localScale.x);
            var text = TutorialManager.instance.effGood[2].GetComponent<SpineTextEff>();
            // SetInfo places the text at the given point and shows it. It is still visible at 1.3
            // s and hidden by 1.5 s.
            text.SetInfo(new Vector3(1, 2, 0));
            Assert.True(text.gameObject.activeSelf);
            Assert.Equal(new Vector3(1, 2, 0), text.transform.position);
            EngineLoop.Run(1.3f);
            Assert.True(text.gameObject.activeSelf);
            EngineLoop.Run(0.2f);
            Assert.False(text.gameObject.activeSelf);
        }
    }
}
