using System.Collections.Generic;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Menus;
using FenveZa.Setup.Controls.Parameters;
using FenveZa.Setup.Controls.Parameters.Internal;
using FenveZa.Setup.Controls.Parameters.Terminal;
using Moq;
using Parameters.Tests;
using Xunit;

namespace SetupControls.Tests
{
    public class ParameterControlsTests
    {
        private readonly Dictionary<string, IGroup> _groups = new Dictionary<string, IGroup>();

        private IParameter P(string caption, string name, bool pointer = false)
        {
            if (!_groups.TryGetValue(caption, out var group))
                _groups[caption] = group = Mock.Of<IGroup>(g => g.Name == "Terminal " + caption && g.Caption == caption);
            return Mock.Of<IParameter>(p => p.Name == name && p.Visible && p.IsParameterPointer == pointer && p.Groups == new[] { group });
        }

        [Fact]
        public void TerminalTool_BuildsOneDefinitionPerTerminalGroup_InTerminalOrder()
        {
            var relay = new[] { P("T41/T42", "Relay1Source", true), P("T41/T42", "Relay1Invert"), P("T41/T42", "Relay1State") };
            var digital = new[] { P("T24", "DigitalIO4Source", true), P("T24", "DigitalIO4Mode"), P("T24", "DigitalIO4State") };
            var analog = new[] { P("T5", "AnalogInput1Destination", true), P("T5", "AnalogueInput1Level"), P("T5", "AnalogueInput1Mode") };
            var parameters = relay.Concat(digital).Concat(analog).Append(P("T9", "DigitalIO9Source", true)).ToArray();
            var device = new Mock<FenveZa.Devices.IDevice>();
            device.Setup(d => d.ParameterSearch("Group==Terminal*")).Returns(parameters);
            var source = new TerminalDefinitionSource();

            var all = source.GetTerminals(device.Object);

            // T9 has only its pointer, so it gives no definition.
            Assert.Equal(new[] { 5, 24, 41 }, all.Select(t => t.Index));
            Assert.Equal(new[] { 41, 42 }, all[2].Indices);
            Assert.Same(analog[1], all[0].State);
            Assert.Same(analog[2], all[0].Mode);
            Assert.Same(digital[0], all[1].Pointer);
            Assert.Same(digital[2], all[1].State);
            Assert.Same(relay[1], all[2].Invert);
            Assert.Equal(new[] { 24, 41 }, source.GetTerminals(device.Object, TerminalFilter.DigitalOnly).Select(t => t.Index));
            Assert.Equal(5, source.GetTerminals(device.Object, TerminalFilter.AnalogueOnly).Single().Index);
        }

        [Fact]
        public void SelectionWrapper_KeepsThePointerValueAndItsTargetParameterInStep()
        {
            var drive = new TestDevice((1, 36, 0m, 0m), (3, 8, 0m, 0m), (4, 10, 1.036m, 0m));
            var pointer = (Parameter)drive.Parameter(4, 10);
            pointer.Precision = 3;
            var wrapper = new ParameterSelectionWrapper();

            wrapper.Initialise(drive, pointer);
            Assert.True(wrapper.IsTargetSelected);
            Assert.Same(drive.Parameter(1, 36), wrapper.TargetParameter);

            wrapper.SelectTargetParameter(3, 8);
            Assert.Equal(3.008m, pointer.Value.AsDecimal);
            Assert.Same(drive.Parameter(3, 8), wrapper.TargetParameter);
            Assert.Equal(new ParameterNumber(3, 8), wrapper.ParameterSelection.ParameterNumber);

            // A pointer of 0.000 points nowhere.
            pointer.Value = new PValue(0, 3);
            Assert.False(wrapper.IsTargetSelected);
            Assert.Null(wrapper.TargetParameter);
        }

        [Fact]
        public void TerminalTool_LeavesOutAGroupWithNoCaption_AndListsTheOthers()
        {
            var digital = new[] { P("T24", "DigitalIO4Source", true), P("T24", "DigitalIO4Mode") };
            var nocaption = new[] { P("", "DigitalIO5Source", true), P("", "DigitalIO5Mode") };
            var device = new Mock<FenveZa.Devices.IDevice>();
            device.Setup(d => d.ParameterSearch("Group==Terminal*")).Returns(digital.Concat(nocaption).ToArray());

            Assert.Equal(new[] { 24 }, new TerminalDefinitionSource().GetTerminals(device.Object).Select(t => t.Index));
        }
    
        [Fact]
        public void Picker_SelectsTheParameterOnItsDeviceAndMenu_OnlyInSlot0WithoutOptions()
        {
            var drive = Mock.Of<FenveZa.Devices.IDevice>(d => d.Classifier == new FenveZa.Devices.Implementation.Classifier(5, 1, -1));
            var menu = Mock.Of<IMenu>(m => m.Number == 5 && m.Caption == "Motor" && m.ParentDevice == drive);
            var speed = Mock.Of<IParameter>(p => p.MenuNumber == 5 && p.Number == 12 && p.Visible && p.Keypad == "Speed" && p.Size == 16 && p.ParentMenu == menu);
            Mock.Get(menu).Setup(m => m.Parameters).Returns(new[] { speed });
            var onDrive = new DeviceOnDrive(drive) { Name = "Drive", Menus = new[] { new SelectorMenu(menu, null) }.ToList() };
            var picker = new SetOfDevices { BitSelectionSupported = true };
            picker.Devices.Add(onDrive);

            picker.SelectedParameter = speed;

            Assert.Same(onDrive, picker.SelectedDevice);
            Assert.Same(speed, picker.SelectedParameter);
            Assert.Equal("M05.012 Speed", picker.SelectedLine2);
            Assert.Equal(17, picker.Bits.Count);
            picker.SelectedBitValue = "B3";
            Assert.Equal(3, picker.Bit);

            // An option's parameter is refused unless options are supported.
            picker.SelectedParameter = Mock.Of<IParameter>(p => p.ParentMenu == Mock.Of<IMenu>(m => m.SlotNumber == 1));
            Assert.Null(picker.SelectedParameter);
            Assert.Equal(-1, picker.Bit);
        }
    }
}
