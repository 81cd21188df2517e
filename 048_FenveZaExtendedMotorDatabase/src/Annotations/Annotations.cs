/*
 * Declares sealed attribute classes that can be placed on methods, parameters, properties, fields,
 * classes or the assembly to tag them; none of them contain logic beyond keeping what their
 * constructor receives. Each AttributeUsage line limits where its attribute may be applied, and
 * the compiler rejects any other target. Attributes marked AllowMultiple may appear more than once
 * on the same class or assembly. Arguments are kept in get-only properties, so an attribute's
 * values are fixed once the instance is built. The warning about missing XML docs is switched off
 * around the whole set.
 */
using System;

// ReSharper disable once CheckNamespace
namespace FenveZa.ExtendedMotorDatabase.Annotations
{
  #pragma warning disable 1591

  // TerminatesProgramAttribute
  [Obsolete( "Use [ContractAnnotation('=> halt')] instead" )]
  [AttributeUsage( AttributeTargets.Method )]
  public sealed class TerminatesProgramAttribute : Attribute
  {
  }

  // CollectionAccessAttribute
  [AttributeUsage( AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Constructor )]
  public sealed class CollectionAccessAttribute : Attribute
  {
    /// <summary>
    /// The only constructor takes the access type, so every use of this attribute must supply a
    /// CollectionAccessType value.
    /// </summary>
    public CollectionAccessAttribute( CollectionAccessType collectionAccessType )
    {
      CollectionAccessType = collectionAccessType;
    }

    /// <summary>
    /// Get-only, so the value read back through reflection is exactly the one written at the usage
    /// site.
    /// </summary>
    public CollectionAccessType CollectionAccessType { get; }
  }

  // AssertionMethodAttribute
  [AttributeUsage( AttributeTargets.Method )]
  public sealed class AssertionMethodAttribute : Attribute
  {
  }

  // AssertionConditionAttribute
  [AttributeUsage( AttributeTargets.Parameter )]
  public sealed class AssertionConditionAttribute : Attribute
  {
    /// <summary>
    /// Applies only to parameters, and every use must name an AssertionConditionType value because
    /// there is no parameterless constructor.
    /// </summary>
    public AssertionConditionAttribute( AssertionConditionType conditionType )
    {
      ConditionType = conditionType;
    }

    /// <summary>
    /// Fixed at construction; reflection returns the condition type given at the usage site.
    /// </summary>
    public AssertionConditionType ConditionType { get; }
  }

  // AspMvcSuppressViewErrorAttribute
  [AttributeUsage( AttributeTargets.Class | AttributeTargets.Method )]
  public sealed class AspMvcSuppressViewErrorAttribute : Attribute
  {
  }

  // AspMvcPartialViewAttribute
  [AttributeUsage( AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter )]
  public sealed class AspMvcPartialViewAttribute : Attribute
  {
  }

  // AspMvcDisplayTemplateAttribute
  [AttributeUsage( AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter )]
  public sealed class AspMvcDisplayTemplateAttribute : Attribute
  {
  }

  // AspMvcEditorTemplateAttribute
  [AttributeUsage( AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter )]
  public sealed class AspMvcEditorTemplateAttribute : Attribute
  {
  }

  // AspMvcTemplateAttribute
  [AttributeUsage( AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter )]
  public sealed class AspMvcTemplateAttribute : Attribute
  {
  }

  // AspMvcViewAttribute
  [AttributeUsage( AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter )]
  public sealed class AspMvcViewAttribute : Attribute
  {
  }

  // AspMvcActionSelectorAttribute
  [AttributeUsage( AttributeTargets.Property | AttributeTargets.Parameter )]
  public sealed class AspMvcActionSelectorAttribute : Attribute
  {
  }

  // AspMvcViewComponentAttribute
  [AttributeUsage( AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter )]
  public sealed class AspMvcViewComponentAttribute : Attribute
  {
  }

  // AspMvcViewComponentViewAttribute
  [AttributeUsage( AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter )]
  public sealed class AspMvcViewComponentViewAttribute : Attribute
  {
  }

  // LinqTunnelAttribute
  [AttributeUsage( AttributeTargets.Method )]
  public sealed class LinqTunnelAttribute : Attribute
  {
  }

