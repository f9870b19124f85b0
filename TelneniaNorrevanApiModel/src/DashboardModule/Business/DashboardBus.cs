using System;
using System.Text;
using Npgsql;
using System.Collections.Generic;
using Telnenia.Norrevan.Api.Model.DashboardModule.Entities;

namespace Telnenia.Norrevan.Api.Model.DashboardModule.Business
{
    public class DashboardBus : BaseBus
    {
        /// <summary>
        /// Returns one [plan, count] row per upper-cased plan, as strings sorted by plan name.
        /// "trial" and "Trial" share one row. A null plan forms its own row with count 0, since
        /// count(plan) skips nulls.
        /// </summary>
        public static IEnumerable<List<string>> GetNewSubscriptions()
        {
            var l = new List<List<string>>();
            using (var conn = new NpgsqlConnection(BaseService.GetDatabaseString()))
            {
                conn.Open();
                using (var comm = new NpgsqlCommand("SELECT upper(plan) plan, count(plan) count FROM norrevan.clients GROUP BY 1 ORDER BY 1", conn))
                {
                    using (var reader = comm.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            l.Add(new List<string>{Convert.ToString(reader["plan"]), Convert.ToString(reader["count"])});
                        }
                    }
                }
            }
            return l;
        }

        /// <summary>
        /// A null plan lists every plan. Otherwise the match is exact and case-sensitive, unlike
        /// the upper-cased grouping above.
        /// </summary>
        public static IEnumerable<DashboardClientListItem> GetClientList(string plan)
        {
            var l = new List<DashboardClientListItem>();
            using (var conn = new NpgsqlConnection(BaseService.GetDatabaseString()))
            {
                conn.Open();

                var sql = new StringBuilder();
                sql.Append("SELECT c.id,c.clientname as name,c.expires,a.lastlogin,a.sessions,c.plan FROM ");
                // This is an inner join on per-client session totals, so clients with no session
                // row never appear. lastlogin is the latest session expiry.
                sql.Append("(SELECT s.client,count(s.client) sessions,max(s.expires) lastlogin FROM norrevan.sessions s group by 1) a,norrevan.clients c ");
                sql.Append("WHERE c.id = a.client ");
                // The clause and the parameter must be added together; the same null check repeats
                // below.
                if (plan != null)
                {
                    sql.Append("AND c.plan = @plan ");
                }
                sql.Append("ORDER BY c.id DESC");

                using (var comm = new NpgsqlCommand(sql.ToString(), conn))
                {
                    if (plan != null)
                    {
                        comm.Parameters.AddWithValue("plan", plan);
                    }

                    using (var reader = comm.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // expires and lastlogin must not be null, because Convert.ToDateTime
                            // throws on DBNull.
                            l.Add(new DashboardClientListItem
                            {
                                Id = Convert.ToInt32(reader["id"]),
                                Name = Convert.ToString(reader["name"]),
                                Plan = Convert.ToString(reader["plan"]),
                                Expires = Convert.ToDateTime(reader["expires"]),
                                LastLogin = Convert.ToDateTime(reader["lastlogin"]),
                                Sessions = Convert.ToInt32(reader["sessions"])
                            });
                        }
                    }
                }
            }
            return l;   
        }
    }
}
