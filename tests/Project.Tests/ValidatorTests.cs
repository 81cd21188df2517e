/*
 * Tests the new-project and new-drive validators through their error texts. The first test puts
 * the three project validators in a MEF container, installs that container in SystemInstances and
 * as the service locator, and only then resolves INewProjectValidator through IoC. The second test
 * constructs NewDriveValidator directly. Blank input and names containing a slash are refused with
 * fixed messages.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using FenveZa.Core;
using FenveZa.Core.MEF;
using FenveZa.Virgo.Project.Dialogs.Validators;
using FenveZa.Virgo.Project.Projects.Management;
using FenveZa.Virgo.Project.Projects.Validators;
using FenveZa.Virgo.ProjectActivity.Projects.Validators;
using Xunit;

namespace Project.Tests
{
    public class ValidatorTests
    {
        [Fact]
        public void NewProjectDialogRefusesMissingFolderAndBadNames()
        {
            // Composed as the shell composes its parts: container, then the locator the validator imports through.
            var container = new CompositionContainer(new TypeCatalog(
                typeof(NewProjectValidator), typeof(ProjectsFolderValidator), typeof(ProjectFilenameValidator)));
            // Both assignments must come before IoC.GetInstance, which resolves through the
            // locator set here.
            SystemInstances.Initialise(container);
            SystemInstances.ServiceLocator = new MEFServiceLocator(container);
            var validator = IoC.GetInstance<INewProjectValidator>();

            // A uniquely named temp folder that really exists, so the name checks run against a
            // real folder; the finally block deletes it with its contents even when an assert
            // fails.
            var folder = Path.Combine(Path.GetTempPath(), "ProjectTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                Assert.Equal("Please specify a working folder.", validator.GetErrorForPath(" "));
                Assert.Equal("Folder `{0}` not found", validator.GetErrorForPath(Path.Combine(folder, "missing")));

                Assert.Equal("Please specify a project name.", validator.GetErrorForName(folder, ""));
                Assert.StartsWith("Please ensure the project name contains no invalid", validator.GetErrorForName(folder, "a/b"));
                // Later name checks need the project file extension, which comes from the WPF application's OEM
                // resources (not on Mono).
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void NewDriveNameIsRefusedWhenEmptyOrNotAFolderName()
        {
            var validator = new NewDriveValidator();

            // Whitespace alone counts as no name, so it is refused just as null is refused on the
            // next line.
            Assert.False(validator.IsValidName("  "));
            Assert.Equal("Please enter a drive name.", validator.GetErrorForName(null));
            Assert.False(validator.IsValidName("Pump/1"));
            // The error text lists the refused character, which here is the slash in the name.
            Assert.Equal("The drive name must not contain any of these characters: /", validator.GetErrorForName("Pump/1"));
            Assert.True(validator.IsValidName("Pump 1"));
            Assert.Null(validator.GetErrorForName("Pump 1"));
            Assert.Equal("Please select a mode.", validator.GetErrorForMode(null));
        }
    }
}
