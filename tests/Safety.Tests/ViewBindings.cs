using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace Safety.Tests
{
    /// <summary>
    /// What a view binds, read from its built XAML (embedded in this assembly; Mono cannot load WPF): the binding path of
    /// a named element's property, followed on the view model the view shows as WPF follows it, and a command parameter
    /// as WPF hands it on (an attribute's text, or the value a property element types).
    /// </summary>
    internal sealed class ViewBindings
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private readonly XElement _view;

        internal ViewBindings(string view)
        {
            using (var stream = typeof(ViewBindings).Assembly.GetManifestResourceStream(view + ".xaml"))
            {
                _view = XElement.Load(stream);
            }
        }

        internal object Get(object viewModel, string element, string property) =>
            Path(element, property).Split('.').Aggregate(viewModel, (source, name) => source?.GetType().GetProperty(name).GetValue(source));

        internal void Set(object viewModel, string element, string property, object value) =>
            viewModel.GetType().GetProperty(Path(element, property)).SetValue(viewModel, value);

        internal object CommandParameter(string element)
        {
            XElement named = Element(element);
            XElement typed = named.Element(named.Name + ".CommandParameter")?.Elements().Single();
            return typed == null ? (string)named.Attribute("CommandParameter") : Convert.ChangeType(typed.Value, Type.GetType("System." + typed.Name.LocalName));
        }

        private string Path(string element, string property)
        {
            Match binding = Regex.Match((string)Element(element).Attribute(property) ?? string.Empty, @"^\{Binding (?:Path=)?([\w.]+)");
            Assert.True(binding.Success, $"{element}.{property} is bound");
            return binding.Groups[1].Value;
        }

        private XElement Element(string name) => _view.Descendants().Single(e => (string)e.Attribute(X + "Name") == name);
    }
}
