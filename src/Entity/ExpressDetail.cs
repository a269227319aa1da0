/*
 * Holds one tracking entry as a time string and its context text.
 */
namespace JALRINOR.Entity
{
    /// <summary>
    /// 快递信息
    /// </summary>
    public class ExpressDetail
    {
        public string time { get; set; }
        public string context { get; set; }
    }
}
