// Shim over the served package AutoMapper 8.0.0: the AutoMapper 3/4 API the code calls
// (IMappingEngine, DynamicMap, static Mapper.CreateMap), handed on to AutoMapper 8. Compiled into jalteza.Common only.
using System;

namespace AutoMapper
{
    /// <summary>The AutoMapper 3/4 mapping engine, reduced to the members the code calls.</summary>
    public interface IMappingEngine
    {
        TDestination Map<TDestination>(object source);

        TDestination Map<TSource, TDestination>(TSource source);

        TDestination DynamicMap<TSource, TDestination>(TSource source);

        void DynamicMap<TSource, TDestination>(TSource source, TDestination destination);
    }

    /// <summary>Hands <see cref="IMappingEngine"/> on to an AutoMapper 8 <see cref="IMapper"/>.</summary>
    public sealed class MappingEngineAdapter : IMappingEngine
    {
        public MappingEngineAdapter(IMapper mapper)
        {
            Mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
        }

        public IMapper Mapper { get; }

        public TDestination Map<TDestination>(object source) => Mapper.Map<TDestination>(source);

        public TDestination Map<TSource, TDestination>(TSource source) => Mapper.Map<TSource, TDestination>(source);

        public TDestination DynamicMap<TSource, TDestination>(TSource source) => Mapper.Map<TSource, TDestination>(source);

        public void DynamicMap<TSource, TDestination>(TSource source, TDestination destination) => Mapper.Map(source, destination);
    }

    /// <summary>The old static <c>Mapper.CreateMap</c>, forwarding to a profile.</summary>
    public static class LegacyStaticMapperExtensions
    {
        private sealed class LegacyProfile : Profile
        {
        }

        public static Profile LegacyStaticProfile { get; } = new LegacyProfile();

        extension(Mapper)
        {
            public static IMappingExpression<TSource, TDestination> CreateMap<TSource, TDestination>() =>
                LegacyStaticProfile.CreateMap<TSource, TDestination>();
        }
    }
}
