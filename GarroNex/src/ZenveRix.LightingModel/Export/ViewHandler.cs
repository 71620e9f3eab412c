/*
 * Writes the analytical objects that belong to one Revit view into an indented UTF-8 XML file.
 * Handle works out the file path, opens the writer and walks every analytical object from
 * AnalyticalObjectsDataBase, keeping only those whose target view is this view. WriteObject writes
 * each object's id, type, parent and reflection parameters, and WriteFace writes each solid face
 * as a triangle mesh. SetOutputFolder should be called before Handle; otherwise the folder is
 * empty and the file name is used as a relative path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using Autodesk.Revit.DB;

using ZenveRix.Utils;

namespace ZenveRix.LightingModel
{
    //! Запись аналитических объектов вида в файл BimML (XML)
    //
    // <BimML view="имя вида" viewId="id">
    //   <Object id="id" type="тип" parent="id родителя" diffuseReflection="..." directReflection="...">
    //     <Face>
    //       <Triangle><Vertex x="" y="" z=""/><Vertex .../><Vertex .../></Triangle>
    //     </Face>
    //   </Object>
    // </BimML>
    //
    // Координаты во внутренних единицах Revit (футы); отражения без параметра не пишутся.
    public class ViewHandler
    {
        const string Extension = ".xml";

        Document m_Document = null;
        View m_View = null;
        string m_OutputFolder = string.Empty;

        public ViewHandler(Document document, View view)
        {
            m_Document = document;
            m_View = view;
        }

        public void SetOutputFolder(string folder)
        {
            m_OutputFolder = folder;
        }

        //! Записать файл; fileName пустое - имя по виду. Возвращает путь записанного файла
        public string Handle(bool uniqueFileName, string fileName)
        {
            // Path.HasExtension counts any dot suffix as an extension, so "plan" becomes
            // "plan.xml" while "plan.v2" is kept unchanged. An empty name uses the view name.
            if (string.IsNullOrEmpty(fileName))
                fileName = m_View.Name + Extension;
            else if (!Path.HasExtension(fileName))
                fileName += Extension;

            string path = Path.Combine(m_OutputFolder, fileName);
            // With uniqueFileName false, XmlWriter.Create overwrites any existing file at the
            // path.
            if (uniqueFileName)
                path = StringUtils.GetUniqueFilename(path);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // UTF8Encoding(false) writes no byte order mark.
            settings.Encoding = new UTF8Encoding(false);

            using (XmlWriter writer = XmlWriter.Create(path, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("BimML");
                writer.WriteAttributeString("view", m_View.Name);
                writer.WriteAttributeString("viewId", m_View.Id.IntegerValue.ToString());

                // A null result still yields a well-formed file with an empty BimML root.
                Dictionary<ElementId, DirectShape> objects = AnalyticalObjectsDataBase.GetAnalyticalObjects(m_Document);
                if (objects != null)
                {
                    foreach (var item in objects)
                    {
                        DirectShape directShape = item.Value;
                        if (AnalyticalObjectEntityManager.GetTargetView(directShape) != m_View.Id)
                            continue;

                        WriteObject(writer, directShape);
                    }
                }

                writer.WriteEndElement();
                writer.WriteEndDocument();
            }

            return path;
        }

        private void WriteObject(XmlWriter writer, DirectShape directShape)
        {
            writer.WriteStartElement("Object");
            // Ids are written as ElementId.IntegerValue, the same form as viewId on the root
            // element.
            writer.WriteAttributeString("id", directShape.Id.IntegerValue.ToString());
            writer.WriteAttributeString("type", AnalyticalObjectEntityManager.GetObjectType(directShape).ToString());
            writer.WriteAttributeString("parent", AnalyticalObjectEntityManager.GetParent(directShape).IntegerValue.ToString());

            // Parameters are looked up by name. XmlConvert formats doubles culture-invariantly, so
            // the decimal separator stays a dot in any locale.
            Parameter diffuseReflection = directShape.LookupParameter(Constants.Parameter_DiffuseReflection);
            if (diffuseReflection != null)
                writer.WriteAttributeString("diffuseReflection", XmlConvert.ToString(diffuseReflection.AsDouble()));
            Parameter directReflection = directShape.LookupParameter(Constants.Parameter_DirectReflection);
            if (directReflection != null)
                writer.WriteAttributeString("directReflection", XmlConvert.ToString(directReflection.AsDouble()));

            // Only top-level solids are written; GeometryInstance and other geometry objects are
            // skipped. Each face of a solid becomes its own Face element.
            GeometryElement geometry = directShape.get_Geometry(new Options());
            if (geometry != null)
            {
                foreach (GeometryObject geom in geometry)
                {
                    Solid solid = geom as Solid;
                    if (solid == null)
                        continue;

                    foreach (Face face in solid.Faces)
                        WriteFace(writer, face);
                }
            }

            writer.WriteEndElement();
        }

        private void WriteFace(XmlWriter writer, Face face)
        {
            writer.WriteStartElement("Face");
            // Triangulate runs at its default detail level, and a face whose mesh has no triangles
            // produces an empty Face element. Each triangle writes exactly three Vertex elements,
            // in the mesh's vertex order.
            Mesh triangulation = face.Triangulate();
            for (int i = 0; i < triangulation.NumTriangles; ++i)
            {
                MeshTriangle triangle = triangulation.get_Triangle(i);
                writer.WriteStartElement("Triangle");
                for (int j = 0; j < 3; ++j)
                {
                    XYZ vertex = triangle.get_Vertex(j);
                    writer.WriteStartElement("Vertex");
                    writer.WriteAttributeString("x", XmlConvert.ToString(vertex.X));
                    writer.WriteAttributeString("y", XmlConvert.ToString(vertex.Y));
                    writer.WriteAttributeString("z", XmlConvert.ToString(vertex.Z));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
