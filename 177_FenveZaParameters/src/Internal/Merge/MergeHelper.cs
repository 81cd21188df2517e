using System;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using FenveZa.PropertyCollection;
using FenveZa.Slots;
using NLog;

namespace FenveZa.Parameters.Internal.Merge
{
	/// <summary>
	/// Merges values, custom menus, properties and option slots between device configurations, live
	/// devices and parameter files, and reports the outcome as a MergeResults value.
	/// </summary>
	internal static class MergeHelper
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Returns true whenever both sides are parameter files with classifiers and their modes
		/// differ, even when nothing is cleared because the source is RamToRom or the target is not
		/// modifiable.
		/// </summary>
		private static bool ClearParametersIfModeDifferent(IDeviceConfiguration target, IDeviceConfiguration source)
		{
			// Only parameter file to parameter file pairs are considered, so a live device target
			// is never cleared here.
			if (target.Type == DeviceType.ParameterFile && source.Type == DeviceType.ParameterFile)
				if (target.Classifier != null && source.Classifier != null)
				{
					if (!target.Mode.Equals(source.Mode))
					{
						// Check that the source is not for AIF/Embedded, as these can contain mode difference when the drive is powered up.
						IParameterFile parameterFile = source as IParameterFile;
						if (parameterFile == null || parameterFile.FileType != ParameterFileType.RamToRom)
						{
							IModifiableParameterSet modifiableParameterSet = target as IModifiableParameterSet;
							if (modifiableParameterSet != null)
							{
								Logger.Debug(@"Clearing parameter file due to mode difference.");
								modifiableParameterSet.Clear();
							}
						}

						// The caller can tell that the modes differed even when no clearing took
						// place.
						return true;
					}
				}

			return false;
		}

		/// <summary>
		/// An empty or null classifier on either side gives false for every restriction except
		/// None.
		/// </summary>
		private static bool InternalCheckTargetTypesMatch(IDeviceConfiguration target, IDeviceConfiguration source, MergeDeviceTypeRestriction typeRestriction)
		{
			// None accepts any pair, even null targets or sources, because it returns before any
			// classifier check.
			if (typeRestriction == MergeDeviceTypeRestriction.None) return true;

			// AutoDetect with a source that is not a parameter file keeps the AutoDetect value, so
			// it falls through to the product comparison below, as FullMatch does.
			if (typeRestriction == MergeDeviceTypeRestriction.AutoDetect)
			{
				// May need to check the types if parameter file is supplied.
				var pf = source as IParameterFile;
				// Normal files default to FullMatch and any other file type defaults to Family; a
				// "ClassifierCheck" property of "Family", "Full" or "None" overrides that default.
				if (pf != null)
				{
					// First set typeRestiction based on file type.
					typeRestriction = pf.FileType == ParameterFileType.Normal ? MergeDeviceTypeRestriction.FullMatch : MergeDeviceTypeRestriction.Family;

					// Now see if file is specifying type restriction.
					switch (pf.GetPropertyValue("ClassifierCheck", string.Empty))
					{
						case "Family":
							typeRestriction = MergeDeviceTypeRestriction.Family;
							break;

						case "Full":
							typeRestriction = MergeDeviceTypeRestriction.FullMatch;
							break;

						case "None":
							typeRestriction = MergeDeviceTypeRestriction.None;
							return true;

						default:
							// ClassifierCheck not present or value not recognised, use default.
							break;
					}
				}
			}

			if (target != null && target.Classifier != null && source != null && source.Classifier != null)
			{
				// Families must always match; Family mode stops there, and every other mode also
				// requires equal products.
				if (target.Classifier.Family.Equals(source.Classifier.Family))
				{
					if (typeRestriction == MergeDeviceTypeRestriction.Family)
						return true;
                    else
                        // Compare products rather than just classifiers to get around the problem with legacy app note files.
                        return target.Classifier.Product.Equals(source.Classifier.Product);
				}
			}

			// Reached when the families differ or any classifier is null.
			return false;
		}

		/// <summary>
		/// Copies model, region and mode, skipping each one the source leaves null.
		/// </summary>
		private static void InternalMergeDriveBasicConfig(IDeviceConfiguration target, IDeviceConfiguration source)
		{
			// Don't copy Drive config between app note files.
			IParameterFile parameterFile = source as IParameterFile;
			if (parameterFile != null && parameterFile.FileType == ParameterFileType.RamToRom)
				return;

			// A model with value 0 or named "Unknown" is treated as unset, so the target keeps its
			// own model.
			if (source.Model != null && source.Model.Value != 0 && source.Model.Name != "Unknown")
				target.Model = source.Model;
			if (source.Region != null)
				target.Region = source.Region;
			if (source.Mode != null)
				target.Mode = source.Mode;
		}

