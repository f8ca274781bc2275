// Stand-in for UnityEngine.Screen and SystemInfo (engine stand-in; no Unity here): a 1280×720 screen, and a device id that stays the same on one machine for one user.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }
    }

    public static class SystemInfo
    {
        static string deviceId;

        // A hex SHA-1 of the machine name and the user name.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (deviceId == null)
                {
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                    deviceId = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return deviceId;
            }
        }
    }
}
