/*
 * Removes stored analytical-object records whose target view no longer exists in the active
 * document. ClearCommand first gathers the stale keys, then deletes them all inside one
 * transaction and reports how many were removed. ClearCommandAvail enables the command whenever a
 * document is open.
 */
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

		/// <summary>
		/// Namespace plus type name, e.g. ZenveRix.LightingModel.Commands.ClearCommand; every
		/// command class here builds it the same way.
		/// </summary>
		public static string FullClassName
		{
			get
			{
				return String.Format("{0}.{1}", typeof(ClearCommand).Namespace, typeof(ClearCommand).Name);
			}
		}

		#endregion

		#region interface implementation

		public virtual Result Execute(ExternalCommandData _CommandData, ref string _Message, ElementSet _Elements)
		{
			var aoAssociatedData = AnalyticalObjectsDataBase.GetAnalyticalObjects(_CommandData.Application.ActiveUIDocument.Document);

			var outdatedElementsIdsToRemove = new List<ElementId>();

			// A null result from GetAnalyticalObjects is treated as an empty set, so nothing is
			// queued and the message reports 0.
			foreach (var x in aoAssociatedData ?? new())
			{
				Document doc = _CommandData.Application.ActiveUIDocument.Document;
				ElementId id = AnalyticalObjectEntityManager.GetTargetView(x.Value);
				// GetElement returns null when the stored view id no longer resolves to an
				// element, and only those entries are queued. Removal waits until the loop has
				// finished.
				Element e = doc.GetElement(id);

				if (e == null)
				{
					outdatedElementsIdsToRemove.Add(x.Key);
				}
			}

			// Removing records changes the document, so under manual transaction mode it must
			// happen inside a started transaction. The transaction is started and committed even
			// when the list is empty.
			Transaction trans = new Transaction(_CommandData.Application.ActiveUIDocument.Document, "Плагин:Удаление неиспользуемых аналитических объектов");
			trans.Start();
			foreach (var id in outdatedElementsIdsToRemove)
			{
				AnalyticalObjectsDataBase.Remove(_CommandData.Application.ActiveUIDocument.Document, id);
			}
			trans.Commit();
			// The count shown is the number of keys passed to Remove.
			MessageBoxUtils.ShowMessageBox($"Очистка завершена. Удалено объектов: {outdatedElementsIdsToRemove.Count}");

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
				return String.Format("{0}.{1}", typeof(ClearCommandAvail).Namespace, typeof(ClearCommandAvail).Name);
			}
		}

		public virtual bool IsCommandAvailable(UIApplication uiApp, CategorySet selectedCategories)
		{
			return uiApp.ActiveUIDocument != null; // доступна при открытом документе
		}

		#endregion
	}
}
