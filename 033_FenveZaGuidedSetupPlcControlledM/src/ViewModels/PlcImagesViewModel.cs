/*
 * Describes one PLC control type for display: the description is the resource string keyed by
 * "PlcImagesView" plus the enum name, and the image comes from /Assets/Plc{ControlType}.png,
 * loaded anew on every read of ImagePlc.
 */
using System.Windows.Media.Imaging;
using FenveZa.Common.Utils;
using FenveZa.GuidedSetup.PlcControlledMotion.Repositories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.GuidedSetup.PlcControlledMotion.ViewModels
{
    public sealed class PlcImagesViewModel : BindableBase
    {
        public PlcImagesViewModel(IControlTypeMapDataRepository dataRepository, Enums.ControlType controlType)
        {
            ControlType = controlType;
            Description = dataRepository.GetResourceString(string.Format("{0}{1}", "PlcImagesView", ControlType));
        }

        public Enums.ControlType ControlType { get; }
        public string Description { get; }
        public BitmapImage ImagePlc => new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri($"/Assets/Plc{ControlType}.png"));
    }
}
