using FluentNHibernate.Mapping;
using System;

namespace Telnenia.Norrevan.Api.Model.FileModule.Entities
{
    /// <summary>
    /// Persistent record of a stored file attached to a map feature and row; members are virtual so
    /// NHibernate can proxy them for lazy loading.
    /// </summary>
    public class File
    {
        public virtual int Id { get; set; }
        public virtual string Name { get; set; }
        public virtual string Description { get; set; }

        public virtual string Path { get; set; }

        public virtual string EncodedName { get; set; }

        public virtual int Size { get; set; }
        public virtual DateTime DateUpload { get; set; }

        public virtual int Feature { get; set; }
        public virtual int RowId { get; set; }

        public virtual int Parent { get; set; }

        public virtual long Epochstamp { get; set; }
        public virtual bool Deleted { get; set; }

        public File()
        {
        }
    }


    public class FileMap : ClassMap<File>
    {
        public FileMap()
        {
            // Columns not renamed here use the property name as stored column name, so renaming a
            // property changes the mapping.
            Table("files");
            Id(x => x.Id);
            Map(b => b.Name).Column("filename");
            Map(b => b.Description);
            Map(b => b.Path).Column("filepath");
            Map(b => b.EncodedName);
            Map(b => b.Size).Column("filesize");
            Map(b => b.DateUpload);
            Map(b => b.Feature);
            Map(b => b.RowId);
            Map(b => b.Parent);
            Map(b => b.Epochstamp);
            Map(b => b.Deleted);
        }
    }
}
