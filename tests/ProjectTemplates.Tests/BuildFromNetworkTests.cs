using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using FenveZa.Virgo.Project.Templates;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using Moq;
using ConnectExtensions.Tests;
using Xunit;

namespace ProjectTemplates.Tests
{
    // Building a project from scanned devices is not run here: NetworkScanDevice needs WPF (PresentationCore).
    public class BuildFromNetworkTests
    {
        // WPF registers the pack: scheme the templates' icons use; there is no WPF under Mono.
        static BuildFromNetworkTests() => Wpf.RegisterPackScheme();

        // Without a scan result no project is made, and without a project there is nothing to fill or cancel.
        [Fact]
        public void StepsNeedTheStepBefore()
        {
            var projects = new Mock<IProjectFactory>();
            projects.Setup(f => f.CreateEmptyProject("/projects", "Line 1", false)).Returns(new Mock<IProject>().Object);
            var batch = new CompositionBatch();
            batch.AddExportedValue(projects.Object);
            batch.AddExportedValue(new Mock<IProjectManager>().Object);
            var template = new EthernetNetworkProjectTemplate();
            var container = new CompositionContainer();
            container.Compose(batch);
            container.SatisfyImportsOnce(template);

            Assert.False(template.CancelProjectCreation());
            Assert.Null(template.CreateProject("Line 1", "/projects"));
            Assert.False(template.PopulateProject());
        }
    }
}
