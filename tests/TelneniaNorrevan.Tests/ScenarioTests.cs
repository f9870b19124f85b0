using System;
using System.Collections.Generic;
using System.Linq;
using Npgsql;
using Telnenia.Norrevan.Api.Model.ClientModule.Entities;
using Telnenia.Norrevan.Api.Model.ScenarioModule.Business;
using Telnenia.Norrevan.Api.Model.ScenarioModule.Entities;
using Telnenia.Norrevan.Api.Model.UserModule.Entities;
using Xunit;

namespace Telnenia.Norrevan.Tests
{
    public class ScenarioTests
    {
        /// <summary>
        /// These users are created once and shared by every test in the class, so tests must not
        /// change their permissions.
        /// </summary>
        private static readonly Client Client = TestData.Client42();
        private static readonly User Admin = TestData.CreateUser(Client, "admin");
        private static readonly User Reader = TestData.CreateUser(Client);

        /// <summary>
        /// Each bus is bound to the client of the user it acts for.
        /// </summary>
        private static readonly Func<User, ScenarioBus> Bus = user => new ScenarioBus(user.Client.Id);

        private static object Sql(string sql, params object[] values)
        {
            return TestData.Scalar(sql, values.Select((v, i) => new NpgsqlParameter("p" + i, v)).ToArray());
        }

        private static int MapsCurrent()
        {
            return (int)Sql("SELECT maps_current FROM norrevan.clients WHERE id = 42");
        }

        /// <summary>
        /// A map of client 42 readable by the given users, with a layer of feature 7 and column "nome",
        /// a map-service layer and a map-service folder.
        /// </summary>
        private static int NewMap(string name, params int[] users)
        {
            // One permission row is made per id in users; with none, the map has no permitted
            // users.
            int id = (int)Sql("WITH m AS (INSERT INTO gcclient42.maps (mapname, layers, zoom, lng, lat) VALUES (@p0, 'camadas', 3, '-47', '-15') RETURNING id), "
                + "p AS (INSERT INTO gcclient42.mappermissions (mapid, userid) SELECT id, unnest(@p1::int[]) FROM m) SELECT id FROM m", name, users);
            Sql("WITH l AS (INSERT INTO gcclient42.layers (mapid, featureid) VALUES (@p0, 7) RETURNING id) "
                + "INSERT INTO gcclient42.layercolumns (layerid, columnname, defaultvalue, columntype) SELECT id, 'nome', 'x', 'S' FROM l", id);
            Sql("INSERT INTO gcclient42.mapservicelayers (mapid) VALUES (@p0); INSERT INTO gcclient42.mapservicelayerfolders (mapid) VALUES (@p0)", id);
            return id;
        }

        private static int MapId(string name)
        {
            // A missing map yields 0, which tests use to check deletion.
            return Convert.ToInt32(Sql("SELECT id FROM gcclient42.maps WHERE mapname = @p0", name) ?? 0);
        }

        [Fact]
        public void ListGivesAdminsEveryMapByNameAndUsersOnlyTheirPermittedMaps()
        {
            // A fresh login serves as a name prefix so maps from earlier runs cannot interfere
            // with the ordering check.
            string prefix = TestData.NewLogin();
            int permitted = NewMap(prefix + " b", Reader.Id);
            int other = NewMap(prefix + " a");

            List<int> forAdmin = TestData.As(Admin, Bus, bus => bus.List().Select(m => m.Id).ToList());
            // Admins see maps sorted by name, so " a" must precede " b".
            Assert.True(forAdmin.IndexOf(other) >= 0 && forAdmin.IndexOf(other) < forAdmin.IndexOf(permitted));

            List<int> forReader = TestData.As(Reader, Bus, bus => bus.List().Select(m => m.Id).ToList());
            Assert.Contains(permitted, forReader);
            Assert.DoesNotContain(other, forReader);
        }

        [Fact]
        public void GetGivesAPermittedUserTheMapWithItsLayersAndWebMap()
        {
            int id = NewMap(TestData.NewLogin(), Reader.Id);
            // 2^53 is 9007199254740992; subtracting the id keeps the key below it and different
            // for each map.
            long key = 9007199254740000L - id;
            Sql("INSERT INTO norrevan.webmaps (mapclient, mapid, mapkey) VALUES (42, @p0, @p1)", id, key);

            ScenarioDTO map = TestData.As(Reader, Bus, bus => bus.Get(id));
            Assert.Equal(7, map.LayerList.Single().FeatureId);
            Assert.Equal("nome", map.LayerList.Single().Columns.Single().Name);
            Assert.Equal(id, map.MapServiceLayers.Single().Scenario);
            Assert.Equal(id, map.MapServiceLayerFolders.Single().Scenario);
            Assert.True(map.Published);
            Assert.Equal(key, map.MapKey);

            User stranger = TestData.CreateUser(Client);
            // A user of the same client without permission gets null.
            Assert.Null(TestData.As(stranger, Bus, bus => bus.Get(id)));
        }