		/// <summary>
		/// Merges file option slots into a device's slots and returns DeviceMismatch before
		/// touching any slot when the drive types don't match.
		/// </summary>
		private static MergeResults InternalFileToDeviceMergeOptions(IDevice target, IParameterFile source, MergeDeviceTypeRestriction typeRestriction, MergeOptions options, IDeviceProvider deviceProvider)
		{
			// options added (MergeOptions.DriveAndMatchingOptions) enables full merge options without a device provider instance.
			bool IsTargetAndSource = options.HasFlag(MergeOptions.DriveAndMatchingOptions);

			// fileValueAndDriveAndCreationOptions added (MergeOptions.DriveAndMatchingOrEmptyOptions)
			// enables new device provider instances to be created but not overwrite existing ones.
			bool fileValueAndDriveAndCreationOptions = options.HasFlag(MergeOptions.DriveAndMatchingOrEmptyOptions);

			if (!InternalCheckTargetTypesMatch(target, source, typeRestriction))
				return MergeResults.DeviceMismatch;

			// Without DriveAndMatchingOptions, target slot devices are detached first wherever the
			// file has no matching slot, so they can be recreated from the file below.
			if (!IsTargetAndSource)
			{
				// Clear all target options before merge if source classifer does not match.
				foreach (var slot in target.Slots)
					if (slot != null && slot.Device != null)
					{
						int slotNumber = slot.Number;
						var classifier = slot.Device.Classifier;

						IFileSlotData fileOption = source.Slot(slotNumber);
						// A file slot with a null classifier leaves the existing device in place.
						if (fileOption == null || (fileOption.Classifier != null && !fileOption.Classifier.Equals(classifier)))
							slot.Device = null;
					}
			}

			foreach (var fileOption in source.Slots)
			{
				var slot = target.Slot(fileOption.SlotNumber);
				if (slot == null)
					continue;
				// A device that fails the type check is treated like an empty slot and goes to the
				// device provider branch.
				if (slot.Device != null && InternalCheckTargetTypesMatch(slot.Device, fileOption, typeRestriction))
				{
					if (options.HasFlag(MergeOptions.MergeUserCustomisedMenuDefinitions))
						InternalMergeCustomMenus(slot.Device, fileOption);

					InternalMergeParameters(slot.Device, fileOption, options, fileOption.ParameterValuesAreRaw);
					InternalMergeProperties(slot.Device as IPropertyCollection, fileOption, options);
				}
				else if (IsTargetAndSource == false || (fileValueAndDriveAndCreationOptions && slot.Device == null))
				{
					// This is the device provider opportunity - allows a new device to be created to merge these options into.
					if (deviceProvider != null)
					{
						slot.Device = deviceProvider.GetDevice(fileOption.Classifier);
						if (options.HasFlag(MergeOptions.MergeUserCustomisedMenuDefinitions))
							InternalMergeCustomMenus(slot.Device, fileOption);

						InternalMergeParameters(slot.Device, fileOption, options, fileOption.ParameterValuesAreRaw);
						InternalMergeProperties(slot.Device as IPropertyCollection, fileOption, options);
					}
				}
			}

			return MergeResults.Ok;
		}

