// Stand-in for Autodesk's RevitAPI.dll: the document and its elements in memory, transactions with undo,
// filtered collectors, views with hiding and overrides, painting and the host's IFC export. Not Autodesk code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    public class Document
    {
        private readonly SortedDictionary<int, Element> m_Elements = new SortedDictionary<int, Element>();
        private readonly Dictionary<Tuple<ElementId, Face>, ElementId> m_Paint = new Dictionary<Tuple<ElementId, Face>, ElementId>();
        private int m_NextId = 100;
        internal List<Action> m_TransactionLog;
        internal readonly Stack<List<Action>> m_GroupLogs = new Stack<List<Action>>();

        /// <summary>A new, empty project (or family) document; the path is where it is saved, empty when never saved.</summary>
        public Document(string pathName = "", bool isFamilyDocument = false)
        {
            PathName = pathName;
            IsFamilyDocument = isFamilyDocument;
            Application = new Application();
            ParameterBindings = new BindingMap { Document = this };
            ProjectInformation = new ProjectInfo(this);
            new FillPatternElement(this, "<Solid fill>", true);
        }

        public Application Application { get; }
        public string PathName { get; }
        public bool IsFamilyDocument { get; }
        public ProjectInfo ProjectInformation { get; }
        public View ActiveView { get; internal set; }
        public BindingMap ParameterBindings { get; }

        public Element GetElement(ElementId id) => id != null && m_Elements.TryGetValue(id.IntegerValue, out var e) ? e : null;
        public Element GetElement(Reference reference) => GetElement(reference.ElementId);
        internal IEnumerable<Element> Elements => m_Elements.Values.ToList();

        internal ElementId Add(Element element)
        {
            var id = new ElementId(m_NextId++);
            m_Elements.Add(id.IntegerValue, element);
            m_TransactionLog?.Add(() => m_Elements.Remove(id.IntegerValue));
            return id;
        }

        /// <summary>Revit refuses every change made outside an open transaction.</summary>
        internal void Record(Action undo)
        {
            if (m_TransactionLog == null)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("Attempt to modify the model outside of transaction.");
            m_TransactionLog.Add(undo);
        }

        public ICollection<ElementId> Delete(ElementId elementId) => Delete(new List<ElementId> { elementId });

        public ICollection<ElementId> Delete(ICollection<ElementId> elementIds)
        {
            // Only the listed ids are removed and returned, whereas Revit also deletes the
            // elements that depend on them and returns those ids too.
            var deleted = new List<ElementId>();
            foreach (var id in elementIds)
            {
                Element element = GetElement(id);
                if (element == null)
                    throw new Autodesk.Revit.Exceptions.ArgumentException("The element " + id + " does not exist.");
                Record(() => m_Elements.Add(id.IntegerValue, element));
                m_Elements.Remove(id.IntegerValue);
                deleted.Add(id);
            }
            return deleted;
        }

        public void Paint(ElementId elementId, Face face, ElementId materialId)
        {
            if (!(GetElement(materialId) is Material) || !GetElement(elementId).Faces().Contains(face))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The face or the material is not valid for painting.");
            SetPaint(Tuple.Create(elementId, face), materialId);
        }

        public void RemovePaint(ElementId elementId, Face face) => SetPaint(Tuple.Create(elementId, face), null);
        public bool IsPainted(ElementId elementId, Face face) => m_Paint.ContainsKey(Tuple.Create(elementId, face));
        public ElementId GetPaintedMaterial(ElementId elementId, Face face) =>
            m_Paint.TryGetValue(Tuple.Create(elementId, face), out var id) ? id : ElementId.InvalidElementId;

        private void SetPaint(Tuple<ElementId, Face> key, ElementId materialId)
        {
            bool had = m_Paint.TryGetValue(key, out var old);
            Record(() => { if (had) m_Paint[key] = old; else m_Paint.Remove(key); });
            if (materialId == null) m_Paint.Remove(key); else m_Paint[key] = materialId;
        }

        /// <summary>The host's IFC export, written plainly: each element that the view shows, and its triangles.</summary>
        public bool Export(string folder, string name, IFCExportOptions options)
        {
            // The stub writes a text file of its own line format under the .ifc extension: a view
            // line, then for each element its id and category name, then one line per triangle
            // with its three vertices. It always returns true. Revit's exporter writes real IFC
            // data.
            var view = (View)GetElement(options.FilterViewId);
            using (var writer = new StreamWriter(Path.Combine(folder, Path.ChangeExtension(name, ".ifc"))))
            {
                writer.WriteLine("IFC;view={0}", view.Name);
                foreach (Element element in new FilteredElementCollector(this, view.Id))
                {
                    writer.WriteLine("ELEMENT;{0};{1}", element.Id, element.Category?.Name);
                    foreach (var face in element.Faces())
                    {
                        Mesh mesh = face.Triangulate();
                        for (int i = 0; i < mesh.NumTriangles; i++)
                            writer.WriteLine("TRIANGLE;{0};{1};{2}", mesh.get_Triangle(i).get_Vertex(0), mesh.get_Triangle(i).get_Vertex(1), mesh.get_Triangle(i).get_Vertex(2));
                    }
                }
            }
            return true;
        }
    }

    public class IFCExportOptions
    {
        public ElementId FilterViewId { get; set; } = ElementId.InvalidElementId;
    }

    public enum TransactionStatus { Uninitialized, Started, Committed, RolledBack }

    public class Transaction : IDisposable
    {
        private readonly Document m_Document;
        private readonly string m_Name;
        private TransactionStatus m_Status = TransactionStatus.Uninitialized;

        public Transaction(Document document, string name) { m_Document = document; m_Name = name; }

        public string GetName() => m_Name;

        public TransactionStatus Start()
        {
            if (m_Document.m_TransactionLog != null)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("A transaction is already open.");
            m_Document.m_TransactionLog = new List<Action>();
            return m_Status = TransactionStatus.Started;
        }

        public TransactionStatus Commit()
        {
            var log = Close();
            if (m_Document.m_GroupLogs.Count > 0)
                m_Document.m_GroupLogs.Peek().AddRange(log);
            return m_Status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            var log = Close();
            for (int i = log.Count - 1; i >= 0; i--) log[i]();
            return m_Status = TransactionStatus.RolledBack;
        }

        private List<Action> Close()
        {
            if (m_Status != TransactionStatus.Started)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
            var log = m_Document.m_TransactionLog;
            m_Document.m_TransactionLog = null;
            return log;
        }

        public void Dispose()
        {
            if (m_Status == TransactionStatus.Started) RollBack();
        }
    }

    /// <summary>Groups the transactions committed while it is open; RollBack undoes them all.</summary>
    public class TransactionGroup : IDisposable
    {
        private readonly Document m_Document;
        private List<Action> m_Log;

        public TransactionGroup(Document document, string name) { m_Document = document; }

        public TransactionStatus Start()
        {
            m_Log = new List<Action>();
            m_Document.m_GroupLogs.Push(m_Log);
            return TransactionStatus.Started;
        }

        public TransactionStatus Assimilate()
        {
            m_Document.m_GroupLogs.Pop();
            if (m_Document.m_GroupLogs.Count > 0) m_Document.m_GroupLogs.Peek().AddRange(m_Log);
            m_Log = null;
            return TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            m_Document.m_GroupLogs.Pop();
            for (int i = m_Log.Count - 1; i >= 0; i--) m_Log[i]();
            m_Log = null;
            return TransactionStatus.RolledBack;
        }

        public void Dispose()
        {
            if (m_Log != null) RollBack();
        }
    }

    /// <summary>All elements of a document, or those that a view shows (model elements that it does not hide).</summary>
    public class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> m_Elements;

        public FilteredElementCollector(Document document) { m_Elements = document.Elements; }

        public FilteredElementCollector(Document document, ElementId viewId)
        {
            var view = (View)document.GetElement(viewId);
            // An element counts as shown when it has geometry and the view has not hidden it by
            // id. Category visibility, crop regions and view filters, which Revit also applies,
            // play no part here.
            m_Elements = document.Elements.Where(e => e.Shape.Count > 0 && !e.IsHidden(view));
        }

        public FilteredElementCollector OfClass(Type type) { m_Elements = m_Elements.Where(type.IsInstanceOfType); return this; }

        public FilteredElementCollector OfCategory(BuiltInCategory category)
        {
            m_Elements = m_Elements.Where(e => e.Category != null && e.Category.Id.IntegerValue == (int)category);
            return this;
        }

        /// <summary>
        /// Nothing is filtered in this stub, whereas Revit leaves out element types.
        /// </summary>
        public FilteredElementCollector WhereElementIsNotElementType() => this;

        public IList<Element> ToElements() => m_Elements.ToList();
        public ICollection<ElementId> ToElementIds() => m_Elements.Select(e => e.Id).ToList();
        public IEnumerator<Element> GetEnumerator() => m_Elements.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
