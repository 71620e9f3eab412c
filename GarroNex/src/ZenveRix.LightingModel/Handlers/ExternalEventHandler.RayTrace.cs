/*
 * Runs ray tracing as repeated ProceedBundle requests followed by one CreateLightingModel request.
 * Also paints the faces of an element's geometry with a material.
 */
using System;
using System.Threading;

using Autodesk.Revit.DB;

namespace ZenveRix.LightingModel
{
	partial class ExternalEventHandler
	{
		//! Трассировка лучей: пачки лучей обрабатываются запросами ProceedBundle, затем строится модель
		private void RayTrace(object args)
		{
			if (m_ShellCalculator == null)
				return;

			m_Progress = 0;
			m_RayTraceIsDone = false;
			while (!m_RayTraceIsDone)
			{
				// This loop never sets the done flags itself. It ends only when request handling
				// sets m_RayTraceIsDone, and it sleeps 10 ms only when a request leaves
				// m_RayTrace2IsDone false.
				m_RayTrace2IsDone = false;
				Plugin_LightingModel.MakeRequest(RequestId.ProceedBundle);
				if (!m_RayTrace2IsDone)
					Thread.Sleep(10);
			}

			Plugin_LightingModel.MakeRequest(RequestId.CreateLightingModel);
		}

		//! Окрашивание граней объекта материалом
		private void ApplyMaterialToGeometry(Document document, Element element, GeometryElement geometry, Material material)
		{
			// Nested instance geometry is handled by recursion. Paint changes the document, so a
			// transaction must be open.
			foreach (GeometryObject geometryObject in geometry)
			{
				if (geometryObject is Solid)
				{
					foreach (Face face in ((Solid)geometryObject).Faces)
						document.Paint(element.Id, face, material.Id);
				}
				else if (geometryObject is GeometryInstance)
					ApplyMaterialToGeometry(document, element, ((GeometryInstance)geometryObject).GetInstanceGeometry(), material);
			}
		}
	}
}
