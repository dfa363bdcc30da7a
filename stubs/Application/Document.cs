// ZWCAD stand-in: documents, their lock and the document collection (one active drawing with its one current view).
using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;

namespace ZwSoft.ZwCAD.ApplicationServices
{
    public class Document
    {
        internal int LockCount;
        internal Point2d ViewCenter = new Point2d(210, 148.5);
        internal double ViewHeight = 297, ViewWidth = 297 * Core.Application.Aspect;
        internal Vector3d ViewDirection = new Vector3d(0, 0, 1);
        internal Point3d ViewTarget = new Point3d(0, 0, 0);
        internal double ViewTwist;
        readonly GraphicsSystem.GraphicsManager graphics;

        internal Document(Database database, string name)
        {
            Database = database; Name = name; Editor = new Editor(this);
            graphics = new GraphicsSystem.GraphicsManager(this);
        }

        public Database Database { get; }
        public Editor Editor { get; }
        public string Name { get; }
        public TransactionManager TransactionManager => Database.TransactionManager;
        public GraphicsSystem.GraphicsManager GraphicsManager => graphics;
        public DocumentLock LockDocument() { return new DocumentLock(this); }

        /// <summary>
        /// Unlike ZWCAD, which queues the string and runs it only after the current command ends,
        /// this stub runs plug-in commands at once, inside the caller, and ignores activate,
        /// wrapUpInactiveDoc and echoCommand.
        /// </summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            Core.Application.Execute("SendStringToExecute", CommandLine.Quote(command), Core.Application.Tokens(command));
        }

        // The screen keeps its aspect (SCREENSIZE): the view grows to hold the width and height asked for.
        internal void SetView(Point2d center, double width, double height, Vector3d direction, Point3d target, double twist)
        {
            double aspect = Core.Application.Aspect, h = Math.Max(height, width / aspect);
            if (!(h > 0) || double.IsInfinity(h)) h = ViewHeight;
            if (direction.Length == 0) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput);
            ViewCenter = center; ViewHeight = h; ViewWidth = h * aspect;
            ViewDirection = direction; ViewTarget = target; ViewTwist = twist;
        }

        // VIEWCTR: the view centre in UCS coordinates.
        internal Point3d ViewCenterUcs
        {
            get
            {
                Matrix3d eyeToWorld = Matrix3d.Rotation(-ViewTwist, ViewDirection, ViewTarget) *
                    Matrix3d.Displacement(ViewTarget - Point3d.Origin) * Matrix3d.PlaneToWorld(ViewDirection);
                return new Point3d(ViewCenter.X, ViewCenter.Y, 0).TransformBy(eyeToWorld).TransformBy(Editor.CurrentUserCoordinateSystem.Inverse());
            }
        }
    }

    public class DocumentLock : IDisposable
    {
        Document document;
        internal DocumentLock(Document document) { this.document = document; document.LockCount++; }
        public void Dispose() { if (document != null) { document.LockCount--; document = null; } }
    }

    public class DocumentCollection
    {
        readonly List<Document> documents = new List<Document>();
        Document active;

        /// <summary>
        /// When there is no document yet, this stub makes a new drawing on the first read, whereas
        /// ZWCAD gives null when no drawing is open.
        /// </summary>
        public Document MdiActiveDocument { get { if (active == null) Add(null); return active; } }

        // Code runs in the application context when no command is running.
        public bool IsApplicationContext => Core.Application.Running.Count == 0;

        // A new, empty drawing (the template is not read), made the active document.
        public Document Add(string templateName)
        {
            var doc = new Document(new Database(true, false), "Drawing" + (documents.Count + 1) + ".dwg");
            documents.Add(doc);
            active = doc;
            HostApplicationServices.WorkingDatabase = doc.Database;
            return doc;
        }
    }
}
