/*
 * Opens MappingDialog as a modal dialog for the active document and reports Succeeded only when it
 * closes with OK. MappingCommandAvail enables the command in any active view whose exact type is
 * View3D.
 */
#region namespaces

using System;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenveRix.LightingModel.Dialogs;
using ZenveRix.LightingModel.Mapping;

#endregion

namespace ZenveRix.LightingModel.Commands
{
	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	public class MappingCommand : IExternalCommand
	{
		#region properties

		public static string Code
		{
			get { return "5"; }
		}

		public static string SmallIconRelativePath
		{
			get { return @"Ico\mapping-S.png"; }
		}

		public static string LargeIconRelativePath
		{
			get { return @"Ico\mapping-L.png"; }
		}

		public static string FullClassName
		{
			get
			{
				return String.Format("{0}.{1}", typeof(MappingCommand).Namespace, typeof(MappingCommand).Name);
			}
		}

		#endregion

		#region interface implementation

		public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			// The using block disposes the form after ShowDialog returns, and any result other
			// than OK becomes Failed.
			using (var form = new MappingDialog(commandData.Application.ActiveUIDocument.Document))
				return form.ShowDialog() == DialogResult.OK ? Result.Succeeded : Result.Failed;
		}

		#endregion
	}

	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	public class MappingCommandAvail : IExternalCommandAvailability
	{
		#region interface implementation

		public static string FullClassName
		{
			get
			{
				return String.Format("{0}.{1}", typeof(MappingCommandAvail).Namespace, typeof(MappingCommandAvail).Name);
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
						// Unlike the other availability checks, there is no parent view test here,
						// so any View3D qualifies, with or without a parent view id.
						if (uiApp.ActiveUIDocument.Document.ActiveView.GetType() == typeof(View3D))
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		#endregion
	}
}