		/// <summary>
		/// Device to device option merge; under DriveAndMatchingOptions the first mismatched slot
		/// pair stops the loop with SlotMismatch, leaving slots processed before it already merged.
		/// </summary>
		private static MergeResults InternalDeviceMergeOptions(IDevice target, IDevice source, MergeDeviceTypeRestriction typeRestriction, MergeOptions options, IDeviceProvider deviceProvider)
		{
			// options added (MergeOptions.DriveAndMatchingOptions) enables full merge options without a device provider instance.
			bool IsTargetAndSource = options.HasFlag(MergeOptions.DriveAndMatchingOptions);

			// fileValueAndDriveAndCreationOptions added (MergeOptions.DriveAndMatchingOrEmptyOptions)
			// enables new device provider instances to be created but not overwrite existing ones.
			bool fileValueAndDriveAndCreationOptions = options.HasFlag(MergeOptions.DriveAndMatchingOrEmptyOptions);

			if (!IsTargetAndSource)
			{
				// Clear all target options before merge if source classifer does not match.
				foreach (var slot in target.Slots)
					if (slot != null && slot.Device != null)
					{
						int slotNumber = slot.Number;
						var classifier = slot.Device.Classifier;

						var sourceSlot = source.Slot(slotNumber);
						if (sourceSlot == null || (sourceSlot.Device != null && sourceSlot.Device.Classifier != null && !sourceSlot.Device.Classifier.Equals(classifier)))
							slot.Device = null;
					}
			}

			foreach (var sourceSlot in source.Slots)
			{
				var targetSlot = target.Slot(sourceSlot.Number);
				if (targetSlot != null)
				{
					if (sourceSlot.Device != null && targetSlot.Device != null)
					{
						if (IsTargetAndSource && !InternalCheckTargetTypesMatch(targetSlot.Device, sourceSlot.Device, typeRestriction))
							return MergeResults.SlotMismatch;

						// Reached only without DriveAndMatchingOptions; the target slot then takes
						// the source slot's device object itself rather than a device from the
						// provider.
						if (!InternalCheckTargetTypesMatch(targetSlot.Device, sourceSlot.Device, typeRestriction))
							targetSlot.Device = sourceSlot.Device;
					}
					else if (sourceSlot.Device != null)
					{
						// This is the device provider opportunity - allows a new device to be created to merge these options into.
						if (IsTargetAndSource == false || (fileValueAndDriveAndCreationOptions && targetSlot.Device == null))
							if (deviceProvider != null)
								targetSlot.Device = deviceProvider.GetDevice(sourceSlot.Device.Classifier);
					}

					// Values and properties are merged for every slot that holds a device on both
					// sides after the steps above, including one just taken from the source.
					if (targetSlot.Device != null && sourceSlot.Device != null)
					{
						InternalMergeParameters(targetSlot.Device, sourceSlot.Device, options, false);
						InternalMergeProperties(targetSlot.Device as IPropertyCollection, sourceSlot.Device as IPropertyCollection, options);
					}
				}
			}

			return MergeResults.Ok;
		}

		/// <summary>
		/// File to file option merge; slots are removed or added on the target file directly, so no
		/// device provider is needed.
		/// </summary>
		private static MergeResults InternalFileMergeOptions(IParameterFile target, IParameterFile source, MergeDeviceTypeRestriction typeRestriction, MergeOptions options)
		{
			// options added (MergeOptions.DriveAndMatchingOptions) enables full merge options without a device provider instance.
			bool IsTargetAndSource = options.HasFlag(MergeOptions.DriveAndMatchingOptions);

			// fileValueAndDriveAndCreationOptions added (MergeOptions.DriveAndMatchingOrEmptyOptions)
			// enables new device provider instances to be created but not overwrite existing ones.
			bool fileValueAndDriveAndCreationOptions = options.HasFlag(MergeOptions.DriveAndMatchingOrEmptyOptions);

			// Can only merge options if drive classifiers match.
			if (!InternalCheckTargetTypesMatch(target, source, typeRestriction))
				return MergeResults.DeviceMismatch;

			if (!IsTargetAndSource)
			{
				// Clear all target options before merge if source classifer does not match.
				foreach (var fileOption in target.Slots)
					if (fileOption != null)
					{
						int slotNumber = fileOption.SlotNumber;
						var classifier = fileOption.Classifier;

						IFileSlotData sourceOption = source.Slot(slotNumber);
						// A target slot with a null classifier is kept even when the source slot
						// differs.
						if (sourceOption == null || (classifier != null && sourceOption.Classifier != null && !sourceOption.Classifier.Equals(classifier)))
							target.RemoveOption(slotNumber);
					}
			}

			foreach (var sourceOption in source.Slots)
			{
				var targetOption = target.Slot(sourceOption.SlotNumber);
				// A target slot without a classifier is treated as empty and handled in the else
				// branch.
				if (targetOption?.Classifier != null)
				{
					if (IsTargetAndSource && !InternalCheckTargetTypesMatch(targetOption, sourceOption, typeRestriction))
						return MergeResults.SlotMismatch;

					// Slots that fail the type check without DriveAndMatchingOptions are left
					// unchanged.
					if (InternalCheckTargetTypesMatch(targetOption, sourceOption, typeRestriction))
					{
						// Family 500 is the safety module family.
						if (sourceOption.Classifier.Family.Value == 500 && targetOption.Classifier.Family.Value == 500)
						{
							// Both source and target option contain a safety modules so cannot merge.
							Logger.Debug($@"Omitting merge on slot {sourceOption.SlotNumber} because both source slot and target slot contain a safety module.");
						}
						else
						{
							// replaceOnly is passed so that only the source's customised menus are
							// applied to an existing option.
							if (options.HasFlag(MergeOptions.MergeUserCustomisedMenuDefinitions))
								InternalMergeCustomMenus(targetOption, sourceOption, options, true);

							InternalMergeParameters(targetOption, sourceOption, options, sourceOption.ParameterValuesAreRaw);
							InternalMergeProperties(targetOption, sourceOption, options);
						}
					}
				}
				else
				{
					// Under DriveAndMatchingOptions, a new option is added only when
					// DriveAndMatchingOrEmptyOptions is set as well.
					if (IsTargetAndSource && (fileValueAndDriveAndCreationOptions == false || targetOption?.Classifier != null))
						continue;

					// AddOption may return null, in which case this slot is skipped.
					IFileSlotData newTargetOption = target.AddOption(sourceOption.SlotNumber, sourceOption.Classifier);
					if (newTargetOption != null)
					{
						if (options.HasFlag(MergeOptions.MergeUserCustomisedMenuDefinitions))
							InternalMergeCustomMenus(newTargetOption, sourceOption, options);

						InternalMergeParameters(newTargetOption, sourceOption, options, sourceOption.ParameterValuesAreRaw);
						InternalMergeProperties(newTargetOption, sourceOption, options);
					}
				}
			}

			return MergeResults.Ok;
		}

