/*
 * Judges whether the device is rooted from three signals: test-keys in the build tags, an su
 * binary or Superuser app at known paths, or output from "which su". The checks short-circuit in
 * that order, and the result is sent to App Center Analytics before it is returned.
 */
using Android.OS;
using Java.IO;
using Java.Lang;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Dependencies
{
    public class RootUtil
    {
        public static bool isDeviceRooted()
        {
            bool isRooted = checkBuildTags() || checkSuPaths() || checkWhichSu();

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("isRooted", isRooted.ToString());
            Analytics.TrackEvent("RootUtils-IsRoot",param);
            return isRooted;
        }

        private static bool checkBuildTags()
        {
            string buildTags = Build.Tags;
            // Build.Tags can be null, so that is checked first. test-keys marks a build signed
            // with test keys rather than release keys.
            return buildTags != null && buildTags.Contains("test-keys");
        }

        private static bool checkSuPaths()
        {
            string[] paths = { "/system/app/Superuser.apk", "/sbin/su", "/system/bin/su", "/system/xbin/su", "/data/local/xbin/su", "/data/local/bin/su", "/system/sd/xbin/su",
                                            "/system/bin/failsafe/su", "/data/local/su", "/su/bin/su"};

            foreach (var path in paths.Where(path => System.IO.File.Exists(path)))
            {
                return true;
            }
            return false;
        }

        private static bool checkWhichSu()
        {
            Java.Lang.Process process = null;
            try
            {
                process = Java.Lang.Runtime.GetRuntime().Exec(new string[] { "/system/xbin/which", "su" });
                BufferedReader bufferedReader = new BufferedReader(new InputStreamReader(process.InputStream));

                // Any output line means which found su. If the which binary is missing, Exec
                // throws and the result is false. The process is destroyed in finally either way.
                return bufferedReader.ReadLine() != null;
            }
            catch (Throwable t)
            {
                Crashes.TrackError(t);
                return false;
            }
            finally
            {
                if (process != null) process.Destroy();
            }
        }

       
    }
}
