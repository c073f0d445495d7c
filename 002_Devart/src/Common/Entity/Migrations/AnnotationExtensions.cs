/*
 * Reads typed settings from the annotations attached to Entity Framework Core migration
 * operations, falling back to a caller-supplied default when an annotation is absent. Each typed
 * getter first tests presence with HasAnnotation and only then reads the raw value through the
 * indexer-based GetAnnotation, so a missing name returns the default instead of reaching the
 * indexer. The prefixed getters add a first lookup under a combined name before the plain one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore.Update;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Metadata;

namespace Devart.Common.Entity.Migrations
{
	internal static class AnnotationExtensions
	{
		/// <summary>
		/// Maps an operation to the OperationKind member whose name matches its runtime class
		/// exactly, so an AddColumnOperation needs a member named AddColumnOperation; Enum.Parse
		/// throws ArgumentException when no member matches.
		/// </summary>
		public static OperationKind GetOperationKind(this MigrationOperation operation)
		{
			return (OperationKind)Enum.Parse(typeof(OperationKind), operation.GetType().Name);
		}

		public static bool HasAnnotations(this MigrationOperation operation)
		{
			IEnumerable<Microsoft.EntityFrameworkCore.Infrastructure.Annotation> ann = operation.GetAnnotations();
			return ann != null && ann.Any();
		}

		public static bool HasAnnotation(this MigrationOperation operation, string name)
		{
			return operation.FindAnnotation(name) != null;
		}

		/// <summary>
		/// Lookup order is prefix plus name, then name, then defaultValue: for prefix "Pre" and
		/// name "Flag" it tries "PreFlag" first. A null or empty prefix goes straight to the plain
		/// lookup.
		/// </summary>
		public static bool GetBoolWithPrefix(this MigrationOperation operation, string prefix, string name, bool defaultValue)
		{
			if (!String.IsNullOrEmpty(prefix))
			{
				string prefixName = prefix + name;
				if (HasAnnotation(operation, prefixName))
					return (bool)GetAnnotation(operation, prefixName);
			}

			return GetBool(operation, name, defaultValue);
		}

		public static bool GetBool(this MigrationOperation operation, string name, bool defaultValue)
		{
			if (!HasAnnotation(operation, name))
				return defaultValue;
			// Presence is checked on the annotation, not on its value, so an annotation stored
			// with a null value makes this unboxing throw; GetNullableBool accepts a null value
			// instead.
			return (bool)GetAnnotation(operation, name);
		}

		public static bool? GetNullableBool(this MigrationOperation operation, string name, bool? defaultValue)
		{
			if (!HasAnnotation(operation, name))
				return defaultValue;
			return (bool?)GetAnnotation(operation, name);
		}

		public static string GetStringWithPrefix(this MigrationOperation operation, string prefix, string name, string defaultValue)
		{
			if (!String.IsNullOrEmpty(prefix))
			{
				string prefixName = prefix + name;
				if (HasAnnotation(operation, prefixName))
					return (string)GetAnnotation(operation, prefixName);
			}

			return GetString(operation, name, defaultValue);
		}

		public static string GetString(this MigrationOperation operation, string name, string defaultValue)
		{
			if (!HasAnnotation(operation, name))
				return defaultValue;
			return (string)GetAnnotation(operation, name);
		}

		public static IEnumerable<string> GetStrings(this MigrationOperation operation, string name, IEnumerable<string> defaultValue)
		{
			if (!HasAnnotation(operation, name))
				return defaultValue;
			return (IEnumerable<string>)GetAnnotation(operation, name);
		}

		public static int GetInt(this MigrationOperation operation, string name, int defaultValue)
		{
			if (!HasAnnotation(operation, name))
				return defaultValue;
			return (int)GetAnnotation(operation, name);
		}

		public static object GetAnnotation(this MigrationOperation operation, string name)
		{
			return operation[name];
		}
	}
}
