using System;

namespace FenveZa.JetBrains.Annotations {
    /// <summary>
    /// Indicates that the marked method builds string by format pattern and (optional) arguments.
    /// Parameter, which contains format string, should be given in constructor.The format string
    /// should be in <see langword="System.String.Format(System.IFormatProvider,System.String,System.Object[])" />
    /// -like form.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = false, Inherited = true)]
    public sealed class StringFormatMethodAttribute : Attribute {
        /// <param name="formatParameterName">Specifies which parameter is a format string.</param>
        public StringFormatMethodAttribute(string formatParameterName) {
            // The stored value is the name of the format parameter, so renaming that parameter
            // without updating this string breaks the link.
            this.FormatParameterName = formatParameterName;
        }

        /// <summary>Gets format parameter name</summary>
        public string FormatParameterName { get; private set; }
    }

    /// <summary>
    /// Indicates that the value of marked element could be <c>null</c> sometimes, so the check for
    /// <c>null</c> is necessary before its usage.
    /// <example>
    /// <code>
    /// [CanBeNull]
    /// public Object Test()
    /// {
    ///     return null;
    /// }
    /// 
    /// public void UseTest()
    /// {
    ///     var p = Test();
    ///     var s = p.ToString(); // Warning: Possible 'System.NullReferenceException'
    /// }
    /// </code>
    /// </example>
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property |
        AttributeTargets.Delegate | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class CanBeNullAttribute : Attribute { }

    /// <summary>
    /// Indicates that the value of marked element could never be <c>null</c>.
    /// <example>
    /// <code>
    /// [NotNull]
    /// public Object Foo()
    /// {
    ///     return null; // Warning: Possible 'null' assignment
    /// }
    /// </code>
    /// </example>
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property |
    AttributeTargets.Delegate | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class NotNullAttribute : Attribute { }

    /// <summary>
    /// Identifies that the parameter value will be reflected by a method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
    public sealed class InvokerParameterNameAttribute : Attribute { }

    /// <summary>
    /// Annotation for method-implementation of interface <see cref="System.ComponentModel.INotifyPropertyChanged"/>.
    /// First parameter uses to indicates which parameter contains name of property, second parameter uses to indicates which parameter contains property grup (compound properties)
    /// <example>
    /// <code>
    /// private string _name;
    ///
    /// public string Name
    /// {
    ///     get { return _name; }
    ///     set { _name = value; OnPropertyChanged("Name", "CustomerInfo"); }
    /// }
    /// 
    /// [NotifyPropertyChangedInvocator]
    /// protected virtual void OnPropertyChanged(string propertyName = null, string component = null)
    /// { }
    /// </code>
    /// </example>
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute {
        /// <summary>
        /// Initialize annotated method as notified about parameter that is contain name of property. 
        /// </summary>
        public NotifyPropertyChangedInvocatorAttribute() { }

        /// <summary>
        /// Initialize annotated method as notified about parameter that is contain name of property.
        /// </summary>
        public NotifyPropertyChangedInvocatorAttribute(string parameterName) {
            // ParameterName stays null when the parameterless constructor is used.
            this.ParameterName = parameterName;
        }

        /// <summary>
        /// Gets parameter name to which we connect of property name or compound property name.
        /// </summary>
        public string ParameterName { get; private set; }
    }

    /// <summary>
    /// Indicates that the marked symbol should be localized or should not be localized.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class LocalizationRequiredAttribute : Attribute {
        /// <summary>Initializes new instance of LocalizationRequiredAttribute.</summary>
        public LocalizationRequiredAttribute()
            : this(true) { }

        /// <summary>Initializes new instance of LocalizationRequiredAttribute.</summary>
        public LocalizationRequiredAttribute(bool required) {
            // The parameterless constructor chains here with true, so a bare attribute means
            // localization is required.
            this.Required = required;
        }

