using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("MotorSetupView.Tests")]
