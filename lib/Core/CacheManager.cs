/*
 * Reads system options from the Options table each time they are asked for; nothing is cached.
 */
using Torvoza.Fgs.Agent;

namespace Torvoza.Core
{
    /// <summary>
    /// 系统选项（表 Options）
    /// </summary>
    public static class CacheManager
    {
        /// <summary>
        /// 尺码最大个数（选项 MaxSizeCount，未设置时为 6）
        /// </summary>
        public static int MaxSizeCount
        {
            get
            {
                // Each read queries the database. "8" gives 8; "", "0", "-1" or text that is not a
                // number gives 6.
                int count = ConvertService.ConvertToInt(GetOption("MaxSizeCount"));
                return count > 0 ? count : 6;
            }
        }

        /// <summary>
        /// 选项值，没有时为 ""
        /// </summary>
        public static string GetOption(string name)
        {
            return ConvertService.ConvertToString(DbHelper.Scalar("SELECT OptionValue FROM Options WHERE OptionName = @p0", name));
        }
    }
}
