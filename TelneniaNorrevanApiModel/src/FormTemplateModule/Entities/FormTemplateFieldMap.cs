using System;
using System.Web;
using FluentNHibernate.Mapping;

namespace Telnenia.Norrevan.Api.Model.FormTemplateModule.Entities
{
    public class FormTemplateFieldMap : ClassMap<FormTemplateField>
    {
        public FormTemplateFieldMap()
        {
            Table("formtemplatefields");
            Id(x => x.Id);
            Map(b => b.Name).Column("fieldname");
            Map(b => b.Type).Column("fieldtype");
            Map(b => b.FeatureColumn).Column("featurecolumn");
            // Map, not References, so "formid" is handled as a plain column value rather than a
            // loaded template.
            Map(b => b.FormTemplate).Column("formid");
        }
    }
}
