// Stand-in for Plugin.Permissions: a forwarded permission result is printed.
using System.Linq;
using Android.Content.PM;
using StandIn;

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        /// <summary>
        /// Only prints each permission with its result; Plugin.Permissions itself completes its
        /// pending permission requests.
        /// </summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) =>
            AndroidDevice.Print($"permission result {requestCode}: " + string.Join(", ", permissions.Select((p, i) => $"{p}={grantResults[i]}")));
    }
}
