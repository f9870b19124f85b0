using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Npgsql;
using Telnenia.Norrevan.Api.Extension.GeometryModule;
using Telnenia.Norrevan.Api.Model.GeometryModule.Business;
using Telnenia.Norrevan.Api.Model.GeometryModule.Entities;
using Telnenia.Norrevan.Api.Model.MiscModule.Entities;
using Telnenia.Norrevan.Api.Model.ToolsModule;
using Xunit;

namespace Telnenia.Norrevan.Tests
{
    public class GeometryTests
    {
        private const int Client = 42;

        /// <summary>
        /// A new feature of client 42 stored in gcclient42.featurerows and a layer over it whose
        /// columns are given as name, type and default. Returns the layer id and the feature id.
        /// </summary>
        private static int[] CreateLayer(string geomType, params string[][] columns)
        {
            // Rows of every such feature share gcclient42.featurerows and are told apart by
            // featureid, so row lookups must filter on both feature and row id.
            int feature = (int)TestData.Scalar("INSERT INTO gcclient42.features (geomtype, tablescheme, tablename, tablesequence, rowsequence) VALUES (@g, 'gcclient42', 'featurerows', 'featurerows_id_seq', 'featurerows_row_seq') RETURNING id",
                new NpgsqlParameter("g", geomType));
            // The measure column is registered here; CreateLayerGeom fills it for lines and
            // polygons and leaves it null for points.
            TestData.Scalar("INSERT INTO gcclient42.featurecolumns (featureid, columnname) SELECT @f, unnest(ARRAY['featurerowid', 'textcol01', 'textcol02', 'datecol01', 'numbercol01', 'measure'])",
                new NpgsqlParameter("f", feature));
            int layer = (int)TestData.Scalar("INSERT INTO gcclient42.layers (mapid, featureid) VALUES (0, @f) RETURNING id", new NpgsqlParameter("f", feature));
            foreach (string[] c in columns)
            {
                TestData.Scalar("INSERT INTO gcclient42.layercolumns (layerid, columnname, columntype, defaultvalue) VALUES (@l, @n, @t, @d)",
                    new NpgsqlParameter("l", layer), new NpgsqlParameter("n", c[0]), new NpgsqlParameter("t", c[1]), new NpgsqlParameter("d", c[2]));
            }
            return new[] { layer, feature };
        }

        private static ShortCellGeom Geom(string geomType, params double[][] rings)
        {
            return new ShortCellGeom
            {
                geomtype = geomType,
                coordinates = rings.Select(r => r.Select(v => v.ToString(CultureInfo.InvariantCulture)).ToList()).ToList()
            };
        }

        /// <summary>
        /// A square of side size degrees with its lower left corner at lon, lat.
        /// </summary>
        private static ShortCellGeom Square(double lon, double lat, double size)
        {
            return Geom("POLYGON", new[] { lon, lat, lon + size, lat, lon + size, lat + size, lon, lat + size, lon, lat });
        }

        private static ShortCellData Cell(ShortCellGeom geom, string id = "0", Dictionary<string, object> attributes = null)
        {
            attributes = attributes ?? new Dictionary<string, object>();
            return new ShortCellData { id = id, the_geom = geom, attributeNames = attributes.Keys.ToList(), attributeValues = attributes.Values.ToList() };
        }

        private static T InRequest<T>(Func<T> job)
        {
            using (new RequestContext())
            {
                return job();
            }
        }

        private static object Row(string column, int feature, int rowId)
        {
            // The column may be an expression such as ST_AsText(the_geom), so it is spliced into
            // the SQL rather than bound.
            return TestData.Scalar("SELECT " + column + " FROM gcclient42.featurerows WHERE featureid = @f AND featurerowid = @r",
                new NpgsqlParameter("f", feature), new NpgsqlParameter("r", rowId));
        }

        /// <summary>
        /// Length or area of a 4326 WKT in its PostGIS UTM zone (norrevan.utmzone of its centroid).
        /// </summary>
        private static double PostgisMeasure(string function, string wkt)
        {
            // Expected values come from PostGIS projected to the UTM zone of the centroid, the
            // same kind of metric measure the service stores.
            return Convert.ToDouble(TestData.Scalar("SELECT " + function + "(ST_Transform(g, norrevan.utmzone(ST_Centroid(g)))) FROM ST_GeomFromText(@w, 4326) g",
                new NpgsqlParameter("w", wkt)));
        }