  // NoEnumerationAttribute
  [AttributeUsage( AttributeTargets.Parameter )]
  public sealed class NoEnumerationAttribute : Attribute
  {
  }

  // RegexPatternAttribute
  [AttributeUsage( AttributeTargets.Parameter )]
  public sealed class RegexPatternAttribute : Attribute
  {
  }

  // HtmlElementAttributesAttribute
  [AttributeUsage( AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter )]
  public sealed class HtmlElementAttributesAttribute : Attribute
  {
    /// <summary>
    /// Leaves Name unset, which is why Name is declared nullable.
    /// </summary>
    public HtmlElementAttributesAttribute()
    {
    }

    /// <summary>
    /// Stores the name as given; the constructor does no validation of its own.
    /// </summary>
    public HtmlElementAttributesAttribute( [NotNull] string name )
    {
      Name = name;
    }

    /// <summary>
    /// Null only when the parameterless constructor was used.
    /// </summary>
    [CanBeNull] public string? Name { get; }
  }

  // HtmlAttributeValueAttribute
  [AttributeUsage( AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter )]
  public sealed class HtmlAttributeValueAttribute : Attribute
  {
    /// <summary>
    /// The only constructor, so unlike the attribute above, every use must supply a name.
    /// </summary>
    public HtmlAttributeValueAttribute( [NotNull] string name )
    {
      Name = name;
    }

    /// <summary>
    /// Always holds the constructor argument, because no other constructor exists.
    /// </summary>
    [NotNull] public string Name { get; }
  }

  // AspChildControlTypeAttribute
  [AttributeUsage( AttributeTargets.Class, AllowMultiple = true )]
  public sealed class AspChildControlTypeAttribute : Attribute
  {
    /// <summary>
    /// Because AllowMultiple is true, one class may carry several of these, one per tag name and
    /// control type pair.
    /// </summary>
    public AspChildControlTypeAttribute( [NotNull] string tagName, [NotNull] Type controlType )
    {
      TagName = tagName;
      ControlType = controlType;
    }

    /// <summary>
    /// Holds the tag name exactly as written at the usage site.
    /// </summary>
    [NotNull] public string TagName { get; }

    /// <summary>
    /// A real Type object, so the compiler checks the control type that a typeof argument names.
    /// </summary>
    [NotNull] public Type ControlType { get; }
  }

  // AspDataFieldAttribute
  [AttributeUsage( AttributeTargets.Method | AttributeTargets.Property )]
  public sealed class AspDataFieldAttribute : Attribute
  {
  }

  // AspDataFieldsAttribute
  [AttributeUsage( AttributeTargets.Method | AttributeTargets.Property )]
  public sealed class AspDataFieldsAttribute : Attribute
  {
  }

  // AspMethodPropertyAttribute
  [AttributeUsage( AttributeTargets.Property )]
  public sealed class AspMethodPropertyAttribute : Attribute
  {
  }

  // AspRequiredAttributeAttribute
  [AttributeUsage( AttributeTargets.Class, AllowMultiple = true )]
  public sealed class AspRequiredAttributeAttribute : Attribute
  {
    /// <summary>
    /// Repeatable on a class, so each instance names one attribute, and several instances list
    /// several.
    /// </summary>
    public AspRequiredAttributeAttribute( [NotNull] string attribute )
    {
      Attribute = attribute;
    }

    /// <summary>
    /// One attribute name per instance; a list of them comes from reading every instance on the
    /// class.
    /// </summary>
    [NotNull] public string Attribute { get; }
  }

  // AspTypePropertyAttribute
  [AttributeUsage( AttributeTargets.Property )]
  public sealed class AspTypePropertyAttribute : Attribute
  {
    /// <summary>
    /// Carries a single flag and nothing else.
    /// </summary>
    public AspTypePropertyAttribute( bool createConstructorReferences )
    {
      CreateConstructorReferences = createConstructorReferences;
    }

    /// <summary>
    /// Read-only after construction.
    /// </summary>
    public bool CreateConstructorReferences { get; }
  }

  // RazorSectionAttribute
  [AttributeUsage( AttributeTargets.Method | AttributeTargets.Parameter )]
  public sealed class RazorSectionAttribute : Attribute
  {
  }

