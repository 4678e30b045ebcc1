/*
 * Reads display text for a module and id from the Language table, falling back first to a supplied
 * default and then to the id itself.
 */
using Torvoza.Fgs.Agent;

namespace Torvoza.Core
{
    /// <summary>
    /// 多语言文本（表 Language）
    /// </summary>
    public static partial class LanguageManager
    {
        public static string GetLanguage(string module, string id)
        {
            return GetLanguage(module, id, null);
        }

        /// <summary>
        /// 取文本：表中有则用表中的，否则用默认文本，默认文本为空时用 id
        /// </summary>
        public static string GetLanguage(string module, string id, string defaultText)
        {
            if (!string.IsNullOrEmpty(id))
            {
                string text = ConvertService.ConvertToString(DbHelper.Scalar(
                    "SELECT `Text` FROM Language WHERE ModuleID = @p0 AND LanguageID = @p1", module ?? "", id));
                if (text != "") return text;
            }
            // Id "Message" with default "提示" and no table text gives "提示"; with no default it
            // gives "Message"; a null or empty id skips the query and gives the default, or ""
            // when there is none.
            return string.IsNullOrEmpty(defaultText) ? (id ?? "") : defaultText;
        }
    }
}