        [Fact]
        public void TryCreateIsRefusedToNonAdminsAndAtTheClientsLimit()
        {
            var scenario = new ScenarioDTO { Name = TestData.NewLogin() };
            Assert.Equal("GC_USER_NOT_AUTHORIZED", TestData.Error(Reader, Bus, bus => bus.TryCreate(scenario)));

            // A freshly created client is expected to be at its map limit already.
            User fullClientAdmin = TestData.CreateUser(TestData.CreateClient(), "admin");
            Assert.Equal("GC_SCENARIOS_LIMIT_REACHED", TestData.Error(fullClientAdmin, Bus, bus => bus.TryCreate(scenario)));
        }

        [Fact]
        public void TryCreateRaisesAndTryDeleteLowersMapsCurrent()
        {
            string name = TestData.NewLogin();
            int before = MapsCurrent();

            TestData.As(Admin, Bus, bus => bus.TryCreate(new ScenarioDTO { Name = name, Zoom = 4, Lng = "-43", Lat = "-22", Permissions = new List<PermissionSTO> { new PermissionSTO { User = Reader.Id } } }));
            int id = MapId(name);
            Assert.Equal(before + 1, MapsCurrent());
            Assert.Equal(4, TestData.As(Reader, Bus, bus => bus.Get(id)).Zoom);

            TestData.As(Admin, Bus, bus => bus.TryDelete(id));
            Assert.Equal(before, MapsCurrent());
            Assert.Equal(0, MapId(name));

            // Deleting a map that is already gone must not lower the counter again.
            TestData.As(Admin, Bus, bus => bus.TryDelete(id));
            Assert.Equal(before, MapsCurrent());
        }

        [Fact]
        public void TryCopyMakesADatedCopyWithItsLayers()
        {
            string name = TestData.NewLogin();
            int id = NewMap(name, Reader.Id);
            int before = MapsCurrent();

            TestData.As(Admin, Bus, bus => bus.TryCopy(id));

            // The copy is named after the original plus the copy date as yyyy-MM-dd.
            int copy = MapId(name + " (Copiado em " + DateTime.Today.ToString("yyyy-MM-dd") + ")");
            Assert.NotEqual(0, copy);
            Assert.Equal(before + 1, MapsCurrent());
            ScenarioDTO map = TestData.As(Reader, Bus, bus => bus.Get(copy));
            Assert.Equal("nome", map.LayerList.Single(l => l.FeatureId == 7).Columns.Single().Name);
            Assert.Single(map.MapServiceLayers);
            Assert.Single(map.MapServiceLayerFolders);
            // A copy starts unpublished even when the original was published.
            Assert.False(map.Published);

            TestData.As(Admin, Bus, bus => bus.TryDelete(copy));
        }

        [Fact]
        public void TryUpdateAndTryRecenterSaveZoomAndCentre()
        {
            int id = NewMap(TestData.NewLogin(), Reader.Id);
            string name = TestData.NewLogin();

            TestData.As(Admin, Bus, bus => bus.TryUpdate(new ScenarioDTO { Id = id, Name = name, Zoom = 8, Lng = "-51.2", Lat = "-30.0", Permissions = new List<PermissionSTO> { new PermissionSTO { User = Reader.Id } } }));
            ScenarioDTO map = TestData.As(Reader, Bus, bus => bus.Get(id));
            Assert.Equal(name, map.Name);
            Assert.Equal(8, map.Zoom);
            Assert.Equal("-51.2", map.Lng);

            // Recentering changes zoom and centre only; the name set by TryUpdate must survive.
            TestData.As(Admin, Bus, bus => bus.TryRecenter(id, 12, "-47.9", "-15.8"));
            map = TestData.As(Reader, Bus, bus => bus.Get(id));
            Assert.Equal(name, map.Name);
            Assert.Equal(12, map.Zoom);
            Assert.Equal("-47.9", map.Lng);
            Assert.Equal("-15.8", map.Lat);
        }

        [Fact]
        public void TryPublishScenarioGivesAKeyThatFindsTheMapUntilUnpublished()
        {
            int id = NewMap(TestData.NewLogin());

            long key = TestData.As(Admin, Bus, bus => bus.TryPublishScenario(id));
            // Keys stay within 1 to 2^53 - 1, the range a double holds exactly.
            Assert.InRange(key, 1L, (1L << 53) - 1);
            WebMapDTO webMap = TestData.As(Admin, Bus, bus => bus.GetWebMapByKey(key));
            Assert.Equal(id, webMap.Scenario);
            Assert.Equal(42, webMap.ClientId);
            User otherAdmin = TestData.CreateUser(TestData.CreateClient(), "admin");
            // An admin of another client cannot unpublish this map.
            TestData.As(otherAdmin, Bus, bus => bus.TryUnPublishScenario(key));
            Assert.True(TestData.As(Admin, Bus, bus => bus.IsPublic(id)));

            TestData.As(Admin, Bus, bus => bus.TryUnPublishScenario(key));
            Assert.False(TestData.As(Admin, Bus, bus => bus.IsPublic(id)));
            Assert.False(TestData.As(Admin, Bus, bus => bus.Get(id)).Published);
            Assert.Equal("GC_SCENARIO_NOT_FOUND", TestData.Error(Admin, Bus, bus => bus.GetWebMapByKey(key)));
        }
    }
}
