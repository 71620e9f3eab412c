#region namespaces

using System;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

#endregion

namespace ZenveRix.LightingModel.Commands
{
	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	public class PropertiesCommand : IExternalCommand
	{

		#region properties

		public static string Code
		{
			get { return "4"; }
		}

		public static string CodeMini
		{
			get { return "8"; }
		}

		public static string SmallIconRelativePath
		{
			get { return @"Ico\properties-S.png"; }
		}

		public static string LargeIconRelativePath
		{
			get { return @"Ico\properties-L.png"; }
		}

		public static string FullClassName
		{
			get
			{
				string className = typeof(PropertiesCommand).Name;
				string namespace0 = typeof(PropertiesCommand).Namespace;
				return String.Format("{0}.{1}", namespace0, className);
			}
		}

		#endregion

		#region interface implementation

		public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			UIApplication app = commandData.Application;

			DockablePaneId paneId = PropertiesDockablePane.GetPaneId();
			DockablePane myPane = app.GetDockablePane(paneId);
			PropertiesDockablePane myDockablePane = Plugin_LightingModel.GetPropertiesDockablePane();

			if (!myPane.IsShown())
			{
				myPane.Show();
				myDockablePane.Visible = true;
			}
			else
			{
				myPane.Hide();
				myDockablePane.Visible = false;
			}
			return Result.Succeeded;
		}

		#endregion
	}

	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	public class PropertiesCommandAvail : IExternalCommandAvailability
	{
		#region interface implementation

		public static string FullClassName
		{
			get
			{
				string className = typeof(PropertiesCommandAvail).Name;
				string namespace0 = typeof(PropertiesCommandAvail).Namespace;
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
