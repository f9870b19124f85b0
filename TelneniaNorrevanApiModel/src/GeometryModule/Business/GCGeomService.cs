using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Npgsql;
using Telnenia.Norrevan.Api.Extension.GeometryModule;
using Telnenia.Norrevan.Api.Model.FeatureModule.Business;
using Telnenia.Norrevan.Api.Model.FeatureModule.Entities;
using Telnenia.Norrevan.Api.Model.GeometryModule.Entities;
using Telnenia.Norrevan.Api.Model.LayerModule.Business;
using Telnenia.Norrevan.Api.Model.LayerModule.Entities;
using Telnenia.Norrevan.Api.Model.MiscModule.Entities;
using Telnenia.Norrevan.Api.Model.ToolsModule;

namespace Telnenia.Norrevan.Api.Model.GeometryModule.Business
{
    /// <summary>
    /// Static helpers for reading and writing features in PostGIS tables. Each operation opens and
    /// closes its own connection, so steps that call other helpers, such as the update and delete
    /// in AreaUnion, are not in one transaction.
    /// </summary>
    public abstract class GCGeomService : BaseService
    {
        /// <summary>
        /// A fixed culture makes "." the decimal separator, whatever the server culture is.
        /// </summary>
        private static readonly System.Globalization.CultureInfo EN_US_CULTURE = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

        /// <summary>
        /// The first ring is the outer boundary and later rings are holes. For example, a 100 outer
        /// ring with a 30 hole gives 70, in the units GeomUtils returns. For lines, only the first
        /// part is measured. Negative results become 0, and any other type, such as POINT, gives 0.
        /// </summary>
        static double CalculateMeasure(ShortCellGeom geom)
        {
            List<List<double>> coord = geom.ToSourceGeom().coordinates;
            double measure = 0;
            switch (geom.geomtype)
            {
                case ShortCellGeom.POLYLINE:
                    if (coord != null && coord.Count > 0)
                        measure = GeomUtils.MeasureLengthUTM(coord[0]);
                    measure = (measure < 0) ? 0 : measure;
                    break;
                case ShortCellGeom.POLYGON:
                    int count = (coord != null) ? coord.Count : 0;
                    if (count > 0)
                    {
                        measure = GeomUtils.MeasureAreaUTM(coord[0]);
                        for (int j = 1; j < count; j++)
                            measure -= GeomUtils.MeasureAreaUTM(coord[j]);
                        measure = (measure < 0) ? 0 : measure;
                    }
                    break;
            }
            return measure;
        }

        /// <summary>
        /// Selects the feature's own columns plus the geometry as WKT. Rows marked deleted are
        /// never returned, and if several rows match, the last one read wins.
        /// </summary>
        public static GetGeomByIdMethodResponse GetGeomById(int feature, int client, int geomId)
        {
            NpgsqlConnection c = null;
            NpgsqlCommand cmd = null;
            FeatureBus featureBus = new FeatureBus(client);
            FeatureDTO featureDTO = featureBus.Get(feature);

            string columns = "";
            // A feature with no columns leaves this list empty, and the SELECT then ends in a
            // comma before FROM.
            int tcolumns = featureDTO.Columns.Count;
            for (int i = 0; i < tcolumns; i++)
            {
                columns += featureDTO.Columns[i].Name;
                if (i != tcolumns - 1)
                    columns += ",";
            }

            GetGeomByIdMethodResponse ret = new GetGeomByIdMethodResponse()
            {
                result = null,
                feature = featureDTO.Id,
                responsetype = featureDTO.GeomType
            };

            string sqlGetLayer = "SELECT ST_AsText(the_geom) as wkt,epochstamp,deleted," + columns + " FROM " + featureDTO.TableScheme + "." + featureDTO.TableName + " WHERE NOT deleted AND featureid = :featureid AND featurerowid = :featurerowid";

            try
            {
                c = new NpgsqlConnection(GetDatabaseString());
                cmd = new NpgsqlCommand(sqlGetLayer, c);
                cmd.Parameters.Add(new NpgsqlParameter("featureid", featureDTO.Id));
                cmd.Parameters.Add(new NpgsqlParameter("featurerowid", geomId));

                c.Open();
                NpgsqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    ShortCellData cellgeom = new ShortCellData()
                    {
                        attributeNames = new List<string>(),
                        attributeValues = new List<Object>(),
                        the_geom = new ShortCellGeom()
                    };

                    for (int j = 0; j < dr.FieldCount; j++)
                    {
                        switch (dr.GetName(j))
                        {
                            case "deleted":
                                break;
                            case "the_geom":
                                break;
                            case "featurerowid":
                                // The row id also stays in the attribute lists, so clients see it
                                // as an attribute too.
                                cellgeom.id = Convert.ToString(dr.GetValue(j));
                                cellgeom.attributeNames.Add(dr.GetName(j));
                                cellgeom.attributeValues.Add(dr.GetValue(j));
                                break;
                            case "wkt":
                                cellgeom.the_geom = GeometryFromWKT.Parse(Convert.ToString(dr.GetValue(j)));
                                cellgeom.the_geom.geomtype = featureDTO.GeomType;
                                break;
                            case "epochstamp":
                                cellgeom.epochstamp = Convert.ToInt64(dr.GetValue(j));
                                break;
                            default:
                                cellgeom.attributeNames.Add(dr.GetName(j));
                                cellgeom.attributeValues.Add(dr.GetValue(j));
                                break;
                        }
                    }
                    ret.result = cellgeom;
                }
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
                if (c != null)
                    c.Close();
            }
            // result stays null when the row is missing or soft-deleted.
            ret.message = (ret.result == null) ? "Não foi encontrada a geometria desejada ou a mesma foi deletada!" : "OK";
            return ret;
        }

