using System.ComponentModel.Composition.Hosting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using FenveZa.Devices;
using FenveZa.Slots;
using FenveZa.Virgo.Project.Slots.Management;
using FenveZa.Virgo.ProjectActivity.Slots.Management;
using ParameterViews.Tests;
using Xunit;

namespace Project.Tests
{
    public class SlotInspectorTests
    {
        /// <summary>A slot of a type device data has, e.g. an internal slot (the sample drive has a user slot only).</summary>
        private class Slot : RealProxy
        {
            private readonly SlotType _type;
            private readonly IDevice _device;
            private readonly IClassifier[] _required;
            public Slot(SlotType type, IDevice device, params IClassifier[] required) : base(typeof(ISlot))
            {
                _type = type; _device = device; _required = required;
            }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var value = call.MethodName == "get_SlotType" ? _type : call.MethodName == "get_Device" ? (object)_device : _required;
                return new ReturnMessage(value, null, 0, null, call);
            }
        }

        // The project tree, dashboards and slot commands take the inspector from MEF: a user slot is shown and
        // editable (empty, then assigned), an option's slot holding its drive is not shown; an internal slot is shown
        // with a module or a required one but never editable; a disabled slot is never shown.
        [Fact]
        public async Task UserSlotsAreShownAndEditable_InternalOnesShownWithAModule_DriveAndDisabledSlotsHidden()
        {
            var provider = await SampleDevices.Catalogue();
            var drive = provider.GetDevice(provider.GetClassifier(5, 2));
            var module = provider.GetDevice(provider.GetClassifier(Products.SafetyFamily, 502));
            var inspector = new CompositionContainer(new TypeCatalog(typeof(SlotInspector))).GetExportedValue<ISlotInspector>();

            Assert.Equal(new[] { drive.Slot(1) }, inspector.GetVisibleSlots(drive));
            Assert.Equal(new[] { drive.Slot(1) }, inspector.GetEmptySlots(drive));
            Assert.False(inspector.DriveHasAssignedSlots(drive));
            drive.Slot(1).Device = module;
            Assert.Equal(new[] { drive.Slot(1) }, inspector.GetAssignedSlots(drive));
            Assert.True(inspector.IsSlotEditable(drive, drive.Slot(1)));
            Assert.Empty(inspector.GetVisibleSlots(module));

            ISlot Make(SlotType type, IDevice device, params IClassifier[] required) => (ISlot)new Slot(type, device, required).GetTransparentProxy();
            var fitted = Make(SlotType.Internal, module);
            var required = Make(SlotType.Internal, null, module.Classifier);
            Assert.Equal(new[] { true, false, true, false }, new[] { inspector.IsSlotVisible(drive, fitted), inspector.IsSlotEditable(drive, fitted), inspector.IsSlotVisible(drive, required), inspector.IsSlotEditable(drive, required) });
            Assert.False(inspector.IsSlotVisible(drive, Make(SlotType.Internal, null)));
            Assert.False(inspector.IsSlotVisible(drive, Make(SlotType.Disabled, module)));
        }
    }
}
