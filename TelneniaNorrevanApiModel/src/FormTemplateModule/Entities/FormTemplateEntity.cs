using System;
using System.Collections.Generic;
using System.Web;
using FluentNHibernate.Mapping;

namespace Telnenia.Norrevan.Api.Model.FormTemplateModule.Entities
{
    /// <summary>
    /// Entity for a row of "formtemplates". Members are virtual so NHibernate can build
    /// lazy-loading proxies for it.
    /// </summary>
    public class FormTemplate
    {
        public virtual Int32 Id { get; set; }
        public virtual String Name { get; set; }
        public virtual Int32 Feature { get; set; }
        public virtual String Path { get; set; }
        public virtual String EncodedName { get; set; }
        public virtual Int32 Size { get; set; }
        public virtual String FileName { get; set; }

        public virtual IList<FormTemplateField> Fields { get; set; }
    }

    public class FormTemplateMap : ClassMap<FormTemplate>
    {
        public FormTemplateMap()
        {
            Table("formtemplates");
            Id(x => x.Id);
            Map(b => b.Name).Column("formname");
            Map(b => b.Feature).Column("featureid");
            Map(b => b.Path).Column("formpath");
            Map(b => b.EncodedName).Column("encodedname");
            Map(b => b.Size).Column("filesize");
            Map(b => b.FileName).Column("filename");

            // Inverse makes the field side own the "formid" link, so adding to this list alone
            // writes no key; each field must be saved with its own reference set.
            HasMany(x => x.Fields).Inverse().KeyColumn("formid");
        }
    }

    /// <summary>
    /// Plain copy of the template without NHibernate proxies or mapping, with fields as transfer
    /// objects too.
    /// </summary>
    public class FormTemplateDTO
    {
        public Int32 Id { get; set; }
        public String Name { get; set; }
        public Int32 Feature { get; set; }
        public String Path { get; set; }
        public String EncodedName { get; set; }
        public Int32 Size { get; set; }
        public String FileName { get; set; }

        public IList<FormTemplateFieldDTO> Fields { get; set; }
    }
}