        static Object ToValue(String str, String type)
        {
            // An empty default is stored as NULL for every type. Unknown type codes also give
            // NULL.
            if (str == "")
                return null;
            switch (type)
            {
                case "N":
                    // A comma is turned into a dot before parsing, so "3,5" becomes 3.5.
                    return Convert.ToDouble(str.Replace(",", "."), EN_US_CULTURE);
                case "S":
                    return str;
                case "B":
                    return Convert.ToBoolean(str);
                case "D":
                    return ParseDate(str);
            }
            return null;
        }

        /// <summary>
        /// "Hoje" keeps today, "Amanhã" adds one day and "Ontem" subtracts one. "5 dias atrás"
        /// gives today minus 5 days, and "5 dias a frente" gives today plus 5. The number must come
        /// before the suffix, since IndexOf must be greater than 0.
        /// </summary>
        static DateTime ParseDate(String value)
        {
            DateTime dt = DateTime.Today;
            switch (value)
            {
                case "Hoje":
                    break;
                case "Amanhã":
                    dt = dt.AddDays(1);
                    break;
                case "Ontem":
                    dt = dt.AddDays(-1);
                    break;
                default:
                    int days = 0;
                    if (value.IndexOf(" dias atrás") > 0)
                    {
                        days = Convert.ToInt32(value.Replace(" dias atrás", ""));
                        dt = dt.AddDays(-days);
                    }
                    else if (value.IndexOf(" dias a frente") > 0)
                    {
                        days = Convert.ToInt32(value.Replace(" dias a frente", ""));
                        dt = dt.AddDays(days);
                    }
                    else
                    {
                        // Any other text must match dd/MM/yyyy exactly, or a FormatException is
                        // thrown. The null provider uses the current culture.
                        dt = DateTime.ParseExact(value, "dd/MM/yyyy", null);
                    }
                    break;
            }
            return dt;
        }

