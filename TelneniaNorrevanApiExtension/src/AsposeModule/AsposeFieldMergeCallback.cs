using System;
using System.IO;
using Aspose.Words.Reporting;

namespace Telnenia.Norrevan.Api.Extension.AsposeModule
{
    public class AsposeFieldMergeCallback : IFieldMergingCallback
    {
        void IFieldMergingCallback.FieldMerging(FieldMergingArgs args)
        {
            if (args.FieldValue is Byte[])
            {
                // Byte arrays are images; keeping the field's current result stops the bytes being
                // written as text.
                args.Text = args.Field.Result;
            }
        }

        void IFieldMergingCallback.ImageFieldMerging(ImageFieldMergingArgs e)
        {
            if (e.FieldValue == null || !(e.FieldValue is Byte[]))
            {
                // Anything other than a byte array gives an empty stream.
                e.ImageStream = new MemoryStream();
            }
            else
            {
                e.ImageStream = new MemoryStream((Byte[])e.FieldValue);
            }
        }
    }
}
