/*
 * Builds one AutoMapper configuration from the common profile plus a profile picked by the
 * implementation value given at construction, and registers it with the Ninject kernel. Load
 * creates the configuration once and binds it as a constant, and every IMapper resolution wraps
 * that same configuration.
 */
namespace RENLEZA.Aoi.Ninject.Modules.AutoMapper
{
    using global::AutoMapper;
    using global::Ninject;
    using global::Ninject.Modules;

    public class AutoMapperModule : NinjectModule
    {
        private readonly GuidedSetup.Implementation _implementation;

        public AutoMapperModule(GuidedSetup.Implementation implementation)
        {
            _implementation = implementation;
        }

        public override void Load()
        {
            var mapperConfiguration = CreateConfiguration();

            Bind<MapperConfiguration>().ToConstant(mapperConfiguration).InSingletonScope();

            Bind<IMapper>().ToMethod(ctx =>
            {
                // No scope is given, so each resolution builds a new Mapper. The lambda makes
                // AutoMapper create resolvers and converters through the kernel, so their
                // dependencies are injected.
                return new Mapper(mapperConfiguration, type => ctx.Kernel.Get(type));
            });
        }

        private MapperConfiguration CreateConfiguration()
        {
            return new MapperConfiguration(cfg =>
            {
                cfg.AddProfile<Aoi.Mapper.Profiles.CommonProfile>();

                // There is no default case, so any value not listed gets only the common profile.
                // S100 and Newage share one profile.
                switch (_implementation)
                {
                    case GuidedSetup.Implementation.PlcCm:
                        cfg.AddProfile<Aoi.Mapper.Profiles.PlcCmProfile>();
                        break;
                    case GuidedSetup.Implementation.F600:
                        cfg.AddProfile<Aoi.Mapper.Profiles.F600Profile>();
                        break;
                    case GuidedSetup.Implementation.S100:
                    case GuidedSetup.Implementation.Newage:
                        cfg.AddProfile<Aoi.Mapper.Profiles.DefaultEncoderProfile>();
                        break;
                }                
            });
        }
    }
}
