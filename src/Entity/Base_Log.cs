/*
 * Carries one log entry's text fields to System_Bll.WriteLogToDB, which adds the time itself, one
 * property per base_log column.
 */
namespace JALRINOR.Entity
{
    /// <summary>
    /// 系统日志
    /// </summary>
    public class Base_Log
    {
        public string CreateUserID { get; set; }
        public string CreateUserName { get; set; }
        public string LocalIP { get; set; }
        public string LogMessage { get; set; }
        public string Type { get; set; }
        public string ClassName { get; set; }
    }
}
