using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using FenveZa.Core;
using FenveZa.Core.MEF;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Services.Parameters;
using FenveZa.Services.Parameters.ParameterFileConverters;
using FenveZa.Slots;
using Xunit;

namespace FileServices.Tests
{
    public class SiIoConversionTests
    {
        // An object of interface T answering each call by name.
        private class Fake : RealProxy
        {
            private readonly Func<string, object> _answer;
            private Fake(Type type, Func<string, object> answer) : base(type) { _answer = answer; }
            public static T Of<T>(Func<string, object> answer) => (T)new Fake(typeof(T), answer).GetTransparentProxy();
            public override IMessage Invoke(IMessage msg) => new ReturnMessage(_answer(((IMethodCallMessage)msg).MethodName), null, 0, null, (IMethodCallMessage)msg);
        }

        // A drive of the classifier given, holding an SI-IO V2 in slot 1, set up by its menu 15 with the parameters given.
        private static IDrive DriveWithSiIoV2(IClassifier classifier, params IParameter[] menu15)
        {
            var option = Fake.Of<IDevice>(m => m == "get_Classifier" ? new Classifier(DeviceType.Option, Products.IOExpansionFamily, 212)
                : m == "get_SlotNumber" ? 1 : m == "get_Parameters" ? new IParameter[0] : null);
            var slot = Fake.Of<ISlot>(m => option);
            var menu = Fake.Of<IMenu>(m => m == "get_Type" ? MenuSubType.OptionSetup : m == "get_Parameters" ? menu15 : m == "get_SlotNumber" ? 1 : 15);
            return Fake.Of<IDrive>(m => m == "get_Classifier" ? classifier : m == "Slot" ? slot : m == "get_Menus" ? new[] { menu } : menu);
        }

        [Fact]
        public void SiIoPlusV1File_ConvertedForDriveWithSiIoV2()
        {
            // The parameter file service finds the converters through IoC, as the transfer command reaches it.
            var container = new CompositionContainer(new TypeCatalog(typeof(ParameterFileService), typeof(M200C200Converter), typeof(SiIoPlusToV2Converter)));
            container.ComposeExportedValue<IDeviceManager>(null);
            SystemInstances.Initialise(container);
            SystemInstances.ServiceLocator = new MEFServiceLocator(container);
            var service = container.GetExportedValue<IParameterFileService>();

            // A file of a drive with an SI-IO Plus (V1) in slot 1 and the old setup menu 15.
            var file = new ParameterFile();
            file.Create("siio", new Classifier(DeviceType.Drive, Products.OlympianFamily, 4));
            file.AddParameters(new[] { 0, 1, 99 }.Select(n => new Parameter(15, n, new PValue(7))));
            var v1 = file.AddOption(1, new Classifier(DeviceType.Option, Products.IOExpansionFamily, 209));
            v1.SetValue(1, 5, new PValue(0x305));
            v1.SetValue(1, 8, new PValue(5));
            v1.SetValue(1, 16, new PValue(2));
            v1.SetValue(2, 21, new PValue(1234));
            v1.SetValue(2, 22, new PValue(70000));

            // The target drive holds an SI-IO V2 in slot 1, set up by its menu 15.
            var drive = DriveWithSiIoV2(file.Classifier, new Parameter(15, 3, new PValue(0)), new Parameter(15, 6, new PValue(0)));

            Assert.True(service.RequiresConversion(file, drive, out _));
            var converted = service.Convert(file, drive);

            Assert.True(converted.Slot(1).Classifier.IsOneOf(Products.SiIoV2));
            var values = converted.Slot(0);
            Assert.Equal(7m, values.GetValue(15, 1).Value);
            Assert.Null(converted.Parameter(15, 99));
            Assert.Equal(5m, values.GetValue(15, 6).Value);
            // Bits 0-3 stay, bits 8 and 9 move to 4 and 5; output 1's source 2 becomes 1.
            Assert.Equal(0x35, values.GetValue(15, 3).AsInt);
            Assert.Equal(1m, values.GetValue(15, 82).Value);
            // A mapping is read as a parameter number; one past 59.999 is cleared.
            Assert.Equal(1.234m, values.GetValue(15, 24).Value);
            Assert.Equal(0m, values.GetValue(15, 34).Value);
            // The source file is left as it was.
            Assert.True(file.Slot(1).Classifier.IsOneOf(Products.SiIoPlus));
        }

        [Fact]
        public void SiIoPlusV1Output2DrivenFromMenu3_KeepsTheMenu3Mapping()
        {
            // Output 2's source selector (1.17) of 5 takes the source (3.33) and mapping (3.36) of the V1's menu 3 block.
            var file = new ParameterFile();
            file.Create("siio", new Classifier(DeviceType.Drive, Products.OlympianFamily, 4));
            file.AddParameters(new[] { 0, 1 }.Select(n => new Parameter(15, n, new PValue(7))));
            var v1 = file.AddOption(1, new Classifier(DeviceType.Option, Products.IOExpansionFamily, 209));
            v1.SetValue(1, 17, new PValue(5));
            v1.SetValue(2, 27, new PValue(2222));
            v1.SetValue(3, 33, new PValue(4));
            v1.SetValue(3, 36, new PValue(1234));

            var drive = DriveWithSiIoV2(file.Classifier);

            var converter = new SiIoPlusToV2Converter();
            Assert.Equal(ParameterFileStatus.Ok, converter.Convert(file, drive));

            var values = converter.ConvertedParameterFile.Slot(0);
            Assert.Equal(4m, values.GetValue(15, 93).Value);
            Assert.Equal(1.234m, values.GetValue(15, 94).Value);
        }
    }
}
