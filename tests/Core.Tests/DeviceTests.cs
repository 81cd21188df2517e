/*
 * Checks two device-model building blocks: a Classifier built from the parts of a product id, and
 * the parent and child bookkeeping of DataObject with its add and remove events.
 */
using FenveZa.Common.DataObjects;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using Xunit;

namespace Core.Tests
{
    public class DeviceTests
    {
        [Fact]
        public void ClassifierFromProductIdMatchesItsProductAndFamily()
        {
            // The assertions show which ids this classifier matches: 0x0203 and 0x0200 match,
            // 0x0204 and 0x10000 + 313 do not.
            const int productId = 0x0203;
            var classifier = new Classifier(Products.GetDeviceType(productId), Products.GetFamily(productId), Products.GetProduct(productId), 1);

            Assert.Equal(DeviceType.Drive, classifier.DeviceType);
            Assert.True(Products.IsOneOf(classifier, productId));
            Assert.True(Products.IsOneOf(classifier, 0x0200));
            Assert.False(Products.IsOneOf(classifier, 0x0204));
            Assert.False(Products.IsOneOf(classifier, 0x10000 + 313));
            Assert.False(classifier.IsNone);
            Assert.True(new Classifier().IsNone);

            var otherVersion = new Classifier(DeviceType.Drive, 2, 3, 2);
            Assert.True(classifier.EqualsIgnoreVersion(otherVersion));
            Assert.False(classifier.Equals(otherVersion));
        }

        /// <summary>
        /// The smallest concrete DataObject, whose only required member TypeGuid returns
        /// Guid.Empty.
        /// </summary>
        private sealed class Node : DataObject
        {
            public override System.Guid TypeGuid => System.Guid.Empty;
        }

        [Fact]
        public void DataObjectTreeRaisesChildEventsAndKeepsOneParent()
        {
            var root = new Node();
            var child = new Node();
            IDataObject added = null, removed = null;
            // The handlers record the DataObject carried by each event, so the test can check
            // which child was reported.
            root.ChildAdded += (s, e) => added = e.DataObject;
            root.ChildRemoved += (s, e) => removed = e.DataObject;

            Assert.True(root.AddChild(child));
            Assert.Same(child, added);
            Assert.Same(root, child.Parent);
            // A child that already has a parent cannot be added to a second parent; AddChild
            // returns false and the child keeps its first parent.
            Assert.False(new Node().AddChild(child));

            Assert.True(root.RemoveChild(child));
            Assert.Same(child, removed);
            // RemoveChild clears the child's Parent as well as raising ChildRemoved.
            Assert.Null(child.Parent);
        }
    }
}
