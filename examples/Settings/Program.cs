using System;
using System.IO;
using ALLATRO.Sdk.PlayerPrefsHelper;
using UnityEngine;

namespace Settings
{
    /// <summary>
    /// The settings that no scene reaches: ProfileManagerOld's types and ProfileManager's long and
    /// float. The first run on a save folder writes one value of each type there; a later run prints
    /// each value it reads back, one a line.
    /// </summary>
    public static class Program
    {
        private static bool stored;

        public static int Main(string[] args)
        {
            Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
            ProfileManagerOld.init();
            ProfileManager.Init();
            var key = ProfileManager.DataEncryption;
            stored = PlayerPrefs.HasKey(key.Encrypt("long"));
            Setting(new BoolProfileDataOld("oldBool", false), s => s.setValue(true));
            Setting(new DateTimeProfileDataOld("oldDateTime", DateTime.MinValue), s => s.setValue(new DateTime(2026, 12, 14, 10, 30, 0)));
            Setting(new DoubleProfileDataOld("oldDouble", 0), s => s.setValue(2.5));
            Setting(new FloatProfileDataOld("oldFloat", 0), s => s.setValue(1.25f));
            Setting(new IntProfileDataOld("oldInt", 0), s => s.setValue(42));
            Setting(new IntBitMaskProfileDataOld("oldBitMask", 0), s => { s.turnOn(0); s.turnOn(3); });
            Setting(new LongProfileDataOld("oldLong", 0), s => s.setValue(1L << 40));
            Setting(new QuaternionProfileDataOld("oldQuaternion", Quaternion.identity), s => s.setValue(new Quaternion(1, 2, 3, 4)));
            Setting(new RectProfileDataOld("oldRect", new Rect()), s => s.setValue(new Rect(1, 2, 3, 4)));
            Setting(new StringProfileDataOld("oldString", ""), s => s.setValue("pilot"));
            Setting(new Vector2ProfileDataOld("oldVector2", Vector2.zero), s => s.setValue(new Vector2(1, 2)));
            Setting(new Vector3ProfileDataOld("oldVector3", Vector3.zero), s => s.setValue(new Vector3(1, 2, 3)));
            Setting(new Vector4ProfileDataOld("oldVector4", Vector4.zero), s => s.setValue(new Vector4(1, 2, 3, 4)));
            Setting(new LongProfileData("long", 0, key), s => s.Set(9876543210L));
            Setting(new FloatProfileData("float", 0, key), s => s.Set(0.75f));
            ProfileManager.SaveAll();
            if (!stored) Console.WriteLine("Wrote one value of each type to " + Application.persistentDataPath + "; run again to read them back");
            return 0;
        }

        /// <summary>Sets the setting's value on the first run; prints what it read on a later one.</summary>
        private static void Setting<T>(T setting, Action<T> set)
        {
            if (stored) Console.WriteLine(typeof(T).Name + " = " + setting);
            else set(setting);
        }
    }
}
