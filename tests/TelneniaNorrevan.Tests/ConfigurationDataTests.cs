extern alias SyncLib;
extern alias SyncLibEntities;
using Xunit;
using Lib = SyncLib::Telnenia.Norrevan.Sync.Lib.Entities;
using Entities = SyncLibEntities::Telnenia.Norrevan.Sync.Lib.Entities;

namespace Telnenia.Norrevan.Tests
{
    public class ConfigurationDataTests
    {
        [Fact]
        public void SyncLibCopyCountsOnlyClientsOfTheCurrentRun()
        {
            var configuration = new Lib.ConfigurationData { IsSynchronizing = true, SyncToken = 7, ActiveFeatureDataTotal = 9 };
            configuration.Clients.Add(new Lib.ClientData { ClientID = 42, SyncToken = 7, LastSyncMessage = "A" });
            configuration.Clients.Add(new Lib.ClientData { ClientID = 11, SyncToken = 7, IsSynchronizing = true });
            configuration.Clients.Add(new Lib.ClientData { ClientID = 432, SyncToken = 6, LastSyncMessage = "old" });
            configuration.ResetClientStatus();

            var status = configuration.GenerateSyncStatus();

            Assert.Equal(Lib.CurrentSyncStatus.Running, status.CurrentStatus);
            Assert.Equal(3, status.ClientsTotal);
            Assert.Equal(1, status.ClientsSynchronized);
            Assert.Equal(11, status.ActiveClientID);
            Assert.Equal("A", status.Details);
            Assert.Equal(-1, status.ActiveClientFeaturesTotal);
            Assert.Equal(-1, status.ActiveFeatureDataTotal);

            configuration.IsSynchronizing = false;
            Assert.Equal(Lib.CurrentSyncStatus.Inactive, configuration.GenerateSyncStatus().CurrentStatus);
        }

        [Fact]
        public void EntitiesCopyCountsOnlyClientsOfTheCurrentRun()
        {
            var configuration = new Entities.ConfigurationData { IsSynchronizing = true, SyncToken = 7, ActiveFeatureDataTotal = 9 };
            configuration.Clients.Add(new Entities.ClientData { ClientID = 42, SyncToken = 7, LastSyncMessage = "A" });
            configuration.Clients.Add(new Entities.ClientData { ClientID = 11, SyncToken = 7, IsSynchronizing = true });
            configuration.Clients.Add(new Entities.ClientData { ClientID = 432, SyncToken = 6, LastSyncMessage = "old" });
            configuration.ResetClientStatus();

            var status = configuration.GenerateSyncStatus();

            Assert.Equal(Entities.CurrentSyncStatus.Running, status.CurrentStatus);
            Assert.Equal(3, status.ClientsTotal);
            Assert.Equal(1, status.ClientsSynchronized);
            Assert.Equal(11, status.ActiveClientID);
            Assert.Equal("A", status.Details);
            Assert.Equal(-1, status.ActiveClientFeaturesTotal);
            Assert.Equal(-1, status.ActiveFeatureDataTotal);

            configuration.IsSynchronizing = false;
            Assert.Equal(Entities.CurrentSyncStatus.Inactive, configuration.GenerateSyncStatus().CurrentStatus);
        }
    }
}
