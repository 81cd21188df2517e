using System;
using System.Windows;
using QuaneniaSoftware.Windows.Themes;

namespace QuaneniaSoftware.Windows.Controls.PropertyGrid.Themes {
	#region PropertyGridCommonDictionary

	/// <summary>
	/// Represents an abstract base class for common property grid resources that can be shared across different theme types.
	/// </summary>
	public abstract class PropertyGridCommonDictionary : PropertyGridBaseDictionary {

		static private ComponentResourceKey addPropertyChildNormalBrushKey;
		static private ComponentResourceKey addPropertyChildHoverBrushKey;
		static private ComponentResourceKey backgroundDisabledBrushKey;
		static private ComponentResourceKey backgroundNormalBrushKey;
		static private ComponentResourceKey borderBrushKey;
		static private ComponentResourceKey categoryHeaderBackgroundBrushKey;
		static private ComponentResourceKey categoryHeaderForegroundBrushKey;
		static private ComponentResourceKey foregroundDisabledBrushKey;
		static private ComponentResourceKey foregroundNormalBrushKey;
		static private ComponentResourceKey marginBackgroundBrushKey;
		static private ComponentResourceKey removePropertyChildNormalBrushKey;
		static private ComponentResourceKey removePropertyChildHoverBrushKey;
		static private ComponentResourceKey selectionActiveForegroundBrushKey;
		static private ComponentResourceKey selectionActiveInnerBackgroundBrushKey;
		static private ComponentResourceKey selectionActiveOuterBackgroundBrushKey;
		static private ComponentResourceKey selectionActiveOuterBorderBrushKey;
		static private ComponentResourceKey selectionInactiveForegroundBrushKey;
		static private ComponentResourceKey selectionInactiveInnerBackgroundBrushKey;
		static private ComponentResourceKey selectionInactiveOuterBackgroundBrushKey;
		static private ComponentResourceKey selectionInactiveOuterBorderBrushKey;
		static private ComponentResourceKey summaryBackgroundBrushKey;
		static private ComponentResourceKey summarySplitterBackgroundBrushKey;

		static private ComponentResourceKey expansionToggleButtonStyleKey;
		static private ComponentResourceKey nameCellContainerStyleKey;
		static private ComponentResourceKey popupButtonStyleKey;
		static private ComponentResourceKey summarySplitterThumbStyleKey;
		static private ComponentResourceKey valueCellContainerStyleKey;

		static private ComponentResourceKey nameCellControlTemplateKey;

