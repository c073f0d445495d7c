/*
 * Wraps a provider DbConnection so that connection members delegate to an inner connection, while
 * transactions and commands are handed back wrapped. The inner connection is either built by the
 * subclass's CreateInnerConnection and given the connection string, or supplied by the caller.
 * Either way it is stored once in a constructor, and every member reads it through
 * GetInnerConnection. Commands made on the inner connection are passed to the subclass's
 * CreateWrappedCommand, and disposing the wrapper also disposes the inner connection.
 */
using System.Data;
using System.Data.Common;
using System.Transactions;

namespace Devart.Common.Entity
{
	internal abstract class WrappedDbConnection : DbConnection, IConnectionProvider
	{
		private DbConnection _Connection;
		protected abstract DbConnection CreateInnerConnection();
		protected abstract CommandWrapperBase CreateWrappedCommand(DbCommandBase command);

		public WrappedDbConnection(string connectionString)
		{
			Guard.ThrowIfNull(connectionString, "connectionString");
			// CreateInnerConnection is abstract and runs here inside the base constructor, before
			// the derived constructor body, so an override cannot rely on fields the derived
			// constructor sets.
			SetInnerConnection(CreateInnerConnection());
			GetInnerConnection().ConnectionString = connectionString;
		}

		public WrappedDbConnection(DbConnection connection)
		{
			Guard.ThrowIfNull(connection, "connection");
			SetInnerConnection(connection);
		}

		public override string ConnectionString
		{
			get { return GetInnerConnection().ConnectionString; }
			set { GetInnerConnection().ConnectionString = value; }
		}

		public override string Database
		{
			get { return GetInnerConnection().Database; }
		}

		public override string DataSource
		{
			get { return GetInnerConnection().DataSource; }
		}

		public override string ServerVersion
		{
			get { return GetInnerConnection().ServerVersion; }
		}

		public override ConnectionState State
		{
			get { return GetInnerConnection().State; }
		}

		public override void ChangeDatabase(string databaseName)
		{
			GetInnerConnection().ChangeDatabase(databaseName);
		}

		public override void Close()
		{
			GetInnerConnection().Close();
		}

		public override void Open()
		{
			GetInnerConnection().Open();
		}

		protected override DbTransaction BeginDbTransaction(System.Data.IsolationLevel isolationLevel)
		{
			// The wrapped transaction keeps a reference to this wrapper rather than to the inner
			// connection.
			return new WrappedTransaction(this, GetInnerConnection().BeginTransaction(isolationLevel));
		}

		public override void EnlistTransaction(Transaction transaction)
		{
			GetInnerConnection().EnlistTransaction(transaction);
		}

		protected override DbCommand CreateDbCommand()
		{
			// The cast throws InvalidCastException unless the inner provider's commands derive
			// from DbCommandBase.
			var command = (DbCommandBase)GetInnerConnection().CreateCommand();
			return CreateWrappedCommand(command);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// The inner connection is disposed together with the wrapper, including one the caller
			// passed in, so the wrapper takes ownership of it.
			if (disposing && GetInnerConnection() != null)
				GetInnerConnection().Dispose();
		}

		public DbConnection GetInnerConnection()
		{
			return _Connection;
		}

		private void SetInnerConnection(DbConnection connection)
		{
			_Connection = connection;
		}
	}
}