  // RazorImportNamespaceAttribute
  [AttributeUsage( AttributeTargets.Assembly, AllowMultiple = true )]
  public sealed class RazorImportNamespaceAttribute : Attribute
  {
    /// <summary>
    /// Assembly-level and repeatable, so each namespace to import gets its own instance.
    /// </summary>
    public RazorImportNamespaceAttribute( [NotNull] string name )
    {
      Name = name;
    }

    /// <summary>
    /// The namespace is kept as a plain string.
    /// </summary>
    [NotNull] public string Name { get; }
  }

  // RazorInjectionAttribute
  [AttributeUsage( AttributeTargets.Assembly, AllowMultiple = true )]
  public sealed class RazorInjectionAttribute : Attribute
  {
    /// <summary>
    /// Both the type and the field name are plain strings, not Type objects, so nothing is resolved
    /// or checked when the attribute is read.
    /// </summary>
    public RazorInjectionAttribute( [NotNull] string type, [NotNull] string fieldName )
    {
      Type = type;
      FieldName = fieldName;
    }

    /// <summary>
    /// The type name as text.
    /// </summary>
    [NotNull] public string Type { get; }

    [NotNull] public string FieldName { get; }
  }

  // RazorDirectiveAttribute
  [AttributeUsage( AttributeTargets.Assembly, AllowMultiple = true )]
  public sealed class RazorDirectiveAttribute : Attribute
  {
    /// <summary>
    /// One directive per instance; repeat the attribute on the assembly for more.
    /// </summary>
    public RazorDirectiveAttribute( [NotNull] string directive )
    {
      Directive = directive;
    }

    /// <summary>
    /// Stored verbatim.
    /// </summary>
    [NotNull] public string Directive { get; }
  }

  // RazorPageBaseTypeAttribute
  [AttributeUsage( AttributeTargets.Assembly, AllowMultiple = true )]
  public sealed class RazorPageBaseTypeAttribute : Attribute
  {
    /// <summary>
    /// Leaves PageName null.
    /// </summary>
    public RazorPageBaseTypeAttribute( [NotNull] string baseType )
    {
      BaseType = baseType;
    }

    /// <summary>
    /// Passing null for pageName gives the same state as the single-argument constructor.
    /// </summary>
    public RazorPageBaseTypeAttribute( [NotNull] string baseType, string? pageName )
    {
      BaseType = baseType;
      PageName = pageName;
    }

    /// <summary>
    /// Set by both constructors.
    /// </summary>
    [NotNull] public string BaseType { get; }
    /// <summary>
    /// Null unless a page name was given to the two-argument constructor.
    /// </summary>
    [CanBeNull] public string? PageName { get; }
  }

  // RazorHelperCommonAttribute
  [AttributeUsage( AttributeTargets.Method )]
  public sealed class RazorHelperCommonAttribute : Attribute
  {
  }

  // RazorLayoutAttribute
  [AttributeUsage( AttributeTargets.Property )]
  public sealed class RazorLayoutAttribute : Attribute
  {
  }

  // RazorWriteLiteralMethodAttribute
  [AttributeUsage( AttributeTargets.Method )]
  public sealed class RazorWriteLiteralMethodAttribute : Attribute
  {
  }

  // RazorWriteMethodAttribute
  [AttributeUsage( AttributeTargets.Method )]
  public sealed class RazorWriteMethodAttribute : Attribute
  {
  }

  // RazorWriteMethodParameterAttribute
  [AttributeUsage( AttributeTargets.Parameter )]
  public sealed class RazorWriteMethodParameterAttribute : Attribute
  {
  }

  // XamlItemsControlAttribute
  [AttributeUsage( AttributeTargets.Class )]
  public sealed class XamlItemsControlAttribute : Attribute
  {
  }

  // XamlItemBindingOfItemsControlAttribute
  [AttributeUsage( AttributeTargets.Property )]
  public sealed class XamlItemBindingOfItemsControlAttribute : Attribute
  {
  }

  // NoReorder
  [AttributeUsage( AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface )]
  public sealed class NoReorderAttribute : Attribute
  {
  }
  #pragma warning restore 1591
}
