/*
 * Loads the settings stored on the active analytical view into the shared LAMSettings and requests
 * a model update. Execute rejects views without a parent view id and copies the step, precision,
 * forms, shell and model type values. Stairs, rooms, topology and mapping are copied only for
 * space planning, and the UpdateModel request is raised last. UpdateCommandAvail enables the
 * command only on a View3D with a parent view id.
 */
#region namespaces

using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.IFC;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;

#endregion

namespace ZenveRix.LightingModel.Commands
{
	[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
	public class UpdateCommand : IExternalCommand
	{
		#region properties

		public static string Code
		{
			get { return "2"; }
		}

		public static string SmallIconRelativePath
		{
			get { return @"Ico\update-S.png"; }
		}

		public static string LargeIconRelativePath
		{
			get { return @"Ico\update-L.png"; }
		}

		public static string FullClassName
		{
			get
			{
				return String.Format("{0}.{1}", typeof(UpdateCommand).Namespace, typeof(UpdateCommand).Name);
			}
		}

		#endregion

		#region interface implementation

		public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			View view = commandData.Application.ActiveUIDocument.Document.ActiveView;

			// Execute repeats the parent-view test itself and returns Failed when the view has
			// none; it does not check the view type.
			if (AnalyticalViewEntityManager.GetParentViewId(view) == ElementId.InvalidElementId)
				return Result.Failed;

			double step = AnalyticalViewEntityManager.GetStepProperty(view);
			// Stored values of zero or less fall back to defaults: step 1 and precision 5. For
			// example, a stored step of 0 becomes 1, while 0.5 is kept.
			if (step > 0)
				LAMSettings.Step = step;
			else
				LAMSettings.Step = 1;

			int precision = AnalyticalViewEntityManager.GetPrecisionProperty(view);
			if (precision > 0)
				LAMSettings.Precision = precision;
			else
				LAMSettings.Precision = 5;

			// Проёмы и Оболочка
			LAMSettings.Forms = AnalyticalViewEntityManager.GetFormsProperty(view);
			LAMSettings.Shell = AnalyticalViewEntityManager.GetShellProperty(view);

			// Тип модели
			LAMSettings.ModelType = (AnalyticalModelType) AnalyticalViewEntityManager.GetModelTypeProperty(view);

			// The stored model type is cast directly to AnalyticalModelType. Stairs, Spaces,
			// Topology and Mapping are read only for SpacePlaning; for other types LAMSettings
			// keeps whatever values those four already held.
			if (LAMSettings.ModelType == AnalyticalModelType.SpacePlaning)
			{
				// Лестницы и Помещения и Топология
				LAMSettings.Stairs = AnalyticalViewEntityManager.GetStairsProperty(view);
				LAMSettings.Spaces = AnalyticalViewEntityManager.GetRoomsProperty(view);
				LAMSettings.Topology = AnalyticalViewEntityManager.GetTopologyProperty(view);
				LAMSettings.Mapping = AnalyticalViewEntityManager.GetMappingProperty(view);
			}


			// The request is raised only after every setting above is written, because it is made
			// from the state left in LAMSettings.
			Plugin_LightingModel.MakeRequest(RequestId.UpdateModel);
			return Result.Succeeded;
		}

		#endregion
	}

	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	public class UpdateCommandAvail : IExternalCommandAvailability
	{
		#region interface implementation

		public static string FullClassName
		{
			get
			{
				return String.Format("{0}.{1}", typeof(UpdateCommandAvail).Namespace, typeof(UpdateCommandAvail).Name);
			}
		}

		public virtual bool IsCommandAvailable(UIApplication uiApp, CategorySet selectedCategories)
		{
			if (uiApp.ActiveUIDocument != null)
			{
				if (uiApp.ActiveUIDocument.Document != null)
				{
					if (uiApp.ActiveUIDocument.Document.ActiveView != null)
					{
						if (uiApp.ActiveUIDocument.Document.ActiveView.GetType() == typeof(View3D))
						{
							// Same parent-view condition as the Export, Diagram and Properties
							// checks, and the opposite of CreateCommandAvail.
							if (AnalyticalViewEntityManager.GetParentViewId(uiApp.ActiveUIDocument.Document.ActiveView) != ElementId.InvalidElementId)
							{
								return true;
							}
						}
					}
				}
			}

			return false;
		}

		#endregion

		public UpdateCommandAvail()
		{
		}
	}
}
