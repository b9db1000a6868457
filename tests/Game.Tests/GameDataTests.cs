/*
 * Checks the balance data read when the Lobby loads, which covers twelve planes and three upgrade
 * items, and the LoadJsonUpgrade lookups that answer for Constants.currentPlane. It also checks
 * that saved player values survive Restart. LoadLobby steps one frame before returning the loader,
 * so the data is filled in by then. One test moves Plane5.json aside and puts it back in finally,
 * so later tests still find the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ALLATRO.Sdk.SecurityHelper;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameDataTests : TestEngine
    {
        private static LoadJsonUpgrade LoadLobby()
        {
            EngineLoop.LoadScene("Lobby");
            EngineLoop.Step();
            return LoadJsonUpgrade.instance;
        }

        [Fact]
        public void LobbyLoadsTheBalanceDataOfTwelvePlanesAndThreeItems()
        {
            var data = LoadLobby();

            Assert.True(Constants.isLoadData);
            var planes = new[] { data.plane1, data.plane2, data.plane3, data.plane4, data.plane5, data.plane6,
                data.plane7, data.plane8, data.plane9, data.plane10, data.plane11, data.plane12 };
            // The name, cost and detail lists follow the plane order 1 to 12, and all twelve names
            // differ.
            Assert.Equal(Array.ConvertAll(planes, p => p.name), data.namePlane.ToArray());
            Assert.Equal(Array.ConvertAll(planes, p => p.cost), data.cost.ToArray());
            Assert.Equal(Array.ConvertAll(planes, p => p.detail), data.detail.ToArray());
            Assert.Equal(12, new HashSet<string>(data.namePlane).Count);

            // With plane 6 selected, the per-level lookups count levels from 1: level 8 reads
            // upgrade[7] and level 5 reads upgrade[4].
            Constants.currentPlane = new SecuredInt(6);
            Assert.Equal(8, data.NumberUpgradePlane(6));
            Assert.Equal(5, data.GetRankContent().Count);
            Assert.Same(data.plane6.rank, data.GetRankContent());
            Assert.Equal(data.plane6.rank[2].cardRequire, data.GetCardRequireByPlane(2));
            Assert.Equal(data.plane6.upgrade[7].energy, data.GetEnergyPlaneByLevel(8));
            Assert.Equal(data.plane6.upgrade[4].defend, data.GetDefendPlaneByLevel(5));
            Assert.True(data.GetAttackPlaneByLevel(8) > data.GetAttackPlaneByLevel(1));
            // The stage list equals plane 6's list but is a different object, whereas
            // GetRankContent returns the same list.
            Assert.Equal(data.plane6.stageFindCard, data.GetListStageFindCard());
            Assert.NotSame(data.plane6.stageFindCard, data.GetListStageFindCard());
            Assert.NotEmpty(Constants.dailyMissionTempList);
            Assert.NotEmpty(Constants.dailyMissionRewardTempList);

            var items = LoadJsonUpgradeItem.instance;
            Assert.NotEmpty(items.upgradeMissile.upgrade);
            Assert.NotEmpty(items.upgradeShield.upgrade);
            Assert.NotEmpty(items.upgradeSupport.upgrade);
        }

        [Fact]
        public void MissingPlaneFileLeavesThatPlaneEmptyAndIsLogged()
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", "Json", "Plane", "Plane5.json");
            var logged = new List<string>();
            Application.LogCallback log = (text, stack, type) => logged.Add(text);
            // The file is moved before the log handler is added, and finally undoes the two steps
            // in reverse order.
            File.Move(file, file + ".away");
            Application.logMessageReceived += log;
            try
            {
                var data = LoadLobby();

                // Plane 5's upgrade list stays null, and namePlane has only 11 entries, so plane
                // 6's name moves to index 4. A NullReferenceException is logged, yet loading still
                // reports done.
                Assert.Null(data.plane5.upgrade);
                Assert.Equal(11, data.namePlane.Count);
                Assert.Equal(data.plane6.name, data.namePlane[4]);
                Assert.Contains(logged, text => text.Contains("NullReferenceException"));
                Assert.True(Constants.isLoadData);
            }
            finally
            {
                Application.logMessageReceived -= log;
                File.Move(file + ".away", file);
            }
        }

        [Fact]
        public void PlayerStateSurvivesARestart()
        {
            // Fresh state: plane 0 unlocked, plane 1 locked, level 1 and 100 energy.
            Assert.Equal(1, Constants.GetLockPlane(0));
            Assert.Equal(0, Constants.GetLockPlane(1));
            Assert.Equal(1, Constants.GetLevelPlane(1));
            Assert.Equal(100, Constants.energyToPlay.Value);

            // Each Save follows its Add, so the last values match the getters.
            Constants.AddCoin(250);
            Constants.SaveCoin();
            Constants.AddCrystal(7);
            Constants.SaveCrystal();
            Constants.AddEnergy(-40);
            Constants.SaveEnergy();
            Assert.Equal(Constants.lastCoin.Value, Constants.GetGold());
            Assert.Equal(Constants.lastCrystal.Value, Constants.GetCrystal());
            Assert.Equal(Constants.energyToPlay.Value, Constants.GetEnergy());
            Constants.SetLockPlane(4, 1);
            Constants.SetLevelPlane(4, 5);
            Constants.SetLevelRankPlane(4, 2);
            Constants.SetCardCollectPlane(4, 17);
            // This coin is added after SaveCoin and is not saved, so the restarted game has 250
            // coins. Energy is 100 − 40 = 60.
            Constants.AddCoin(1);
            Restart();

            Assert.Equal(250, Constants.lastCoin.Value);
            Assert.Equal(7, Constants.lastCrystal.Value);
            Assert.Equal(60, Constants.energyToPlay.Value);
            Assert.Equal(new[] { 1, 5, 2, 17 }, new[] { Constants.GetLockPlane(4), Constants.GetLevelPlane(4),
                Constants.GetLevelRankPlane(4), Constants.GetCardCollectPlane(4) });
        }

        [Fact]
        public void LevelsCountFromOneAndAPlaneOutOfRangeAnswersZero()
        {
            var data = LoadLobby();

            // With plane 2 selected, level 1 reads upgrade[0] and level 3 reads upgrade[2]. Levels
            // 0 and 9 throw ArgumentOutOfRangeException.
            Constants.currentPlane = new SecuredInt(2);
            Assert.Equal(data.plane2.upgrade[0].attack, data.GetAttackPlaneByLevel(1));
            Assert.Equal(data.plane2.upgrade[2].attack, data.GetAttackPlaneByLevel(3));
            Assert.Throws<ArgumentOutOfRangeException>(() => data.GetEnergyPlaneByLevel(0));
            Assert.Throws<ArgumentOutOfRangeException>(() => data.GetDefendPlaneByLevel(9));

            // Plane 13 is out of range, so every lookup answers 0 or an empty list.
            // NumberUpgradePlane also answers 0 for arguments 0 and 13.
            Constants.currentPlane = new SecuredInt(13);
            Assert.Equal(0, data.NumberUpgradePlane(0));
            Assert.Equal(0, data.NumberUpgradePlane(13));
            Assert.Equal(0, data.GetCardRequireByPlane(1));
            Assert.Equal(0, data.GetEnergyPlaneByLevel(1));
            Assert.Equal(0, data.GetAttackPlaneByLevel(1));
            Assert.Equal(0, data.GetDefendPlaneByLevel(1));
            Assert.Empty(data.GetRankContent());
            Assert.Empty(data.GetListStageFindCard());
        }
    }
}
