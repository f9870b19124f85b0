using System;
using Npgsql;
using Telnenia.Norrevan.Api.Model.MiscModule.Entities;
using Telnenia.Norrevan.Api.Model.ScenarioModule.Entities;

namespace Telnenia.Norrevan.Api.Model.ScenarioModule.Business
{
    /// <summary>
    /// Writes maps and their permission rows in the schema of map.mapclient. Each call opens its
    /// own connection and transaction, apart from the request's NHibernate session.
    /// </summary>
    public abstract class GCMapService : BaseService
    {
        /// <summary>
        /// Inserts the map and a permission row per userpermissions item for the new id; returns
        /// that id.
        /// </summary>
        public static int CreateMap(GCMap map)
        {
            // A schema name cannot be bound as a parameter, so it is concatenated into the SQL. A
            // mapclient of 7 gives gcclient7.maps.
            string schema = "gcclient" + map.mapclient;
            // The id column is not inserted, so the table assigns it. RETURNING id makes
            // ExecuteScalar yield that new key.
            string sqlCreate = "INSERT INTO " + schema + ".maps (mapname, mapdescription, mapgroups, layers, zoom, lng, lat, mapbase) VALUES (:mapname, :mapdescription, :mapgroups, :layers, :zoom, :lng, :lat, :mapbase) RETURNING id";

            using (NpgsqlConnection c = new NpgsqlConnection(GetDatabaseString()))
            {
                c.Open();
                using (NpgsqlTransaction t = c.BeginTransaction())
                {
                    int id;
                    using (NpgsqlCommand cmd = new NpgsqlCommand(sqlCreate, c, t))
                    {
                        AddMapParameters(cmd, map);
                        id = Convert.ToInt32(cmd.ExecuteScalar());
                    }
                    // Permissions go in on the same transaction. If one insert throws, disposing
                    // the uncommitted transaction rolls back the map too.
                    InsertPermissions(c, t, schema, id, map);
                    t.Commit();
                    return id;
                }
            }
        }

        /// <summary>
        /// The copy is a new map with map's fields and permissions; 0 when none was made.
        /// </summary>
        public static int CopyMap(GCMap map)
        {
            // map.id is never inserted, so the copy always gets a fresh id from the table.
            return CreateMap(map);
        }

        /// <summary>
        /// Updates the map's fields; when userpermissions is given, its permission rows are
        /// replaced by them. Returns the rows updated.
        /// </summary>
        public static int UpdateMap(GCMap map)
        {
            string schema = "gcclient" + map.mapclient;
            string sqlUpdate = "UPDATE " + schema + ".maps SET mapname = :mapname, mapdescription = :mapdescription, mapgroups = :mapgroups, layers = :layers, zoom = :zoom, lng = :lng, lat = :lat, mapbase = :mapbase WHERE id = :id";

            using (NpgsqlConnection c = new NpgsqlConnection(GetDatabaseString()))
            {
                c.Open();
                using (NpgsqlTransaction t = c.BeginTransaction())
                {
                    int affected;
                    using (NpgsqlCommand cmd = new NpgsqlCommand(sqlUpdate, c, t))
                    {
                        AddMapParameters(cmd, map);
                        // This binds the WHERE clause's id, after the eight field parameters that
                        // AddMapParameters adds.
                        cmd.Parameters.Add(new NpgsqlParameter("id", map.id));
                        affected = cmd.ExecuteNonQuery();
                    }
                    // Permissions are rewritten only when a map row was updated. Null leaves them
                    // untouched, and an empty list deletes all of them and inserts none.
                    if (affected > 0 && map.userpermissions != null)
                    {
                        // The delete comes before the insert, so the list replaces the old rows
                        // instead of adding to them.
                        using (NpgsqlCommand cmd = new NpgsqlCommand("DELETE FROM " + schema + ".mappermissions WHERE mapid = :mapid", c, t))
                        {
                            cmd.Parameters.Add(new NpgsqlParameter("mapid", map.id));
                            cmd.ExecuteNonQuery();
                        }
                        InsertPermissions(c, t, schema, map.id, map);
                    }
                    t.Commit();
                    return affected;
                }
            }
        }

        /// <summary>
        /// Deletes the map and its permission rows; returns the maps deleted (0 or 1).
        /// </summary>
        public static int DeleteMap(int mapId, int clientId)
        {
            string schema = "gcclient" + clientId;

            using (NpgsqlConnection c = new NpgsqlConnection(GetDatabaseString()))
            using (NpgsqlCommand cmd = new NpgsqlCommand("WITH p AS (DELETE FROM " + schema + ".mappermissions WHERE mapid = :id) DELETE FROM " + schema + ".maps WHERE id = :id", c))
            {
                cmd.Parameters.Add(new NpgsqlParameter("id", mapId));
                c.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Null reference fields are sent as SQL NULL through DBNull.Value. Zoom and mapbase are
        /// always sent as given.
        /// </summary>
        static void AddMapParameters(NpgsqlCommand cmd, GCMap map)
        {
            cmd.Parameters.Add(new NpgsqlParameter("mapname", (object)map.mapname ?? DBNull.Value));
            cmd.Parameters.Add(new NpgsqlParameter("mapdescription", (object)map.mapdescription ?? DBNull.Value));
            cmd.Parameters.Add(new NpgsqlParameter("mapgroups", (object)map.mapgroups ?? DBNull.Value));
            cmd.Parameters.Add(new NpgsqlParameter("layers", (object)map.layers ?? DBNull.Value));
            cmd.Parameters.Add(new NpgsqlParameter("zoom", map.zoom));
            cmd.Parameters.Add(new NpgsqlParameter("lng", (object)map.lng ?? DBNull.Value));
            cmd.Parameters.Add(new NpgsqlParameter("lat", (object)map.lat ?? DBNull.Value));
            cmd.Parameters.Add(new NpgsqlParameter("mapbase", map.mapbase));
        }

        /// <summary>
        /// There is one INSERT per item, in list order, and duplicates are not filtered. A null
        /// list inserts nothing.
        /// </summary>
        static void InsertPermissions(NpgsqlConnection c, NpgsqlTransaction t, string schema, int mapId, GCMap map)
        {
            if (map.userpermissions == null)
                return;

            foreach (GCMapPermission permission in map.userpermissions)
            {
                using (NpgsqlCommand cmd = new NpgsqlCommand("INSERT INTO " + schema + ".mappermissions (mapid, userid) VALUES (:mapid, :userid)", c, t))
                {
                    cmd.Parameters.Add(new NpgsqlParameter("mapid", mapId));
                    cmd.Parameters.Add(new NpgsqlParameter("userid", permission.user));
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
