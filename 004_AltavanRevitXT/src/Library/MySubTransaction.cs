using System;
using Autodesk.Revit.DB;

namespace Altavan.RevitXT.Library
{
    /// <summary>
    /// A step that can be taken back on its own: a sub-transaction of the transaction that is open on the
    /// document, or, when none is open, a transaction of its own under the given name.
    /// </summary>
    public class MySubTransaction : IDisposable
    {
        readonly SubTransaction _sub;
        readonly Transaction _transaction;

        public MySubTransaction(Document doc)
        {
            if (doc.IsModifiable)
                _sub = new SubTransaction(doc);
            else
                _transaction = new Transaction(doc);
        }

        public TransactionStatus Start(string name) => _sub != null ? _sub.Start() : _transaction.Start(name);

        public TransactionStatus Commit() => _sub != null ? _sub.Commit() : _transaction.Commit();

        public TransactionStatus RollBack() => _sub != null ? _sub.RollBack() : _transaction.RollBack();

        public void Dispose()
        {
            if (_sub != null) _sub.Dispose(); else _transaction.Dispose();
        }
    }
}