        /// <summary>Gets or set if symbol should be localized.</summary>
        public bool Required { get; private set; }
    }

    /// <summary>
    /// Indicates that any equality operator (==) should NOT be used for comparison with the annotated type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
    public sealed class CannotApplyEqualityOperatorAttribute : Attribute { }

    /// <summary>
    /// When applied to a target attribute, specifies a requirement for any type marked with
    /// the target attribute to implement or inherit specific type or types.
    /// <example>
    /// <code>
    /// [BaseTypeRequired(typeof(IComponent)] // Specify requirement
    /// public class ComponentAttribute : Attribute { }
    /// 
    /// [Component] // ComponentAttribute requires implementing IComponent interface
    /// public class MyComponent : IComponent { }
    /// </code>
    /// </example>
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    [BaseTypeRequired(typeof(Attribute))]
    public sealed class BaseTypeRequiredAttribute : Attribute {
        /// <summary>
        /// Initialized new instance of <see cref="BaseTypeRequiredAttribute"/>.
        /// </summary>
        /// <param name="baseType">Specifies which types are required.</param>
        public BaseTypeRequiredAttribute([NotNull] Type baseType) {
            // The attribute is applied to itself above with typeof(Attribute), so only attribute
            // classes should carry it.
            this.BaseType = baseType;
        }

        /// <summary>
        /// Gets the required base type.
        /// </summary>
        [NotNull]
        public Type BaseType { get; private set; }
    }


    /// <summary>
    /// Indicates that the marked symbol is used implicitly, so it is not reported as unused.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class UsedImplicitlyAttribute : Attribute {
        /// <summary>Initializes new instance of UsedImplicitlyAttribute.</summary>
        public UsedImplicitlyAttribute()
            : this(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.Default) { }

        /// <summary>Initializes new instance of UsedImplicitlyAttribute.</summary>
        /// <param name="useKindFlags">Use kind.</param>
        public UsedImplicitlyAttribute(ImplicitUseKindFlags useKindFlags)
            : this(useKindFlags, ImplicitUseTargetFlags.Default) { }

        /// <summary>Initializes new instance of UsedImplicitlyAttribute.</summary>
        /// <param name="targetFlags">Target.</param>
        public UsedImplicitlyAttribute(ImplicitUseTargetFlags targetFlags)
            : this(ImplicitUseKindFlags.Default, targetFlags) { }

        /// <summary>Initializes new instance of UsedImplicitlyAttribute.</summary>
        /// <param name="useKindFlags">Use kind.</param>
        /// <param name="targetFlags">Target.</param>
        public UsedImplicitlyAttribute(ImplicitUseKindFlags useKindFlags, ImplicitUseTargetFlags targetFlags) {
            // The three shorter constructors all chain here, filling any omitted argument with the
            // Default member of its enum.
            this.UseKindFlags = useKindFlags;
            this.TargetFlags = targetFlags;
        }

        /// <summary>
        /// Gets value indicating what is meant to be used.
        /// </summary>
        public ImplicitUseKindFlags UseKindFlags { get; private set; }

        /// <summary>
        /// Gets value indicating what is meant to be used.
        /// </summary>
        public ImplicitUseTargetFlags TargetFlags { get; private set; }
    }

    /// <summary>
    /// Should be used on attributes and causes ReSharper
    /// to not mark symbols marked with such attributes as unused (as well as by other usage inspections).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class MeansImplicitUseAttribute : Attribute {
        /// <summary>Initializes new instance of MeansImplicitUseAttribute</summary>
        public MeansImplicitUseAttribute()
            : this(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.Default) { }

        /// <summary>Initializes new instance of MeansImplicitUseAttribute</summary>
        /// <param name="useKindFlags">Use kind.</param>
        public MeansImplicitUseAttribute(ImplicitUseKindFlags useKindFlags)
            : this(useKindFlags, ImplicitUseTargetFlags.Default) { }

        /// <summary>Initializes new instance of MeansImplicitUseAttribute</summary>
        /// <param name="targetFlags">Target.</param>
        public MeansImplicitUseAttribute(ImplicitUseTargetFlags targetFlags)
            : this(ImplicitUseKindFlags.Default, targetFlags) { }

        /// <summary>Initializes new instance of MeansImplicitUseAttribute</summary>
        /// <param name="useKindFlags">Use kind.</param>
        /// <param name="targetFlags">Target.</param>
        public MeansImplicitUseAttribute(ImplicitUseKindFlags useKindFlags, ImplicitUseTargetFlags targetFlags) {
            // The three shorter constructors all chain here, filling any omitted argument with the
            // Default member of its enum.
            this.UseKindFlags = useKindFlags;
            this.TargetFlags = targetFlags;
        }

        /// <summary>
        /// Marked as used implicitly because these properties are read through reflection, not from
        /// code.
        /// </summary>
        [UsedImplicitly]
        public ImplicitUseKindFlags UseKindFlags { get; private set; }

        /// <summary>
        /// Gets value indicating what is meant to be used.
        /// </summary>
        [UsedImplicitly]
        public ImplicitUseTargetFlags TargetFlags { get; private set; }
    }

    /// <summary>
    /// Specify what is considered to be used implicitly.
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags {
        /// <summary>
        /// Members of entity marked with attribute are considered to be used implicitly.
        /// </summary>
        Default = Itself,

        /// <summary>
        /// Entity marked with attribute is considered to be used implicitly.
        /// </summary>
        Itself = 1,

        /// <summary>
        /// Members of entity marked with attribute are considered to be used implicitly.
        /// </summary>
        Members = 2
    }

    /// <summary>
    /// Specify what is considered to be used implicitly.
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags {
        /// <summary>
        /// Only entity marked with attribute considered to be used.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>
        /// Indicates implicit access to a member.
        /// </summary>
        Access = 1,

        /// <summary>
        /// Indicates implicit assignment to a member.
        /// </summary>
        Assign = 2,

        /// <summary>
        /// Indicates implicit instantiation of a type with fixed constructor signature.
        /// That means any unused constructor parameters won't be reported as such.
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>
        /// Indicates implicit instantiation of a type.
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8
    }

    /// <summary>
    /// This attribute is intended to mark publicly available API
    /// which should not be removed and so is treated as used.
    /// </summary>
    [MeansImplicitUse]
    public sealed class PublicAPIAttribute : Attribute {
        /// <summary>Initializes new instance of PublicAPIAttribute.</summary>
        public PublicAPIAttribute() { }

        /// <summary>Initializes new instance of PublicAPIAttribute</summary>
        /// <param name="comment">Comment describing the value, for example, "used by API".</param>
        public PublicAPIAttribute([NotNull] string comment) {
            // Comment is free text for readers; nothing in this attribute interprets it.
            this.Comment = comment;
        }

        /// <summary>
        /// Gets comment describing the value.
        /// </summary>
        [NotNull]
        public string Comment { get; private set; }
    }

    /// <summary>
    /// Indicates that the marked parameter is completely handled while the invoked method is on the stack.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    public sealed class InstantHandleAttribute : Attribute { }

    /// <summary>
    /// Specify a path to a file, supports relative paths.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public class PathReferenceAttribute : Attribute {
        /// <summary>
        /// BasePath is not assigned by this constructor.
        /// </summary>
        public PathReferenceAttribute() { }

        /// <summary>
        /// The base path parameter carries PathReference itself, so it is treated as a path too.
        /// </summary>
        public PathReferenceAttribute([PathReference] string basePath) {
            this.BasePath = basePath;
        }

        [NotNull]
        public string BasePath { get; private set; }
    }
}
