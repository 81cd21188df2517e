/*
 * Builds the navigation tree of the parameter file editor and turns node selections into calls on
 * the editor view model. Rebuild creates a fresh root holding, in order, an optional drive
 * properties node, a notes node, either a drive menus branch or an all-parameters node depending
 * on whether the file is a list file, and an options branch with one node per slot. Each node's ID
 * string is what TreeItemSelected switches on, so the IDs set while building and its case labels
 * must match. When the file reports an option change, only the slot nodes with that slot number
 * are rebuilt in place.
 */
using System.Linq;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Slots;
using FenveZa.Virgo.UI.Views.ParameterFileEditor.Properties;

namespace FenveZa.Virgo.UI.Views.ParameterFileEditor.ViewModels
{
    public class ParFileNavigationViewModel : ViewModelBase
    {
        /// <summary>
        /// Device family value for which a slot shows a placeholder child instead of menus.
        /// </summary>
        private const int PrimaryOptionFamilyValue = 500;

        private IExtendedParameterFile _parameterFile;
        /// <summary>
        /// Options branch, kept so SelectMenu and the option-change handler can reach the slot
        /// nodes directly.
        /// </summary>
        private VisualStructure _optionNode;
        private ParFileEditorViewModel _editorViewModel;

        public ParFileNavigationViewModel(ParFileEditorViewModel editorViewModel, IExtendedParameterFile parameterFile)
        {
            _editorViewModel = editorViewModel;
            ParameterFile = parameterFile;
        }

        public VisualStructure TreeItems { get; private set; }

        public IExtendedParameterFile ParameterFile
        {
            get { return _parameterFile; }
            set
            {
                if (_parameterFile != null)
                {
                    _parameterFile.OptionChanged -= OnParameterFileOptionChanged;
                }

                _parameterFile = value;

                _parameterFile.OptionChanged += OnParameterFileOptionChanged;

                Rebuild();
            }
        }

        public override void Dispose()
        {
            _editorViewModel = null;

            if (_parameterFile != null)
            {
                _parameterFile.OptionChanged -= OnParameterFileOptionChanged;

                _parameterFile = null;
            }

            if (_optionNode != null)
            {
                _optionNode.Dispose();

                _optionNode = null;
            }

            if (TreeItems != null)
            {
                TreeItems.Dispose();

                TreeItems = null;
            }

            base.Dispose();
        }

        internal void Rebuild()
        {
            // Each call makes a new root object rather than clearing the old one.
            TreeItems = new VisualStructure();
            TreeItems.Text = "TreeRoot";
            bool customList = CustomListHelpers.IsCustomList(_parameterFile);

            if (_parameterFile == null)
            {
                TreeItems.Add(new VisualStructure()
                              {
                                  Text = SR.NoParameterFileLoaded
                              });
                return;
            }

            // List files get one all-parameters node instead of per-menu nodes, both for the drive
            // and for each slot, and their slot nodes start expanded.
            bool allParameters = _parameterFile.FileType == ParameterFileType.List;

            // Custom lists leave out the drive properties node; otherwise that node starts
            // selected.
            if (customList == false)
            {
                TreeItems.Add(new VisualStructure()
                              {
                                  Text = SR.DrivePropertiesNode, ID = "ViewDriveProperties", IsSelected = true
                              });
            }

            TreeItems.Add(new VisualStructure()
                          {
                              Text = SR.UserNotesNode, ID = "ViewNotes"
                          });

            if (allParameters == false)
            {
                VisualStructure driveMenusStructure = CreateDriveMenusVisualStructure();
                TreeItems.Add(driveMenusStructure);
            }
            else
            {
                VisualStructure allParametersStructure = new VisualStructure()
                                                         {
                                                             Text = SR.AllParameters,
                                                             ID = "AllParametersNode",
                                                             DataObject = _parameterFile
                                                         };
                allParametersStructure.IsSelected = true;

                TreeItems.Add(allParametersStructure);
            }

            _optionNode = new VisualStructure()
                          {
                              Text = SR.OptionsNode, ID = "OptionsRoot", IsExpanded = true
                          };

            if (_parameterFile.ParameterManager != null)
            {
                foreach (ISlot slot in _parameterFile.ParameterManager.Slots)
                {
                    // Every slot is listed except safety-fixed and primary ones, which appear only
                    // when their Required collection has any entry.
                    if ((slot.SlotType != SlotType.SafetyFixed && slot.SlotType != SlotType.Primary)
                            || slot.Required.Any())
                    {
                        // The file may hold no data for this slot number; BuildSlotNode then
                        // labels the node as an empty slot.
                        IFileSlotData fileSlotData = _parameterFile.Slot(slot.Number);
                        VisualStructure slotNode = new VisualStructure()
                                                   {
                                                       Text = slot.Caption,
                                                       ID = "SlotNode",
                                                       DataObject = fileSlotData,
                                                       Index = slot.Number,
                                                       IsExpanded = allParameters
                                                   };

                        BuildSlotNode(slotNode);
                        _optionNode.Add(slotNode);
                    }
                }
            }
            else
            {
                // Without a parameter manager, every slot stored in the file is listed; the empty
                // text is replaced by BuildSlotNode.
                foreach (IFileSlotData fileSlotData in _parameterFile.Slots)
                {
                    VisualStructure slotNode = new VisualStructure()
                                               {
                                                   Text = string.Empty,
                                                   ID = "SlotNode",
                                                   DataObject = fileSlotData,
                                                   Index = fileSlotData.SlotNumber,
                                                   IsExpanded = true
                                               };

                    BuildSlotNode(slotNode);
                    _optionNode.Add(slotNode);
                }
            }

            TreeItems.Add(_optionNode);

            RaisePropertyChanged("TreeItems");
        }

