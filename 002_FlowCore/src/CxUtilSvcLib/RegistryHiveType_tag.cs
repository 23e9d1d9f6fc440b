/*
 * Registry hive identifiers for CxUtilSvcLib. TypeIdentifier makes this embedded interop enum
 * equivalent to the library's own type.
 */
namespace CxUtilSvcLib
{
    /// <summary>
    ///     Defines the RegistryHiveType_tag
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("5b61a278-d313-4e2c-806c-338a69bf748d", "CxUtilSvcLib.RegistryHiveType_tag")]
    public enum RegistryHiveType_tag
    {

        /// <summary>
        /// These values sit just above int.MinValue, so they are written as negatives.
        /// </summary>
        eHKEY_CLASSES_ROOT = -2147483648,

        eHKEY_CURRENT_USER = -2147483647,

        eHKEY_LOCAL_MACHINE = -2147483646,

        eHKEY_USERS = -2147483645,

        eHKEY_PERFORMANCE_DATA = -2147483644,

        eHKEY_PERFORMANCE_TEXT = -2147483568,

        eHKEY_PERFORMANCE_NLSTEXT = -2147483552,

        eHKEY_CURRENT_CONFIG = -2147483643,

        eHKEY_DYN_DATA = -2147483642,

        eHKEY_CURRENT_USER_LOCAL_SETTINGS = -2147483641,
    }
}
