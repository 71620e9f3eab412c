/*
 * Exports the analytical model after the user picks formats and a folder in ExportDialog. Execute
 * first settles LAMSettings.ExportPath, then maps the IFC and BimML flags to a single request for
 * Plugin_LightingModel, returning Cancelled whenever a step is abandoned. ExportCommandAvail
 * requires a View3D with a stored parent view id.
 */
#region namespaces

using System;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.IO;
using System.Windows.Forms;

#endregion

namespace ZenveRix.LightingModel.Commands
{
	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	public class ExportCommand : IExternalCommand
	{

		#region properties

		public static string Code
		{
			get { return "6"; }
		}

		public static string SmallIconRelativePath
		{
			get { return @"Ico\export-S.png"; }
		}

		public static string LargeIconRelativePath
		{
			get { return @"Ico\export-L.png"; }
		}

		public static string FullClassName
		{
			get
			{
				return String.Format("{0}.{1}", typeof(ExportCommand).Namespace, typeof(ExportCommand).Name);
			}
		}

		#endregion

		#region interface implementation

		public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			using (var _ExportDialog = new LightingModel.Dialogs.ExportDialog())
			{
				// Only an OK result goes on; any other result reaches the Cancelled return at the
				// end.
				if (_ExportDialog.ShowDialog() == DialogResult.OK)
				{
					// Определение пути
					if (Directory.Exists(_ExportDialog.SelectedPath))
						LAMSettings.ExportPath = _ExportDialog.SelectedPath;
					else
					{
						// Fallback when the dialog's folder does not exist: the folder of the
						// saved project file, e.g. a PathName of D:\Models\house.rvt gives
						// D:\Models.
						string filePath = commandData.Application.ActiveUIDocument.Document.PathName;

						// An unsaved document has an empty PathName, so the user is asked to
						// browse for a folder, and cancelling that ends the command.
						if (String.IsNullOrEmpty(filePath))
						{
							using (var _FolderBrowserDialog = new FolderBrowserDialog())
							{
								if (_FolderBrowserDialog.ShowDialog() == DialogResult.OK)
									LAMSettings.ExportPath = _FolderBrowserDialog.SelectedPath;
								else
									return Result.Cancelled;
							}
						}
						else
							LAMSettings.ExportPath = Path.GetDirectoryName(filePath);
					}

					// Определение команды
					if (LAMSettings.ExportIfc && LAMSettings.ExportBimML)
						Plugin_LightingModel.MakeRequest(RequestId.ExportModel);
					else if (LAMSettings.ExportIfc)
						Plugin_LightingModel.MakeRequest(RequestId.ExportIFC);
					else if (LAMSettings.ExportBimML)
						Plugin_LightingModel.MakeRequest(RequestId.ExportBimML);
					else
						return Result.Cancelled;

					// Reached only after ExportModel (both formats), ExportIFC or ExportBimML has
					// been requested. With no format chosen the command returns Cancelled, but
					// ExportPath has already been set by then.
					return Result.Succeeded;
				}
			}
			return Result.Cancelled;
		}

		#endregion
	}

	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	public class ExportCommandAvail : IExternalCommandAvailability
	{
		#region interface implementation

		public static string FullClassName
		{
			get
			{
				return String.Format("{0}.{1}", typeof(ExportCommandAvail).Namespace, typeof(ExportCommandAvail).Name);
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
							// Same exact-View3D and parent-view condition as the Update, Diagram
							// and Properties checks.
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
