/*
 * Exercises two settings layers over PlayerPrefs: the encrypted wrappers built on
 * ProfileManager.DataEncryption, and the legacy Old wrappers started by ProfileManagerOld.init.
 * Each test initialises its manager first and writes through wrapper objects. Most then call
 * Restart to save to disk and reload statics. They read back through new wrappers built with the
 * same name and default, so a value only counts if it went through storage. StoredKeys looks at
 * the saved JSON file directly to see what reaches disk. The last test pins the hash and bit-cast
 * helpers to fixed values.
 */
using System;
using System.Linq;
using ALLATRO.Sdk.PlayerPrefsHelper;
using ALLATRO.Sdk.SecurityHelper;
using com.dev.util.SecurityHelper;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests : TestEngine
    {
        /// <summary>
        /// Reads the saved playerprefs.json and flattens each property into "name=value", so tests
        /// can search keys and stored values as plain text; before any save there is no file and it
        /// returns an empty array instead of throwing.
        /// </summary>
        private static string[] StoredKeys() =>
            System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "playerprefs.json"))
                ? Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "playerprefs.json")))
                    .Properties().Select(p => p.Name + "=" + p.Value).ToArray()
                : new string[0];

        [Fact]
        public void EncryptedSettingsRoundTripAsCiphertext()
        {
            // Init has to run before DataEncryption is read. Each wrapper takes that key object
            // and uses it for both the PlayerPrefs key and the stored value, as the direct reads
            // further down show.
            ProfileManager.Init();
            var key = ProfileManager.DataEncryption;
            new IntProfileData("gold", 0, key).Set(1234);
            new LongProfileData("ticks", 0, key).Set(9876543210L);
            new FloatProfileData("volume", 0, key).Set(0.75f);
            new StringProfileData("name", "", key).Set("pilot");
            new BoolProfileData("music", false, key).Set(true);
            // Restart saves to disk and reloads statics, so the reads below come from the saved
            // file rather than from in-memory state.
            Restart();

            // No stored entry, key or value, may contain the plain name gold or the plain values
            // 1234 or pilot; only these three strings are searched for.
            Assert.DoesNotContain(StoredKeys(), entry => entry.Contains("gold") || entry.Contains("1234") || entry.Contains("pilot"));
            Assert.Equal(1234, (int)new IntProfileData("gold", 0, key));
            Assert.Equal(9876543210L, (long)new LongProfileData("ticks", 0, key));
            Assert.Equal(0.75f, (float)new FloatProfileData("volume", 0, key));
            Assert.Equal("pilot", (string)new StringProfileData("name", "", key));
            Assert.True(new BoolProfileData("music", false, key));
            // A name that was never written yields the default passed to the constructor, here 7.
            Assert.Equal(7, (int)new IntProfileData("missing", 7, key));

            // Text that is not valid ciphertext under gold's encrypted key makes the read return
            // the default 5, not the earlier 1234, and it does not throw.
            PlayerPrefs.SetString(key.Encrypt("gold"), "tampered");
            Assert.Equal(5, (int)new IntProfileData("gold", 5, key));
        }

        [Fact]
        public void SettingsWriteOnlyWhatChanged()
        {
            ProfileManager.Init();
            var key = ProfileManager.DataEncryption;
            var gold = new IntProfileData("gold", 3, key);
            // Setting a value equal to the constructor default writes nothing, so the encrypted
            // key is still absent.
            gold.Set(3);
            Assert.False(PlayerPrefs.HasKey(key.Encrypt("gold")));

            var name = new StringProfileData("name", "old", key);
            name.Set("kept");
            // Null clears the in-memory data field but leaves the last stored ciphertext in place,
            // so the stored entry still decrypts to kept.
            name.Set(null);
            Assert.Null(name.data);
            Assert.Equal("kept", key.Decrypt(PlayerPrefs.GetString(key.Encrypt("name"))));
        }

        [Fact]
        public void LegacySettingsRoundTrip()
        {
            // The legacy layer covers more types than the encrypted one: DateTime, double, Unity
            // vector, quaternion and rect structs, and an int used as a bit mask.
            ProfileManagerOld.init();
            var when = new DateTime(2026, 12, 14, 10, 30, 0);
            new BoolProfileDataOld("b", false).setValue(true);
            new DateTimeProfileDataOld("dt", DateTime.MinValue).setValue(when);
            new DoubleProfileDataOld("d", 0).setValue(2.5);
            new FloatProfileDataOld("f", 0).setValue(1.25f);
            new IntProfileDataOld("i", 0).setValue(42);
            new LongProfileDataOld("l", 0).setValue(1L << 40);
            new QuaternionProfileDataOld("q", Quaternion.identity).setValue(new Quaternion(1, 2, 3, 4));
            new RectProfileDataOld("r", new Rect()).setValue(new Rect(1, 2, 3, 4));
            new StringProfileDataOld("s", "").setValue("text");
            new Vector2ProfileDataOld("v2", Vector2.zero).setValue(new Vector2(1, 2));
            new Vector3ProfileDataOld("v3", Vector3.zero).setValue(new Vector3(1, 2, 3));
            new Vector4ProfileDataOld("v4", Vector4.zero).setValue(new Vector4(1, 2, 3, 4));
            var mask = new IntBitMaskProfileDataOld("mask", 0);
            // Bits are addressed by index. Turning 3 and 5 on and then 5 off leaves only bit 3
            // set, which the reload checks.
            mask.turnOn(3);
            mask.turnOn(5);
            mask.turnOff(5);
            Restart();

            Assert.True(new BoolProfileDataOld("b", false));
            Assert.Equal(when, (DateTime)new DateTimeProfileDataOld("dt", DateTime.MinValue));
            Assert.Equal(2.5, (double)new DoubleProfileDataOld("d", 0));
            Assert.Equal(1.25f, (float)new FloatProfileDataOld("f", 0));
            Assert.Equal(42, (int)new IntProfileDataOld("i", 0));
            Assert.Equal(1L << 40, (long)new LongProfileDataOld("l", 0));
            Assert.Equal(new Quaternion(1, 2, 3, 4), (Quaternion)new QuaternionProfileDataOld("q", Quaternion.identity));
            Assert.Equal(new Rect(1, 2, 3, 4), (Rect)new RectProfileDataOld("r", new Rect()));
            Assert.Equal("text", (string)new StringProfileDataOld("s", ""));
            Assert.Equal(new Vector2(1, 2), (Vector2)new Vector2ProfileDataOld("v2", Vector2.zero));
            Assert.Equal(new Vector3(1, 2, 3), (Vector3)new Vector3ProfileDataOld("v3", Vector3.zero));
            Assert.Equal(new Vector4(1, 2, 3, 4), (Vector4)new Vector4ProfileDataOld("v4", Vector4.zero));
            var loaded = new IntBitMaskProfileDataOld("mask", 0);
            Assert.True(loaded.isOn(3));
            Assert.False(loaded.isOn(5));
        }

        [Fact]
        public void LegacySettingsReadBackAfterTheCultureChanges()
        {
            // The current culture is process-wide, so it is saved here and put back in finally to
            // keep later tests from inheriting de-DE.
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                ProfileManagerOld.init();
                var when = new DateTime(2026, 12, 3, 10, 30, 0, 250);
                // The DateTime is written under en-US but read after the switch to de-DE, so its
                // stored text must parse across cultures. Its 250 ms must also survive, since
                // DateTime equality compares ticks.
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                new DateTimeProfileDataOld("dt", DateTime.MinValue).setValue(when);
                // de-DE writes 1.5 as 1,5. The fractional components below therefore come back
                // intact only if the stored text does not follow the current culture.
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                new Vector2ProfileDataOld("v2", Vector2.zero).setValue(new Vector2(1.5f, 2.25f));
                new Vector3ProfileDataOld("v3", Vector3.zero).setValue(new Vector3(1.5f, 2.25f, -3.5f));
                new Vector4ProfileDataOld("v4", Vector4.zero).setValue(new Vector4(1.5f, 2.25f, -3.5f, 4.75f));
                new QuaternionProfileDataOld("q", Quaternion.identity).setValue(new Quaternion(0.5f, 1.5f, 2.5f, 3.5f));
                new RectProfileDataOld("r", new Rect()).setValue(new Rect(0.5f, 1.5f, 2.5f, 3.5f));
                Restart();

                Assert.Equal(when, (DateTime)new DateTimeProfileDataOld("dt", DateTime.MinValue));
                Assert.Equal(new Vector2(1.5f, 2.25f), (Vector2)new Vector2ProfileDataOld("v2", Vector2.zero));
                Assert.Equal(new Vector3(1.5f, 2.25f, -3.5f), (Vector3)new Vector3ProfileDataOld("v3", Vector3.zero));
                Assert.Equal(new Vector4(1.5f, 2.25f, -3.5f, 4.75f), (Vector4)new Vector4ProfileDataOld("v4", Vector4.zero));
                Assert.Equal(new Quaternion(0.5f, 1.5f, 2.5f, 3.5f), (Quaternion)new QuaternionProfileDataOld("q", Quaternion.identity));
                Assert.Equal(new Rect(0.5f, 1.5f, 2.5f, 3.5f), (Rect)new RectProfileDataOld("r", new Rect()));
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void LegacySettingsFallBackOnBadTextAndIgnoreHighBits()
        {
            ProfileManagerOld.init();
            // Stores an encrypted but unparsable value under the encrypted key; the read must fall
            // back to the default Vector3.one rather than throw.
            PlayerPrefs.SetString(ProfileManagerOld.DataEncryption.Encrypt("v3"), ProfileManagerOld.DataEncryption.Encrypt("not,a,vector"));
            Assert.Equal(Vector3.one, (Vector3)new Vector3ProfileDataOld("v3", Vector3.one));

            var mask = new IntBitMaskProfileDataOld("mask", 1);
            // An int has bits 0 to 31, so bit 32 is out of range: the value stays at its starting
            // 1 and isOn(32) reports false.
            mask.turnOn(32);
            Assert.Equal(1, (int)mask);
            Assert.False(mask.isOn(32));
        }

        [Fact]
        public void HashesAndBitCasts()
        {
            // Expected digests of abc are lowercase hex strings with no separators, so a change in
            // text encoding or letter case fails here.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", HashHelper.HashMD5("abc"));
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", HashHelper.HashSHA256("abc"));
            // The converters reinterpret the IEEE 754 bits rather than converting numerically, so
            // 1f becomes 1065353216, not 1. Each direction is checked once through TypeConverter
            // and once through TypeConverterOld.
            Assert.Equal(1065353216, TypeConverter.FloatToInt(1f));
            Assert.Equal(1f, TypeConverterOld.IntToFloat(1065353216));
            Assert.Equal(4607182418800017408L, TypeConverterOld.DoubleToLong(1.0));
            Assert.Equal(1.0, TypeConverter.LongToDouble(4607182418800017408L));
        }
    }
}