		/// <summary>
		/// This will merge all the parameter values from source to target. If matching values are not found in target, then those values will be ignored.
		/// </summary>
		private static void InternalMergeParameters(IParameters target, IParameters source, MergeOptions options, bool sourceIsRawValues)
		{
			// Caption and Keypad overrides are merged unless IgnoreParameterPropertyOverrides is
			// set.
			bool IgnoreConfigurationPropertyOverrides = !options.HasFlag(MergeOptions.IgnoreParameterPropertyOverrides);
			bool ApplyConfigurationParameterValues = !options.HasFlag(MergeOptions.DontCopyValues);
			// With OnlyModifiedByUserValues, only values the user changed in the source are
			// written.
			bool ApplyConfigurationParameterValuesOf1stTimeSetParameters = options.HasFlag(MergeOptions.OnlyModifiedByUserValues);
			bool dontAddParameters = options.HasFlag(MergeOptions.DontAddParameters);
			foreach (IParameter sourceParameter in source.Parameters)
			{
				// Parameters are matched by menu and parameter number, not by position.
				IParameter targetParameter = target.Parameter(sourceParameter.MenuNumber, sourceParameter.Number);
				if (targetParameter != null)
				{
					if (ApplyConfigurationParameterValues)
					{
						if (!ApplyConfigurationParameterValuesOf1stTimeSetParameters || sourceParameter.ModifiedByUser)
						{
							// Raw source values are rescaled with the target's precision; for
							// example a raw 1234 at precision 2 is wrapped as PValue(1234, 2). A
							// precision of 0 takes the value as given.
							if (sourceIsRawValues && targetParameter.Precision > 0)
								targetParameter.SetValue(new PValue(sourceParameter.Value, targetParameter.Precision));
							else
								targetParameter.SetValue(sourceParameter.Value);
						}
					}

					if (IgnoreConfigurationPropertyOverrides)
					{
						MergeParameterPropertyOverride("Caption", targetParameter, sourceParameter, options);
						MergeParameterPropertyOverride("Keypad", targetParameter, sourceParameter, options);
					}
				}
				else
				{
					// Parameters of user-customised source menus are not added here because the
					// custom menu merge owns them; targets that are not modifiable silently drop
					// unmatched parameters.
					if (!dontAddParameters && sourceParameter.ParentMenu?.IsUserCustomised != true && target is IModifiableParameterSet modifiableTargetParameterSet)
					{
						modifiableTargetParameterSet.AddParameter(sourceParameter);
					}
				}
			}
		}

