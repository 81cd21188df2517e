/*
 * Returns the first imported handler whose metadata names the requested command and matches the
 * device. A handler with product ids matches only when the device classifier is one of them; a
 * handler without product ids matches any device. Only the chosen handler is instantiated, through
 * Lazy.Value.
 */
using System;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using FenveZa.Devices;

namespace FenveZa.Services.Devices.Commands;

[Export(typeof(IDeviceCommandHandlerService))]
public sealed class CommandHandlerService : IDeviceCommandHandlerService
{
	[ImportMany(typeof(IDeviceCommandHandler))]
	private List<Lazy<IDeviceCommandHandler, IDeviceCommandHandlerMetadataView>> _commandHandlers;

	public IDeviceCommandHandler GetHandler(IDevice device, string commandName)
	{
		if (device == null)
		{
			return null;
		}
		Lazy<IDeviceCommandHandler, IDeviceCommandHandlerMetadataView> lazy = null;
		foreach (Lazy<IDeviceCommandHandler, IDeviceCommandHandlerMetadataView> item in _commandHandlers)
		{
			if (!(item.Metadata.CommandName == commandName))
			{
				continue;
			}
			// Import order decides ties, so a generic handler earlier in the list wins over a
			// product-specific one that comes later.
			if (item.Metadata.ProductIds != null)
			{
				int[] productIds = item.Metadata.ProductIds;
				foreach (int productsId in productIds)
				{
					if (Products.IsOneOf(device.Classifier, productsId))
					{
						lazy = item;
						break;
					}
				}
			}
			else
			{
				lazy = item;
			}
			if (lazy != null)
			{
				break;
			}
		}
		if (lazy == null)
		{
			return null;
		}
		return lazy.Value;
	}
}
