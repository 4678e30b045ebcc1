using System;

namespace Torvoza.Common
{
    /// <summary>
    /// 通用自定义事件参数：Value 传递数据，Cancel 为 true 时调用方放弃后续处理
    /// </summary>
    public class CommonCustomerEventArgs : EventArgs
    {
        public object Value { get; set; }

        public bool Cancel { get; set; }
    }
}