		private static void MergeParameterPropertyOverride(string propertyName, IParameter targetParameter, IParameter sourceParameter, MergeOptions options)
		{
			// With MatchParameterPropertyOverrides, a non-overridden source property is still
			// processed, so it can reset an overridden target.
			bool ignorePropertyOverrides = options.HasFlag(MergeOptions.MatchParameterPropertyOverrides);

			// All this code depends on Overridden flag being correct, i.e. no NLI type information in File.
			// Early NLI implementation did not toggle the Overridden flag for certain parameter property types so they can't be merged.

			// Get the source property and check whether to proceed.
			IProperty sourceOverride = sourceParameter.Property(propertyName);
			if (sourceOverride == null || (!sourceOverride.Overridden && !ignorePropertyOverrides))
				return;

			// Not fatal error; We didn't find a target property, so can't merge.
			IProperty targetProperty = targetParameter.Property(propertyName);
			// A target property that is not overridable is left untouched.
			if (targetProperty == null || !(targetProperty.Overridable))
				return;

			// If the source script resets the override then reset the target.
			if (ignorePropertyOverrides && targetProperty.Overridden && !sourceOverride.Overridden)
			{
				targetProperty.Reset();
				return;
			}

			// For the applicable parameter properties, do the property-specific merge actions.
			switch (propertyName)
			{
				// Caption and Keypad are copied through the parameter's own setters, not the
				// property object.
				case "Caption":
					targetParameter.Caption = sourceParameter.Caption;
					return;
				case "Keypad":
					targetParameter.Keypad = sourceParameter.Keypad;
					return;
			}

			// Handle common table based string parameters.
			if (sourceOverride is IStringProperty sourcePropertyOverride)
				if (targetProperty is IStringProperty targetStringProperty)
				{
					targetStringProperty.Value = sourcePropertyOverride.Value;
					return;
				}

			// Reached only for a property name that is neither Caption nor Keypad nor a string
			// property pair.
			Logger.Warn("Unknown parameter property override {0}. Ignored", propertyName);
		}

		/// <summary>
		/// Does nothing unless both collections exist and CopyProperties is set.
		/// </summary>
		private static void InternalMergeProperties(IPropertyCollection target, IPropertyCollection source, MergeOptions options)
		{
			if (target != null && source != null && (options & MergeOptions.CopyProperties) != 0)
			{
				bool overwriteProperties = (options & MergeOptions.DontOverwriteProperties) == 0;
				bool includeNoClone = (options & MergeOptions.IncludeNoCloneProperties) != 0;

				foreach (PropertyItem sourceProperty in source.PropertyCollection)
				{
					// NoClone properties are skipped unless IncludeNoCloneProperties is set.
					if (!includeNoClone && sourceProperty.NoClone)
						continue;

					// With DontOverwriteProperties, a property is copied only when the target has
					// no value for that name, so existing mode information stays in place.
					if (!overwriteProperties)
					{
						// Bug - 43071 didn't preserve existing mode information.
						var targetProperty = target.GetPropertyValue(sourceProperty.Name, null);
						if (targetProperty == null)
							target.SetProperty(sourceProperty);
					}
					else
						target.SetProperty(sourceProperty);
				}
			}
		}

		private static void InternalMergeCustomMenus(IDevice target, IFileValueProvider source)
		{
			target.UpdateCustomMenus(source);
		}

		/// <summary>
		/// Update the IParameterSet so that it contains all of the customised menus from source.  (This will add and remove menus as required.)
		/// </summary>
		private static void InternalMergeCustomMenus(IParameters target, IParameters source, MergeOptions options, bool replaceOnly = false)
		{
			// Targets that are not both a file value provider and a modifiable parameter set are
			// left unchanged.
			if(!(target is IFileValueProvider targetFileValueProvider && target is IModifiableParameterSet targetModifiableParameterSet))
				return;

			// Get the custom menus from the source drive
			foreach (IMenu sourceMenu in source.Menus.Where(m => m.IsUserCustomised))
			{
				var existingTargetMenu = target.Menu(sourceMenu.Number);
				// The existing menu's parameters are captured before AddMenu replaces the menu, so
				// they can be restored afterwards.
				var targetMenuParameters = existingTargetMenu != null ? existingTargetMenu.Parameters.ToList() : new System.Collections.Generic.List<IParameter>();

				// Add/Replace the custom menu in the target drive
				targetFileValueProvider.AddMenu(sourceMenu);

				// Add all parameter definitions
				foreach (IParameter sourceParameter in sourceMenu.Parameters)
				{
					targetModifiableParameterSet.AddParameter(sourceParameter);
				}

				bool dontCopyValues = options.HasFlag(MergeOptions.DontCopyValues);
				// With replaceOnly and values being copied, the source menu fully replaces the
				// target menu.
				if (!replaceOnly || dontCopyValues)
				{
					// Add any parameters that was already in the target (but were not present in the source)
					foreach (IParameter existingTargetParameter in targetMenuParameters)
					{
						var targetParameter = target.Parameter(existingTargetParameter.MenuNumber, existingTargetParameter.Number);
						if (targetParameter != null)
						{
							// Even in replaceOnly mode, we wish to restore the value if unsaved changes were made, 
							// but if we are replacing the whole menu, then it's maybe not so important it was a fresh default value.
							if (dontCopyValues)
							{
								// With DontCopyValues, the value the target held before
								// replacement is restored over the source definition's value.
								targetParameter.SetValue(existingTargetParameter.Value);
							}
						}
						else if (!replaceOnly)
						{
							// target menu does not contain this parameter, so must have been a parameter the customer added via inspect file option
							targetModifiableParameterSet.AddParameter(existingTargetParameter);
						}
					}
				}
			}
		}

