/*
 * Reflection helpers built on TypeInfo: instance and strict-subclass tests, lookup of a method or
 * constructor by exact parameter types, attribute retrieval, and mapping a Type to a TypeCode. The
 * lookups accept binder and modifiers only as null and throw otherwise. Constructor lookup first
 * filters declared constructors by the binding flags, then compares parameter types position by
 * position.
 */
namespace System
{
  using System.Runtime.CompilerServices;
  using System.Collections.Generic;
  using System.Linq;
  using System.Linq.Expressions;
  using System.Reflection;

  internal static class TypeExtensions
  {
    public static bool IsInstanceOf(this Type type, object value)
    {
      // Null is never an instance, so false is returned without calling GetType on it.
      if (value != null)
        return type.GetTypeInfo().IsAssignableFrom(value.GetType().GetTypeInfo());
      else
        return false;
    }

    public static bool IsStrictSubclassOf(this Type type, Type baseType)
    {
      // The test is strict: typeof(int).IsStrictSubclassOf(typeof(int)) is false, and a null base
      // type also gives false.
      if (baseType != null)
        return type.GetTypeInfo().IsSubclassOf(baseType);
      else
        return false;
    }

    public static MethodInfo GetMethodByNameAndTypes(this Type type, string name, BindingFlags bindingFlags, object binder, Type[] types, object modifiers)
    {
      if (binder != null)
        throw new NotSupportedException("Argument 'binder' is not supported.");
      if (modifiers != null)
        throw new NotSupportedException("Argument 'parameterModifiers' is not supported.");
      // The first method whose name matches and whose parameter types equal types in order wins;
      // one extra or missing parameter fails SequenceEqual, and null is returned when nothing
      // matches.
      return type.GetMethods(bindingFlags).Where(method => method.Name == name && method.GetParameters().Select(parameter => parameter.ParameterType).SequenceEqual(types)).FirstOrDefault();
    }

    public static ConstructorInfo GetConstructorByTypes(this Type type, BindingFlags bindingFlags, object binder, Type[] types, object modifiers)
    {
      if (binder != null)
        throw new NotImplementedException("Argument 'binder' is not supported.");
      if (modifiers != null)
        throw new NotImplementedException("Argument 'modifiers' is not supported.");
      foreach (ConstructorInfo constructor in GetDeclaredConstructors(type, bindingFlags))
      {
        ParameterInfo[] parameters = constructor.GetParameters();
        // Comparing lengths first keeps the index loop within types; the loop stops at the first
        // mismatched parameter.
        if (parameters.Length == types.Length)
        {
          bool matches = true;
          for (int index = 0; index < parameters.Length && matches; ++index)
            matches &= parameters[index].ParameterType.Equals(types[index]);
          if (matches)
            return constructor;
        }
      }
      return null;
    }

    private static IEnumerable<ConstructorInfo> GetDeclaredConstructors(Type type, BindingFlags bindingFlags)
    {
      bool instance = (bindingFlags & BindingFlags.Instance) == BindingFlags.Instance;
      bool isStatic = (bindingFlags & BindingFlags.Static) == BindingFlags.Static;
      bool isPublic = (bindingFlags & BindingFlags.Public) == BindingFlags.Public;
      bool nonPublic = (bindingFlags & BindingFlags.NonPublic) == BindingFlags.NonPublic;
      // If neither Instance nor Static, or neither Public nor NonPublic, is set, no constructor
      // can qualify, so the sequence is empty.
      if (!instance && !isStatic || !isPublic && !nonPublic)
        yield break;
      foreach (ConstructorInfo constructor in type.GetTypeInfo().DeclaredConstructors)
      {
        // Internal, protected, their combinations and private all count as non-public here.
        bool isNonPublic = constructor.IsAssembly || constructor.IsFamily || constructor.IsFamilyAndAssembly || constructor.IsFamilyOrAssembly || constructor.IsPrivate;
        // A constructor is skipped when its visibility matches neither requested visibility flag,
        // or its static-ness matches neither Instance nor Static; with Public|Instance, a private
        // instance constructor is skipped.
        if (isNonPublic != nonPublic && constructor.IsPublic != isPublic || constructor.IsStatic != isStatic && !constructor.IsStatic != instance)
          continue;
        yield return constructor;
      }
    }

    public static object[] GetCustomAttributesArray(this Type type, Type attributeType, bool inherit)
    {
      // ToArray<object> copies the attributes into a plain object array.
      return type.GetTypeInfo().GetCustomAttributes(attributeType, inherit).ToArray<object>();
    }

    /// <summary>
    /// Enums map to their underlying type, so an enum backed by byte gives Byte; null gives Empty,
    /// and any type not listed here, including Nullable&lt;int&gt;, gives Object.
    /// </summary>
    public static TypeCode GetTypeCode(Type type)
    {
      if (type == null)
        return TypeCode.Empty;
      if (type.IsEnum)
        type = Enum.GetUnderlyingType(type);
      if (type == typeof (sbyte))
        return TypeCode.SByte;
      if (type == typeof (short))
        return TypeCode.Int16;
      if (type == typeof (int))
        return TypeCode.Int32;
      if (type == typeof (long))
        return TypeCode.Int64;
      if (type == typeof (byte))
        return TypeCode.Byte;
      if (type == typeof (ushort))
        return TypeCode.UInt16;
      if (type == typeof (uint))
        return TypeCode.UInt32;
      if (type == typeof (ulong))
        return TypeCode.UInt64;
      if (type == typeof (float))
        return TypeCode.Single;
      if (type == typeof (double))
        return TypeCode.Double;
      if (type == typeof (decimal))
        return TypeCode.Decimal;
      if (type == typeof (string))
        return TypeCode.String;
      if (type == typeof (DateTime))
        return TypeCode.DateTime;
      if (type == typeof (bool))
        return TypeCode.Boolean;
      if (type == typeof (char))
        return TypeCode.Char;
      return TypeCode.Object;
    }
  }
}
