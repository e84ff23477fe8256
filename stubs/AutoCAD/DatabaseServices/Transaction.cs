// Stand-in for the CAD program's managed API: transactions. A transaction remembers the state of
// each object it opens and the objects added through it; Commit keeps the changes (an inner
// transaction hands them to the outer one) and Abort, or Dispose without Commit, undoes them.
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Transaction : DisposableWrapper
    {
        private readonly TransactionManager _objManager;
        private readonly Dictionary<DBObject, DBObject> _dicStates = new Dictionary<DBObject, DBObject>();
        private readonly List<DBObject> _lstNewObjects = new List<DBObject>();
        private readonly object[] _arrHeader;
        private bool _bEnded;

        internal Transaction(TransactionManager objManager)
        {
            _objManager = objManager;
            _arrHeader = objManager.Database.CaptureHeader();
        }

        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            return GetObject(id, mode, false);
        }

        /// <summary>
        /// The mode is ignored, so an object opened ForRead can be changed here, whereas AutoCAD
        /// throws eNotOpenForWrite when it is modified.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            CheckActive();
            if (id.IsNull)
            {
                throw new Runtime.Exception(ErrorStatus.NullObjectId);
            }
            DBObject objTarget = id.Target;
            if (objTarget == null)
            {
                throw new Runtime.Exception(ErrorStatus.UnknownHandle, "no object has the id " + id);
            }
            if (objTarget.IsErased && !openErased)
            {
                throw new Runtime.Exception(ErrorStatus.WasErased);
            }
            Remember(objTarget);
            return objTarget;
        }

        /// <summary>
        /// Takes an object just added to a database into the transaction: Abort removes it again.
        /// </summary>
        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            CheckActive();
            if (obj.Database == null)
            {
                throw new Runtime.Exception(ErrorStatus.NotInDatabase);
            }
            if (add)
            {
                if (!_lstNewObjects.Contains(obj))
                {
                    _lstNewObjects.Add(obj);
                }
            }
            else
            {
                _lstNewObjects.Remove(obj);
            }
        }

        public void Commit()
        {
            CheckActive();
            _bEnded = true;
            Transaction objOuter = _objManager.End(this);
            if (objOuter != null)
            {
                foreach (KeyValuePair<DBObject, DBObject> objEntry in _dicStates)
                {
                    if (!objOuter._dicStates.ContainsKey(objEntry.Key) && !objOuter._lstNewObjects.Contains(objEntry.Key))
                    {
                        objOuter._dicStates.Add(objEntry.Key, objEntry.Value);
                    }
                }
                foreach (DBObject objNew in _lstNewObjects)
                {
                    if (!objOuter._lstNewObjects.Contains(objNew))
                    {
                        objOuter._lstNewObjects.Add(objNew);
                    }
                }
            }
        }

        /// <summary>
        /// Undoes the transaction's changes; on a transaction already ended it does nothing.
        /// </summary>
        public void Abort()
        {
            if (_bEnded)
            {
                return;
            }
            _bEnded = true;
            _objManager.End(this);
            _objManager.Database.RestoreHeader(_arrHeader);
            foreach (KeyValuePair<DBObject, DBObject> objEntry in _dicStates)
            {
                objEntry.Key.RestoreState(objEntry.Value);
            }
            for (int i = _lstNewObjects.Count - 1; i >= 0; i--)
            {
                DBObject objNew = _lstNewObjects[i];
                if (objNew.Database != null)
                {
                    objNew.Database.RemoveObject(objNew);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!_bEnded)
            {
                Abort();
            }
        }

        private void Remember(DBObject objTarget)
        {
            if (!_dicStates.ContainsKey(objTarget) && !_lstNewObjects.Contains(objTarget))
            {
                _dicStates.Add(objTarget, objTarget.CaptureState());
            }
        }

        private void CheckActive()
        {
            if (_bEnded)
            {
                throw new Runtime.Exception(ErrorStatus.NoActiveTransactions, "the transaction has ended");
            }
        }
    }

    public class TransactionManager : DisposableWrapper
    {
        private readonly List<Transaction> _lstActive = new List<Transaction>();

        internal TransactionManager(Database objDatabase)
        {
            Database = objDatabase;
        }

        internal Database Database { get; private set; }

        public Transaction TopTransaction
        {
            get { return _lstActive.Count == 0 ? null : _lstActive[_lstActive.Count - 1]; }
        }

        public Transaction StartTransaction()
        {
            Transaction objTransaction = new Transaction(this);
            _lstActive.Add(objTransaction);
            return objTransaction;
        }

        /// <summary>
        /// Ends a transaction (and any still open inside it); gives back the one around it.
        /// </summary>
        internal Transaction End(Transaction objTransaction)
        {
            int iIndex = _lstActive.IndexOf(objTransaction);
            if (iIndex < 0)
            {
                return null;
            }
            // Transactions still open inside this one are aborted first.
            while (_lstActive.Count - 1 > iIndex)
            {
                _lstActive[_lstActive.Count - 1].Abort();
            }
            _lstActive.RemoveAt(iIndex);
            return TopTransaction;
        }
    }
}
