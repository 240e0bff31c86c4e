using System;
using System.Data.SqlServerCe;

namespace torleVel
{
    class rbConnection
    {

        public static string connectionString()
        {
            string connectGeniePath = "Data Source=kjv.db;Version=3;";
            return connectGeniePath;
        }


    }
}
