// Stand-in for the AutoCAD COM automation types (Autodesk.AutoCAD.Interop): the automation face of the
// in-memory application, its drawings those of ApplicationServices' document manager and its system
// variables the application's; no AutoCAD is started and nothing is registered with COM.
namespace Autodesk.AutoCAD.Interop
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    public partial class AcadApplication
    {
        /// <summary>The application of the drawings the host has open; it starts with one open.</summary>
        public AcadApplication()
        {
            if (DocumentManager.MdiActiveDocument == null) DocumentManager.Add(null);
        }

        private static ApplicationServices.DocumentCollection DocumentManager { get { return ApplicationServices.Core.Application.DocumentManager; } }

        public bool Visible { get; set; }

        public AcadDocument ActiveDocument
        {
            get { return new AcadDocument(DocumentManager.MdiActiveDocument); }
        }

        public AcadDocuments Documents
        {
            get { return new AcadDocuments(); }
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

    /// <summary>The drawings the host has open (ApplicationServices' document manager).</summary>
    public class AcadDocuments : IEnumerable
    {
        internal AcadDocuments() { }

        /// <summary>
        /// Opens a new drawing on the template and makes it the active one.
        /// </summary>
        public AcadDocument Add(object Template)
        {
            return new AcadDocument(ApplicationServices.Core.Application.DocumentManager.Add(Template as string));
        }

        public IEnumerator GetEnumerator()
        {
            return ApplicationServices.Core.Application.DocumentManager.Cast<ApplicationServices.Document>().Select(d => new AcadDocument(d)).GetEnumerator();
        }
    }

    public interface IAcadDocument
    {
        string Name { get; }
        void Activate();
    }

    public class AcadDocument : IAcadDocument
    {
        private readonly ApplicationServices.Document m_document;

        internal AcadDocument(ApplicationServices.Document document)
        {
            m_document = document;
        }

        public string Name { get { return m_document.Name; } }

        public void Activate()
        {
            ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument = m_document;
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
