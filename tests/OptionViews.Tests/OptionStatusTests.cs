/*
 * Builds a sample project drive from the device catalogue and puts an option with product 502 of
 * the safety family in slot 1. It then checks that the option's Ethernet status view model reaches
 * its software version parameter through the parent drive. The view model reports itself offline.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using FenveZa.Devices;
using FenveZa.Identification;
using FenveZa.DeviceSupport;
using FenveZa.DeviceSupport.Devices;
using FenveZa.Virgo.Views.Options.MCiViews.ViewModels;
using ParameterViews.Tests;
using Xunit;

namespace OptionViews.Tests
{
    public class OptionStatusTests
    {
        // The option's status panel reads the module's software version from the drive's status (module) menu
        // of the option's slot.
        [Fact]
        public async Task StatusOfOptionInSlot_ReadsSoftwareVersionFromDriveMenuOfItsSlot()
        {
            var provider = await SampleDevices.Catalogue();
            var drive = SampleDevices.ProjectDrive(provider.GetClassifier(5, 1, 0));
            // SetOption places the option in slot 1 and links it to the drive, as the ParentDrive
            // check shows.
            var option = drive.SetOption(1, provider.GetClassifier(Products.SafetyFamily, 502, 0));

            var status = new EthernetStatusViewModel(option);

            Assert.Same(drive, option.ParentDrive);
            // The sample data holds the version as the integer 1020300. IsOnline is false for this
            // project drive.
            Assert.Equal(1020300, status.SoftwareVersionParameter.Value.AsInt);
            Assert.False(status.IsOnline);
        }
    }
}
