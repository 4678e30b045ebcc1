/*
 * Reads the machining and material prices recorded for one goods number from the Plan table.
 */
using System.Data;

namespace Torvoza.Fgs.Agent
{
    /// <summary>
    /// 商品生产计划（加工费、物料费）
    /// </summary>
    public static class Plan
    {
        public static DataTable SelectPlanByGoodsNo(string goodsNo)
        {
            return DbHelper.Query("SELECT Goods_No, MachiningPrice, MaterialPrice FROM `Plan` WHERE Goods_No = @p0", (goodsNo ?? "").Trim());
        }
    }
}
