/*
 * Starts creation of an analytical lighting model from the active 3D view. Execute shows
 * CreateModelDialog and, only after an OK result, reads LAMSettings. If a mapping name is set, it
 * makes sure the document holds mapping dictionaries, seeding a default one inside a transaction,
 * and parses the selected one. It then picks a request for Plugin_LightingModel from the model
 * type and the enabled options. CreateCommandAvail enables the command only in a plain View3D with
 * no parent view stored.
 */
#region namespaces

using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenveRix.LightingModel.Dialogs;
using ZenveRix.LightingModel.Mapping;

#endregion

namespace ZenveRix.LightingModel.Commands
{
	[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
	public class CreateCommand : IExternalCommand
	{
		#region properties

		/// <summary>
		/// Per-document counter keyed by the Document instance. The first call to GetExportNum for
		/// a document stores 1; later calls return the stored value.
		/// </summary>
		private static readonly Dictionary<Document, int> m_ExportNums = new Dictionary<Document, int>();

		public static int GetExportNum(Document _Doc)
		{
			if (!m_ExportNums.ContainsKey(_Doc))
				m_ExportNums.Add(_Doc, 1);
			return m_ExportNums[_Doc];
		}

		/// <summary>
		/// A single static count shared by the whole process rather than kept per document, exposed
		/// through FilesCounter.
		/// </summary>
		private static int m_FilesCounter = 0;

		public static int FilesCounter
		{
			get { return m_FilesCounter; }
			set { m_FilesCounter = value; }
		}

		public static string Code
		{
			get { return "1"; }
		}

		public static string CodeMini
		{
			get { return "7"; }
		}

		public static string SmallIconRelativePath
		{
			get { return @"Ico\create-S.png"; }
		}

		public static string LargeIconRelativePath
		{
			get { return @"Ico\create-L.png"; }
		}

		public static string FullClassName
		{
			get
			{
				return String.Format("{0}.{1}", typeof(CreateCommand).Namespace, typeof(CreateCommand).Name);
			}
		}

		#endregion

		#region interface implementation

		public virtual Result Execute(ExternalCommandData _CommandData, ref string _Message, ElementSet _Elements)
		{
			using (var dialog = new CreateModelDialog(_CommandData.Application.ActiveUIDocument.Document))
			{
				// Any result other than OK ends the command as Failed before any settings are
				// read.
				if (dialog.ShowDialog() != DialogResult.OK)
					return Result.Failed;
			}
			if (!String.IsNullOrEmpty(LAMSettings.Mapping))
			{
				if (MappingManager.GetDictionaries(_CommandData.Application.ActiveUIDocument.Document) == null)
				{
					Dictionary.Read(Path.Combine(Plugin_LightingModel.m_AssemblyDirectory, @"Mapping\default.txt"));
					Dictionary<string, string> newDicts = new Dictionary<string, string>
					{
						{Constants.MappingDialog_DefaultDictName, Dictionary.Content},
					};
					var trans =
						new Transaction(_CommandData.Application.ActiveUIDocument.Document,
							Constants.MappingDialog_ToolStripButton_Copy);
					trans.Start();
					MappingManager.SetDictionaries(_CommandData.Application.ActiveUIDocument.Document, newDicts);
					trans.Commit();
				}

				string dictName = LAMSettings.Mapping;
				// The dictionary named in LAMSettings.Mapping is read from the document and passed
				// to Dictionary.Parse.
				Dictionary.Parse(MappingManager.GetDictionary(_CommandData.Application.ActiveUIDocument.Document, dictName));
			}


			// Urban planning needs Forms or Shell and then requests a calculation. With neither
			// set, control falls through to the final Failed.
			if (LAMSettings.ModelType == AnalyticalModelType.UrbanPlaning)
			{
				if (LAMSettings.Forms || LAMSettings.Shell)
				{
					Plugin_LightingModel.MakeRequest(RequestId.StartCalculation);
					return Result.Succeeded;
				}
			}
			else
			{
				// For other model types Shell takes priority and requests a calculation. Otherwise
				// at least one of Topology, Spaces or Stairs must be on to request model creation;
				// for example, Shell off with Spaces on gives CreateLightingModel, and all four
				// off gives Failed.
				if (LAMSettings.Shell)
					Plugin_LightingModel.MakeRequest(RequestId.StartCalculation);
				else
				{
					if (LAMSettings.Topology || LAMSettings.Spaces || LAMSettings.Stairs)
						Plugin_LightingModel.MakeRequest(RequestId.CreateLightingModel);
					else
						return Result.Failed;
				}
				return Result.Succeeded;
			}
			return Result.Failed;
		}

		#endregion
	}

	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	public class CreateCommandAvail : IExternalCommandAvailability
	{
		#region interface implementation

		public static string FullClassName
		{
			get
			{
				return String.Format("{0}.{1}", typeof(CreateCommandAvail).Namespace, typeof(CreateCommandAvail).Name);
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
							// Requires the active view's exact type to be View3D, so derived types
							// fail the GetType comparison, and requires that no parent view id is
							// stored on it. The Update, Export, Diagram and Properties checks
							// require the opposite.
							if (AnalyticalViewEntityManager.GetParentViewId(uiApp.ActiveUIDocument.Document.ActiveView) == ElementId.InvalidElementId)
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

		public CreateCommandAvail()
		{
		}
	}
}
