/*
 * Defines a ribbon command and its availability check for 3D views that carry a stored parent view
 * id. Execute reports success and takes no further action.
 */
#region namespaces

using System;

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

		/// <summary>
		/// Namespace-qualified type name, built the same way as in the other command classes.
		/// </summary>
		public static string FullClassName
		{
			get
			{
				return String.Format("{0}.{1}", typeof(DiagramCommand).Namespace, typeof(DiagramCommand).Name);
			}
		}

		#endregion

		#region interface implementation

		public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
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
				return String.Format("{0}.{1}", typeof(DiagramCommandAvail).Namespace, typeof(DiagramCommandAvail).Name);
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
							// The reverse of CreateCommandAvail's parent test: the view must be
							// exactly View3D and must have a stored parent view id.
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
	}
}
