/*
 * Tests the SDK's authentication and cloud player-data managers in the SdkTest scene against the
 * test game server, and its token, snapshot, resolver and callback classes directly. Listen turns
 * every success and failure listener into a tagged string in results, carrying the code and the
 * user id or level_max, and each step checks the next tag. SignIn parses the user id back out of
 * its tag. Devices are modelled with StartDevice on a save folder. OnDevice runs, in order, the
 * restart, Listen, a sign-in with isRefresh false and Initialize, which the cloud save tests rely
 * on.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ALLATRO.Sdk.Services.Authentication;
using ALLATRO.Sdk.Services.Interfaces;
using ALLATRO.Sdk.Services.Manager;
using ALLATRO.Sdk.Services.PlayerData;
using BestHTTP;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SdkCoreTests : TestEngine
    {
        private readonly List<string> results = new List<string>();

        private static IAuthenticationManager Auth => SdkManager.Instance.AuthenticationManager;
        private static IPlayerDataManager PlayerData => SdkManager.Instance.PlayerDataManager;

        public SdkCoreTests()
        {
            EngineLoop.LoadScene("SdkTest");
            EngineLoop.Step();
            Listen();
        }

        /// <summary>Every listener writes what it got into results.</summary>
        private void Listen()
        {
            // Sign-in and link failures record the code and message, while the link-code failure
            // listeners record only the code; tests match the latter by prefix.
            Auth.RegisterAuthenticationListener((token, user) => results.Add("signed in " + user), (code, message) => results.Add("sign-in failed " + code + " " + message));
            Auth.RegisterLinkAccountListener(() => results.Add("linked"), (code, message) => results.Add("link failed " + code + " " + message));
            Auth.RegisterAccountLinkCodeListener(code => results.Add("code " + code), (code, message) => results.Add("code failed " + code),
                (token, user) => results.Add("signed in by code " + user), (code, message) => results.Add("code sign-in failed " + code));
            PlayerData.RegisterListener((code, data) => results.Add("loaded " + code + " " + Level(data)), code => results.Add("saved " + code),
                (local, remote) => results.Add("conflict " + Level(local) + " " + Level(remote)));
        }

        /// <summary>
        /// Reads level_max from the serialized data, or "null" when there is none, so "loaded 1
        /// null" means code 1 with no data.
        /// </summary>
        private static string Level(object data) => data == null ? "null" : JObject.FromObject(data)["level_max"]?.ToString();

        private long SignIn(string key, bool isRefresh = true)
        {
            Auth.AuthenticateAccount(AuthenticationProvider.GOOGLE, key, isRefresh);
            string answer = Next(results);
            Assert.StartsWith("signed in ", answer);
            // The user id is whatever follows "signed in ": "signed in 42" gives 42. A failure tag
            // fails the StartsWith check first.
            return long.Parse(answer.Substring("signed in ".Length));
        }

        /// <summary>
        /// 32 hex digits without dashes. Each call gives a new provider key and so a new account
        /// unless linked.
        /// </summary>
        private static string Key() => Guid.NewGuid().ToString("N");

        /// <summary>Starts the app on that device's save folder, signed in with the key, cloud save started.</summary>
        private void OnDevice(string saveFolder, string key)
        {
            StartDevice(saveFolder, "SdkTest");
            Listen();
            SignIn(key, false);
            PlayerData.Initialize();
        }

        [Fact]
        public void SignInCachesTheTokenAndReusesIt()
        {
            long user = SignIn(Key());
            Assert.True(user > 0);
            Assert.Equal(user, Auth.GetCachedUserId());
            Assert.Equal(Auth.GetCachedAccessToken(), PlayerPrefs.GetString(AuthenticationConstants.CACHED_ACCESS_TOKEN));

            string key = PlayerPrefs.GetString(AuthenticationConstants.CACHED_PROVIDER_KEY);
            // The cached key with isRefresh false must produce exactly one tag, for the same user.
            Auth.AuthenticateAccount(AuthenticationProvider.GOOGLE, key, false);
            Assert.Equal("signed in " + user, Assert.Single(results));
            results.Clear();

            // An empty key fails with a code whose first digit is 2.
            Auth.AuthenticateAccount(AuthenticationProvider.GOOGLE, "");
            Assert.StartsWith("sign-in failed 2", Next(results));
        }

        [Fact]
        public void LinkedKeySignsInAsTheSameUser()
        {
            // Linking before any sign-in fails with 400 and the server's message.
            Auth.LinkAccount(AuthenticationProvider.GOOGLE, Key());
            Assert.Equal("link failed 400 You have to login before link account", Next(results));

            long user = SignIn(Key());
            string other = Key();
            Auth.LinkAccount(AuthenticationProvider.GOOGLE, other);
            Assert.Equal("linked", Next(results));
            // After linking, the second key signs in as the first user.
            Assert.Equal(user, SignIn(other));
        }

        [Fact]
        public void LinkCodeSignsInAnotherDevice()
        {
            long user = SignIn(Key());
            Auth.GetAccountLinkCode();
            string code = Next(results).Substring("code ".Length);

            // A new save folder gives a second device with no cached sign-in.
            StartDevice(NewSaveFolder(), "SdkTest");
            Listen();
            // A wrong code fails with a code starting with 5 before the real code is tried.
            Auth.AuthenticateAccountLinkCode(AuthenticationProvider.GOOGLE, Key(), "WRONG");
            Assert.StartsWith("code sign-in failed 5", Next(results));
            Auth.AuthenticateAccountLinkCode(AuthenticationProvider.GOOGLE, Key(), code);
            Assert.Equal("signed in by code " + user, Next(results));
        }

        [Fact]
        public void CloudSaveSyncsDevicesAndSettlesConflicts()
        {
            // Before any sign-in, a load reports code 1 with no data and a save reports code 1.
            PlayerData.LoadPlayerData();
            Assert.Equal("loaded 1 null", Next(results));
            PlayerData.SavePlayerData(new PlayerDataTest { LevelMax = 1 });
            Assert.Equal("saved 1", Next(results));

            string key = Key(), deviceA = Application.persistentDataPath, deviceB = NewSaveFolder();
            SignIn(key);
            PlayerData.Initialize();
            // Once signed in and initialized, a save returns 0, also when the same data is saved
            // twice.
            PlayerData.SavePlayerData(new PlayerDataTest { LevelMax = 1 });
            Assert.Equal("saved 0", Next(results));
            PlayerData.SavePlayerData(new PlayerDataTest { LevelMax = 1 });
            Assert.Equal("saved 0", Next(results));

            OnDevice(deviceB, key);
            PlayerData.LoadPlayerData();
            // Device B loads the level 1 that device A saved.
            Assert.Equal("loaded 0 1", Next(results));
            PlayerData.SavePlayerData(new PlayerDataTest { LevelMax = 2 });
            Assert.Equal("saved 0", Next(results));

            // A's offline level 3 conflicts with B's level 2 on the server. Choosing REMOTE leaves
            // A loading 2.
            SaveOfflineOnA(3, 2);
            PlayerData.ResolveConflict(DataId.REMOTE);
            PlayerData.LoadPlayerData();
            Assert.Equal("loaded 0 2", Next(results));

            OnDevice(deviceB, key);
            PlayerData.SavePlayerData(new PlayerDataTest { LevelMax = 4 });
            Assert.Equal("saved 0", Next(results));
            SaveOfflineOnA(5, 4);
            // Choosing LOCAL keeps A's 5. After one Step, B loads 5, so that copy reached the
            // server.
            PlayerData.ResolveConflict(DataId.LOCAL);
            EngineLoop.Step();
            OnDevice(deviceB, key);
            PlayerData.LoadPlayerData();
            Assert.Equal("loaded 0 5", Next(results));

            // Device A saves that level with the server stopped; its next load meets the server's copy.
            void SaveOfflineOnA(int level, int remote)
            {
                OnDevice(deviceA, key);
                Server.GameServer.Stop();
                PlayerData.SavePlayerData(new PlayerDataTest { LevelMax = level });
                // The first offline save reports 408 and the repeated one 4004; the tests treat
                // both as expected codes.
                Assert.Equal("saved 408", Next(results));
                PlayerData.SavePlayerData(new PlayerDataTest { LevelMax = level });
                Assert.Equal("saved 4004", Next(results));
                Server.GameServer.Start();
                PlayerData.LoadPlayerData();
                Assert.Equal("conflict " + level + " " + remote, Next(results));
            }
        }

        [Fact]
        public void EveryListenerGets408WithoutNetwork()
        {
            long user = SignIn(Key());
            string other = Key();
            PlayerData.Initialize();
            Server.GameServer.Stop();
            try
            {
                Auth.AuthenticateAccount(AuthenticationProvider.GOOGLE, other);
                Auth.LinkAccount(AuthenticationProvider.GOOGLE, Key());
                Auth.GetAccountLinkCode();
                Auth.AuthenticateAccountLinkCode(AuthenticationProvider.GOOGLE, Key(), "CODE");
                PlayerData.LoadPlayerData();
                PlayerData.SavePlayerData(new PlayerDataTest { LevelMax = 9 });
                EngineLoop.Step();
                // Replies can arrive in any order, so the tags are sorted and each is cut right
                // after "408", dropping messages: "link failed 408 …" becomes "link failed 408".
                results.Sort();
                Assert.Equal(new[] { "code failed 408", "code sign-in failed 408", "link failed 408", "loaded 408", "saved 408", "sign-in failed 408" },
                    results.ConvertAll(r => r.Substring(0, r.IndexOf("408") + 3)));
            }
            finally
            {
                Server.GameServer.Start();
            }
            // The key whose sign-in failed does not get the earlier account's token.
            results.Clear();
            // isRefresh false so the sign-in goes through the cache path, which must not hand the
            // other key the first account.
            Assert.NotEqual(user, SignIn(other, false));
        }

        [Fact]
        public void DataResolverPicksTheNewerOrUnchangedCopy()
        {
            var manager = UnityEngine.Object.FindObjectOfType<PlayerDataManager>();
            var resolver = new DataResolver(manager);
            var v1 = new Snapshot { version = 1, data = 1 };
            var v2 = new Snapshot { version = 2, data = 2 };
            SignIn(Key());
            manager.Initialize();
            // A freshly initialized manager reports its local data as changed.
            Assert.True(manager.IsLocalDataChanged());

            // With one side null the other is chosen, and with both null the result is null; each
            // case returns true.
            Assert.True(resolver.ResolveData(v1, null, out var chosen));
            Assert.Same(v1, chosen);
            Assert.True(resolver.ResolveData(null, v1, out chosen));
            Assert.Same(v1, chosen);
            Assert.True(resolver.ResolveData(null, null, out chosen));
            Assert.Null(chosen);
            // The newer first copy wins. With the first copy older, resolution fails while the
            // manager reports local changes.
            Assert.True(resolver.ResolveData(v2, v1, out chosen));
            Assert.Same(v2, chosen);
            Assert.False(resolver.ResolveData(v1, v2, out chosen));
            manager.SavePlayerData(new PlayerDataTest());
            Assert.Equal("saved 0", Next(results));
            // After a save returns 0, the same call succeeds and picks the newer v2.
            Assert.True(resolver.ResolveData(v1, v2, out chosen));
            Assert.Same(v2, chosen);
        }

        [Fact]
        public void TokenIsValidOnlyUnexpiredWithAUserAndSurvivesARestart()
        {
            var tokens = new TokenController();
            // With nothing saved in this test, a new controller's token is invalid.
            Assert.False(tokens.IsTokenValid());
            // Validity needs a nonzero userId and an unexpired time: userId 0 fails, expireTime -1
            // fails, 60 with user 5 passes.
            tokens.SaveToCache(new TokenResponse { accessToken = "t", expireTime = 60, userId = 0 });
            Assert.False(tokens.IsTokenValid());
            tokens.SaveToCache(new TokenResponse { accessToken = "t", expireTime = -1, userId = 5 });
            Assert.False(tokens.IsTokenValid());
            tokens.SaveToCache(new TokenResponse { accessToken = "t", expireTime = 60, userId = 5 });
            // After Restart, a new controller reads back the cached token and user 5.
            Restart();
            var restored = new TokenController();
            Assert.True(restored.IsTokenValid());
            Assert.Equal(5, restored.userId);
        }

        [Fact]
        public void SnapshotIsValidOnlyForItsOwnerWithData()
        {
            var snapshot = new Snapshot { userId = 1, playerId = 2, version = 0, data = "x" };
            // IsValid takes user id then player id. Both must match, version 0 passes while -1
            // fails, and null data fails.
            Assert.True(snapshot.IsValid(1, 2));
            Assert.False(snapshot.IsValid(1, 3));
            Assert.False(snapshot.IsValid(9, 2));
            snapshot.version = -1;
            Assert.False(snapshot.IsValid(1, 2));
            snapshot.version = 0;
            snapshot.data = null;
            Assert.False(snapshot.IsValid(1, 2));
        }

        [Fact]
        public void CallbackControllerSwallowsAListenersException()
        {
            var callbacks = new CallbackController();
            int saved = -1;
            // The load listener throws. OnLoad must catch that, or OnSave would never deliver 7.
            // The conflict listener is null and is not invoked here.
            callbacks.RegisterListener((code, data) => throw new InvalidOperationException("listener"), code => saved = code, null);
            callbacks.OnLoad(0, new Snapshot());
            callbacks.OnSave(7);
            Assert.Equal(7, saved);
        }

        [Fact]
        public void PrepareRequestRefusesBeforeInit()
        {
            // The private static isInitialized flag is cleared by reflection and restored in
            // finally, because every test in this process shares it.
            var initialized = typeof(SdkManager).GetField("isInitialized", BindingFlags.NonPublic | BindingFlags.Static);
            initialized.SetValue(null, false);
            try
            {
                // Before init, PrepareRequest returns false with a null request, and sign-in
                // reports that as 400 with the SDK's message.
                Assert.False(SdkManager.Instance.PrepareRequest("auth/token", HTTPMethods.Get, null, out var request));
                Assert.Null(request);
                Auth.AuthenticateAccount(AuthenticationProvider.GOOGLE, Key());
                Assert.Equal("sign-in failed 400 Bad Request: Sdk manager is not initialized", Assert.Single(results));
            }
            finally
            {
                initialized.SetValue(null, true);
            }
        }
    }
}
