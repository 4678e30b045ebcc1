/*
 * Holds one process-wide user id, shared by all code reading it.
 */
namespace Torvoza.Core
{
    /// <summary>
    /// 全局对象：当前登录用户
    /// </summary>
    public static class GlobalObject
    {
        /// <summary>
        /// Null until assigned; FormTest sets it before creating SetPackageForm.
        /// </summary>
        public static string UserID;
    }
}