        [Fact]
        public void CreateLayerGeomFillsDefaultsOfColumnsNotSentAndMeasuresLinesAndPolygons()
        {
            // Defaults are text read by column type: S is kept as is, N "3,5" reads as 3.5 with a
            // decimal comma, and D "Ontem" becomes yesterday's date.
            int[] lf = CreateLayer("POINT", new[] { "textcol01", "S", "padrão" }, new[] { "numbercol01", "N", "3,5" }, new[] { "datecol01", "D", "Ontem" });
            // The attribute name is quoted and capitalised yet must still land in textcol01.
            BasicMethodResponse point = InRequest(() => GCGeomService.CreateLayerGeom(
                Cell(Geom("POINT", new[] { -46.63, -23.55 }), attributes: new Dictionary<string, object> { { "\"TextCol01\"", "enviado" } }), lf[0], Client));
            Assert.Equal("OK", point.message);
            Assert.Equal(lf[1], point.feature);
            Assert.Equal("enviado", Row("textcol01", lf[1], point.result));
            Assert.Equal(3.5, Row("numbercol01", lf[1], point.result));
            Assert.Equal(DateTime.Today.AddDays(-1), Row("datecol01", lf[1], point.result));
            Assert.Equal(DBNull.Value, Row("measure", lf[1], point.result));

            var line = Geom("POLYLINE", new[] { -46.63, -23.55, -46.60, -23.50, -46.55, -23.52 });
            var area = Geom("POLYGON", new[] { -46.7, -23.6, -46.6, -23.6, -46.6, -23.5, -46.7, -23.5, -46.7, -23.6 });
            BasicMethodResponse created = InRequest(() => GCGeomService.CreateLayerGeom(Cell(line), lf[0], Client));
            // Tolerances are 0.01 m for the length and 1 m² for the area.
            Assert.Equal(PostgisMeasure("ST_Length", GCGeomService.WktFromCellGeom(line)), (double)Row("measure", lf[1], created.result), 0.01);
            created = InRequest(() => GCGeomService.CreateLayerGeom(Cell(area), lf[0], Client));
            Assert.Equal(PostgisMeasure("ST_Area", GCGeomService.WktFromCellGeom(area)), (double)Row("measure", lf[1], created.result), 1.0);
            // The area was sent with no attributes, so textcol01 falls back to its default again.
            Assert.Equal("padrão", Row("textcol01", lf[1], created.result));
        }

        [Fact]
        public void CreateLayerGeomRefusesAnInvalidColumnNameAndAMissingLayer()
        {
            int[] lf = CreateLayer("POINT");
            var point = Geom("POINT", new[] { 1.0, 2.0 });
            // A name containing ";" is refused before any row is written.
            Assert.Equal("Invalid column name!", InRequest(() => GCGeomService.CreateLayerGeom(
                Cell(point, attributes: new Dictionary<string, object> { { "textcol01;drop", "x" } }), lf[0], Client)).message);
            Assert.Equal("Layer not found!", InRequest(() => GCGeomService.CreateLayerGeom(Cell(point), -1, Client)).message);
        }

        [Fact]
        public void GetGeomByIdReturnsTheRowUntilDeleteLayerGeomSoftDeletesIt()
        {
            int[] lf = CreateLayer("POINT");
            int row = InRequest(() => GCGeomService.CreateLayerGeom(Cell(Geom("POINT", new[] { -46.63, -23.55 }),
                attributes: new Dictionary<string, object> { { "textcol01", "lido" } }), lf[0], Client)).result;

            GetGeomByIdMethodResponse found = InRequest(() => GCGeomService.GetGeomById(lf[1], Client, row));
            Assert.Equal("OK", found.message);
            Assert.Equal("POINT", found.responsetype);
            Assert.Equal(row.ToString(), found.result.id);
            Assert.Equal("lido", found.result.attributeValues[found.result.attributeNames.IndexOf("textcol01")]);
            // Coordinates come back as the same invariant-culture strings that were sent.
            Assert.Equal(new[] { "-46.63", "-23.55" }, found.result.the_geom.coordinates.Single());

            List<BasicMethodResponse> deleted = InRequest(() => GCGeomService.DeleteLayerGeom(new[] { row }, lf[0], Client));
            Assert.Equal("OK", deleted.Single().message);
            // Deletion only sets the deleted flag; the row stays and GetGeomById then stops
            // returning it.
            Assert.Equal(true, Row("deleted", lf[1], row));
            GetGeomByIdMethodResponse gone = InRequest(() => GCGeomService.GetGeomById(lf[1], Client, row));
            Assert.Null(gone.result);
            Assert.Equal("Não foi encontrada a geometria desejada ou a mesma foi deletada!", gone.message);
        }

