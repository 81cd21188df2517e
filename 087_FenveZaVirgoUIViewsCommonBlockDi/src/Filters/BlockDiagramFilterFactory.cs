/*
 * Offers, through MEF, the subset of a device's menus that have an option-menu block diagram,
 * using one WinForms host built in the constructor. For each menu it picks a slot: menus 15 and 25
 * go to slot 1, 16 and 26 to slot 2, 17 and 27 to slot 3, and on devices named Elevator E200 or
 * E300 menus 21, 22 and 23 map the same way. The device in that slot supplies a product id, and
 * the host decides whether that product and menu number have a diagram. The host keeps the last
 * device passed in until Dispose clears it.
 */
using FenveZa.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using QuaneniaSoftware.Windows.Controls;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Services.Devices;
using FenveZa.Slots;
using FenveZa.Virgo.UI.Views.Common.BlockDiagrams.Strings;
using FenveZa.Virgo.UI.Views.Common.BlockDiagrams.Views;

namespace FenveZa.Virgo.UI.Views.Common.BlockDiagrams.Filters
{
	/// <summary>
	/// The shared creation policy means the container hands out one factory, and so one host, to
	/// every import under this contract name.
	/// </summary>
	[Export("Virgo.UI.Views.Common.BlockDiagrams.FilterFactory", typeof(IDeviceFilterFactory))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class BlockDiagramFilterFactory : IDeviceFilterFactory, IDisposable
	{
		private readonly BlockDiagramWinFormsHost _winFormsHost;

		public BlockDiagramFilterFactory()
		{
			// If the host cannot be built, a message is shown and the factory still exists, but it
			// offers no filters for any device.
			try
			{
				_winFormsHost = new BlockDiagramWinFormsHost();
			}
			catch
			{
				_winFormsHost = null;
				ThemedMessageBox.Show(SR.BlockDiagramCtrlNotFound);
			}
		}

		public IEnumerable<IMenu> CreateMenuFilters(IDevice device)
		{
			var filters = new List<IMenu>();

			if (_winFormsHost == null)
			{
				return filters;
			}

			// The slot conditions below read the device name through the host, which is the same
			// device passed in here.
			_winFormsHost.Device = device;

			//For each menu in the device
			foreach (IMenu menu in device.Menus)
			{
				// Zero remains for menus outside the slot cases and for empty slots, so menu 15
				// with no device in slot 1 is checked as product 0, menu 15.
				int productId = 0;

				//Get the appropriate slot and use it's Product Id for the option slot menus.
				if (menu.Number == 15 || 
					menu.Number == 25 || 
                    ((_winFormsHost.Device.Classifier.DeviceName == "Elevator E200") && (menu.Number == 21))||
                    ((_winFormsHost.Device.Classifier.DeviceName == "Elevator E300") && (menu.Number == 21)))
				{
					ISlot slot = device.Slot(1);
					if (slot != null && slot.Device != null)
					{
						productId = slot.Device.Classifier.Product.Value;
					}
				}
				else if (menu.Number == 16 || 
						 menu.Number == 26 || 
                         ((_winFormsHost.Device.Classifier.DeviceName == "Elevator E200") && (menu.Number == 22)) ||
                         ((_winFormsHost.Device.Classifier.DeviceName == "Elevator E300") && (menu.Number == 22)))
				{
					ISlot slot = device.Slot(2);
					if (slot != null && slot.Device != null)
					{
						productId = slot.Device.Classifier.Product.Value;
					}
				}
				else if (menu.Number == 17 || 
						 menu.Number == 27 || 
                         ((_winFormsHost.Device.Classifier.DeviceName == "Elevator E200") && (menu.Number == 23)) ||
                         ((_winFormsHost.Device.Classifier.DeviceName == "Elevator E300") && (menu.Number == 23)))
				{
					ISlot slot = device.Slot(3);
					if (slot != null && slot.Device != null)
					{
						productId = slot.Device.Classifier.Product.Value;
					}
				}

				//Become a filter if the menu/product combination has a corresponding diagram.
				if (_winFormsHost.HasOptionMenuDiagram(productId, menu.Number))
				{
					filters.Add(menu);
				}
			}

			return filters;
		}

		/// <summary>
		/// Only the host's device reference is released here.
		/// </summary>
		public void Dispose()
		{
			if (_winFormsHost != null)
			{
				_winFormsHost.Device = null;
			}
		}
	}
}
