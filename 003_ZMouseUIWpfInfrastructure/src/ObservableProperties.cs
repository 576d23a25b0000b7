/*
 * Provides a base that lets view-model properties pass through to plain config objects: a setter
 * names a property on the wrapped object, and the base writes it by reflection and raises change
 * only when the value differs. ObservableDpiValue applies this to a DPI value's two axes.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using Prism.Mvvm;
using ZMouseConfig.Items;
using ZMouseConfig.OutputActionEnums;
using ZMouseConfig.OutputActionItems;
using ZMouseConfig.SubTypes;
using ZMouseConfig.Types;

namespace ZMouseUI.WpfInfrastructure
{
  /// <summary>
  /// Bindable wrapper whose XDpi and YDpi read from and write through to the DpiValue it was built
  /// with.
  /// </summary>
  public class ObservableDpiValue : BindableBaseExtender
  {
    public readonly DpiValue DpiValue;

    public byte XDpi
    {
      get => DpiValue.XDpi;
      set => this.SetProperty(DpiValue, nameof(XDpi), value);
    }

    public byte YDpi
    {
      get => DpiValue.YDpi;
      set => this.SetProperty(DpiValue, nameof(YDpi), value);
    }

    public ObservableDpiValue(DpiValue dpiValue)
    {
      DpiValue = dpiValue;
    }
  }

  /// <summary>
  /// Adds SetProperty overloads that store the value on another object's property and raise this
  /// object's change notification.
  /// </summary>
  public class BindableBaseExtender : BindableBase
  {
    /// <summary>
    /// As below, with the backing property named by an expression such as () => item.Mode.
    /// </summary>
    public void SetProperty<TContainingObject, TProperty>(TContainingObject containingObject, Expression<Func<TProperty>> backingProperty, TProperty value,
      [CallerMemberName] string propertyName = null)
    {
      // The cast needs the expression body to be a member access; an expression such as () => a +
      // b throws InvalidCastException.
      SetProperty(containingObject, ((MemberExpression)backingProperty.Body).Member.Name, value, propertyName);
    }

    public void SetProperty<TContainingObject, TProperty>(TContainingObject containingObject, string backingPropertyName, TProperty value,
      [CallerMemberName] string propertyName = null)
    {
      // Only public properties are found; a misspelled name yields null, and the GetValue call
      // then throws.
      var backingPropertyInfo = containingObject.GetType().GetProperty(backingPropertyName);
      var backingFieldValue = backingPropertyInfo.GetValue(containingObject);
      var nullableType = Nullable.GetUnderlyingType(backingPropertyInfo.PropertyType);

      // Null may be assigned only to reference types and Nullable<T> properties; e.g. null for a
      // byte property throws.
      if (value == null && backingPropertyInfo.PropertyType.IsValueType && nullableType == null)
      {
        throw new ArgumentNullException($"Value was null but the property type {backingPropertyInfo.PropertyType} cannot be assigned null.");
      }

      // The value's runtime type must match the property type exactly unless the property is
      // Nullable<T>: a byte into a byte property passes, a byte into an int property throws, and
      // an int into an int? property passes.
      if (value != null && backingPropertyInfo.PropertyType != value.GetType())
      {
        var underlyingValueType = Nullable.GetUnderlyingType(value.GetType());
        if (nullableType == null && underlyingValueType == null)
        {
          throw new InvalidCastException($"The property types {backingPropertyInfo.PropertyType} and {value.GetType()} do not match");
        }
      }

      // The write and notification happen only on change; when the stored value is null, the write
      // and notification always happen, even if null is written again.
      if (backingFieldValue == null || !backingFieldValue.Equals(value))
      {
        backingPropertyInfo.SetValue(containingObject, value);
        OnPropertyChanged(propertyName);
      }
    }
  }
}
