/*
 * Static wrappers over System.IO used for the ad image cache; each reads, writes or checks a whole
 * file at the given path.
 */
using System.IO;

namespace com.miralio.sdkminigame
{
    public class FileHandler
    {
        public static void writeBytes(string path, byte[] data)
        {
            File.WriteAllBytes(path, data);
        }

        public static byte[] readBytes(string path)
        {
            return File.ReadAllBytes(path);
        }

        public static bool isExist(string path)
        {
            return File.Exists(path);
        }
    }
}
