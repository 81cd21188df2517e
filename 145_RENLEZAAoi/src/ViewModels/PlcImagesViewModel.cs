/*
 * Describes one PLC control type for display. The description is looked up once in the constructor
 * under the key "PlcImagesView" followed by the control type's name.
 */
using System.Windows.Media.Imaging;
using RENLEZA.Aoi.Enums.PlcCm;
using RENLEZA.Aoi.Repositories;
using FenveZa.Common.Utils;
using FenveZa.Parameters;

namespace RENLEZA.Aoi.ViewModels
{
    public sealed class PlcImagesViewModel : BindableBase
    {
        public readonly ControlType ControlType;
        public readonly string Description;

        public PlcImagesViewModel(IDataRepository dataRepository,
            ControlType controlType)
        {
            ControlType = controlType;
            Description = dataRepository.GetResourceString(string.Concat("PlcImagesView", ControlType));
        }
        public BitmapImage ImagePlc
        {
            // A new image is built on every read from the assembly-relative path; for example, a
            // control type named X gives "/Assets/PlcX.png".
            get => new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri(string.Format("/Assets/Plc{0}.png", ControlType)));
        }
    }
}
