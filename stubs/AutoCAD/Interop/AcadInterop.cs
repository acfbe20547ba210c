// Stand-in for the AutoCAD COM automation types (Autodesk.AutoCAD.Interop): a plain in-memory
// application holding its open drawings; no AutoCAD is started and nothing is registered with COM.
namespace Autodesk.AutoCAD.Interop
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;

    public partial class AcadApplication
    {
        private readonly AcadDocuments m_documents;

        public AcadApplication()
        {
            m_documents = new AcadDocuments(this);
            m_documents.Add("");
        }

        public bool Visible { get; set; }

        public AcadDocument ActiveDocument { get; set; }

        public AcadDocuments Documents
        {
            get { return m_documents; }
        }

        /// <summary>
        /// Loads an ObjectARX application; a missing file fails as in the host.
        /// </summary>
        public void LoadArx(string name)
        {
            if (!File.Exists(name))
                throw new FileNotFoundException("LoadArx failed", name);
        }
    }

    public class AcadDocuments : IEnumerable
    {
        private readonly AcadApplication m_application;
        private readonly List<AcadDocument> m_documents = new List<AcadDocument>();

        internal AcadDocuments(AcadApplication application)
        {
            m_application = application;
        }

        /// <summary>
        /// Opens a new drawing and makes it the active one; the template is not read here.
        /// </summary>
        public AcadDocument Add(object Template)
        {
            AcadDocument document = new AcadDocument(m_application, "Drawing" + (m_documents.Count + 1) + ".dwg");
            m_documents.Add(document);
            document.Activate();
            return document;
        }

        public IEnumerator GetEnumerator()
        {
            return m_documents.GetEnumerator();
        }
    }

    public interface IAcadDocument
    {
        string Name { get; }
        void Activate();
    }

    public class AcadDocument : IAcadDocument
    {
        private readonly AcadApplication m_application;

        internal AcadDocument(AcadApplication application, string name)
        {
            m_application = application;
            Name = name;
        }

        public string Name { get; private set; }

        public void Activate()
        {
            m_application.ActiveDocument = this;
        }

        /// <summary>The application's system variables (ApplicationServices.Core.Application keeps them).</summary>
        public object GetVariable(string Name)
        {
            return ApplicationServices.Core.Application.GetSystemVariable(Name);
        }

        public void SetVariable(string Name, object Value)
        {
            ApplicationServices.Core.Application.SetSystemVariable(Name, Value);
        }

        /// <summary>
        /// The command text goes to the host's command line (SentCommands), to run when the current
        /// command is done; without a host runner it stays there unrun.
        /// </summary>
        public void SendCommand(string Command)
        {
            SentCommands.Enqueue(Command.TrimEnd('\n'));
        }

        /// <summary>Commands sent to the command line and not run yet.</summary>
        public static Queue<string> SentCommands { get; } = new Queue<string>();
    }
}

namespace Autodesk.AutoCAD.Interop.Common
{
    /// <summary>
    /// The drawing objects' automation interface.
    /// </summary>
    public interface IAcadEntity
    {
    }
}