        /// <summary>
        /// Column names are pasted into SQL text, so after quotes are removed only letters, digits
        /// and underscore pass. An empty or null name also counts as invalid.
        /// </summary>
        static bool HasInvalidColumnName(List<String> names)
        {
            foreach (String name in names)
            {
                if (String.IsNullOrEmpty(name))
                    return true;
                foreach (char ch in name.Replace("\"", ""))
                {
                    if (!Char.IsLetterOrDigit(ch) && ch != '_')
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Text is sent untyped, so PostgreSQL reads it as the column's type (a date such as
        /// "31/12/2020" too), and null is sent as DBNull, which Npgsql 4 requires.
        /// </summary>
        static NpgsqlParameter AttributeParameter(String name, Object value)
        {
            NpgsqlParameter p = new NpgsqlParameter(name, value ?? DBNull.Value);
            if (value is String)
                p.NpgsqlDbType = NpgsqlTypes.NpgsqlDbType.Unknown;
            return p;
        }

        public static BasicMethodResponse CreateLayerGeom(ShortCellData geom, int layer, int client)
        {
            LayerBus lb = new LayerBus(client);
            LayerDTO la = lb.Get(layer, false);
            if (la == null)
            {
                return new BasicMethodResponse()
                {
                    message = "Layer not found!"
                };
            }

            // Names are lowercased and unquoted so that "Name" and name count as the same column.
            // A default is added only for columns the client did not send.
            List<String> attNames = geom.attributeNames.Select(name => name.ToLower().Replace("\"", "")).ToList();
            foreach (LayerColumnDTO c in la.Columns)
            {
                if (!String.IsNullOrEmpty(c.DefaultValue) && !attNames.Contains(c.Name.ToLower().Replace("\"", "")))
                {
                    // Appended to the caller's lists, so AddGeom and the caller both see the
                    // filled defaults.
                    geom.attributeNames.Add(c.Name);
                    geom.attributeValues.Add(ToValue(c.DefaultValue, c.Type));
                }
            }

            return AddGeom(geom, la.FeatureId, client);
        }

        /// <summary>
        /// Unlike CreateLayerGeom, this passes true to LayerBus.Get and fills no column defaults.
        /// </summary>
        public static BasicMethodResponse CreateLayerGeomFromMission(ShortCellData geom, int layer, int client)
        {
            LayerBus lb = new LayerBus(client);
            LayerDTO la = lb.Get(layer, true);
            if (la != null)
            {
                return AddGeom(geom, la.FeatureId, client);
            }
            return new BasicMethodResponse()
            {
                message = "Layer not found!"
            };
        }

        /// <summary>
        /// Builds one INSERT. The client's attributes become :name placeholders. The reserved
        /// columns (id, featurerowid, featureid, epochstamp, deleted and the three counters) are
        /// always written by the server. Returns the new featurerowid in result; on a database
        /// error only message is set.
        /// </summary>
        private static BasicMethodResponse AddGeom(ShortCellData geom, int feature, int client)
        {
            BasicMethodResponse ret = new BasicMethodResponse();

            NpgsqlConnection c = null;
            NpgsqlCommand cmd = null;
            FeatureBus featureBus = new FeatureBus(client);
            FeatureDTO featureDTO = featureBus.Get(feature);
            if (featureDTO == null)
            {
                ret.message = "Feature not found!";
                return ret;
            }

            if (HasInvalidColumnName(geom.attributeNames))
            {
                ret.message = "Invalid column name!";
                return ret;
            }

            String wkt_geom = WktFromCellGeom(geom.the_geom);

            String sqlCreate = "INSERT INTO " + featureDTO.TableScheme + "." + featureDTO.TableName + " (";

            int attributeCount = geom.attributeNames.Count;
            String columns = "id";
            String values = "nextval('" + featureDTO.TableScheme + "." + featureDTO.TableSequence + "')";
            int measure = -1;
            // This skip list must match the one in the parameter loop below. Each placeholder
            // added here needs exactly one parameter there, and a reserved name sent by the client
            // would otherwise appear twice in the column list.
            for (int j = 0; j < attributeCount; j++)
            {
                switch (geom.attributeNames[j].Replace("\"", ""))
                {
                    case "id":
                        continue;
                    case "epochstamp":
                        continue;
                    case "deleted":
                        continue;
                    case "featureid":
                        continue;
                    case "featurerowid":
                        continue;
                    case "filecount":
                        continue;
                    case "photocount":
                        continue;
                    case "linkcount":
                        continue;
                    case "measure":
                        // Only the position is remembered. Non-points always get a measure column
                        // appended after the loop, holding the computed value instead of the
                        // client's.
                        measure = j;
                        continue;
                    default:
                        break;
                }
                columns += "," + geom.attributeNames[j].Replace("\"", "");
                values += ",:" + geom.attributeNames[j].Replace("\"", "");
            }

            // The measure is recalculated from the geometry, so a client-sent measure never
            // reaches the table. If none was sent, "measure" is appended to the caller's own
            // lists, and the parameter loop then picks it up.
            if (geom.the_geom.geomtype != ShortCellGeom.POINT)
            {
                if (measure < 0)
                {
                    measure = geom.attributeNames.Count;
                    geom.attributeNames.Add("\"measure\"");
                    geom.attributeValues.Add(0);
                }
                columns += "," + geom.attributeNames[measure].Replace("\"", "");
                values += ",:" + geom.attributeNames[measure].Replace("\"", "");
                geom.attributeValues[measure] = CalculateMeasure(geom.the_geom);
            }
            else
            {
                // Points carry no measure, so -1 tells the parameter loop to drop any client-sent
                // measure as well.
                measure = -1;
            }

            columns += ",featurerowid";
            // featurerowid comes from featureDTO.Sequence, while id uses TableSequence. The two values
            // are independent.
            values += ",nextval('" + featureDTO.TableScheme + "." + featureDTO.Sequence + "')";

            columns += ",featureid";
            values += "," + featureDTO.Id;

            columns += ",epochstamp";
            // Milliseconds since the Unix epoch, taken from the database clock rather than the web
            // server.
            values += ",(EXTRACT(EPOCH FROM CURRENT_TIMESTAMP)*1000)";

            columns += ",deleted";
            values += ",false";

            columns += ",filecount";
            values += ",0";

            columns += ",photocount";
            values += ",0";

            columns += ",linkcount";
            values += ",0";

            columns += ",the_geom";
            values += ",ST_GeomFromText(:the_geom,4326)";

            sqlCreate += columns + ") VALUES (" + values + ") RETURNING featurerowid";

            try
            {
                c = new NpgsqlConnection(GetDatabaseString());
                cmd = new NpgsqlCommand(sqlCreate, c);

                int args = geom.attributeNames.Count;
                for (int j = 0; j < args; j++)
                {
                    switch (geom.attributeNames[j].Replace("\"", ""))
                    {
                        case "id":
                            continue;
                        case "epochstamp":
                            continue;
                        case "deleted":
                            continue;
                        case "featureid":
                            continue;
                        case "featurerowid":
                            continue;
                        case "filecount":
                            continue;
                        case "photocount":
                            continue;
                        case "linkcount":
                            continue;
                        // Bound only when the measure column was added to the INSERT above.
                        case "measure":
                            if (measure < 0)
                                continue;
                            break;
                        default:
                            break;
                    }
                    cmd.Parameters.Add(AttributeParameter(geom.attributeNames[j].Replace("\"", ""), geom.attributeValues[j]));
                }
                cmd.Parameters.Add(new NpgsqlParameter("the_geom", wkt_geom));

                c.Open();

                ret.result = Convert.ToInt32(cmd.ExecuteScalar());
                ret.message = "OK";
                ret.feature = featureDTO.Id;
            }
            catch (Exception ex)
            {
                ret.message = ex.Message;
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
                if (c != null)
                    c.Close();
            }

            return ret;
        }

        public static BasicMethodResponse UpdateLayerGeom(IEnumerable<ShortCellData> data, int layer, int client, bool onlyAttributes, bool fromMission = false)
        {
            LayerBus lb = new LayerBus(client);
            LayerDTO la = lb.Get(layer, fromMission);
            if (la == null)
            {
                return new BasicMethodResponse()
                {
                    message = "Layer not found!"
                };
            }

            BasicMethodResponse ret = new BasicMethodResponse() { feature = la.FeatureId };
            // Only the last row's response is returned; earlier results and errors are discarded.
            // An empty sequence returns a response with only feature set.
            foreach (ShortCellData d in data)
            {
                ret = UpdateGeom(d, la.FeatureId, client, onlyAttributes);
            }
            return ret;
        }

        /// <summary>
        /// Updates one row identified by geom.id. With onlyAttributes, the geometry and measure are
        /// left untouched and only the sent attributes change.
        /// </summary>
        private static BasicMethodResponse UpdateGeom(ShortCellData geom, int feature, int client, bool onlyAttributes)
        {
            BasicMethodResponse ret = new BasicMethodResponse();

            NpgsqlConnection c = null;
            NpgsqlCommand cmd = null;
            FeatureBus featureBus = new FeatureBus(client);
            FeatureDTO featureDTO = featureBus.Get(feature);
            string wkt_geom = "";
            if (featureDTO != null)
            {
                if (HasInvalidColumnName(geom.attributeNames))
                {
                    ret.message = "Invalid column name!";
                    return ret;
                }

                //setando epochstamp
                string sqlUpdate = "SET datestyle = 'ISO, DMY';UPDATE " + featureDTO.TableScheme + "." + featureDTO.TableName + " SET ";
                sqlUpdate += "epochstamp = (EXTRACT(EPOCH FROM CURRENT_TIMESTAMP)*1000),";
                sqlUpdate += "deleted = false,";

                //criando colunas
                int attributeCount = geom.attributeNames.Count;
                String columns = "";
                int measure = -1;
                for (int j = 0; j < attributeCount; j++)
                {
                    switch (geom.attributeNames[j].Replace("\"", ""))
                    {
                        case "featurerowid":
                            continue;
                        case "epochstamp":
                            continue;
                        case "deleted":
                            continue;
                        case "filecount":
                            continue;
                        case "photocount":
                            continue;
                        case "linkcount":
                            continue;
                        case "measure":
                            measure = j;
                            continue;
                        default:
                            break;
                    }
                    columns += "," + geom.attributeNames[j].Replace("\"", "") + " = :" + geom.attributeNames[j].Replace("\"", "");
                }

                if (!onlyAttributes && geom.the_geom.geomtype != ShortCellGeom.POINT)
                {
                    if (measure < 0)
                    {
                        measure = geom.attributeNames.Count;
                        geom.attributeNames.Add("\"measure\"");
                        geom.attributeValues.Add(0);
                    }
                    columns += "," + geom.attributeNames[measure].Replace("\"", "") + " = :" + geom.attributeNames[measure].Replace("\"", "");
                    geom.attributeValues[measure] = CalculateMeasure(geom.the_geom);
                }
                else 
                {
                    // Reached for points or onlyAttributes. A client-sent measure is then skipped
                    // when binding, because no placeholder for it was written.
                    measure = -1;
                }

                if (columns != "")
                {
                    // Every column fragment starts with a comma; this drops the first one. The
                    // epochstamp and deleted assignments already end in a comma.
                    columns = columns.Substring(1);
                }

                if (!onlyAttributes)
                {
                    wkt_geom = WktFromCellGeom(geom.the_geom);

                    if (columns != "")
                        columns += ",";
                    columns += "the_geom = ST_GeomFromText(:the_geom,4326)";
                }

                sqlUpdate += columns + " WHERE featureid = :featureid AND featurerowid = :featurerowid RETURNING featureid";

                try
                {
                    c = new NpgsqlConnection(GetDatabaseString());
                    cmd = new NpgsqlCommand(sqlUpdate, c);

                    int args = geom.attributeNames.Count;
                    for (int j = 0; j < args; j++)
                    {
                        switch (geom.attributeNames[j].Replace("\"", ""))
                        {
                            case "featurerowid":
                                continue;
                            case "epochstamp":
                                continue;
                            case "deleted":
                                continue;
                            case "filecount":
                                continue;
                            case "photocount":
                                continue;
                            case "linkcount":
                                continue;
                            case "measure":
                                if (measure < 0)
                                    continue;
                                break;

                            default:
                                if (geom.attributeNames[j].Contains("datecol"))
                                {
                                    // An empty string for a column whose name contains "datecol"
                                    // is sent as NULL rather than as empty text.
                                    if((String) geom.attributeValues[j] == String.Empty)
                                    {
                                        geom.attributeValues[j] = null;
                                    }
                                }
                                break;
                        }
                        cmd.Parameters.Add(AttributeParameter(geom.attributeNames[j].Replace("\"", ""), geom.attributeValues[j]));
                    }
                    if (!onlyAttributes)
                    {
                        cmd.Parameters.Add(new NpgsqlParameter("the_geom", wkt_geom));
                    }
                    cmd.Parameters.Add(new NpgsqlParameter("featurerowid", Convert.ToInt32(geom.id)));
                    cmd.Parameters.Add(new NpgsqlParameter("featureid", featureDTO.Id));

                    c.Open();

                    // With no matching row ExecuteScalar yields null, which Convert.ToInt32 turns
                    // into 0.
                    ret.result = Convert.ToInt32(cmd.ExecuteScalar());

                    ret.message = (ret.result == 0) ? "ID NOT FOUND!" : "OK";
                    // On success result holds the row id from the request, not the featureid
                    // returned by RETURNING.
                    ret.result = Convert.ToInt32(geom.id);
                    ret.feature = featureDTO.Id;

                }
                catch (Exception ex)
                {
                    ret.message = ex.Message;
                }
                finally
                {
                    if (cmd != null)
                        cmd.Dispose();
                    if (c != null)
                        c.Close();
                }
            }
            else
            {
                ret.message = "Feature not found!";
            }
            return ret;
        }

        /// <summary>
        /// One response per id, in input order. A missing layer yields a single-element list.
        /// </summary>
        public static List<BasicMethodResponse> DeleteLayerGeom(IEnumerable<int> data, int layer, int client)
        {
            LayerBus lb = new LayerBus(client);
            LayerDTO la = lb.Get(layer, false);
            if (la == null)
            {
                return new List<BasicMethodResponse> {new BasicMethodResponse()
                {
                    message = "Layer not found!"
                }};
            }

            List<BasicMethodResponse> ret = new List<BasicMethodResponse>();
            foreach (int d in data)
                ret.Add(DeleteGeom(d, la.FeatureId, client));
            return ret;
        }

        /// <summary>
        /// Soft delete: the row stays, marked deleted with a fresh epochstamp, and GetGeomById then
        /// skips it. Rows already deleted still match, so deleting twice reports OK.
        /// </summary>
        private static BasicMethodResponse DeleteGeom(int geomid, int feature, int client)
        {
            BasicMethodResponse ret = new BasicMethodResponse();

            NpgsqlConnection c = null;
            NpgsqlCommand cmd = null;
            FeatureBus featureBus = new FeatureBus(client);
            FeatureDTO featureDTO = featureBus.Get(feature);
            if (featureDTO != null)
            {
                string sqlUpdate = "UPDATE " + featureDTO.TableScheme + "." + featureDTO.TableName + " SET epochstamp = (EXTRACT(EPOCH FROM CURRENT_TIMESTAMP)*1000), deleted = true WHERE featureid = :featureid AND featurerowid = :featurerowid RETURNING featurerowid";

                try
                {
                    c = new NpgsqlConnection(GetDatabaseString());
                    cmd = new NpgsqlCommand(sqlUpdate, c);
                    cmd.Parameters.Add(new NpgsqlParameter("featurerowid", geomid));
                    cmd.Parameters.Add(new NpgsqlParameter("featureid", feature));

                    c.Open();

                    ret.result = Convert.ToInt32(cmd.ExecuteScalar());

                    ret.message = (ret.result == 0) ? "ID NOT FOUND!" : "OK";
                    ret.feature = featureDTO.Id;
                }
                catch (Exception ex)
                {
                    ret.message = ex.Message;
                }
                finally
                {
                    if (cmd != null)
                        cmd.Dispose();
                    if (c != null)
                        c.Close();
                }
            }
            else
            {
                ret.message = "Feature not found!";
            }
            return ret;
        }

        /// <summary>
        /// Writes the union of both areas into area1's row and recomputes its measure. area2 is
        /// soft-deleted only if that update hit a row, and the delete's own result is ignored.
        /// </summary>
        public static BasicMethodResponse AreaUnion(int area1, int area2, int feature1, int feature2, int client)
        {
            BasicMethodResponse ret = new BasicMethodResponse();
            NpgsqlConnection c = null;
            NpgsqlCommand cmd = null;
            FeatureBus featureBus = new FeatureBus(client);
            FeatureDTO featureDTO = featureBus.Get(feature1);

            bool intersect = CheckAreasIntersection(area1, area2, feature1, feature2, client);

            // Thrown outside the try, so it reaches the caller instead of being put into message.
            // A missing row or a failed query also lands here, because CheckAreasIntersection
            // returns false in those cases.
            if (!intersect)
            {
                throw new Exception("Áreas não se cruzam!");
            }

            ShortCellData cellResult = GetUnionArea(area1, area2, feature1, feature2, client).items[0];

            String sqlUpdate = "UPDATE " + featureDTO.TableScheme + "." + featureDTO.TableName + " SET the_geom = ST_GeomFromText(:the_geom,4326),measure = :measure,epochstamp = (EXTRACT(EPOCH FROM CURRENT_TIMESTAMP)*1000) WHERE featureid = :featureid AND featurerowid = :featurerowid RETURNING featurerowid";

            String geomResult = WktFromCellGeom(cellResult.the_geom);
            double measure = CalculateMeasure(cellResult.the_geom);

            try
            {
                c = new NpgsqlConnection(GetDatabaseString());
                cmd = new NpgsqlCommand(sqlUpdate, c);

                cmd.Parameters.Add(new NpgsqlParameter("the_geom", geomResult));
                cmd.Parameters.Add(new NpgsqlParameter("measure", measure));
                cmd.Parameters.Add(new NpgsqlParameter("featureid", featureDTO.Id));
                cmd.Parameters.Add(new NpgsqlParameter("featurerowid", area1));

                c.Open();

                ret.result = Convert.ToInt32(cmd.ExecuteScalar());
                if (ret.result == 0)
                {
                    ret.message = "Areas not united!";
                }
                else
                {
                    ret.message = "OK";
                    DeleteGeom(area2, feature2, client);
                }
                ret.feature = featureDTO.Id;
            }
            catch (Exception ex)
            {
                ret.message = ex.Message;
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
                if (c != null)
                    c.Close();
            }

            return ret;
        }

        private static bool CheckAreasIntersection(int area1, int area2, int feature1, int feature2, int client)
        {
            NpgsqlConnection c = null;
            NpgsqlCommand cmd = null;
            bool intersect = false;
            FeatureBus featureBus = new FeatureBus(client);

            FeatureDTO featureDTO1 = featureBus.Get(feature1);
            FeatureDTO featureDTO2 = featureBus.Get(feature2);

            string table1 = featureDTO1.TableScheme + "." + featureDTO1.TableName;
            string table2 = featureDTO2.TableScheme + "." + featureDTO2.TableName;

            string sqlGetGeoms = "SELECT ST_INTERSECTS(a.the_geom,b.the_geom) FROM " + table1 + " a, " + table2 + " b " +
            "WHERE a.featurerowid = :area1 AND b.featurerowid = :area2 AND a.featureid = :feature1 AND b.featureid = :feature2";
            try
            {
                c = new NpgsqlConnection(GetDatabaseString());
                cmd = new NpgsqlCommand(sqlGetGeoms, c);
                cmd.Parameters.Add(new NpgsqlParameter("area1", area1));
                cmd.Parameters.Add(new NpgsqlParameter("area2", area2));
                cmd.Parameters.Add(new NpgsqlParameter("feature1", featureDTO1.Id));
                cmd.Parameters.Add(new NpgsqlParameter("feature2", featureDTO2.Id));
                c.Open();
                // If either row is missing, ExecuteScalar gives null and Convert.ToBoolean yields
                // false. Any error is swallowed by the empty catch and also gives false.
                intersect = Convert.ToBoolean(cmd.ExecuteScalar());
            }
            catch { }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
                if (c != null)
                    c.Close();
            }

            return intersect;
        }

        private static GetMethodResponse GetUnionArea(int area1, int area2, int feature1, int feature2, int client)
        {
            NpgsqlConnection c = null;
            NpgsqlCommand cmd = null;
            FeatureBus featureBus = new FeatureBus(client);
            FeatureDTO featureDTO1 = featureBus.Get(feature1);
            FeatureDTO featureDTO2 = featureBus.Get(feature2);
            string table1 = featureDTO1.TableScheme + "." + featureDTO1.TableName;
            string table2 = featureDTO2.TableScheme + "." + featureDTO2.TableName;

            GetMethodResponse ret = new GetMethodResponse()
            {
                items = new List<ShortCellData>()
            };

            String sqlGetGeoms = "SELECT ST_AsText(ST_UNION(a.the_geom,b.the_geom)) as wkt FROM " + table1 + " a," + table2 + " b " +
            "WHERE a.featurerowid = :area1 AND b.featurerowid = :area2 AND a.featureid = :feature1 AND b.featureid = :feature2";

            try
            {
                c = new NpgsqlConnection(GetDatabaseString());
                cmd = new NpgsqlCommand(sqlGetGeoms, c);
                cmd.Parameters.Add(new NpgsqlParameter("area1",area1));
                cmd.Parameters.Add(new NpgsqlParameter("area2", area2));
                cmd.Parameters.Add(new NpgsqlParameter("feature1", featureDTO1.Id));
                cmd.Parameters.Add(new NpgsqlParameter("feature2", featureDTO2.Id));
                c.Open();
                NpgsqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    ShortCellData scelldata = new ShortCellData()
                    {
                        attributeNames = new List<String>(),
                        attributeValues = new List<Object>(),
                        the_geom = new ShortCellGeom()
                    };
                    for (int e = 0; e < dr.FieldCount; e++)
                    {
                        if (dr.GetName(e) == "wkt") 
                        {
                            scelldata.the_geom = GeometryFromWKT.Parse(Convert.ToString(dr.GetValue(e)));
                            // Always tagged POLYGON, whatever shape ST_Union returns.
                            scelldata.the_geom.geomtype = ShortCellGeom.POLYGON;
                            break;
                        }
                    }
                    ret.items.Add(scelldata);
                }
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
                if (c != null)
                    c.Close();
            }

            return ret;
        }

        /// <summary>
        /// Creates one feature in targetLayer per buffer, or per union part. Only the response of
        /// the last insert is returned. With no usable buffers, the result is an empty response.
        /// </summary>
        public static BasicMethodResponse GetGeomBuffer(List<ShortCellGeom> geoms, int buffersize, bool union, int targetLayer, int client)
        {
            BasicMethodResponse ret = new BasicMethodResponse();
            List<ShortCellGeom> buffers = new List<ShortCellGeom>();
            int count = geoms.Count;
            for (int i = 0; i < count; i++)
            {
                ShortCellGeom buffer = GetBufferFromGeom(geoms[i], buffersize);
                if (buffer != null)
                {
                    buffer.geomtype = ShortCellGeom.POLYGON;
                    buffers.Add(buffer);
                }
            }
            // Union needs at least two buffers. A single buffer is stored as it is.
            if (union && buffers.Count > 1)
            {
                buffers = GetUnionsFromBuffers(buffers);
            }
            int bcount = buffers.Count;
            for (int i = 0; i < bcount; i++)
            {
                // Attributes start empty, so CreateLayerGeom fills the target layer's defaults. id
                // is not used by the insert.
                ShortCellData geom = new ShortCellData()
                {
                    id = "0",
                    attributeNames = new List<string>(),
                    attributeValues = new List<object>(),
                    the_geom = buffers[i]
                };
                ret = CreateLayerGeom(geom, targetLayer, client);
            }
            return ret;
        }

        private static ShortCellGeom GetBufferFromGeom(ShortCellGeom geom, int buffersize)
        {
            ShortCellGeom ret = null;
            NpgsqlConnection c = null;
            NpgsqlCommand cmd = null;

            String geomCent = "";
            if (geom.geomtype == ShortCellGeom.POINT)
            {
                geomCent = "ST_GeomFromText(:the_geom,4326)";
            }
            else
            {
                geomCent = "ST_CENTROID(ST_GeomFromText(:the_geom,4326))";
            }

            String wkt_geom = WktFromCellGeom(geom);

            // The shape is projected into the zone that norrevan.utmzone picks from the point or
            // the centroid, buffered there and projected back to 4326. buffersize is therefore in
            // that projection's units, not in degrees.
            String strBuffer = "SELECT ST_AsText(ST_TRANSFORM(ST_BUFFER(ST_TRANSFORM(ST_GeomFromText(:the_geom,4326),norrevan.utmzone(" + geomCent + ")),"+ buffersize + "),4326))";

            try
            {
                c = new NpgsqlConnection(GetDatabaseString());
                cmd = new NpgsqlCommand(strBuffer, c);

                cmd.Parameters.Add(new NpgsqlParameter("the_geom", wkt_geom));

                c.Open();

                NpgsqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    // A NULL buffer leaves ret null. If several rows are returned, the last
                    // non-null one wins.
                    if (dr[0] != DBNull.Value)
                    {
                        ret = GeometryFromWKT.Parse(Convert.ToString(dr[0]));
                        ret.geomtype = ShortCellGeom.POLYGON;
                    }
                }
            }
            catch {}
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
                if (c != null)
                    c.Close();
            }

