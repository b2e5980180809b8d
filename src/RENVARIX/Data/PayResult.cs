namespace RENVARIX.Data
{
    /// <summary>
    /// 购买状态 (order/goods answer): status 1 = bought.
    /// </summary>
    public class PayResult
    {
        public int status;
    }
}