		/// <summary>
		/// Device configurations are checked by type; any other pair of parameter sets is accepted
		/// without a type check; anything else gives Failed.
		/// </summary>
		public static MergeResults CanMerge(object target, object source, MergeDeviceTypeRestriction typeRestriction = MergeDeviceTypeRestriction.FullMatch)
		{
			if (target is IDeviceConfiguration deviceTarget)
			{
				if (source is IDeviceConfiguration deviceSource)
				{
					if (!InternalCheckTargetTypesMatch(deviceTarget, deviceSource, typeRestriction))
					{
						return MergeResults.DeviceMismatch;
					}
					else
					{
						return MergeResults.Ok;
					}
				}
			}

			if (target is IParameters && source is IParameters)
				return MergeResults.Ok;

			return MergeResults.Failed;
		}

		public static MergeResults Merge(IParameters target, IParameters source, MergeOptions options = MergeOptions.DriveAndMatchingOptions)
		{
			try
			{
				// Drive configuration is copied only between device configurations and never with
				// DontCopyConfiguration.
				if (target is IDeviceConfiguration && source is IDeviceConfiguration && !options.HasFlag(MergeOptions.DontCopyConfiguration))
				{
					InternalMergeDriveBasicConfig(target as IDeviceConfiguration, source as IDeviceConfiguration);
				}

				if (options.HasFlag(MergeOptions.MergeUserCustomisedMenuDefinitions))
					InternalMergeCustomMenus(target, source, options);

				// The raw-values flag is always false here.
				InternalMergeParameters(target, source, options, false /* raw values not supported with NValue values */);
			}
			catch (Exception ex)
			{
				Logger.Error(ex, @"Merge Error");
				return MergeResults.Failed;
			}

			return MergeResults.Ok;
		}

		/// <summary>
		/// Device to device merge; the type check happens before any change, so a mismatch leaves
		/// the target untouched.
		/// </summary>
		public static MergeResults Merge(MergeOptions options, IDevice target, IDevice source, IDeviceProvider deviceProvider, MergeDeviceTypeRestriction typeRestriction = MergeDeviceTypeRestriction.FullMatch)
		{
			// Check the device types match
			if (!InternalCheckTargetTypesMatch(target, source, typeRestriction))
				return MergeResults.DeviceMismatch;

			try
			{
				// Clear the parameters if necessary, due to a mode difference.
				ClearParametersIfModeDifferent(target, source);

				InternalMergeDriveBasicConfig(target, source);
				InternalMergeParameters(target, source, options, false /* raw values not supported with NValue values */);
				InternalMergeProperties(target as IPropertyCollection, source as IPropertyCollection, options);

				if ((options & MergeOptions.DriveAndOptions) != 0 || (options & MergeOptions.DriveAndMatchingOptions) != 0)
				{
					if (deviceProvider == null)
						throw new ArgumentNullException("deviceProvider", "You must provide an IDeviceProvider in order to merge options");

					return InternalDeviceMergeOptions(target, source, typeRestriction, options, deviceProvider);
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex, @"Merge Error");
				return MergeResults.Failed;
			}

			return MergeResults.Ok;
		}

