namespace Telnenia.Norrevan.Api.Model.StyleModule.Entities
{
    public class StyleCategoryDTO
    {
    }
}
