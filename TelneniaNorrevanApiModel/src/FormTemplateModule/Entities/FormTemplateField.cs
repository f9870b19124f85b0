using System;

namespace Telnenia.Norrevan.Api.Model.FormTemplateModule.Entities
{
    /// <summary>
    /// Field of a form template and the feature column it is filled from; FormTemplate holds the
    /// template's id.
    /// </summary>
    public class FormTemplateField
    {
        public virtual Int32 Id { get; set; }
        public virtual String Name { get; set; }
        public virtual String Type { get; set; }
        public virtual String FeatureColumn { get; set; }
        public virtual Int32 FormTemplate { get; set; }
    }

    public class FormTemplateFieldDTO
    {
        public Int32 Id { get; set; }
        public String Name { get; set; }
        public String Type { get; set; }
        public String FeatureColumn { get; set; }
        public Int32 FormTemplate { get; set; }
    }
}
