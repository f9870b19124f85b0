extern alias SyncLib;
extern alias SyncLibEntities;
using System;
using Xunit;
using Lib = SyncLib::Telnenia.Norrevan.Sync.Lib.Entities;
using Entities = SyncLibEntities::Telnenia.Norrevan.Sync.Lib.Entities;

namespace Telnenia.Norrevan.Tests
{
    public class ConfigurationDataTests
    {
        /// <summary>
        /// 004's and 005's copies have the same members, so one body checks either through dynamic.
        /// </summary>
        private static void CountsOnlyClientsOfTheCurrentRun(dynamic configuration, Func<dynamic> newClient, object running, object inactive)
        {
            // The three clients below belong to run 7 unless their own token says otherwise; 7
            // marks the current run.
            configuration.IsSynchronizing = true;
            configuration.SyncToken = 7;
            configuration.ActiveFeatureDataTotal = 9;
            // Client 42 finished run 7, client 11 is still synchronizing in run 7, and client 432
            // carries token 6 from an older run.
            foreach (var values in new[] { new object[] { 42, 7, false, "A" }, new object[] { 11, 7, true, null }, new object[] { 432, 6, false, "old" } })
            {
                dynamic client = newClient();
                client.ClientID = (int)values[0];
                client.SyncToken = (int)values[1];
                client.IsSynchronizing = (bool)values[2];
                client.LastSyncMessage = (string)values[3];
                configuration.Clients.Add(client);
            }
            configuration.ResetClientStatus();

            var status = configuration.GenerateSyncStatus();

            Assert.Equal(running, status.CurrentStatus);
            Assert.Equal(3, status.ClientsTotal);
            // Only client 42 counts: it has the current token and has stopped synchronizing.
            // Client 432's token 6 excludes it even though it is idle.
            Assert.Equal(1, status.ClientsSynchronized);
            Assert.Equal(11, status.ActiveClientID);
            Assert.Equal("A", status.Details);
            // The 9 set above must not reach the status; after ResetClientStatus both feature
            // totals read -1.
            Assert.Equal(-1, status.ActiveClientFeaturesTotal);
            Assert.Equal(-1, status.ActiveFeatureDataTotal);

            // With the configuration no longer synchronizing, the status must turn Inactive
            // whatever the clients say.
            configuration.IsSynchronizing = false;
            Assert.Equal(inactive, configuration.GenerateSyncStatus().CurrentStatus);
        }

        [Fact]
        public void SyncLibCopyCountsOnlyClientsOfTheCurrentRun()
        {
            CountsOnlyClientsOfTheCurrentRun(new Lib.ConfigurationData(), () => new Lib.ClientData(), Lib.CurrentSyncStatus.Running, Lib.CurrentSyncStatus.Inactive);
        }

        [Fact]
        public void EntitiesCopyCountsOnlyClientsOfTheCurrentRun()
        {
            CountsOnlyClientsOfTheCurrentRun(new Entities.ConfigurationData(), () => new Entities.ClientData(), Entities.CurrentSyncStatus.Running, Entities.CurrentSyncStatus.Inactive);
        }
    }
}
