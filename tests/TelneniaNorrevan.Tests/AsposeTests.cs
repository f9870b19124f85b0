using System;
using Aspose.Words;
using Aspose.Words.Reporting;
using Telnenia.Norrevan.Api.Extension.AsposeModule;
using Xunit;

namespace Telnenia.Norrevan.Tests
{
    public class AsposeTests
    {
        [Fact]
        public void DataSourceReadsFormattedValues()
        {
            // Values are read back through AsposeDataSource, and a "|" suffix on the field name
            // picks the formatting.
            var data = new AsposeDataDictionary();
            data.AddValue("ativo", true);
            data.AddValue("preco", 1234.5);
            data.AddValue("tres", 3);
            data.AddValue("ano", 2009.75);
            data.AddValue("data", new DateTime(2024, 3, 1));
            data.AddValue("PHOTO_NAME", "foto1.jpg");
            data.AddValue("layer_name", "Layer 01");
            // The same key is added twice, so reading it cycles through both values, as the loop
            // below checks.
            data.AddValue("layer_name", "Layer 02");
            // AddValue returns false for a value type it does not take, and the key is then absent
            // from the source.
            Assert.False(data.AddValue("lista", new object()));

            var source = new AsposeDataSource(data);
            // The source holds a single record: this MoveNext succeeds and the one at the end
            // fails.
            Assert.True(source.MoveNext());

            object value;
            Assert.True(source.GetValue("ativo|yes_no", out value));
            Assert.Equal("Sim", value);
            source.GetValue("preco|precision_2", out value);
            // Dot for thousands and comma for decimals: 1234.5 becomes "1.234,50".
            Assert.Equal("1.234,50", value);
            source.GetValue("preco|in_words", out value);
            Assert.Equal("Um mil, duzentos e trinta e quatro unidades e cinquenta centésimos", value);
            source.GetValue("tres|in_words", out value);
            Assert.Equal("Três unidades", value);
            source.GetValue("ano|in_words", out value);
            Assert.Equal("Dois mil, nove unidades e setenta e cinco centésimos", value);
            source.GetValue("data|day_of_week", out value);
            Assert.Equal("sexta-feira", value);
            // The field "foto_nome" is expected to resolve to the value added as "PHOTO_NAME".
            source.GetValue("foto_nome", out value);
            Assert.Equal("foto1.jpg", value);
            Assert.False(source.GetValue("lista", out value));

            var names = new object[3];
            for (int i = 0; i < 3; i++)
                source.GetValue("LAYER_NAME", out names[i]);
            Assert.Equal(new object[] { "Layer 01", "Layer 02", "Layer 01" }, names);

            Assert.False(source.MoveNext());
        }

        [Fact]
        public void FieldMergeCallbackKeepsImagesOutOfText()
        {
            IFieldMergingCallback callback = new AsposeFieldMergeCallback();
            var bytes = new byte[] { 1, 2, 3 };

            // A byte value merged into a text field leaves the field's current result as its text.
            var text = new FieldMergingArgs(bytes, new Field { Result = "«image»" });
            callback.FieldMerging(text);
            Assert.Equal("«image»", text.Text);

            var image = new ImageFieldMergingArgs(bytes);
            callback.ImageFieldMerging(image);
            Assert.Equal(3, image.ImageStream.Length);

            // A value that is not bytes gives an empty image stream.
            var noImage = new ImageFieldMergingArgs("texto");
            callback.ImageFieldMerging(noImage);
            Assert.Equal(0, noImage.ImageStream.Length);
        }
    }
}
