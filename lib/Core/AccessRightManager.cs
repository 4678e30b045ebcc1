/*
 * Checks whether the current user holds a right by counting UserRight rows for that user and right
 * ID. Null IDs are sent as empty strings, and any count above zero means the right is granted.
 */
using System;
using Torvoza.Fgs.Agent;

namespace Torvoza.Core
{
    /// <summary>
    /// 权限（表 UserRight）
    /// </summary>
    public static partial class AccessRightManager
    {
        /// <summary>
        /// 当前用户是否有该权限
        /// </summary>
        public static bool IsHaveRight(string right)
        {
            return Convert.ToInt32(DbHelper.Scalar("SELECT COUNT(*) FROM UserRight WHERE UserID = @p0 AND RightID = @p1",
                GlobalObject.UserID ?? "", right ?? "")) > 0;
        }
    }
}
