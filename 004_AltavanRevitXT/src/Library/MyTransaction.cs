using System;
using Autodesk.Revit.DB;

namespace Altavan.RevitXT.Library
{
    /// <summary>
    /// A command's transaction on the document: started with the name the undo list shows, committed or
    /// rolled back; disposed while still open, it is rolled back.
    /// </summary>
    public class MyTransaction : IDisposable
    {
        readonly Transaction _transaction;

        public MyTransaction(Document doc)
        {
            _transaction = new Transaction(doc);
        }

        public TransactionStatus Start(string name) => _transaction.Start(name);

        public TransactionStatus Commit() => _transaction.Commit();

        public TransactionStatus RollBack() => _transaction.RollBack();

        public void Dispose() => _transaction.Dispose();
    }
}