        internal void TreeItemSelected(VisualStructure treeItem)
        {
            // IDs not handled below, such as MenusRoot, OptionsRoot and
            // ParametersNotAvailableNode, fall to the default and show no content.
            string nodeType = treeItem.ID;
            switch (nodeType)
            {
                case "ViewNotes":
                    _editorViewModel.ShowNotes();
                    break;

                case "ShowMenu":
                    // Index is the menu number and DataObject is the file or slot data the node
                    // was built from.
                    _editorViewModel.ShowMenu(treeItem.DataObject as IParameters, treeItem.Index);
                    break;

                case "ViewDriveProperties":
                    _editorViewModel.ShowDriveProperties();
                    break;

                case "SlotNode":
                    _editorViewModel.ShowOptionProperties(treeItem.Index);
                    break;

                case "AllParametersNode":
                    // All-parameters nodes carry no menu number, so -1 is passed in its place.
                    _editorViewModel.ShowMenu(treeItem.DataObject as IParameters, -1);
                    break;

                default:
                    {
                        _editorViewModel.ShowNoContent();
                    }
                    break;
            }
        }

        /// <summary>
        /// Expands the tree to the desired menu and selects it.
        /// </summary>
        /// <param name="slot">the slot number</param>
        /// <param name="menu">The menu number</param>
        /// <returns>True if a new menu was selected, false otherwise.</returns>
        internal bool SelectMenu(int slot, int menu)
        {
            VisualStructure menuNode = null;
            // Only list files are handled; for any other file type menuNode stays null and the
            // method returns false.
            if (_parameterFile.FileType == ParameterFileType.List)
            {
                // A positive slot takes the first child of that slot's node: its all-parameters
                // node for an ordinary option, or the placeholder for a PrimaryOptionFamilyValue
                // option; an empty slot has no child and gives null. Slot 0 or below takes the
                // top-level all-parameters node.
                if (slot > 0)
                {
                    VisualStructure slotNode = _optionNode.FirstOrDefault(node => node.Index == slot);
                    if (slotNode != null)
                    {
                        menuNode = slotNode.FirstOrDefault();
                    }
                }
                else
                {
                    menuNode = TreeItems.FirstOrDefault(node => node.ID == "AllParametersNode");
                }
            }

            // Example: on a list file with an ordinary option in slot 2, SelectMenu(2, n) selects
            // that slot's all-parameters node and returns true; a second call finds it already
            // selected and returns false.
            if (menuNode != null && menuNode.IsSelected == false)
            {
                menuNode.IsExpanded = true;
                menuNode.IsSelected = true;
                return true;
            }

            return false;
        }

