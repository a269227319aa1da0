/*
 * Holds a company name and its value, both as plain strings.
 */
namespace JALRINOR.Entity
{
    /// <summary>
    /// 快递公司实体
    /// </summary>
    public class ExpressCompany
    {
        public string CompanyName { get; set; }
        public string CompanyValue { get; set; }
    }
}
