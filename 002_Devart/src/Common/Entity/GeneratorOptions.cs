/*
 * Holds the SQL generator's settings as get/set pairs over private fields: the batch update
 * settings, how nulls are inserted, identifier quoting, literal-versus-parameter output and
 * parameter reuse. The constructor sets the defaults: no quoting, parameters written as literals
 * and nulls inserted as NULL. Reuse stays false because the constructor never sets it.
 */
using Microsoft.EntityFrameworkCore;

namespace Devart.Common.Entity
{
	internal class GeneratorOptions : ParametersAsLiteralsOptions
	{
		/// <summary>
		/// The setter is private, so outside code can change these settings only through the
		/// reference GetBatchUpdateSettings returns.
		/// </summary>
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
			SetQuoteIdentifiers(false);
			SetParametersAsLiterals(true);
			SetNullInsertBehavior(InsertNullBehaviour.InsertNull);
		}

		public BatchUpdateSettings GetBatchUpdateSettings()
		{
			return batchUpdateSettings;
		}

		private void SetBatchUpdateSettings(BatchUpdateSettings value)
		{
			batchUpdateSettings = value;
		}

		public InsertNullBehaviour GetNullInsertBehavior()
		{
			return nullInsertBehavior;
		}

		public void SetNullInsertBehavior(InsertNullBehaviour value)
		{
			nullInsertBehavior = value;
		}

		public bool GetQuoteIdentifiers()
		{
			return quoteIdentifiers;
		}

		public void SetQuoteIdentifiers(bool value)
		{
			quoteIdentifiers = value;
		}

		public bool GetParametersAsLiterals()
		{
			return parametersAsLiterals;
		}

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