        private void BuildSlotNode(VisualStructure slotNode)
        {
            int slotNumber = slotNode.Index;
            // Example: slot 3 gives "Slot 3", which SR.SlotNumberAndName combines with the option
            // name or the empty-slot text.
            string slotDescription = $"Slot {slotNumber}";
            bool isListEdit = _parameterFile.FileType == ParameterFileType.List;
            IFileSlotData fileSlotData = _parameterFile.Slot(slotNode.Index);

            // Clear the subtree so we can rebuild it.
            slotNode.Clear();

            // A missing classifier counts as an empty slot; the branches below read Classifier for
            // the family check and in GetOptionName.
            if (fileSlotData == null || fileSlotData.Classifier == null)
            {
                slotNode.Text = string.Format(SR.SlotNumberAndName, slotDescription, SR.EmptySlot);
            }
            else if (fileSlotData.Classifier.Family.Value == PrimaryOptionFamilyValue)
            {
                // Options of this family get a name but only a placeholder child, which
                // TreeItemSelected treats as having no content.
                string optionName = GetOptionName(fileSlotData, slotNumber);
                slotNode.Text = string.Format(SR.SlotNumberAndName, slotDescription, optionName);
                VisualStructure parametersStructure = new VisualStructure()
                                                      {
                                                          Text = SR.ParametersNotAvailable,
                                                          ID = "ParametersNotAvailableNode"
                                                      };

                slotNode.Add(parametersStructure);
            }
            else
            {
                string optionName = GetOptionName(fileSlotData, slotNumber);
                slotNode.Text = string.Format(SR.SlotNumberAndName, slotDescription, optionName);
                if (!isListEdit)
                {
                    // Null when there is no parameter manager or no slot with this number; menu
                    // captions then fall back to plain numbers.
                    IDevice option = GetOptionFromParameterManager(slotNumber);
                    foreach (IMenu menu in fileSlotData.Menus)
                    {
                        string menuDescription = GetMenuDescription(menu, option);

                        // DataObject is the slot data rather than the file, so the editor receives
                        // the option's data together with the menu number.
                        slotNode.Add(new VisualStructure()
                                     {
                                         Text = menuDescription,
                                         ID = "ShowMenu",
                                         DataObject = fileSlotData,
                                         Index = menu.Number
                                     });
                    }
                }
                else
                {
                    VisualStructure allParametersStructure = new VisualStructure()
                                                             {
                                                                 Text = SR.AllParameters,
                                                                 ID = "AllParametersNode",
                                                                 DataObject = fileSlotData
                                                             };
                    slotNode.Add(allParametersStructure);
                }
            }
        }

        private VisualStructure CreateDriveMenusVisualStructure()
        {
            VisualStructure driveMenusNode = new VisualStructure()
                                             {
                                                 Text = SR.DriveMenusNode,
                                                 ID = "MenusRoot"
                                             };

            // Null when the file has no parameter manager, which gives number-only captions.
            IDevice device = _parameterFile.ParameterManager?.Device;

            foreach (IMenu fileMenu in _parameterFile.Menus)
            {
                int paramCount = fileMenu.Parameters.Count(p => p.Visible);

                // Menus with fewer than two visible parameters get no node; for example, a menu
                // with one visible parameter is left out of the tree.
                if (paramCount >= 2)
                {
                    string menuDescription = GetMenuDescription(fileMenu, device);

                    driveMenusNode.Add(new VisualStructure()
                                       {
                                           Text = menuDescription,
                                           ID = "ShowMenu",
                                           DataObject = _parameterFile,
                                           Index = fileMenu.Number
                                       });
                }
            }

            return driveMenusNode;
        }

        private static string GetMenuDescription(IMenu fileMenu, IDevice device)
        {
            if (device != null)
            {
                // Looks up the device menu with the same number as the file menu to get its
                // identifier and caption; with no device or no such menu only the number is shown.
                IMenu menu = device.Menu(fileMenu.Number);
                if (menu != null)
                {
                    return string.Format(SR.MenuNumberAndName, menu.Identifier, menu.Caption);
                }
            }

            return string.Format(SR.MenuNumber, fileMenu.Number);
        }

        /// <summary>
        /// Name order: the slot's display name, then its classifier's device name, then the device
        /// name from the parameter manager's slot, else an empty string. Both callers check
        /// Classifier for null first.
        /// </summary>
        private string GetOptionName(IFileSlotData fileSlotData, int slotNumber)
        {
            if(!string.IsNullOrEmpty(fileSlotData.DisplayName))
            {
                return fileSlotData.DisplayName;
            }
            if(!string.IsNullOrEmpty(fileSlotData.Classifier.DeviceName))
            {
                return fileSlotData.Classifier.DeviceName;
            }

            // Uses the parameter manager's slot for this number when both exist.
            ISlot slot = _parameterFile.ParameterManager?.Slot(slotNumber);
            if (slot != null && slot.Device != null && slot.Device.Classifier != null)
            {
                return slot.Device.Classifier.DeviceName;
            }

            return string.Empty;
        }

        private IDevice GetOptionFromParameterManager(int slotNumber)
        {
            // Null when there is no parameter manager or no slot with that number.
            ISlot slot = _parameterFile.ParameterManager?.Slot(slotNumber);
            if (slot != null)
            {
                return slot.Device;
            }

            return null;
        }

        private void OnParameterFileOptionChanged(object sender, OptionChangedEventArgs e)
        {
            // No options branch exists when the file was null at the last rebuild, or after
            // Dispose.
            if (_optionNode == null)
                return;

            foreach (VisualStructure visualStructure in _optionNode)
            {
                // Matching slot nodes are rebuilt in place, so the rest of the tree and the
                // TreeItems root keep their objects and no TreeItems change is raised.
                if (visualStructure.Index == e.SlotNumber)
                {
                    BuildSlotNode(visualStructure);
                }
            }
        }
    }
}
