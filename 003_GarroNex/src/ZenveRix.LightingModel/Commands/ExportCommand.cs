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
				string className = typeof(ExportCommand).Name;
				string namespace0 = typeof(ExportCommand).Namespace;
				return String.Format("{0}.{1}", namespace0, className);
			}
		}

		#endregion

		#region interface implementation

		public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			var _ExportDialog = new LightingModel.Dialogs.ExportDialog();
			if (_ExportDialog.ShowDialog() == DialogResult.OK)
			{
				// Определение пути
				if (Directory.Exists(_ExportDialog.SelectedPath))
					LAMSettings.ExportPath = _ExportDialog.SelectedPath;
				else
				{
					string filePath = commandData.Application.ActiveUIDocument.Document.PathName;

					if (String.IsNullOrEmpty(filePath))
					{
						var _FolderBrowserDialog = new FolderBrowserDialog();
						if (_FolderBrowserDialog.ShowDialog() == DialogResult.OK)
							LAMSettings.ExportPath = _FolderBrowserDialog.SelectedPath;
						else
							return Result.Cancelled;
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

				return Result.Succeeded;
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
				string className = typeof(ExportCommandAvail).Name;
				string namespace0 = typeof(ExportCommandAvail).Namespace;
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
