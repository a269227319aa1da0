/*
 * Combines status, nu and com strings with a list of ExpressDetail entries.
 */
using System.Collections.Generic;

namespace JALRINOR.Entity
{
    /// <summary>
    /// 快递信息
    /// </summary>
    public class ExpressInfo
    {
        public string status { get; set; }
        public string nu { get; set; }
        public string com { get; set; }
        /// <summary>
        /// Null until set.
        /// </summary>
        public List<ExpressDetail> data { get; set; }
    }
}
