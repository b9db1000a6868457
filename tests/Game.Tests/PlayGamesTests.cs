/*
 * Checks the Play Games manager against the test Social layer: sign-in when the Lobby loads,
 * achievement and leaderboard reports, and saved games. State joins every value that Constants
 * holds for the saved game into one comma-separated string. The round trip compares that string
 * before SaveGame on one device and after LoadGame on a new one. PlayGameServiceManager.Instance
 * is shared by both tests.
 */
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PlayGamesTests : GameStart
    {
        private static PlayGameServiceManager PlayGames => PlayGameServiceManager.Instance;

        [Fact]
        public void SignsInReportsAchievementsAndScoresAndListsSavedGames()
        {
            // Cleared so the key and score checks count only this test's reports.
            Social.achievements.Clear();
            Social.scores.Clear();
            Load("Lobby");
            Assert.True(Social.localUser.authenticated);

            var reported = new List<bool>();
            // Ids 1 to 15 are each reported with 100. Each callback appends its success flag, so
            // all 15 must be true.
            for (int id = 1; id <= 15; id++) PlayGames.UpdateAchievement(id, 100, reported.Add);
            Assert.Equal(Enumerable.Repeat(true, 15), reported);
            // Keys are sorted by the number after the 20-character prefix, so id 10 comes after 9
            // rather than after 1.
            Assert.Equal(Enumerable.Range(1, 15).Select(id => "YOUR_ACHIEVEMENT_ID_" + id), Social.achievements.Keys.OrderBy(k => int.Parse(k.Substring(20))));
            PlayGames.SaveHighScore(4321);
            Assert.Equal(4321, Social.scores["YOUR_LEADERBOARD_ID"]);

            PlayGames.SaveGame();
            List<ISavedGameMetadata> games = null;
            PlayGames.GetAllSavedGames((status, list) => games = list);
            Assert.Contains(games, game => game.Filename == "MySaveGame");
            // A save leaves LoadSaveGame at 1 in PlayerPrefs.
            Assert.Equal(1, PlayerPrefs.GetInt("LoadSaveGame"));

            // Each save adds a minute to the whole played time, past the hour too.
            var played = games.Single(game => game.Filename == "MySaveGame").TotalTimePlayed;
            for (int i = 0; i < 60; i++) PlayGames.SaveGame();
            PlayGames.GetAllSavedGames((status, list) => games = list);
            Assert.Equal(played + System.TimeSpan.FromMinutes(60), games.Single(game => game.Filename == "MySaveGame").TotalTimePlayed);
        }

        /// <summary>Every value that the saved game holds.</summary>
        private static string State() => string.Join(",", new[]
        {
            Constants.GetRocket(), Constants.GetShield(), Constants.GetSupport(), Constants.GetLevelCompleted(),
            Constants.GetTotalHighScore(), Constants.GetGold(), Constants.GetEnergy(), Constants.GetCrystal(),
            Constants.lastCoin.Value, Constants.energyToPlay.Value, Constants.lastCrystal.Value,
            Constants.GetLevelMissile(), Constants.GetLevelSupport(), Constants.GetLevelShield()
        }.Concat(Enumerable.Range(0, 10).SelectMany(i => new[] { Constants.GetLevelPlane(i), Constants.GetLockPlane(i) }))
         .Concat(Enumerable.Range(0, 60).SelectMany(i => new[] { Constants.GetHighScore(i), Constants.GetLevelStar(i) })));

        [Fact]
        public void SavedGameRoundTripsThePlayersStateToAnotherDevice()
        {
            Load("Lobby");
            Constants.SetRocket(3);
            Constants.SetShield(4);
            Constants.SetSupport(5);
            Constants.SetLevelCompleted(12);
            Constants.SetTotalHighScore(98765);
            Constants.AddCoin(4321);
            Constants.SaveCoin();
            Constants.AddCrystal(55);
            Constants.SaveCrystal();
            Constants.energyToPlay.Value = 77;
            Constants.SaveEnergy();
            Constants.SetLevelMissile(2);
            Constants.SetLevelSupport(3);
            Constants.SetLevelShield(4);
            for (int i = 0; i < 10; i++)
            {
                // Plane levels cycle 1 to 8 and locks alternate 0 and 1; plane 9, for example,
                // gets level 1 + 9 % 8 = 2 and lock 1.
                Constants.SetLevelPlane(i, 1 + i % 8);
                Constants.SetLockPlane(i, i % 2);
            }
            for (int i = 0; i < 60; i++)
            {
                // High scores run 0, 100, up to 5900 and stars cycle 0 to 3, so most slots differ
                // from a fresh device.
                Constants.SetHighScore(i, 100 * i);
                Constants.SetLevelStar(i, i % 4);
            }
            string saved = State();
            PlayGames.SaveGame();

            NewDevice();
            Load("Lobby");
            // The inequality shows the new device starts without the saved values, so the later
            // equality can come only from LoadGame.
            Assert.NotEqual(saved, State());
            var loaded = new List<SavedGameRequestStatus>();
            // Exactly one status must arrive, and it must be Success.
            PlayGames.LoadGame(loaded.Add);
            Assert.Equal(new[] { SavedGameRequestStatus.Success }, loaded);
            Assert.Equal(saved, State());
        }
    }
}
