// Namespaces the S100 files import and use nothing from; declared so that their using directives resolve.
namespace FenveZa.Services.Contracts
{
}

namespace FenveZa.Parameters.Decorator
{
}

namespace RENLEZA.Aoi.ViewModels.WelcomePage.DataEntry
{
}
