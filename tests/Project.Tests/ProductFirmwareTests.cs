using FenveZa.Connect.Views.ProjectOverview.Segments.Values;
using FenveZa.Devices;
using Moq;
using Xunit;

namespace Project.Tests
{
    public class ProductFirmwareTests
    {
        [Fact]
        public void ProductsWithTheSameIdsButOtherNamesAreEqual()
        {
            // The firmware summary keys drives by family and product id; the display name may differ.
            var first = new ProductFirmware(Product("Drive A"), 1);
            var second = new ProductFirmware(Product("Drive B"), 1);
            Assert.True(first == second);
        }

        private static DeviceProduct Product(string name)
        {
            return new DeviceProduct(Mock.Of<IClassifier>(c => c.Family.Value == 3 && c.Product.Value == 7 && c.DeviceName == name));
        }
    }
}
