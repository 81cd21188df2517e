using System.Collections.Generic;

namespace FenveZa.Services.Print
{
    /// <summary>
    /// The project details printed at the head of a report (heading, value), in print order.
    /// </summary>
    public class PrintHeaderSettings
    {
        public PrintHeaderSettings(Dictionary<string, string> projectProperties)
        {
            ProjectProperties = projectProperties;
        }

        public Dictionary<string, string> ProjectProperties { get; }
    }
}
