/*
 * Shows or hides the plugin's properties dockable pane. Execute looks up the pane registered under
 * the id from PropertiesDockablePane.GetPaneId, shows it if hidden or hides it if shown, and
 * copies the new state into the Visible flag of the plugin's PropertiesDockablePane instance.
 * PropertiesCommandAvail enables the command only in a View3D with a stored parent view id.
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
				return String.Format("{0}.{1}", typeof(PropertiesCommand).Namespace, typeof(PropertiesCommand).Name);
			}
		}

		#endregion

		#region interface implementation

		public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			UIApplication app = commandData.Application;

			DockablePaneId paneId = PropertiesDockablePane.GetPaneId();
			DockablePane myPane = app.GetDockablePane(paneId);
			// The plugin's own pane object, whose Visible flag is updated to match whatever Revit
			// pane state this call leaves.
			PropertiesDockablePane myDockablePane = Plugin_LightingModel.GetPropertiesDockablePane();

			// IsShown decides the direction, so each run flips the pane, and Visible is set right
			// after Show or Hide so that both agree.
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
				return String.Format("{0}.{1}", typeof(PropertiesCommandAvail).Namespace, typeof(PropertiesCommandAvail).Name);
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
							// Same exact-View3D and parent-view condition as the Update, Export
							// and Diagram checks.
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
