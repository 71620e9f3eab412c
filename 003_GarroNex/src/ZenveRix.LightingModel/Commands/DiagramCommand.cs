#region namespaces

using System;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

#endregion

namespace ZenveRix.LightingModel.Commands
{
	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	public class DiagramCommand : IExternalCommand
	{

		#region properties

		public static string Code
		{
			get { return "9"; }
		}

		public static string SmallIconRelativePath
		{
			get { return @"Ico\diagram-S.png"; }
		}

		public static string LargeIconRelativePath
		{
			get { return @"Ico\diagram-L.png"; }
		}

		public static string FullClassName
		{
			get
			{
				string className = typeof(DiagramCommand).Name;
				string namespace0 = typeof(DiagramCommand).Namespace;
				return String.Format("{0}.{1}", namespace0, className);
			}
		}

		#endregion

		#region interface implementation

		public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			UIApplication uiApp = commandData.Application;
			Application app = uiApp.Application;
			Document doc = uiApp.ActiveUIDocument.Document;

			return Result.Succeeded;
		}

		#endregion
	}

	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	public class DiagramCommandAvail : IExternalCommandAvailability
	{
		#region interface implementation

		public static string FullClassName
		{
			get
			{
				string className = typeof(DiagramCommandAvail).Name;
				string namespace0 = typeof(DiagramCommandAvail).Namespace;
				return String.Format("{0}.{1}", namespace0, className);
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
						Type t = typeof(View3D);
						if ((uiApp.ActiveUIDocument.Document.ActiveView).GetType() == t)
						{
							ElementId parentId = ElementId.InvalidElementId;
							if (AnalyticalViewEntityManager.GetParentViewId((uiApp.ActiveUIDocument.Document.ActiveView)) != parentId)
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
	}
}
