using Newtonsoft.Json;
using Npgsql;
using Telnenia.Norrevan.Api.Model.BillingModule.Business;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Telnenia.Norrevan.Api.Model.JobModule.Business
{
    /// <summary>
    /// Background jobs that work directly on the database through Npgsql rather than NHibernate.
    /// </summary>
    public class JobBus : BaseBus
    {
        /// <summary>
        /// Updates NextClientBillingStatus by calling BillingBus
        /// </summary>

        public bool UpdateNextClientBillingStatus()
        {
            using (var conn = new Npgsql.NpgsqlConnection(BaseService.GetDatabaseString()))
            {
                conn.Open();

                // Is it a new day?
                string currRunDate = DateTime.Today.ToString("dd/MM/yyyy");
                int lastRunClient = -1;
                var jobConfigDictionary = new Dictionary<string, string>();
                using (var cmd = new NpgsqlCommand("SELECT key, value FROM norrevan.jobconfig WHERE key IN ('BILLING_RUN_DATE', 'BILLING_RUN_CLIENT');", conn))
                {
                    using (var dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            jobConfigDictionary.Add(Convert.ToString(dr["key"]), Convert.ToString(dr["value"]));
                        }
                    }
                }
                // Both keys must exist in jobconfig, or the dictionary lookup throws. On a new
                // day, or with an empty stored client, lastRunClient stays -1 and the walk starts
                // from the lowest active client.
                if (jobConfigDictionary["BILLING_RUN_DATE"] == currRunDate && jobConfigDictionary["BILLING_RUN_CLIENT"] != "")
                {
                    // Today already begun
                    lastRunClient = Convert.ToInt32(jobConfigDictionary["BILLING_RUN_CLIENT"]);
                }

                // Get which client to run next
                int billedClient;
                // Picks the smallest active client above the last one handled, so each run
                // advances one client in id order; -1 means none remain today.
                using (var cmd = new NpgsqlCommand("SELECT COALESCE(MIN(client),-1) FROM norrevan.billing WHERE active AND client>:LastExecuted;", conn))
                {
                    cmd.Parameters.Add(new NpgsqlParameter("LastExecuted", lastRunClient));
                    billedClient = Convert.ToInt32(cmd.ExecuteScalar());
                }

                // No client left today: nothing is requested and the stored progress is left as it
                // is.
                if (billedClient < 0)
                {
                    return false;
                }
                else
                {
                    // Request billed client Status
                    var bb = new BillingBus();
                    // The status request comes before the progress update, so if saving progress
                    // fails the same client is requested again on the next run.
                    bb.RequestBillingStatus(billedClient);

                    // Update config
                    var sbUpdate = new StringBuilder();
                    // Both keys are written in one transaction so the date and client never
                    // disagree.
                    sbUpdate.Append("BEGIN TRANSACTION;");
                    sbUpdate.Append("UPDATE norrevan.jobconfig SET value=:RunDate WHERE key='BILLING_RUN_DATE';");
                    sbUpdate.Append("UPDATE norrevan.jobconfig SET value=:RunClient WHERE key='BILLING_RUN_CLIENT';");
                    sbUpdate.Append("COMMIT TRANSACTION;");
                    using (var cmd = new NpgsqlCommand(sbUpdate.ToString(), conn))
                    {
                        cmd.Parameters.Add(new NpgsqlParameter("RunDate", currRunDate));
                        cmd.Parameters.Add(new NpgsqlParameter("RunClient", billedClient));
                        cmd.ExecuteNonQuery();
                    }

                    return true;

                }
            }
        }

        /// <summary>
        /// Adds a request onto queue. So a request can be sent to a service manager by GC2.
        /// </summary>
        /// <param name="queue">The name of the Queue to execute request. F.ex. "routing". Queues are listet in the table: norrevan.queuetypes </param>
        /// <param name="requestParams">The parameters of the request. Bare in mind, the service manager need specific request parameters depending on queue. Check the service manager to se what parameters are required for the queue. Parameters will be serialized to Json-String.</param>
        /// <param name="client">The id of the client.</param>
        /// <param name="executor">The schema name of the executor.Should be the same as used for db-connection. Will also be the name of the user responding to the request.</param>
        public void AddRequestOnQueue(string queue, Dictionary<string, object> requestParams, int client, string executor)
        {
            using (var conn = new Npgsql.NpgsqlConnection(BaseService.GetDatabaseString()))
            {
                conn.Open();

                var sb = new StringBuilder();
                sb.Append("BEGIN TRANSACTION;");
                //First cancel existing requests
                sb.Append("UPDATE norrevan.jobqueue SET complete=true,success=false,response='Canceled by New Request',startdate=CURRENT_TIMESTAMP,enddate=CURRENT_TIMESTAMP WHERE startdate IS NULL AND NOT complete AND queuetype=:queue AND request=:request AND client=:client AND requester=:executor;");
                //Then add the new Request.
                sb.Append("INSERT INTO norrevan.jobqueue (queuetype, request, client, requester)  VALUES (:queue,:request,:client,:executor);");
                sb.Append("COMMIT TRANSACTION;");

                using (var cmd = new NpgsqlCommand(sb.ToString(), conn))
                {
                    cmd.Parameters.Add(new NpgsqlParameter("queue", queue));
                    // Requests match only when their JSON is identical, so the same keys in a
                    // different order count as a different request.
                    cmd.Parameters.Add(new NpgsqlParameter("request", JsonConvert.SerializeObject(requestParams)));
                    cmd.Parameters.Add(new NpgsqlParameter("client", client));
                    cmd.Parameters.Add(new NpgsqlParameter("executor", executor));
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
