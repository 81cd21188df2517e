using System;

// ReSharper disable once CheckNamespace
namespace FenveZa.ExtendedMotorDatabase.Annotations
{
  #pragma warning disable 1591

  // NotNullAttribute
  [AttributeUsage( AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event )]
  public sealed class NotNullAttribute : Attribute
  {
  }

  // CanBeNullAttribute
  [AttributeUsage( AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event )]
  public sealed class CanBeNullAttribute : Attribute
  {
  }
}
