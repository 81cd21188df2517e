/*
 * Registers AutoMapper with Ninject: one configuration built from the shared CommonProfile plus
 * any extra profiles passed in, and mappers that get the services mapping needs from the kernel.
 */
using AutoMapper;
using Ninject;
using Ninject.Extensions.NamedScope;
using Ninject.Modules;
using Ninject.Syntax;
using System.Collections.Generic;
using FenveZa.GuidedSetup.Shared.Mapper.Profiles;

namespace FenveZa.GuidedSetup.Shared.Ninject.Modules
{
    public class AutoMapperModule(IEnumerable<Profile> profiles = null) : NinjectModule
    {
        private readonly IEnumerable<Profile> _profiles = profiles;

        public override void Load()
        {
            var configuration = CreateConfiguration();
            Bind<MapperConfiguration>().ToConstant(configuration).InSingletonScope();
            Bind<IMapper>().ToMethod(ctx =>
                new AutoMapper.Mapper(configuration, type => ctx.Kernel.Get(type))).InParentScope();
        }

        private MapperConfiguration CreateConfiguration()
        {
            var config = new MapperConfiguration(cfg =>
            {
                cfg.AddProfile<CommonProfile>();

                // A null profile list means only CommonProfile is added.
                if (_profiles != null)
                {
                    foreach (var profile in _profiles)
                    {
                        cfg.AddProfile(profile);
                    }
                }
            });

            return config;
        }
    }
}
