// Stand-in for Aspose.Words, a paid library that is not to be used here. It holds only the
// types that AsposeModule implements and reads. License.SetLicense always refuses, so the
// licence check of AsposeGenerator.Autorization stays in force.
using System;
using System.IO;

namespace Aspose.Words
{
    public class License
    {
        public void SetLicense(string fileName)
        {
            throw new InvalidOperationException("Aspose.Words stand-in: no licence can be set (" + fileName + ").");
        }
    }

    public class Field
    {
        public string Result { get; set; }
    }
}

namespace Aspose.Words.Reporting
{
    public interface IMailMergeDataSource
    {
        string TableName { get; }
        bool MoveNext();
        bool GetValue(string fieldName, out object fieldValue);
        IMailMergeDataSource GetChildDataSource(string tableName);
    }

    public interface IFieldMergingCallback
    {
        void FieldMerging(FieldMergingArgs args);
        void ImageFieldMerging(ImageFieldMergingArgs args);
    }

    public class FieldMergingArgs
    {
        public FieldMergingArgs(object fieldValue, Aspose.Words.Field field)
        {
            FieldValue = fieldValue;
            Field = field;
        }

        public object FieldValue { get; private set; }
        public Aspose.Words.Field Field { get; private set; }
        public string Text { get; set; }
    }

    public class ImageFieldMergingArgs
    {
        public ImageFieldMergingArgs(object fieldValue)
        {
            FieldValue = fieldValue;
        }

        public object FieldValue { get; private set; }
        public Stream ImageStream { get; set; }
    }
}

// AsposeGenerator names these namespaces in its usings and takes nothing from them.
namespace Aspose.Words.Rendering
{
    public class PageInfo { }
}

namespace Aspose.Words.Tables
{
    public class Table { }
}
