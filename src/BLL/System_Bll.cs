/*
 * Writes station log entries to the PostgreSQL table base_log and reads them back by station
 * address. Each call opens and closes its own Npgsql connection. WriteLogToDB takes the time from
 * this machine's local clock rather than from the entry, and GetSystemLog returns only the time
 * and message of rows whose localip equals the given address.
 */
using System;
using System.Configuration;
using System.Data;
using JALRINOR.Entity;
using Npgsql;

namespace JALRINOR.BLL
{
    /// <summary>
    /// 系统日志的读写
    /// </summary>
    public static class System_Bll
    {
        /// <summary>
        /// Read when the class is first used; if the configuration lacks the JALRINOR entry, the
        /// indexer gives null and every method of the class then fails with a type initialization
        /// error.
        /// </summary>
        private static readonly string connectionString = ConfigurationManager.ConnectionStrings["JALRINOR"].ConnectionString;

        public static void WriteLogToDB(Base_Log log)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(connectionString))
            using (NpgsqlCommand cmd = new NpgsqlCommand("INSERT INTO base_log (createtime, createuserid, createusername, localip, logmessage, type, classname) VALUES (@time, @userid, @username, @ip, @message, @type, @classname)", conn))
            {
                cmd.Parameters.AddWithValue("time", DateTime.Now);
                cmd.Parameters.AddWithValue("userid", log.CreateUserID);
                cmd.Parameters.AddWithValue("username", log.CreateUserName);
                cmd.Parameters.AddWithValue("ip", log.LocalIP);
                cmd.Parameters.AddWithValue("message", log.LogMessage);
                cmd.Parameters.AddWithValue("type", log.Type);
                cmd.Parameters.AddWithValue("classname", log.ClassName);
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 本工位的日志, 最新的在前
        /// </summary>
        public static DataTable GetSystemLog(string localIP)
        {
            DataTable table = new DataTable();
            // The quoted aliases keep the mixed-case names CreateTime and LogMessage in the
            // DataTable; unquoted, PostgreSQL would fold them to lower case.
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter("SELECT createtime AS \"CreateTime\", logmessage AS \"LogMessage\" FROM base_log WHERE localip = @ip ORDER BY createtime DESC", connectionString))
            {
                adapter.SelectCommand.Parameters.AddWithValue("ip", localIP);
                adapter.Fill(table);
            }
            return table;
        }
    }
}
