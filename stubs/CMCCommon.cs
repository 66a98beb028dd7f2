// Stand-in for the maker's CMCCommon library: where the shared components keep their per-user
// settings. Only the member that the editor calls.
namespace CMCCommon
{
    public static class CMCCommonDefs
    {
        /// <summary>The registry path under HKEY_CURRENT_USER that the shared components use.</summary>
        public static string GetSharedComponentsRegistryRoot()
        {
            return "Software\\SharedComponents";
        }
    }
}
