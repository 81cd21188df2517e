/*
 * Composes the activity manager with three exported activities, then checks which activities it
 * offers, in what order, and how often each was initialised.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using FenveZa.ActivityShell.Application.Activities;
using Xunit;

namespace Shell.Tests
{
    public class ActivityTests
    {
        public abstract class Activity : IActivity
        {
            /// <summary>
            /// Counts Initialise calls so the test can show that each activity was initialised
            /// exactly once.
            /// </summary>
            public int Initialised;
            public virtual void Initialise() => Initialised++;
            public Guid UniqueId => Guid.Empty;
            public string Title => GetType().Name;
            public string ActivityId => Title;
            public Uri ImageUri => null;
            public object NavigationContent => null;
            public object ApplicationContent => null;
            public string ApplicationTitle => Title;
            public event EventHandler TitleChanged { add { } remove { } }
        }

        [ExportActivity(Ordinal = 20)] public class Project : Activity { }
        [ExportActivity(Ordinal = 10)] public class Home : Activity { }
        /// <summary>
        /// Broken has the lowest ordinal, 5, so it would lead the list if its throwing Initialise
        /// did not drop it; Home at 10 then comes first and becomes the default.
        /// </summary>
        [ExportActivity(Ordinal = 5)] public class Broken : Activity { public override void Initialise() => throw new InvalidOperationException(); }

        // The main frame imports the manager, which finds the exported activities, initialises each once and
        // offers them by ordinal; one that fails to initialise is left out.
        [Fact]
        public void ActivitiesAreInitialisedAndOrderedAndTheFirstIsTheDefault()
        {
            // The manager is looked up by name in the assembly that defines IActivityManager; the
            // catalog holds only the manager and the three activities, so nothing else can be
            // found.
            var manager = typeof(IActivityManager).Assembly.GetType("FenveZa.ActivityShell.ActivityManager");
            var container = new CompositionContainer(new TypeCatalog(manager, typeof(Project), typeof(Home), typeof(Broken)));
            var activities = container.GetExportedValue<IActivityManager>();

            Assert.Equal(new[] { "Home", "Project" }, activities.Activities.Select(a => a.Title));
            Assert.Equal("Home", activities.DefaultActivity.Title);
            Assert.All(activities.Activities, a => Assert.Equal(1, ((Activity)a).Initialised));
        }
    }
}