		/// <summary>
		/// Device from parameter file; options are merged before values, and the options result is
		/// returned in preference to Ok.
		/// </summary>
		public static MergeResults Merge(MergeOptions options, IDevice target, IParameterFile source, IDeviceProvider deviceProvider, MergeDeviceTypeRestriction typeRestriction = MergeDeviceTypeRestriction.FullMatch)
		{
			// Check the device types match
			if (!InternalCheckTargetTypesMatch(target, source, typeRestriction))
				return MergeResults.DeviceMismatch;

			try
			{
				// Clear the parameters if necessary, due to a mode difference.
				ClearParametersIfModeDifferent(target, source);

				InternalMergeDriveBasicConfig(target, source);
				if (options.HasFlag(MergeOptions.MergeUserCustomisedMenuDefinitions))
					InternalMergeCustomMenus(target, source);

				InternalMergeProperties(target as IPropertyCollection, source, options);

				MergeResults? mergeOptionsResults = null;
				if ((options & MergeOptions.DriveAndOptions) != 0 || (options & MergeOptions.DriveAndMatchingOptions) != 0)
				{
					if (deviceProvider == null)
						throw new ArgumentNullException("deviceProvider", "You must provide an IDeviceProvider in order to merge options");

					// A DeviceMismatch or Ok from the option merge is held until the values are
					// written, so the values are merged either way.
					mergeOptionsResults = InternalFileToDeviceMergeOptions(target, source, typeRestriction, options, deviceProvider);
				}

				// Values need to be set last, because merge options can cause {e.g. parameter renumber} to load a new value stack and obliterate the earlier parameter values.
				InternalMergeParameters(target, source, options, source.ParameterValuesAreRaw);

				if (mergeOptionsResults.HasValue)
					return mergeOptionsResults.Value;
			}
			catch (Exception ex)
			{
				Logger.Error(ex, @"Merge Error");
				return MergeResults.Failed;
			}

			return MergeResults.Ok;
		}

		/// <summary>
		/// File to file merge; no device provider is involved and the option merge result is
		/// returned directly.
		/// </summary>
		public static MergeResults Merge(MergeOptions options, IParameterFile target, IParameterFile source, MergeDeviceTypeRestriction typeRestriction = MergeDeviceTypeRestriction.FullMatch)
		{
			if (!InternalCheckTargetTypesMatch(target, source, typeRestriction))
				return MergeResults.DeviceMismatch;

			try
			{
				ClearParametersIfModeDifferent(target, source);

				InternalMergeDriveBasicConfig(target, source);

				if (options.HasFlag(MergeOptions.MergeUserCustomisedMenuDefinitions))
					InternalMergeCustomMenus(target, source, options, true);

				// V5 behaviour: move before merge parameters to ensure MenuId knowledge, 
				// which avoids confusion over menu number mismatches (i.e. Udrive).
				InternalMergeParameters(target, source, options, source.ParameterValuesAreRaw);

				InternalMergeProperties(target, source, options);

				if ((options & MergeOptions.DriveAndOptions) != 0 || (options & MergeOptions.DriveAndMatchingOptions) != 0)
				{
					return InternalFileMergeOptions(target, source, typeRestriction, options);
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex, @"Merge Error");
				return MergeResults.Failed;
			}

			return MergeResults.Ok;
		}

		/// <summary>
		/// Merges custom menus defined in source to target (and options if MergeOptions.DriveAndOptions is used).
		/// </summary>
		/// <param name="target">The target device</param>
		/// <param name="source">The source file</param>
		public static MergeResults MergeCustomMenus(IDevice target, IFileValueProvider source, MergeOptions options = MergeOptions.DriveAndOptions)
		{
			// Update custom menu cache
			InternalMergeCustomMenus(target, source);

			// Options are merged only for slots that have a device and a matching file slot; the
			// result is always Ok.
			if (options.HasFlag(MergeOptions.DriveAndOptions))
			{
				foreach (ISlot slot in target.Slots)
				{
					if (slot.Device != null)
					{
						int slotNumber = slot.Number;
						IFileSlotData fileOption = source.GetSlotValueProvider(slotNumber) as IFileSlotData;
						if (fileOption != null)
						{
							InternalMergeCustomMenus(slot.Device, fileOption);
						}
					}
				}
			}

			return MergeResults.Ok;
		}