            return ret;
        }

        private static List<ShortCellGeom> GetUnionsFromBuffers(List<ShortCellGeom> buffers)
        {
            List<ShortCellGeom> ret = new List<ShortCellGeom>();
            NpgsqlConnection c = null;
            NpgsqlCommand cmd = null;
            // ST_Union merges overlapping buffers, and ST_Dump then returns each separate polygon
            // as its own row. For example, three buffers where only two overlap give two rows.
            string unionBuffers = "SELECT ST_AsText(r.geom) FROM (SELECT (ST_DUMP(ST_Union(ARRAY[";
            int bCount = buffers.Count;
            for (int i = 0; i < bCount;i++)
            {
                unionBuffers += "ST_GeomFromText(:buffer" + i + ",4326)";
                if(i != bCount - 1)
                {
                    unionBuffers += ",";
                }
            }
            unionBuffers += "]))).geom As geom) as r";
            try
            {
                c = new NpgsqlConnection(GetDatabaseString());
                cmd = new NpgsqlCommand(unionBuffers, c);
                for(int i = 0; i < bCount;i++)
                {
                    // Placeholder names must match the :buffer0 to :buffer(n-1) names built into
                    // the SQL above.
                    cmd.Parameters.Add(new NpgsqlParameter(":buffer" + i,WktFromCellGeom(buffers[i])));
                }
                c.Open();

                NpgsqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    ShortCellGeom sgeom = GeometryFromWKT.Parse(Convert.ToString(dr.GetValue(0)));
                    ret.Add(sgeom);
                }
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
                if (c != null)
                    c.Close();
            }
            return ret;
        }

        /// <summary>
        /// Stores each polygon part of the intersection as a new feature in targetLayer and returns
        /// only the last insert's response.
        /// </summary>
        public static BasicMethodResponse AreaIntersection(ShortCellGeom geom1, ShortCellGeom geom2, int targetLayer, int client)
        {
            BasicMethodResponse ret = new BasicMethodResponse();
            List<ShortCellGeom> intersections = GetIntersectionsFromAreas(geom1,geom2);
            int count = intersections.Count;
            for (int i = 0; i < count; i++)
            {
                ShortCellData geom = new ShortCellData()
                {
                    id = "0",
                    attributeNames = new List<string>(),
                    attributeValues = new List<object>(),
                    the_geom = intersections[i]
                };
                ret = CreateLayerGeom(geom, targetLayer, client);
            }
            return ret;
        }

        private static List<ShortCellGeom> GetIntersectionsFromAreas(ShortCellGeom geom1, ShortCellGeom geom2)
        {
            List<ShortCellGeom> ret = new List<ShortCellGeom>();
            NpgsqlConnection c = null;
            NpgsqlCommand cmd = null;
            // ST_Dump splits the intersection into single parts, one row each.
            string geomIntersection = "SELECT ST_AsText(r.geom) FROM (SELECT (ST_DUMP(ST_Intersection(ST_GeomFromText(:geom1,4326), ST_GeomFromText(:geom2,4326)))).geom As geom) as r";
            try
            {
                c = new NpgsqlConnection(GetDatabaseString());
                cmd = new NpgsqlCommand(geomIntersection, c);
                cmd.Parameters.Add(new NpgsqlParameter(":geom1", WktFromCellGeom(geom1)));
                cmd.Parameters.Add(new NpgsqlParameter(":geom2", WktFromCellGeom(geom2)));
                c.Open();

                NpgsqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    ShortCellGeom sgeom = GeometryFromWKT.Parse(Convert.ToString(dr.GetValue(0)));
                    // Lines or points left where the areas only touch, and parts with zero area,
                    // are not stored.
                    if (sgeom.geomtype == ShortCellGeom.POLYGON && CalculateMeasure(sgeom) > 0)
                    {
                        ret.Add(sgeom);
                    }
                }
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
                if (c != null)
                    c.Close();
            }
            // Thrown outside any catch, so AreaIntersection passes it to its caller and nothing is
            // created.
            if (ret.Count == 0)
            {
                throw new Exception("A Intersecção não gerou resultados!");
            }
            return ret;
        }

        /// <summary>
        /// coordinates holds one flat list per ring or part, as x,y pairs. For example,
        /// [[0,0,1,0,1,1,0,0]] gives POLYGON((0 0,1 0,1 1,0 0)). An unknown geomtype returns an
        /// empty string.
        /// </summary>
        public static String WktFromCellGeom(ShortCellGeom cellgeom)
        {
            int ccount = cellgeom.coordinates.Count;
            StringBuilder sb = new StringBuilder();
            switch (cellgeom.geomtype)
            {
                case ShortCellGeom.POINT:
                    sb.Append("POINT(");
                    sb.Append(cellgeom.coordinates[0][0]);
                    sb.Append(" ");
                    sb.Append(cellgeom.coordinates[0][1]);
                    sb.Append(")");
                    break;
                case ShortCellGeom.POLYGON:
                    sb.Append("POLYGON((");
                    for (int c = 0; c < ccount; c++)
                    {
                        List<string> coord = cellgeom.coordinates[c];
                        int ccoord = coord.Count;
                        for (int i = 0; i < ccoord; i += 2)
                        {
                            sb.Append(coord[i]);
                            sb.Append(" ");
                            sb.Append(coord[i + 1]);
                            sb.Append(",");
                        }
                        // Removes the comma left after the last pair of each ring.
                        sb = sb.Remove(sb.Length - 1, 1);
                        // Rings are separated by "),(", and the last ring closes both parentheses.
                        if (ccount > 1 && c < ccount - 1)
                        {
                            sb.Append("),(");
                        }
                        else
                        {
                            sb.Append("))");
                        }
                    }
                    break;
                case ShortCellGeom.POLYLINE:
                    sb.Append("LINESTRING(");
                    for (int c = 0; c < ccount; c ++)
                    {
                        List<string> coord = cellgeom.coordinates[c];
                        int ccoord = coord.Count;
                        for (int i = 0; i < ccoord; i += 2)
                        {
                            sb.Append(coord[i]);
                            sb.Append(" ");
                            sb.Append(coord[i + 1]);
                            sb.Append(",");
                        }
                    }
                    // Parts follow each other in one line, so only the last comma is removed.
                    sb = sb.Remove(sb.Length - 1, 1);
                    sb.Append(")");
                    break;
            }

            return sb.ToString();
        }
    }
}