        [Fact]
        public void UpdateLayerGeomChangesAttributesOnlyOrAlsoTheGeometry()
        {
            int[] lf = CreateLayer("POLYGON");
            var small = Square(-46.7, -23.6, 0.01);
            var large = Square(-46.7, -23.6, 0.02);
            int row = InRequest(() => GCGeomService.CreateLayerGeom(Cell(small), lf[0], Client)).result;
            double smallArea = (double)Row("measure", lf[1], row);

            // With the last argument true only attributes change: the larger square is ignored, so
            // measure and geometry keep the small square's values. An empty date is accepted.
            BasicMethodResponse updated = InRequest(() => GCGeomService.UpdateLayerGeom(new[] { Cell(large, row.ToString(),
                new Dictionary<string, object> { { "textcol01", "só atributo" }, { "datecol01", "" } }) }, lf[0], Client, true));
            Assert.Equal("OK", updated.message);
            Assert.Equal(row, updated.result);
            Assert.Equal("só atributo", Row("textcol01", lf[1], row));
            Assert.Equal(smallArea, (double)Row("measure", lf[1], row));
            Assert.Equal(GCGeomService.WktFromCellGeom(small), Row("ST_AsText(the_geom)", lf[1], row));

            updated = InRequest(() => GCGeomService.UpdateLayerGeom(new[] { Cell(large, row.ToString(),
                new Dictionary<string, object> { { "datecol01", "31/12/2020" } }) }, lf[0], Client, false));
            Assert.Equal("OK", updated.message);
            Assert.Equal(new DateTime(2020, 12, 31), Row("datecol01", lf[1], row));
            Assert.Equal(GCGeomService.WktFromCellGeom(large), Row("ST_AsText(the_geom)", lf[1], row));
            // Doubling the side quadruples the area; the tolerance is 0.1 % of it.
            Assert.Equal(4 * smallArea, (double)Row("measure", lf[1], row), 4 * smallArea * 1e-3);

            Assert.Equal("ID NOT FOUND!", InRequest(() => GCGeomService.UpdateLayerGeom(new[] { Cell(large, "-1") }, lf[0], Client, false)).message);
        }

        [Fact]
        public void AreaUnionJoinsIntersectingAreasAndRefusesAreasThatDoNotCross()
        {
            int[] lf = CreateLayer("POLYGON");
            Func<ShortCellGeom, int> create = g => InRequest(() => GCGeomService.CreateLayerGeom(Cell(g), lf[0], Client)).result;
            // a and b are 0.02° squares offset by 0.01° on both axes, so they overlap in a 0.01°
            // square; far touches neither.
            int a = create(Square(-46.7, -23.6, 0.02));
            int b = create(Square(-46.69, -23.59, 0.02));
            int far = create(Square(-46.0, -23.0, 0.01));

            BasicMethodResponse union = InRequest(() => GCGeomService.AreaUnion(a, b, lf[1], lf[1], Client));
            Assert.Equal("OK", union.message);
            // The union is written into a's row and b is soft deleted.
            Assert.Equal(a, union.result);
            string unionWkt = (string)Row("ST_AsText(the_geom)", lf[1], a);
            Assert.Equal(PostgisMeasure("ST_Area", unionWkt), (double)Row("measure", lf[1], a), 1e-3);
            // Without an SRID ST_Area works in square degrees: 4 + 4 - 1 = 7 cells of 0.01° ×
            // 0.01°.
            Assert.Equal(7 * 0.01 * 0.01, Convert.ToDouble(TestData.Scalar("SELECT ST_Area(ST_GeomFromText(@w))", new NpgsqlParameter("w", unionWkt))), 1e-9);
            Assert.Equal(true, Row("deleted", lf[1], b));

            Exception error = Assert.ThrowsAny<Exception>(() => InRequest(() => GCGeomService.AreaUnion(a, far, lf[1], lf[1], Client)));
            Assert.Equal("Áreas não se cruzam!", error.Message);
        }

        [Fact]
        public void GetGeomBufferStoresOneBufferPerGeometryOrTheirUnion()
        {
            int[] lf = CreateLayer("POLYGON", new[] { "textcol01", "S", "buffer" });
            // The points are 0.0001° apart, roughly 10 m, so 100 m buffers around them overlap
            // almost fully.
            var points = new List<ShortCellGeom> { Geom("POINT", new[] { -46.63, -23.55 }), Geom("POINT", new[] { -46.6301, -23.55 }) };
            Func<int> count = () => Convert.ToInt32(TestData.Scalar("SELECT count(*) FROM gcclient42.featurerows WHERE featureid = @f", new NpgsqlParameter("f", lf[1])));

            // With false each point gets its own row and the response holds the last one, hence
            // two rows.
            BasicMethodResponse last = InRequest(() => GCGeomService.GetGeomBuffer(points, 100, false, lf[0], Client));
            Assert.Equal("OK", last.message);
            Assert.Equal(2, count());
            double area = (double)Row("measure", lf[1], last.result);
            // A buffer is a polygon inside the circle, so its area falls just under π·100² ≈ 31
            // 416 m².
            Assert.InRange(area, 0.98 * Math.PI * 100 * 100, Math.PI * 100 * 100);
            Assert.Equal("buffer", Row("textcol01", lf[1], last.result));

            // With true one more row holds the union, which is larger than one buffer but far
            // below two.
            last = InRequest(() => GCGeomService.GetGeomBuffer(points, 100, true, lf[0], Client));
            Assert.Equal("OK", last.message);
            Assert.Equal(3, count());
            Assert.InRange((double)Row("measure", lf[1], last.result), area * 1.01, area * 1.3);
        }