		/// <summary>
		/// Merges custom menus defined in target device to source file (and options if MergeOptions.DriveAndOptions is used).
		/// </summary>
		/// <param name="target">The target file</param>
		/// <param name="source">The source device</param>
		public static MergeResults MergeCustomMenus(IParameterFile target, IDevice source, MergeOptions options = MergeOptions.DriveAndOptions)
		{
			// Menus from the source device replace those in the target file, and option slots
			// follow the same rule.
			InternalMergeCustomMenus(target, source, options, true);

			if ((options & MergeOptions.DriveAndOptions) != 0)
			{
				foreach (ISlot slot in source.Slots)
				{
					if (slot.Device != null)
					{
						int slotNumber = slot.Number;
						IFileSlotData fileOption = target.GetSlotValueProvider(slotNumber) as IFileSlotData;
						if (fileOption != null)
						{
							InternalMergeCustomMenus(fileOption, slot.Device, options, true);
						}
					}
				}
			}

			return MergeResults.Ok;
		}

		/// <summary>
		/// Returns Failed when either collection is null or CopyProperties is missing, otherwise
		/// always Ok.
		/// </summary>
		public static MergeResults MergeProperties(MergeOptions options, IPropertyCollection target, IPropertyCollection source)
		{
			if (target != null && source != null && (options & MergeOptions.CopyProperties) != 0)
			{
				InternalMergeProperties(target, source, options);

				// Slot types are compared with FullMatch only under DriveAndMatchingOptions;
				// DriveAndOptions alone merges slot properties whatever the device types.
				bool includeSlots = (options & MergeOptions.DriveAndMatchingOptions) != 0;
				if ((options & MergeOptions.DriveAndOptions) != 0 || includeSlots)
				{
					ISlotAccessor sourceSlots = source as ISlotAccessor;
					IFileSlotAccessor targetFileSlots = target as IFileSlotAccessor;
					ISlotAccessor targetSlots = target as ISlotAccessor;
					IFileSlotAccessor sourceFileSlots = source as IFileSlotAccessor;

					if (sourceSlots != null || sourceFileSlots != null)
						if (targetSlots != null || targetFileSlots != null)
						{
							// More efficient to select the sideways direction based on the parameter container type.
							if (sourceSlots != null)
							{
								foreach (ISlot sourceSlot in sourceSlots.Slots)
								{
									if (sourceSlot.Device != null)
									{
										if (targetSlots != null)
										{
											ISlot targetSlot = targetSlots.Slot(sourceSlot.Number);
											if (targetSlot != null)
											{
												if (targetSlot.Device != null)
													if (!includeSlots || InternalCheckTargetTypesMatch(targetSlot.Device, sourceSlot.Device, MergeDeviceTypeRestriction.FullMatch))
													{
														InternalMergeProperties(targetSlot.Device as IPropertyCollection, sourceSlot.Device as IPropertyCollection, options);
													}
											}
										}
										else if (targetFileSlots != null)
										{
											IFileSlotData targetOption = targetFileSlots.Slot(sourceSlot.Number);
											if (targetOption != null)
											{
												if (!includeSlots || InternalCheckTargetTypesMatch(targetOption, sourceSlot.Device, MergeDeviceTypeRestriction.FullMatch))
												{
													InternalMergeProperties(targetOption, sourceSlot.Device as IPropertyCollection, options);
												}
											}
										}
									}
								}
							}
							else // Source fileSlots and target targetSlots or just targetFileSlots.
							{
								foreach (var sourceOption in sourceFileSlots.Slots)
								{
									if (targetSlots != null)
									{
										ISlot targetSlot = targetSlots.Slot(sourceOption.SlotNumber);
										if (targetSlot != null)
										{
											if (targetSlot.Device != null)
												if (!includeSlots || InternalCheckTargetTypesMatch(targetSlot.Device, sourceOption, MergeDeviceTypeRestriction.FullMatch))
												{
													InternalMergeProperties(targetSlot.Device as IPropertyCollection, sourceOption, options);
												}
										}
									}
									else // targetFileSlots only.
									{
										IFileSlotData targetOption = targetFileSlots.Slot(sourceOption.SlotNumber);
										if (targetOption != null)
										{
											if (!includeSlots || InternalCheckTargetTypesMatch(targetOption, sourceOption, MergeDeviceTypeRestriction.FullMatch))
											{
												InternalMergeProperties(targetOption, sourceOption, options);
											}
										}
									}
								}
							}
						}
				}

				return MergeResults.Ok;
			}

			return MergeResults.Failed;
		}
	}
}
