/*
 * Converts legacy parameter files for a mocked drive: one copied from test data and one written
 * inline. ConvertLegacyFile fills the legacy object's value grids and error list.
 * WriteThroughConverterView then writes those grids out through ParConverterViewModel, so it must
 * run before the output is loaded. Finally the output is loaded as a ParameterFile to check its
 * values, name, product and slots.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Parameters;
using FenveZa.Services.Parameters.SPParameterFileConverter;
using FenveZa.Services.Parameters.SPParameterFileConverter.ViewModel;
using Xunit;

namespace FileServices.Tests
{
    public class ConverterTests
    {
        // A drive that only answers its classifier.
        private class Drive : RealProxy
        {
            private readonly IClassifier _classifier;
            private Drive(IClassifier classifier) : base(typeof(IDrive)) { _classifier = classifier; }
            public static IDrive Of(IClassifier classifier) => (IDrive)new Drive(classifier).GetTransparentProxy();
            public override IMessage Invoke(IMessage msg) => new ReturnMessage(_classifier, null, 0, null, (IMethodCallMessage)msg);
        }

        [Fact]
        public void SpParameterFile_ConvertedToUnidriveMParameterFile()
        {
            // The review window accepts the conversion by writing the converted values with its view model.
            var source = Path.Combine(Path.GetTempPath(), "FileServicesTestsPump.xml");
            // The file is copied to the temp folder with overwrite, so the converted .parfile is
            // written beside the copy rather than into the test data.
            File.Copy("TestData/pump.xml", source, true);
            var drive = Drive.Of(new Classifier(DeviceType.Drive, Products.GT8Family, Products.UnidriveM700) { FirmwareVersion = 0x01100000 });

            var legacy = new LegacyParameterFileXml(source, false, drive);
            Assert.Equal(ParameterFileStatus.OK, legacy.ConvertLegacyFile(out var converted, drive));
            Assert.Equal(Path.ChangeExtension(source, ".parfile"), converted);
            Assert.Equal("UnidriveSP", legacy.SourceDriveType);
            // 1.06 maps to 1.006, 0.10 has no counterpart, 99.01 is not in the mapping.
            Assert.Equal(new[] { "Y", "N", "N" }, new List<ParConverterViewModel.ErrorItem>(legacy.Errors).ConvertAll(e => e.GoodPar));

            WriteThroughConverterView(legacy, converted);

            var file = new ParameterFile();
            Assert.Equal(ParameterFileStatus.Ok, file.Load(converted));
            Assert.Equal(1500.5m, file.Parameter(1, 6).Value.Value);
            // The display name comes from the legacy file's drive name, and the output carries no
            // option slots.
            Assert.Equal("Pump", file.DisplayName);
            Assert.Equal(Products.UnidriveM700, file.Classifier.Product.Value);
            Assert.Empty(file.Slots);
        }

        [Fact]
        public void SpParameterFile_OptionMenu76ValueConvertedIntoTheApplicationsSlot()
        {
            // An SM-Applications option (id 304) holding a value of menu 76, which the option menu range 70 to 78 takes.
            var source = Path.Combine(Path.GetTempPath(), "FileServicesTestsMenu76.xml");
            File.WriteAllText(source, "<CTSoftParamFile decsep=\".\">\n"
                + "  <drive type=\"UnidriveSP\" mode=\"1\" name=\"Conveyor\" OEMreg=\"0\" voltage=\"400\" current=\"4.7\">\n"
                + "    <parameter num=\"1.06\" value=\"1500\" />\n"
                + "    <option id=\"304\">\n"
                + "      <parameter num=\"76.05\" value=\"12\" />\n"
                + "    </option>\n"
                + "  </drive>\n"
                + "</CTSoftParamFile>\n");
            var drive = Drive.Of(new Classifier(DeviceType.Drive, Products.GT8Family, Products.UnidriveM700) { FirmwareVersion = 0x01100000 });

            var legacy = new LegacyParameterFileXml(source, false, drive);
            Assert.Equal(ParameterFileStatus.OK, legacy.ConvertLegacyFile(out var converted, drive));

            WriteThroughConverterView(legacy, converted);

            var file = new ParameterFile();
            Assert.Equal(ParameterFileStatus.Ok, file.Load(converted));
            // The option's menu 76 value lands in slot 3 of the output file, under the same menu
            // and number 5.
            Assert.Equal(12m, file.Slot(3).Parameter(76, 5).Value.Value);
        }

        // The converter view writes the output file from the grids the legacy file filled, as 056's ParConverter does.
        private static void WriteThroughConverterView(LegacyParameterFileXml legacy, string converted)
        {
            // Array.Copy copies as many elements as the view model's grids hold and throws if the
            // legacy grids are shorter. The header values passed to WriteOutputFile, decimal
            // separator included, come from the legacy file.
            var viewModel = new ParConverterViewModel(false) { OutputParfile = converted };
            System.Array.Copy(legacy.Gt8Values, viewModel.Gt8Values, viewModel.Gt8Values.Length);
            System.Array.Copy(legacy.Gt8ExValues, viewModel.Gt8ExValues, viewModel.Gt8ExValues.Length);
            viewModel.WriteOutputFile(legacy.SourceDriveType, legacy.DriveName, legacy.DriveMode, legacy.DriveRegion, legacy.DriveVoltage, legacy.DriveCurrent, legacy.DecimalSeparator);
        }
    }
}
