using Microsoft.EntityFrameworkCore;

namespace Devart.Common.Entity
{
	/// <summary>
	/// Default SQL generation settings: identifiers unquoted, parameters written as literals, nulls
	/// inserted as NULL.
	/// </summary>
	internal class GeneratorOptions : ParametersAsLiteralsOptions
	{
		private BatchUpdateSettings batchUpdateSettings;

		private InsertNullBehaviour nullInsertBehavior;

		private bool quoteIdentifiers;

		private bool parametersAsLiterals;

		private bool reuseParameters;

		public GeneratorOptions()
		{
			// Every instance gets its own BatchUpdateSettings, so changes made through them do
			// not leak between instances.
			SetBatchUpdateSettings(new BatchUpdateSettings());
			QuoteIdentifiers(false);
			// Parameter values are inlined as literal text unless this is turned off.
			SetParametersAsLiterals(true);
			NullInsertBehavior(InsertNullBehaviour.InsertNull);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public BatchUpdateSettings GetBatchUpdateSettings()
		{
			return batchUpdateSettings;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private void SetBatchUpdateSettings(BatchUpdateSettings value)
		{
			batchUpdateSettings = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public InsertNullBehaviour NullInsertBehavior()
		{
			return nullInsertBehavior;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void NullInsertBehavior(InsertNullBehaviour value)
		{
			nullInsertBehavior = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool QuoteIdentifiers()
		{
			return quoteIdentifiers;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void QuoteIdentifiers(bool value)
		{
			quoteIdentifiers = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool GetParametersAsLiterals()
		{
			return parametersAsLiterals;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetParametersAsLiterals(bool value)
		{
			parametersAsLiterals = value;
		}

		public bool GetReuseParameters()
		{
			return reuseParameters;
		}

		public void SetReuseParameters(bool value)
		{
			reuseParameters = value;
		}
	}
}
