// Replacement for AutoMapper's static Mapper (CreateMap/Map), which no served AutoMapper has.
// It hands both calls on to Mapster.
using Mapster;

namespace AutoMapper
{
    public static class Mapper
    {
        public static void CreateMap<TSource, TDestination>()
        {
            TypeAdapterConfig<TSource, TDestination>.NewConfig();
        }

        public static TDestination Map<TSource, TDestination>(TSource source)
        {
            return source.Adapt<TSource, TDestination>();
        }
    }
}
