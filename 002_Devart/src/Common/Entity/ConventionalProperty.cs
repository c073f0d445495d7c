/*
 * Describes a column to EF Core and keeps accepting changes after the model has become read-only.
 * While base.IsReadOnly is false, every write passes straight to the EF Core Property
 * implementation. Once it is true, writes go to fields and a private annotation list held by this
 * object instead. Nullability, value generation and annotations are stored this way, and max
 * length is stored as an annotation. Reads check these local values first and fall back to the
 * base, so a local value set after the model is read-only hides the base value of the same kind.
 * The CLR type is fixed by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace Devart.Common.Entity
{
  internal class ConventionalProperty : Property, IAnnotatable, IReadOnlyAnnotatable
  {
    /// <summary>
    /// Assigning ValueGenerated goes through SetValueGenerated with an Explicit source, so it lands
    /// in the base or in the local fields depending on IsReadOnly at that moment.
    /// </summary>
    public ConventionalProperty(string name, Type clrType, EntityType declaringEntityType, ConfigurationSource configurationSource)
      : base(name, clrType, null, null, declaringEntityType, ConfigurationSource.Explicit, null)
    {
      _clrType = clrType;
      ValueGenerated = ValueGenerated.Never;
    }

    private Type _clrType;

    /// <summary>
    /// Returns the type captured in the constructor rather than asking the base.
    /// </summary>
    public override Type ClrType => _clrType;

    public override int? SetMaxLength(int? maxLength, ConfigurationSource configurationSource)
    {
      // When read-only, the length becomes a local "MaxLength" annotation through SetAnnotation.
      // Either way the argument is returned unchanged.
      if (IsReadOnly)
        SetAnnotation("MaxLength", maxLength, configurationSource);
      else
        base.SetMaxLength(maxLength, configurationSource);
      return maxLength;
    }

    /// <summary>
    /// Local nullability override; null means nothing is set locally, and reads use the base.
    /// </summary>
    private bool? _isNullable;
    private ConfigurationSource? _isNullableConfigurationSource;

    public override bool? SetIsNullable(bool? nullable, ConfigurationSource configurationSource)
    {
      if (IsReadOnly)
      {
        // Passing null clears both value and source, so IsNullable and its source fall back to the
        // base again.
        if (!nullable.HasValue)
        {
          _isNullable = null;
          _isNullableConfigurationSource = null;
        }
        else
        {
          // The source keeps the stronger of the old and new ones, while the value is replaced on
          // every call.
          _isNullableConfigurationSource = configurationSource.Max(_isNullableConfigurationSource);
          _isNullable = nullable;
        }
      }
      else
        base.SetIsNullable(nullable, configurationSource);
      return nullable;
    }

    public override bool IsNullable
    {
      get
      {
        // A local value wins whenever one has been set, even if the base holds a different one.
        if (_isNullable != null)
          return _isNullable.Value;
        return base.IsNullable;
      }
      set { SetIsNullable(value, ConfigurationSource.Explicit); }
    }

    public override ConfigurationSource? GetIsNullableConfigurationSource()
    {
      if (_isNullableConfigurationSource != null)
        return _isNullableConfigurationSource;
      return base.GetIsNullableConfigurationSource();
    }


    /// <summary>
    /// Local value-generation override, handled with the same pattern as nullability.
    /// </summary>
    private ValueGenerated? _valueGenerated;
    private ConfigurationSource? _valueGeneratedConfigurationSource;

    public override ValueGenerated? SetValueGenerated(ValueGenerated? newValueGenerated, ConfigurationSource configurationSource)
    {
      if (IsReadOnly)
      {
        // Stored before the null check, so a null argument also clears the value and the getter
        // reverts to the base.
        _valueGenerated = newValueGenerated;
        if (newValueGenerated == null)
          _valueGeneratedConfigurationSource = null;
        else
          _valueGeneratedConfigurationSource = configurationSource.Max(_valueGeneratedConfigurationSource);
      }
      else
        base.SetValueGenerated(newValueGenerated, configurationSource);
      return newValueGenerated;
    }

    public override ValueGenerated ValueGenerated
    {
      get
      {
        if (_valueGenerated != null)
          return _valueGenerated.Value;

        return base.ValueGenerated;
      }
      set { SetValueGenerated(value, ConfigurationSource.Explicit); }
    }

    public override ConfigurationSource? GetValueGeneratedConfigurationSource()
    {
      if (_valueGeneratedConfigurationSource != null)
        return _valueGeneratedConfigurationSource;
      return base.GetValueGeneratedConfigurationSource();
    }

    /// <summary>
    /// Every override branches on this wrapper of base.IsReadOnly.
    /// </summary>
    private bool IsReadOnly
    {
      get { return base.IsReadOnly; }
    }

    #region custom annotations

    public override Annotation AddAnnotation(string name, object? value)
    {
      // The local add appends without checking names, so two local entries with the same name can
      // coexist; lookups return the first.
      if (IsReadOnly)
        return CustomAddAnnotation(name, value);
      else
        return base.AddAnnotation(name, value);
    }

    public override ConventionAnnotation FindAnnotation(string name)
    {
      // Local entries are searched before the base in every state, so they shadow base annotations
      // of the same name.
      return CustomFindAnnotation(name) ?? base.FindAnnotation(name);
    }

    public override ConventionAnnotation SetAnnotation(string name, object? value,
      ConfigurationSource configurationSource)
    {
      // Removing first keeps at most one local entry per name on this path. The passed source is
      // ignored, and the new annotation is always Explicit.
      if (IsReadOnly)
      {
        CustomRemoveAnnotation(name);
        return CustomAddAnnotation(name, value);
      }
      else
        return base.SetAnnotation(name, value, configurationSource);
    }

    public override Annotation RemoveAnnotation(string name)
    {
      // The base is asked only when no local entry had that name, so one call removes at most one
      // annotation.
      var annotation = CustomRemoveAnnotation(name);
      if (annotation != null)
        return annotation;

      return base.RemoveAnnotation(name);
    }

    public override IEnumerable<ConventionAnnotation> GetAnnotations()
    {
      // Local entries come first. Base annotations whose names also appear locally are dropped, so
      // a name appears once with the local value.
      if (_annotations != null)
      {
        var customAnnotations = base.GetAnnotations().Where(x => CustomListLacksAnnotation(x));
        var allAnnotations = _annotations.Union(customAnnotations);

        return allAnnotations;
      }
      else
        return base.GetAnnotations();
    }

    IAnnotation IReadOnlyAnnotatable.FindAnnotation(string name)
    {
      // The cast routes interface callers to the overridden lookup so they see local annotations
      // too.
      return ((ConventionAnnotatable)this).FindAnnotation(name);
    }

    IEnumerable<IAnnotation> IReadOnlyAnnotatable.GetAnnotations()
    {
      // Same routing for enumeration, giving interface callers the merged list.
      return ((ConventionAnnotatable)this).GetAnnotations();
    }

    #endregion

    #region custom annotations dictionary

    private ConventionAnnotation CustomAddAnnotation(string name, object? value)
    {
      // The list is created lazily on the first local annotation.
      if (_annotations == null)
        _annotations = new List<ConventionAnnotation>();
      var annotation = new ConventionAnnotation(name, value, ConfigurationSource.Explicit);
      _annotations.Add(annotation);

      return annotation;
    }

    private ConventionAnnotation CustomFindAnnotation(string name)
    {
      return _annotations?.FirstOrDefault(p => p.Name == name);
    }

    private ConventionAnnotation CustomRemoveAnnotation(string name)
    {
      var annotation = CustomFindAnnotation(name);
      if (annotation != null)
      {
        _annotations.Remove(annotation);
        return annotation;
      }

      return null;
    }

    private bool CustomListLacksAnnotation(ConventionAnnotation annotation)
    {
      // Assumes _annotations is non-null; GetAnnotations calls it only after that check.
      return !_annotations.Any(p => p.Name == annotation.Name);
    }

    /// <summary>
    /// Stays null until an annotation is added while read-only.
    /// </summary>
    private List<ConventionAnnotation> _annotations;

    #endregion

    public override object? this[string name]
    {
      get
      {
        // Local value first, then base, matching FindAnnotation.
        var annotation = CustomFindAnnotation(name);
        if (annotation != null)
          return annotation.Value;
        return base[name];
      }
    }
  }
}
