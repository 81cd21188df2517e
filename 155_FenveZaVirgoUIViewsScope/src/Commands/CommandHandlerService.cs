/*
 * Chooses a device command handler from those imported by the composition container. It returns
 * the first one, in import order, whose metadata command name matches and which either lists no
 * product ids or lists one that the device's classifier matches. Handlers are created lazily, and
 * only the chosen one is instantiated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Services.Devices.Commands;

namespace FenveZa.Virgo.UI.Views.Scope.Commands
{
    [Export]
    public class CommandHandlerService
    {
        [ImportMany(typeof(IDeviceCommandHandler))]
        private readonly List<Lazy<IDeviceCommandHandler, IDeviceCommandHandlerMetadataView>> _commandHandlers;

        public IDeviceCommandHandler GetHandler(IDevice device, string commandName)
        {
            // A null device returns null without scanning the handlers.
            if(device == null)
            {
                return null;
            }

            Lazy<IDeviceCommandHandler, IDeviceCommandHandlerMetadataView> handler = null;

            foreach(var item in _commandHandlers)
            {
                if(item.Metadata.CommandName == commandName)
                {
                    // A null product-id list means the handler applies to any device.
                    if(item.Metadata.ProductIds != null)
                    {
                        if(item.Metadata.ProductIds.Any(productid => device.Classifier.IsOneOf(productid)))
                        {
                            handler = item;
                        }
                    }
                    else
                    {
                        handler = item;
                    }

                    // The scan stops at the first acceptable handler. A name match whose product
                    // ids don't fit the device keeps the scan going.
                    if(handler != null)
                    {
                        break;
                    }
                }
            }

            // Reading Value creates the handler instance. When nothing matched, the result is
            // null.
            return handler != null ? handler.Value : null;
        }
    }
}
