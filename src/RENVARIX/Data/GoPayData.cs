using System;

namespace RENVARIX.Data
{
    /// <summary>
    /// 支付下单 (pay answer, read with JsonUtility): the payment page to load and the order number.
    /// </summary>
    [Serializable]
    public class GoPayData
    {
        public string alipay_str;
        public string order_no;
    }
}
