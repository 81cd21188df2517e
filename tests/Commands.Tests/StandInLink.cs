using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading;
using FenveZa.CommsServer;
using FenveZa.Connection;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Connections.ConnectionManager;
using FenveZa.Services.Devices.Connections;
using Moq;
using Protocol = FenveZa.CommsServer.Protocol;

namespace Commands.Tests
{
    /// <summary>
    /// A link to the drive stand-in, as a device online holds one as its value provider. The program's eCMP connection
    /// (041's) installs WPF's dispatcher, which Mono lacks: the link stands in for it, with the settings the connection
    /// manager is handed, which it keeps and identifies with as 041's connection does. Linked into the test projects that
    /// take a drive online on the stand-in.
    /// </summary>
    internal static class StandInLink
    {
        private static readonly Lazy<ISyncCommsTasks> Comms = new Lazy<ISyncCommsTasks>(() =>
            new CompositionContainer(new AssemblyCatalog(typeof(ConnectionManager).Assembly)).GetExportedValue<ISyncCommsTasks>());

        internal static IConnection Create(ConnectionSettings settings)
        {
            var link = new Mock<IConnection> { DefaultValue = DefaultValue.Mock };
            link.Setup(l => l.Settings).Returns(settings);
            link.Setup(l => l.IsOnline).Returns(true);
            link.Setup(l => l.State).Returns(true);
            link.Setup(l => l.Status).Returns(ConnectionStatus.Online);
            // The link identifies the drive as the program's does, through 041's node identifier.
            var identifier = (FenveZa.Identification.ICommsNodeIdentification)Activator.CreateInstance(
                typeof(ConnectionManager).Assembly.GetType("FenveZa.Services.Connections.ConnectionManager.NodeIdentifier", true), settings, null);
            link.Setup(l => l.Identify(It.IsAny<IConnection>())).Returns(() => identifier.Identify());
            link.Setup(l => l.IdentificationStatus).Returns(() => identifier.IdentificationStatus);
            link.Setup(l => l.DeviceIdentification).Returns(() => identifier.DeviceIdentification);
            link.Setup(l => l.FileOperations).Returns((ICommsFileOperations)Activator.CreateInstance(
                typeof(ConnectionManager).Assembly.GetType("FenveZa.Services.Connections.ConnectionManager.eCMP.ECMPFileOperations", true), settings));
            // Values as the eCMP connection gives them: read once over 041's one-shot exchanges (a request's answer comes on
            // another thread), monitored by 041's own value monitor (started, as the connection starts one while it is online).
            link.Setup(l => l.GetValue(It.IsAny<int>(), It.IsAny<int>())).Returns((int menu, int parameter) => Read(settings.Address, new ParameterNumber(menu, parameter)));
            link.Setup(l => l.RequestValue(It.IsAny<int>(), It.IsAny<int>())).Returns((int menu, int parameter) =>
            {
                ThreadPool.QueueUserWorkItem(_ => link.Raise(l => l.ParameterValueReturn += null, menu, parameter, Read(settings.Address, new ParameterNumber(menu, parameter))));
                return true;
            });
            link.Setup(l => l.RequestValues(It.IsAny<IEnumerable<ParameterNumber>>())).Returns((IEnumerable<ParameterNumber> numbers) =>
            {
                var requested = numbers.ToList();
                ThreadPool.QueueUserWorkItem(_ => link.Raise(l => l.ParameterValuesReturn += null,
                    requested.ToDictionary(n => n, n => Read(settings.Address, n))));
                return true;
            });
            link.Setup(l => l.GetMonitor(It.IsAny<object>())).Returns(() =>
            {
                var monitor = new FenveZa.Services.Connections.ConnectionManager.eCMP.ECMPValueMonitor(settings);
                monitor.Start();
                return monitor;
            });
            // A write as 041's connection makes it: the value's fixed-point form, over one of 041's one-shot exchanges.
            link.Setup(l => l.SetValue(It.IsAny<int>(), It.IsAny<int>(), It.IsAny<PValue>())).Returns((int menu, int parameter, PValue value) =>
            {
                var reply = Comms.Value.GetRequestResponse(Protocol.EthernetProtocol(), settings.Address, new ECMPWriteRequest(menu, parameter, value.AsFixedPoint.Value, value.AsFixedPoint.Dpos));
                return reply.retVal == T_RESPONSE_STATUS.OK && (reply.response as ECMPWriteResponse)?.OverallStatus == T_PARAMETER_ACCESS_STATUS.OK ? ValueStatus.Ok : ValueStatus.NotImplemented;
            });
            // A reset as 041's connection makes it, over one of its one-shot exchanges.
            var operations = new Mock<ICommsOperations>();
            operations.Setup(o => o.Reset(It.IsAny<ResetType>())).Returns((ResetType type) =>
                Comms.Value.GetRequestResponse(Protocol.EthernetProtocol(), settings.Address, new ECMPResetRequest(type)).retVal == T_RESPONSE_STATUS.OK);
            link.Setup(l => l.Operations).Returns(operations.Object);
            return link.Object;
        }

        private static PValue Read(CommsAddress address, ParameterNumber number)
        {
            var reply = Comms.Value.GetRequestResponse(Protocol.EthernetProtocol(), address, new ECMPReadRequest(number.Menu, number.Parameter));
            var value = (reply.response as ECMPReadResponse)?.ParameterValues[0];
            return reply.retVal == T_RESPONSE_STATUS.OK && value.OK ? new PValue(value.Value.INTData) : new PValue(ValueStatus.NotImplemented);
        }
    }
}
