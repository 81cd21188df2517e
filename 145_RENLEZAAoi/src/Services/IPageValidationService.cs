/*
 * Runs validation for the page identified by a PageOrder value.
 */
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.Enums;

namespace RENLEZA.Aoi.Services
{
    public interface IPageValidationService
    {
        void Validate(PageOrder pageOrder);
    }
}