        [Fact]
        public void AreaIntersectionStoresTheCommonPartAndFailsWhenNothingIsLeft()
        {
            int[] lf = CreateLayer("POLYGON");
            // The squares share a 0.01° square, so the stored area is 0.0001 square degrees.
            BasicMethodResponse created = InRequest(() => GCGeomService.AreaIntersection(Square(-46.7, -23.6, 0.02), Square(-46.69, -23.59, 0.02), lf[0], Client));
            Assert.Equal("OK", created.message);
            Assert.Equal(0.01 * 0.01, Convert.ToDouble(Row("ST_Area(the_geom)", lf[1], created.result)), 1e-9);

            // These squares only meet along the edge at -46.69, leaving no common area.
            Exception error = Assert.ThrowsAny<Exception>(() => InRequest(() => GCGeomService.AreaIntersection(Square(-46.7, -23.6, 0.01), Square(-46.69, -23.6, 0.01), lf[0], Client)));
            Assert.Equal("A Intersecção não gerou resultados!", error.Message);
        }

        [Fact]
        public void WktFromCellGeomWritesAPolygonWithItsHoleAndParseReadsItBack()
        {
            // Rings are left unclosed on purpose: the WKT writes them as given, and the second
            // ring becomes a hole.
            var holed = Geom("POLYGON", new[] { 0, 0, 10, 0, 10, 10, 0, 0.5 }, new[] { 1, 1, 2, 1, 2, 2, 1.5, 1 });
            string wkt = GCGeomService.WktFromCellGeom(holed);
            Assert.Equal("POLYGON((0 0,10 0,10 10,0 0.5),(1 1,2 1,2 2,1.5 1))", wkt);
            ShortCellGeom read = GeometryFromWKT.Parse(wkt);
            Assert.Equal("POLYGON", read.geomtype);
            Assert.Equal(holed.coordinates, read.coordinates);

            // Two polygons flatten into one POLYGON whose coordinates list holds all three rings,
            // the hole included.
            read = GeometryFromWKT.Parse("MULTIPOLYGON(((0 0,1 0,1 1,0 0)),((2 2,3 2,3 3,2 2),(2.1 2.1,2.2 2.1,2.2 2.2,2.1 2.1)))");
            Assert.Equal("POLYGON", read.geomtype);
            Assert.Equal(3, read.coordinates.Count);
            // Exponent notation is kept as text, not reformatted.
            Assert.Equal(new[] { "-1e-05", "2" }, GeometryFromWKT.Parse("POINT(-1e-05 2)").coordinates.Single());
            Assert.Equal("POLYLINE", GeometryFromWKT.Parse("LINESTRING(0 0,1 1)").geomtype);
        }

        [Fact]
        public void GeomUtilsMeasuresInMetresInTheUtmZoneOfTheFirstPoint()
        {
            // One degree of the central meridian of zone 23 (-45): the meridian arc times 0.9996.
            Assert.Equal(110574.389 * 0.9996, GeomUtils.MeasureLengthUTM(new List<double> { -45, 0, -45, 1 }), 1.0);

            var ring = new[] { 2.3, 48.8, 2.4, 48.8, 2.4, 48.9, 2.3, 48.9, 2.3, 48.8 };
            string wkt = GCGeomService.WktFromCellGeom(Geom("POLYGON", ring));
            // The same 0.1° ring is measured as an area within 1 m² of PostGIS.
            Assert.Equal(PostgisMeasure("ST_Area", wkt), GeomUtils.MeasureAreaUTM(ring.ToList()), 1.0);
            // Turning the polygon into a linestring of the same points makes the expected value
            // the perimeter, which MeasureLengthUTM must match within 0.01 m.
            Assert.Equal(PostgisMeasure("ST_Length", wkt.Replace("POLYGON((", "LINESTRING(").Replace("))", ")")), GeomUtils.MeasureLengthUTM(ring.ToList()), 0.01);
        }
    }
}
