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
				string className = typeof(MappingCommand).Name;
				string namespace0 = typeof(MappingCommand).Namespace;
				return String.Format("{0}.{1}", namespace0, className);
			}
		}

		#endregion

		#region interface implementation

		public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			var form = new MappingDialog(commandData.Application.ActiveUIDocument.Document);

			int res = 0;
			if (form.ShowDialog() != DialogResult.OK) res = ~res;
			
			return (Result)(res);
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
				string className = typeof(MappingCommandAvail).Name;
				string namespace0 = typeof(MappingCommandAvail).Namespace;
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
