/*
 * Gives derived data classes one shared connection and at most one current transaction. Callers
 * set DataConnection, then call OpenConnection, BeginTrans, do their work through DataTransaction,
 * finish with Commit or RollBack, and then call CloseConnection. Open and close check the
 * connection state first, so repeated calls are skipped.
 */
using System.Data;

namespace AlreRio.Common
{
    public abstract class TransDataProvider{

        private IDbConnection mDataConnection;
        private IDbTransaction mDataTransaction;

        protected IDbConnection DataConnection{
            get{
                return mDataConnection;
            }
            set{
                mDataConnection= value;
            }
        }

        protected IDbTransaction DataTransaction{
            get{
                return mDataTransaction;
            }
        }

        public void OpenConnection() {
            /*
			 * 保证，一个transaction里的Connection只有一个，这么可以对此进行多层事务处理
			*/
            if ((mDataConnection.State != ConnectionState.Open)){
                mDataConnection.Open();
            }
        }

        public void CloseConnection() {
            /*
			 * 保证，一个transaction里的Connection只有一个，这么可以对此进行多层事务处理
			*/
            if ((mDataConnection.State != ConnectionState.Closed)){
                mDataConnection.Close();
            }
        }

        public void BeginTrans() {
            // Replaces any earlier transaction reference without committing or rolling it back.
            mDataTransaction = mDataConnection.BeginTransaction();
        }

        public void Commit() {
            if ((mDataTransaction != null)){
                mDataTransaction.Commit();
                // Clearing the field makes a later Commit or RollBack do nothing until BeginTrans
                // runs again.
                mDataTransaction = null;
            }
        }

        public void RollBack() {
            if ((mDataTransaction != null)){
                mDataTransaction.Rollback();
                mDataTransaction = null;
            }
        }
    }
}
