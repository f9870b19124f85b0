using FluentNHibernate.Mapping;


namespace Telnenia.Norrevan.Api.Model.FileModule.Entities
{
    /// <summary>
    /// Persistent folder attached to a feature and row; Parent links it to another folder record.
    /// </summary>
    public class FileFolder
    {
        public virtual int Id { get; set; }
        public virtual string Name { get; set; }
        public virtual string Description { get; set; }

        public virtual int Feature { get; set; }
        public virtual int RowId { get; set; }

        public virtual int Parent { get; set; }

        public virtual long Epochstamp { get; set; }
        public virtual bool Deleted { get; set; }

        public FileFolder()
        {
        }
    }


    public class FileFolderMap : ClassMap<FileFolder>
    {
        public FileFolderMap()
        {
            // Only Name is renamed, to "foldername"; other properties map to columns of their own
            // names.
            Table("filefolders");
            Id(x => x.Id);
            Map(b => b.Name).Column("foldername");
            Map(b => b.Description);
            Map(b => b.Feature);
            Map(b => b.RowId);
            Map(b => b.Parent);
            Map(b => b.Epochstamp);
            Map(b => b.Deleted);
        }
    }
}
