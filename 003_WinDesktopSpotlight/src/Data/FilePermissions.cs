/*
 * Pairs a file's name and path with a blacklisted, whitelisted or not-valid permission state.
 */
namespace WinDesktopSpotlight.Data
{
    public class FilePermissions
    {
        public enum PermissionType
        {
            Blacklisted = 0,
            Whitelisted = 1,
            NotValid = 2
        }

        public string fileName;
        public string filePath;
        public PermissionType permission;
    }

}
