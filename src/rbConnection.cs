/*
 * Returns one fixed connection string from a single static method.
 */
using System;
using System.Data.SqlServerCe;

namespace torleVel
{
    class rbConnection
    {

        public static string connectionString()
        {
            return "Data Source=kjv.db;Version=3;";
        }


    }
}