		/// <summary>
		/// Returns a <see cref="ResourceKey"/> for a background <see cref="Brush"/> for the item.
		/// </summary>
		public static ResourceKey AddPropertyChildNormalBrushKey {
			get {
				if (addPropertyChildNormalBrushKey == null) addPropertyChildNormalBrushKey = new ComponentResourceKey(typeof(PropertyGrid), "AddPropertyChildNormalBrushKey");
				return addPropertyChildNormalBrushKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="ResourceKey"/> for a background <see cref="Brush"/> for the item.
		/// </summary>
		public static ResourceKey AddPropertyChildHoverBrushKey {
			get {
				if (addPropertyChildHoverBrushKey == null) addPropertyChildHoverBrushKey = new ComponentResourceKey(typeof(PropertyGrid), "AddPropertyChildHoverBrushKey");
				return addPropertyChildHoverBrushKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="ResourceKey"/> for a background <see cref="Brush"/> for the item.
		/// </summary>
		public static ResourceKey BackgroundDisabledBrushKey {
			get {
				if (backgroundDisabledBrushKey == null) backgroundDisabledBrushKey = new ComponentResourceKey(typeof(PropertyGrid), "BackgroundDisabledBrushKey");
				return backgroundDisabledBrushKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="ResourceKey"/> for a background <see cref="Brush"/> for the item.
		/// </summary>
		public static ResourceKey BackgroundNormalBrushKey {
			get {
				if (backgroundNormalBrushKey == null) backgroundNormalBrushKey = new ComponentResourceKey(typeof(PropertyGrid), "BackgroundNormalBrushKey");
				return backgroundNormalBrushKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="ResourceKey"/> for a <see cref="Brush"/> for the border around the control.
		/// </summary>
		public static ResourceKey BorderBrushKey {
			get {
				if (borderBrushKey == null) borderBrushKey = new ComponentResourceKey(typeof(PropertyGrid), "BorderBrushKey");
				return borderBrushKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="ResourceKey"/> for the background <see cref="Brush"/> of the category header.
		/// </summary>
		public static ResourceKey CategoryHeaderBackgroundBrushKey {
			get {
				if (categoryHeaderBackgroundBrushKey == null) categoryHeaderBackgroundBrushKey = new ComponentResourceKey(typeof(PropertyGrid), "CategoryHeaderBackgroundBrushKey");
				return categoryHeaderBackgroundBrushKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="ResourceKey"/> for the foreground <see cref="Brush"/> of the category header.
		/// </summary>
		public static ResourceKey CategoryHeaderForegroundBrushKey {
			get {
				if (categoryHeaderForegroundBrushKey == null) categoryHeaderForegroundBrushKey = new ComponentResourceKey(typeof(PropertyGrid), "CategoryHeaderForegroundBrushKey");
				return categoryHeaderForegroundBrushKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="ResourceKey"/> for a disabled foreground <see cref="Brush"/> for the item.
		/// </summary>
		public static ResourceKey ForegroundDisabledBrushKey {
			get {
				if (foregroundDisabledBrushKey == null) foregroundDisabledBrushKey = new ComponentResourceKey(typeof(PropertyGrid), "ForegroundDisabledBrushKey");
				return foregroundDisabledBrushKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="ResourceKey"/> for a foreground <see cref="Brush"/> for the item.
		/// </summary>
		public static ResourceKey ForegroundNormalBrushKey {
			get {
				if (foregroundNormalBrushKey == null) foregroundNormalBrushKey = new ComponentResourceKey(typeof(PropertyGrid), "ForegroundNormalBrushKey");
				return foregroundNormalBrushKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="ResourceKey"/> for a background <see cref="Brush"/> for the item.
		/// </summary>
		public static ResourceKey MarginBackgroundBrushKey {
			get {
				if (marginBackgroundBrushKey == null) marginBackgroundBrushKey = new ComponentResourceKey(typeof(PropertyGrid), "MarginBackgroundBrushKey");
				return marginBackgroundBrushKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="ResourceKey"/> for a background <see cref="Brush"/> for the item.
		/// </summary>
		public static ResourceKey RemovePropertyChildNormalBrushKey {
			get {
				if (removePropertyChildNormalBrushKey == null) removePropertyChildNormalBrushKey = new ComponentResourceKey(typeof(PropertyGrid), "RemovePropertyChildNormalBrushKey");
				return removePropertyChildNormalBrushKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="ResourceKey"/> for a background <see cref="Brush"/> for the item.
		/// </summary>
		public static ResourceKey RemovePropertyChildHoverBrushKey {
			get {
				if (removePropertyChildHoverBrushKey == null) removePropertyChildHoverBrushKey = new ComponentResourceKey(typeof(PropertyGrid), "RemovePropertyChildHoverBrushKey");
				return removePropertyChildHoverBrushKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="ResourceKey"/> for the foreground <see cref="Brush"/> for an active selection.
		/// </summary>
		public static ResourceKey SelectionActiveForegroundBrushKey {
			get {
				if (selectionActiveForegroundBrushKey == null) selectionActiveForegroundBrushKey = new ComponentResourceKey(typeof(PropertyGrid), "SelectionActiveForegroundBrushKey");
				return selectionActiveForegroundBrushKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="Brush"/> for the inner background color for an active selection.
		/// </summary>
		public static ResourceKey SelectionActiveInnerBackgroundBrushKey {
			get {
				if (selectionActiveInnerBackgroundBrushKey == null) selectionActiveInnerBackgroundBrushKey = new ComponentResourceKey(typeof(PropertyGrid), "SelectionActiveInnerBackgroundBrushKey");
				return selectionActiveInnerBackgroundBrushKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="Brush"/> for the outer background color for an active selection.
		/// </summary>
		public static ResourceKey SelectionActiveOuterBackgroundBrushKey {
			get {
				if (selectionActiveOuterBackgroundBrushKey == null) selectionActiveOuterBackgroundBrushKey = new ComponentResourceKey(typeof(PropertyGrid), "SelectionActiveOuterBackgroundBrushKey");
				return selectionActiveOuterBackgroundBrushKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="Brush"/> for the outer border color for an active selection.
		/// </summary>
		public static ResourceKey SelectionActiveOuterBorderBrushKey {
			get {
				if (selectionActiveOuterBorderBrushKey == null) selectionActiveOuterBorderBrushKey = new ComponentResourceKey(typeof(PropertyGrid), "SelectionActiveOuterBorderBrushKey");
				return selectionActiveOuterBorderBrushKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="ResourceKey"/> for the foreground <see cref="Brush"/> for an inactive selection.
		/// </summary>
		public static ResourceKey SelectionInactiveForegroundBrushKey {
			get {
				if (selectionInactiveForegroundBrushKey == null) selectionInactiveForegroundBrushKey = new ComponentResourceKey(typeof(PropertyGrid), "SelectionInactiveForegroundBrushKey");
				return selectionInactiveForegroundBrushKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="Brush"/> for the inner background color for an inactive selection.
		/// </summary>
		public static ResourceKey SelectionInactiveInnerBackgroundBrushKey {
			get {
				if (selectionInactiveInnerBackgroundBrushKey == null) selectionInactiveInnerBackgroundBrushKey = new ComponentResourceKey(typeof(PropertyGrid), "SelectionInactiveInnerBackgroundBrushKey");
				return selectionInactiveInnerBackgroundBrushKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="Brush"/> for the outer background color for an inactive selection.
		/// </summary>
		public static ResourceKey SelectionInactiveOuterBackgroundBrushKey {
			get {
				if (selectionInactiveOuterBackgroundBrushKey == null) selectionInactiveOuterBackgroundBrushKey = new ComponentResourceKey(typeof(PropertyGrid), "SelectionInactiveOuterBackgroundBrushKey");
				return selectionInactiveOuterBackgroundBrushKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="Brush"/> for the outer border color for an inactive selection.
		/// </summary>
		public static ResourceKey SelectionInactiveOuterBorderBrushKey {
			get {
				if (selectionInactiveOuterBorderBrushKey == null) selectionInactiveOuterBorderBrushKey = new ComponentResourceKey(typeof(PropertyGrid), "SelectionInactiveOuterBorderBrushKey");
				return selectionInactiveOuterBorderBrushKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="ResourceKey"/> for the background <see cref="Brush"/> for the summary.
		/// </summary>
		public static ResourceKey SummaryBackgroundBrushKey {
			get {
				if (summaryBackgroundBrushKey == null) summaryBackgroundBrushKey = new ComponentResourceKey(typeof(PropertyGrid), "SummaryBackgroundBrushKey");
				return summaryBackgroundBrushKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="ResourceKey"/> for the background <see cref="Brush"/> for the summary splitter.
		/// </summary>
		public static ResourceKey SummarySplitterBackgroundBrushKey {
			get {
				if (summarySplitterBackgroundBrushKey == null) summarySplitterBackgroundBrushKey = new ComponentResourceKey(typeof(PropertyGrid), "SummarySplitterBackgroundBrushKey");
				return summarySplitterBackgroundBrushKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="ResourceKey"/> for a <see cref="Style"/> for an expansion toggle button.
		/// </summary>
		public static ResourceKey ExpansionToggleButtonStyleKey {
			get {
				if (expansionToggleButtonStyleKey == null) expansionToggleButtonStyleKey = new ComponentResourceKey(typeof(PropertyGrid), "ExpansionToggleButtonStyleKey");
				return expansionToggleButtonStyleKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="ResourceKey"/> for the <see cref="Style"/> for a name cell container.
		/// </summary>
		public static ResourceKey NameCellContainerStyleKey {
			get {
				if (nameCellContainerStyleKey == null) nameCellContainerStyleKey = new ComponentResourceKey(typeof(PropertyGrid), "NameCellContainerStyleKey");
				return nameCellContainerStyleKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="ResourceKey"/> for a <see cref="Style"/> for the popup button.
		/// </summary>
		public static ResourceKey PopupButtonStyleKey {
			get {
				if (popupButtonStyleKey == null) popupButtonStyleKey = new ComponentResourceKey(typeof(PropertyGrid), "PopupButtonStyleKey");
				return popupButtonStyleKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="ResourceKey"/> for a <see cref="Style"/> for the summary splitter thumb.
		/// </summary>
		public static ResourceKey SummarySplitterThumbStyleKey {
			get {
				if (summarySplitterThumbStyleKey == null) summarySplitterThumbStyleKey = new ComponentResourceKey(typeof(PropertyGrid), "SummarySplitterThumbStyleKey");
				return summarySplitterThumbStyleKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="ResourceKey"/> for the <see cref="Style"/> for a value cell container.
		/// </summary>
		public static ResourceKey ValueCellContainerStyleKey {
			get {
				if (valueCellContainerStyleKey == null) valueCellContainerStyleKey = new ComponentResourceKey(typeof(PropertyGrid), "ValueCellContainerStyleKey");
				return valueCellContainerStyleKey;
			}
		}

		/// <summary>
		/// Returns a <see cref="ResourceKey"/> for a <see cref="ControlTemplate"/> for name cells.
		/// </summary>
		public static ResourceKey NameCellControlTemplateKey {
			get {
				if (nameCellControlTemplateKey == null) nameCellControlTemplateKey = new ComponentResourceKey(typeof(PropertyGrid), "NameCellControlTemplateKey");
				return nameCellControlTemplateKey;
			}
		}
	}

	#endregion

	#region PropertyGridOffice2010BlackDictionary

	/// <summary>
	/// Represents the property grid resources for the Office 2010 Black theme.
	/// </summary>
	public sealed class PropertyGridOffice2010BlackDictionary : PropertyGridCommonDictionary {
		static private PropertyGridOffice2010BlackDictionary instance;

		/// <summary>
		/// Returns the shared singleton instance of the object.
		/// </summary>
		public static PropertyGridOffice2010BlackDictionary Instance {
			get {
				if (instance == null) instance = new PropertyGridOffice2010BlackDictionary();
				return instance;
			}
		}

		/// <summary>
		/// Returns the location <see cref="Uri"/> for the dictionary file.
		/// </summary>
		public override Uri LocationUri {
			get {
				return GetLocationUri(System.Reflection.Assembly.GetExecutingAssembly(), "Office2010BlackColorDictionaryLocationResourceKey");
			}
		}

		/// <summary>
		/// Returns the theme name for which the dictionary contains resources.
		/// </summary>
		public override string Theme {
			get { return CommonThemeName.Office2010Black.ToString(); }
		}
	}

	#endregion

	#region PropertyGridOffice2010BlueDictionary

	/// <summary>
	/// Represents the property grid resources for the Office 2010 Blue theme.
	/// </summary>
	public sealed class PropertyGridOffice2010BlueDictionary : PropertyGridCommonDictionary {
		static private PropertyGridOffice2010BlueDictionary instance;

		/// <summary>
		/// Returns the shared singleton instance of the object.
		/// </summary>
		public static PropertyGridOffice2010BlueDictionary Instance {
			get {
				if (instance == null) instance = new PropertyGridOffice2010BlueDictionary();
				return instance;
			}
		}

		/// <summary>
		/// Returns the location <see cref="Uri"/> for the dictionary file.
		/// </summary>
		public override Uri LocationUri {
			get {
				return GetLocationUri(System.Reflection.Assembly.GetExecutingAssembly(), "Office2010BlueColorDictionaryLocationResourceKey");
			}
		}

		/// <summary>
		/// Returns the theme name for which the dictionary contains resources.
		/// </summary>
		public override string Theme {
			get { return CommonThemeName.Office2010Blue.ToString(); }
		}
	}

	#endregion

	#region PropertyGridOffice2010SilverDictionary

	/// <summary>
	/// Represents the property grid resources for the Office 2010 Silver theme.
	/// </summary>
	public sealed class PropertyGridOffice2010SilverDictionary : PropertyGridCommonDictionary {
		static private PropertyGridOffice2010SilverDictionary instance;

		/// <summary>
		/// Returns the shared singleton instance of the object.
		/// </summary>
		public static PropertyGridOffice2010SilverDictionary Instance {
			get {
				if (instance == null) instance = new PropertyGridOffice2010SilverDictionary();
				return instance;
			}
		}

		/// <summary>
		/// Returns the location <see cref="Uri"/> for the dictionary file.
		/// </summary>
		public override Uri LocationUri {
			get {
				return GetLocationUri(System.Reflection.Assembly.GetExecutingAssembly(), "Office2010SilverColorDictionaryLocationResourceKey");
			}
		}

		/// <summary>
		/// Returns the theme name for which the dictionary contains resources.
		/// </summary>
		public override string Theme {
			get { return CommonThemeName.Office2010Silver.ToString(); }
		}
	}

	#endregion

	#region PropertyGridAeroNormalColorDictionary

	/// <summary>
	/// Represents the property grid resources for the Aero Normal Color theme.
	/// </summary>
	public sealed class PropertyGridAeroNormalColorDictionary : PropertyGridCommonDictionary {
		static private PropertyGridAeroNormalColorDictionary instance;

		/// <summary>
		/// Returns the shared singleton instance of the object.
		/// </summary>
		public static PropertyGridAeroNormalColorDictionary Instance {
			get {
				if (instance == null) instance = new PropertyGridAeroNormalColorDictionary();
				return instance;
			}
		}

		/// <summary>
		/// Returns the location <see cref="Uri"/> for the dictionary file.
		/// </summary>
		public override Uri LocationUri {
			get {
				return GetLocationUri(System.Reflection.Assembly.GetExecutingAssembly(), "AeroColorDictionaryLocationResourceKey");
			}
		}

		/// <summary>
		/// Returns the theme name for which the dictionary contains resources.
		/// </summary>
		public override string Theme {
			get { return CommonThemeName.AeroNormalColor.ToString(); }
		}
	}

	#endregion

	#region PropertyGridClassicDictionary

	/// <summary>
	/// Represents the property grid resources for the Classic theme.
	/// </summary>
	public sealed class PropertyGridClassicDictionary : PropertyGridCommonDictionary {
		static private PropertyGridClassicDictionary instance;

		/// <summary>
		/// Returns the shared singleton instance of the object.
		/// </summary>
		public static PropertyGridClassicDictionary Instance {
			get {
				if (instance == null) instance = new PropertyGridClassicDictionary();
				return instance;
			}
		}

		/// <summary>
		/// Returns the location <see cref="Uri"/> for the dictionary file.
		/// </summary>
		public override Uri LocationUri {
			get {
				return GetLocationUri(System.Reflection.Assembly.GetExecutingAssembly(), "ClassicColorDictionaryLocationResourceKey");
			}
		}

		/// <summary>
		/// Returns the theme name for which the dictionary contains resources.
		/// </summary>
		public override string Theme {
			get { return CommonThemeName.Classic.ToString(); }
		}
	}

	#endregion

	#region PropertyGridLunaHomesteadDictionary

	/// <summary>
	/// Represents the property grid resources for the Luna Homestead theme.
	/// </summary>
	public sealed class PropertyGridLunaHomesteadDictionary : PropertyGridCommonDictionary {
		static private PropertyGridLunaHomesteadDictionary instance;

		/// <summary>
		/// Returns the shared singleton instance of the object.
		/// </summary>
		public static PropertyGridLunaHomesteadDictionary Instance {
			get {
				if (instance == null) instance = new PropertyGridLunaHomesteadDictionary();
				return instance;
			}
		}

		/// <summary>
		/// Returns the location <see cref="Uri"/> for the dictionary file.
		/// </summary>
		public override Uri LocationUri {
			get {
				return GetLocationUri(System.Reflection.Assembly.GetExecutingAssembly(), "LunaHomesteadColorDictionaryLocationResourceKey");
			}
		}

		/// <summary>
		/// Returns the theme name for which the dictionary contains resources.
		/// </summary>
		public override string Theme {
			get { return CommonThemeName.LunaHomestead.ToString(); }
		}
	}

	#endregion

	#region PropertyGridLunaMetallicDictionary

	/// <summary>
	/// Represents the property grid resources for the Luna Metallic theme.
	/// </summary>
	public sealed class PropertyGridLunaMetallicDictionary : PropertyGridCommonDictionary {
		static private PropertyGridLunaMetallicDictionary instance;

		/// <summary>
		/// Returns the shared singleton instance of the object.
		/// </summary>
		public static PropertyGridLunaMetallicDictionary Instance {
			get {
				if (instance == null) instance = new PropertyGridLunaMetallicDictionary();
				return instance;
			}
		}

		/// <summary>
		/// Returns the location <see cref="Uri"/> for the dictionary file.
		/// </summary>
		public override Uri LocationUri {
			get {
				return GetLocationUri(System.Reflection.Assembly.GetExecutingAssembly(), "LunaMetallicColorDictionaryLocationResourceKey");
			}
		}

		/// <summary>
		/// Returns the theme name for which the dictionary contains resources.
		/// </summary>
		public override string Theme {
			get { return CommonThemeName.LunaMetallic.ToString(); }
		}
	}

	#endregion

	#region PropertyGridLunaNormalColorDictionary

	/// <summary>
	/// Represents the property grid resources for the Luna Normal Color theme.
	/// </summary>
	public sealed class PropertyGridLunaNormalColorDictionary : PropertyGridCommonDictionary {
		static private PropertyGridLunaNormalColorDictionary instance;

		/// <summary>
		/// Returns the shared singleton instance of the object.
		/// </summary>
		public static PropertyGridLunaNormalColorDictionary Instance {
			get {
				if (instance == null) instance = new PropertyGridLunaNormalColorDictionary();
				return instance;
			}
		}

		/// <summary>
		/// Returns the location <see cref="Uri"/> for the dictionary file.
		/// </summary>
		public override Uri LocationUri {
			get {
				return GetLocationUri(System.Reflection.Assembly.GetExecutingAssembly(), "LunaNormalColorDictionaryLocationResourceKey");
			}
		}

		/// <summary>
		/// Returns the theme name for which the dictionary contains resources.
		/// </summary>
		public override string Theme {
			get { return CommonThemeName.LunaNormalColor.ToString(); }
		}
	}

	#endregion

	#region PropertyGridOffice2007BlackDictionary

	/// <summary>
	/// Represents the property grid resources for the Office 2007 Black theme.
	/// </summary>
	public sealed class PropertyGridOffice2007BlackDictionary : PropertyGridCommonDictionary {
		static private PropertyGridOffice2007BlackDictionary instance;

		/// <summary>
		/// Returns the shared singleton instance of the object.
		/// </summary>
		public static PropertyGridOffice2007BlackDictionary Instance {
			get {
				if (instance == null) instance = new PropertyGridOffice2007BlackDictionary();
				return instance;
			}
		}

		/// <summary>
		/// Returns the location <see cref="Uri"/> for the dictionary file.
		/// </summary>
		public override Uri LocationUri {
			get {
				return GetLocationUri(System.Reflection.Assembly.GetExecutingAssembly(), "Office2007BlackColorDictionaryLocationResourceKey");
			}
		}

		/// <summary>
		/// Returns the theme name for which the dictionary contains resources.
		/// </summary>
		public override string Theme {
			get { return CommonThemeName.Office2007Black.ToString(); }
		}
	}

	#endregion

	#region PropertyGridOffice2007BlueDictionary

	/// <summary>
	/// Represents the property grid resources for the Office 2007 Blue theme.
	/// </summary>
	public sealed class PropertyGridOffice2007BlueDictionary : PropertyGridCommonDictionary {
		static private PropertyGridOffice2007BlueDictionary instance;

		/// <summary>
		/// Returns the shared singleton instance of the object.
		/// </summary>
		public static PropertyGridOffice2007BlueDictionary Instance {
			get {
				if (instance == null) instance = new PropertyGridOffice2007BlueDictionary();
				return instance;
			}
		}

		/// <summary>
		/// Returns the location <see cref="Uri"/> for the dictionary file.
		/// </summary>
		public override Uri LocationUri {
			get {
				return GetLocationUri(System.Reflection.Assembly.GetExecutingAssembly(), "Office2007BlueColorDictionaryLocationResourceKey");
			}
		}

		/// <summary>
		/// Returns the theme name for which the dictionary contains resources.
		/// </summary>
		public override string Theme {
			get { return CommonThemeName.Office2007Blue.ToString(); }
		}
	}

	#endregion

	#region PropertyGridOffice2007SilverDictionary

	/// <summary>
	/// Represents the property grid resources for the Office 2007 Silver theme.
	/// </summary>
	public sealed class PropertyGridOffice2007SilverDictionary : PropertyGridCommonDictionary {
		static private PropertyGridOffice2007SilverDictionary instance;

		/// <summary>
		/// Returns the shared singleton instance of the object.
		/// </summary>
		public static PropertyGridOffice2007SilverDictionary Instance {
			get {
				if (instance == null) instance = new PropertyGridOffice2007SilverDictionary();
				return instance;
			}
		}

		/// <summary>
		/// Returns the location <see cref="Uri"/> for the dictionary file.
		/// </summary>
		public override Uri LocationUri {
			get {
				return GetLocationUri(System.Reflection.Assembly.GetExecutingAssembly(), "Office2007SilverColorDictionaryLocationResourceKey");
			}
		}

		/// <summary>
		/// Returns the theme name for which the dictionary contains resources.
		/// </summary>
		public override string Theme {
			get { return CommonThemeName.Office2007Silver.ToString(); }
		}
	}

	#endregion
	
	#region PropertyGridRoyaleNormalColorDictionary

	/// <summary>
	/// Represents the property grid resources for the Royale Normal Color theme.
	/// </summary>
	public sealed class PropertyGridRoyaleNormalColorDictionary : PropertyGridCommonDictionary {
		static private PropertyGridRoyaleNormalColorDictionary instance;

		/// <summary>
		/// Returns the shared singleton instance of the object.
		/// </summary>
		public static PropertyGridRoyaleNormalColorDictionary Instance {
			get {
				if (instance == null) instance = new PropertyGridRoyaleNormalColorDictionary();
				return instance;
			}
		}

		/// <summary>
		/// Returns the location <see cref="Uri"/> for the dictionary file.
		/// </summary>
		public override Uri LocationUri {
			get {
				return GetLocationUri(System.Reflection.Assembly.GetExecutingAssembly(), "RoyaleColorDictionaryLocationResourceKey");
			}
		}

		/// <summary>
		/// Returns the theme name for which the dictionary contains resources.
		/// </summary>
		public override string Theme {
			get { return CommonThemeName.RoyaleNormalColor.ToString(); }
		}
	}

	#endregion
}
