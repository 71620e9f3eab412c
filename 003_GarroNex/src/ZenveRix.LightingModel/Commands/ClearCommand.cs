#region namespaces

using System;
using System.Collections.Generic;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using ZenveRix.Utils;

#endregion

namespace ZenveRix.LightingModel.Commands
{
	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	public class ClearCommand : IExternalCommand
	{

		#region properties

		public static string Code
		{
			get { return "3"; }
		}

		public static string SmallIconRelativePath
		{
			get { return @"Ico\clear-S.png"; }
		}

		public static string LargeIconRelativePath
		{
			get { return @"Ico\clear-L.png"; }
		}

		public static string FullClassName
		{
			get
			{
				string className = typeof(ClearCommand).Name;
				string namespace0 = typeof(ClearCommand).Namespace;
				return String.Format("{0}.{1}", namespace0, className);
			}
		}

		#endregion

		#region interface implementation

		public virtual Result Execute(ExternalCommandData _CommandData, ref string _Message, ElementSet _Elements)
		{
			var aoAssociatedData = AnalyticalObjectsDataBase.GetAnalyticalObjects(_CommandData.Application.ActiveUIDocument.Document);

			var outdatedElementsIdsToRemove = new List<ElementId>();

			foreach (var x in aoAssociatedData ?? new())
			{
				Document doc = _CommandData.Application.ActiveUIDocument.Document;
				ElementId id = AnalyticalObjectEntityManager.GetTargetView(x.Value);
				Element e = doc.GetElement(id);

				if (e == null)
				{
					outdatedElementsIdsToRemove.Add(x.Key);
				}
			}

			Transaction trans = new Transaction(_CommandData.Application.ActiveUIDocument.Document, "Плагин:Удаление неиспользуемых аналитических объектов");
			trans.Start();
			foreach (var id in outdatedElementsIdsToRemove)
			{
				AnalyticalObjectsDataBase.Remove(_CommandData.Application.ActiveUIDocument.Document, id);
			}
			trans.Commit();
			ValueType result = outdatedElementsIdsToRemove.Count;
			MessageBoxUtils.ShowMessageBox($"Очистка завершена. Удалено объектов: {result}");

			return Result.Succeeded;
		}
		#endregion
	}

	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	public class ClearCommandAvail : IExternalCommandAvailability
	{
		#region interface implementation

		public static string FullClassName
		{
			get
			{
				string className = typeof(ClearCommandAvail).Name;
				string namespace0 = typeof(ClearCommandAvail).Namespace;
				return String.Format("{0}.{1}", namespace0, className);
			}
		}

		public virtual bool IsCommandAvailable(UIApplication uiApp, CategorySet selectedCategories)
		{
			return true; // всегда доступна
		}

		#endregion
	}
}
