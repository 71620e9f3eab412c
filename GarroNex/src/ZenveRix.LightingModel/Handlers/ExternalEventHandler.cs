/*
 * Runs the lighting-model plugin's work inside Revit's API context. Execute takes the pending
 * RequestId from the shared Request object, dispatches it to one handler method, and shows the
 * message of any exception. Calculation prepares an ExternalShellCalculator on the active view and
 * starts a ray-trace thread. ProceedBundle then advances that calculator one bundle at a time and
 * updates the Progress and done flags. The build methods turn the calculator's shell, plus
 * collected masses, rooms, doors, windows and stairs, into an analytical view through
 * LightingModelTopologyCreator. They either create a new view or update the one that Update stored
 * in LAMSettings.ViewToUpdate. The other methods recolor, check, hide or export the analytical
 * DirectShapes whose target view is the active view.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;

using ZenveRix.Utils;
using ZenveRix.LightingModel.Mapping;

namespace ZenveRix.LightingModel
{
	partial class ExternalEventHandler : IExternalEventHandler
	{
		/// <summary>
		/// Holds the request taken by the latest Execute call. ResetColoring reads it to tell
		/// ApplySpaceColoring from the other coloring requests, so it is always set before any
		/// handler runs.
		/// </summary>
		RequestId m_RequestId = RequestId.None;
		/// <summary>
		/// Calculation creates this calculator, and BuildExternalShell and Build read its external
		/// shell. Build sets it back to null once it has used the results, so a second Build
		/// without a new calculation adds no shell objects. ProceedBundle calls Next on it without
		/// a null check, so Calculation must run first.
		/// </summary>
		ExternalShellCalculator m_ShellCalculator = null;
		/// <summary>
		/// ProceedBundle only ever adds to this counter, one progress step per processed bundle.
		/// </summary>
		int m_Progress = 0;	//< Текущий прогресс расчета
		/// <summary>
		/// Starts true. ProceedBundle sets it to the negation of the calculator's Next result, so a
		/// false result from Next marks ray tracing as done.
		/// </summary>
		bool m_RayTraceIsDone = true;
		bool m_ComputeInfoIsDone = true;
		/// <summary>
		/// Is false only while ProceedBundle's call to Next is running, so a poller can tell that a
		/// bundle is in progress.
		/// </summary>
		bool m_RayTrace2IsDone = true;
		object m_CurrentArguments = null;
		bool m_WorkIsDone = true;
		string m_Name = "Lightning Model External Events Handler";	//< Имя обработчика

		/// <summary>
		/// Execute calls Take on this object to get the request it must run.
		/// </summary>
		Request m_Request = null; //< Поиск запросов и оправка в них реквестов

		Dictionary<ElementId, HashSet<Reference>> m_LastShellObjectsSet = null;
		/// <summary>
		/// The setter writes the field directly with no range check, so callers can also reset the
		/// counter from outside.
		/// </summary>
		public int Progress
		{
			get { return m_Progress; }
			set { m_Progress = value; }
		}

		/// <summary>
		/// Writable from outside as well as by ProceedBundle; both write the same field.
		/// </summary>
		public bool RayTraceIsDone
		{
			get { return m_RayTraceIsDone; }
			set { m_RayTraceIsDone = value; }
		}

		public bool RayTrace2IsDone
		{
			get { return m_RayTrace2IsDone; }
			set { m_RayTrace2IsDone = value; }
		}

		public bool WorkIsDone
		{
			get { return m_WorkIsDone; }
			set { m_WorkIsDone = value; }
		}

		public Request Request => m_Request;
		/// <summary>
		/// The Request is created once per handler, so every Execute call takes requests from the
		/// same channel.
		/// </summary>
		public ExternalEventHandler()
		{
			m_Request = new Request();	//< Создание этого объекта - хороший способ создать коммуникационный канал между различными обработчиками событий и внешним событием.
		}

		//! Обновить аналитическую модель
		public void Update(UIApplication uiApplication)
		{
			// Does anything only when the active view is an analytical view whose parent view id
			// resolves to an element; otherwise the method ends without effect.
			Document doc = uiApplication.ActiveUIDocument.Document;
			View viewToUpdate = doc.ActiveView;
			Element parentView = doc.GetElement(AnalyticalViewEntityManager.GetParentViewId(viewToUpdate));
			if (parentView != null)
			{
				// Stores the analytical view so that the next build updates it instead of creating
				// a new one. The build methods clear this id back to InvalidElementId after they
				// use it.
				LAMSettings.ViewToUpdate = viewToUpdate.Id;
				// The parent view is activated before the request is made, because Calculation and
				// the build methods all read document.ActiveView as their source.
				AnalyticalViewManager.ActivateView(uiApplication, (View)parentView);
				// Urban-planning models recalculate when Forms or Shell is set. Space-planning
				// models recalculate only for Shell; otherwise they rebuild straight from
				// Topology, Spaces or Stairs. If none of these flags is set, no request is made,
				// yet ViewToUpdate stays set.
				if (LAMSettings.ModelType == AnalyticalModelType.UrbanPlaning)
				{
					if (LAMSettings.Forms || LAMSettings.Shell)
						Plugin_LightingModel.MakeRequest(RequestId.StartCalculation);
				}
				else
				{
					if (LAMSettings.Shell)
						Plugin_LightingModel.MakeRequest(RequestId.StartCalculation);
					else if (LAMSettings.Topology || LAMSettings.Spaces || LAMSettings.Stairs)
						Plugin_LightingModel.MakeRequest(RequestId.CreateLightingModel);
				}
			}
		}

		//! Очистка вида светотехнической модели: удаление объекта и очистка ссылки в реестре
		public void Clear(Document document)
		{
			string dscr = string.Format("{0}:{1}-{2}",
				Localizer.LOC("2"),
				Localizer.LOC("Lightning_model"),
				Localizer.LOC("RemoveAllAnalyticalObjectsAndViews")
				);

			// Both databases are cleared inside one transaction, so the whole removal is
			// committed, and undone, as a single step.
			Transaction t = new Transaction(document, dscr);
			t.Start();
			AnalyticalObjectsDataBase.Clear(document);
			bool wasCleared = AnalyticalViewsDataBase.Clear(document);
			t.Commit();
			// The cached arguments are dropped only when AnalyticalViewsDataBase reports that
			// views were actually removed.
			if (wasCleared)
				m_CurrentArguments = null;
		}

		//! Экспорт в BimDump
		public void ExportBimML(UIApplication _UIApp)
		{
			Document document = _UIApp.ActiveUIDocument.Document;

			try
			{
				// Family documents are rejected before the analytical-view check, with their own
				// message box.
				if (document.IsFamilyDocument)
				{
					System.Windows.Forms.MessageBox.Show("Активный документ является документом семейства. Экспорт недоступен.", "СИТИС:БимДамп-Экспорт");
					return;
				}

				// An active view without a parent view id is not an analytical model, so the user
				// gets a message and nothing is exported.
				if (AnalyticalViewEntityManager.GetParentViewId(document.ActiveView) == ElementId.InvalidElementId)
				{
					MessageBoxUtils.ShowMessageBox("Активный вид не является светотехнической моделью.");
					return;
				}

				// ViewHandler writes the active analytical view into LAMSettings.ExportPath. The
				// true flag and the empty string are passed to Handle as they stand.
				ViewHandler viewHandler = new ViewHandler(document, document.ActiveView);
				viewHandler.SetOutputFolder(LAMSettings.ExportPath);
				viewHandler.Handle(true, string.Empty);
			}
			catch (System.NullReferenceException exception)
			{
				// Only null-reference exceptions and Revit argument exceptions are shown here. Any
				// other exception goes up to Execute, which also shows its message.
				System.Windows.Forms.MessageBox.Show(exception.Message);
			}
			catch (Autodesk.Revit.Exceptions.ArgumentException exception)
			{
				System.Windows.Forms.MessageBox.Show(exception.Message);
			}
		}

		//! Экспорт в IFC
		public void ExportIFC(Document document)
		{
			// The type is compared exactly, so only a plain View3D active view is exported; any
			// other view returns before any transaction starts.
			if (document.ActiveView.GetType() != typeof(View3D))
				return;

			Options geomOptions = new Options();

			// The group wraps the re-tessellation so that the RollBack at the end can undo it.
			// Shapes are rebuilt only for the length of the IFC export.
			TransactionGroup tgExport = new TransactionGroup(document, "ALVIRIA:IFC Export");
			tgExport.Start();

			Transaction transaction = new Transaction(document, "ALVIRIA:IFC Export");
			transaction.Start();

			// Only analytical objects whose target view is the active view are rebuilt; the rest
			// are skipped.
			foreach (var item in AnalyticalObjectsDataBase.GetAnalyticalObjects(document))
			{
				if (AnalyticalObjectEntityManager.GetTargetView(item.Value) != document.ActiveView.Id)
					continue;

				try
				{
					List<XYZ> points;

					// Each shape gets a fresh builder. Every face of every Solid is triangulated,
					// and each triangle becomes one TessellatedFace that keeps the face's
					// material. A face split into 4 triangles therefore adds 4 faces.
					TessellatedShapeBuilder builder = new TessellatedShapeBuilder();
					builder.OpenConnectedFaceSet(false);

					DirectShape directShape = item.Value as DirectShape;
					foreach (GeometryObject geom in directShape.get_Geometry(geomOptions))
					{
						// The type is compared exactly, so geometry objects other than Solid add
						// no faces.
						if (geom.GetType() == typeof(Solid))
						{
							foreach (Face face in (geom as Solid).Faces)
							{
								Mesh triangulation = face.Triangulate();
								for (int i = 0; i < triangulation.NumTriangles; ++i)
								{
									points = new List<XYZ>();
									points.Add(triangulation.get_Triangle(i).get_Vertex(0));
									points.Add(triangulation.get_Triangle(i).get_Vertex(1));
									points.Add(triangulation.get_Triangle(i).get_Vertex(2));
									builder.AddFace(new TessellatedFace(points, face.MaterialElementId));
								}
							}
						}
					}

					builder.CloseConnectedFaceSet();

					// The builder tries to make a closed solid first, and falls back to a mesh
					// when the triangles cannot form one.
					builder.Target = TessellatedShapeBuilderTarget.Solid;
					builder.Fallback = TessellatedShapeBuilderFallback.Mesh;

					builder.Build();

					directShape.SetShape(builder);
				}
				catch (Exception)
				{
					// A failure on one shape leaves the loop moving on to the next shape; the rest
					// of the export continues.
					continue;
				}
			}

			// Committing inside the group lets the exporter see the rebuilt shapes, while the
			// group can still be rolled back afterwards.
			transaction.Commit();

			string outDir = LAMSettings.ExportPath;

			View3D analyticalView = (View3D)document.ActiveView;

			IfcUtils.Export(document, analyticalView, outDir);

			// Rolling back the group discards the committed transaction, which restores the
			// original shapes once the file has been written.
			tgExport.RollBack();
		}

		/// <summary>
		/// The step, ray count and ray-drawing settings are set on the ExternalShellCalculator type
		/// itself, before the instance is built. full is false for StartCalculation and true for
		/// Calculation.
		/// </summary>
		public void Calculation(UIApplication uiApplication, bool full)
		{
			Document document = uiApplication.ActiveUIDocument.Document;

			ExternalShellCalculator.Step = LAMSettings.Step;
			ExternalShellCalculator.RaysCount = LAMSettings.Precision;
			ExternalShellCalculator.DrawRays = false;

			m_ShellCalculator = new ExternalShellCalculator(document);
			// The stairs category is excluded from the shell calculation.
			m_ShellCalculator.ExcludeCategory(BuiltInCategory.OST_Stairs);
			// If Prepare fails for the active view, no thread starts, but m_ShellCalculator still
			// holds the new, unprepared instance.
			if (m_ShellCalculator.Prepare(document.ActiveView))
			{
				// After a successful Prepare, Split receives 100. RayTrace then runs on a new
				// thread and gets an object array whose single element is the full flag. The
				// thread is not joined, so Calculation returns at once.
				m_ShellCalculator.Split(100);
				System.Threading.Thread thread = new System.Threading.Thread(RayTrace);
				thread.Start(new object[] { full });
			}
		}

		/// <summary>
		/// Runs one bundle of the prepared calculator on the calling thread and needs Calculation
		/// to have assigned m_ShellCalculator. For example, if GetProgressStep returns 5, twenty
		/// calls raise Progress by 100.
		/// </summary>
		public void ProceedBundle()
		{
			m_RayTrace2IsDone = false;

			m_RayTraceIsDone = !m_ShellCalculator.Next();

			m_RayTrace2IsDone = true;

			m_Progress += m_ShellCalculator.GetProgressStep();
		}

		/// <summary>
		/// Colors the analytical objects of the active view by their diffuse reflection in two
		/// transactions. The first finds or creates one material per entry of the diffuse scale.
		/// The second gives each object the material of the highest scale step that is not above
		/// its diffuse value.
		/// </summary>
		private void DiffuseReflection(Document document)
		{
			var ids = AnalyticalObjectsDataBase.GetAnalyticalObjects(document);
			if (ids == null)
				return;

			// An empty scale ends the method before any transaction starts.
			var diffuseMap = Dictionary.LoadDiffuseScale();
			if (diffuseMap.Count <= 0)
				return;

			// Existing materials are indexed by name, so repeated runs reuse the same materials
			// instead of creating new ones.
			Dictionary<string, Material> materialMap = new Dictionary<string, Material>();
			FilteredElementCollector docMaterials = new FilteredElementCollector(document).OfClass(typeof(Material));
			foreach (Element item in docMaterials.ToElements())
				materialMap.Add(item.Name, (Material)item);

			Dictionary<double, Material> colorMap = new Dictionary<double, Material>();
			// Создание материалов
			{
				// Material creation commits in its own transaction before coloring starts, so the
				// materials remain even if the coloring transaction is rolled back.
				Transaction transaction = new Transaction(document, "ALVIRIA:Materials creation");
				transaction.Start();

				string materialName = "Alviria.Abstract.Diffuse.Invalid";
				Material material;
				if (materialMap.ContainsKey(materialName))
					material = materialMap[materialName];
				else
				{
					ElementId materialId = Material.Create(document, materialName);
					material = (Material)document.GetElement(materialId);
				}
				material.Color = new Color(255, 0, 0);
				material.Transparency = 0;

				foreach (var color in diffuseMap)
				{
					double diffuse = color.Key;
					// The scale key is embedded in the material name using the current culture's
					// number format, so key 0.25 gives a name ending in that formatted number.
					materialName = string.Format("Alviria.Abstract.Diffuse.{0}", diffuse);
					if (materialMap.ContainsKey(materialName))
						material = materialMap[materialName];
					else
					{
						ElementId materialId = Material.Create(document, materialName);
						material = (Material)document.GetElement(materialId);
					}
					material.Color = color.Value.Item1;
					// Turns an alpha of 0 to 255 into Revit's 0 to 100 transparency using integer
					// arithmetic. An alpha of 128 gives 12800/255 = 50, and 255 gives 100.
					material.Transparency = color.Value.Item2 * 100 / 255;
					// colorMap follows the scale's enumeration order, and the step lookup below
					// depends on that order.
					colorMap.Add(color.Key, material);
				}

				transaction.Commit();
			}

			// Окрашивание
			Transaction transaction2 = new Transaction(document, "ALVIRIA:Diffuse reflection coloring");
			transaction2.Start();

			foreach (var item in ids)
			{
				DirectShape directShape = item.Value;
				if (AnalyticalObjectEntityManager.GetTargetView(directShape) != document.ActiveView.Id)
					continue;

				int type = AnalyticalObjectEntityManager.GetObjectType(directShape);

				Parameter diffuseReflection = directShape.LookupParameter(Constants.Parameter_DiffuseReflection);
				Parameter directReflection = directShape.LookupParameter(Constants.Parameter_DirectReflection);
				// Objects missing either reflection parameter are left without a new color.
				if (diffuseReflection == null || directReflection == null)
					continue;

				double diffuse, direct, value;

				Material target = null;

				direct = directReflection.AsDouble();
				diffuse = diffuseReflection.AsDouble();

				value = diffuse + direct;

				// If even one object has a diffuse-plus-direct sum outside 0 to 1, all coloring
				// done so far in this pass is rolled back and the method ends. The materials from
				// the first transaction stay.
				if (value < 0 || value > 1)
				{
					MessageBoxUtils.ShowMessageBox("Суммарное отражение одного из элементов не лежит в пределах от 0.0 до 1.0.");
					transaction2.RollBack();
					return;
				}

				// Keeps the last step whose key is at most the diffuse value and stops at the
				// first larger key, so it relies on ascending keys. With steps 0.1, 0.3 and 0.5, a
				// diffuse of 0.4 selects the 0.3 material. A diffuse of 0.05 matches no step, and
				// that object is skipped.
				foreach (var color in colorMap)
				{
					if (color.Key <= diffuse)
						target = color.Value;
					else
						break;
				}

				if (target == null)
					continue;

				Options options = new Options();
				GeometryElement geom = directShape.get_Geometry(options);
				if (geom == null)
					continue;

				// Geometry is read with default Options and passed, with the chosen material, to
				// ApplyMaterialToGeometry.
				ApplyMaterialToGeometry(document, directShape, geom, target);
			}

			transaction2.Commit();
		}

		/// <summary>
		/// Uses the same two-transaction scheme as DiffuseReflection. The steps come from
		/// LoadDirectScale, the step materials carry the Direct prefix, and the step is picked by
		/// the direct reflection value.
		/// </summary>
		private void DirectReflection(Document document)
		{
			var ids = AnalyticalObjectsDataBase.GetAnalyticalObjects(document);
			if (ids == null)
				return;

			var directMap = Dictionary.LoadDirectScale();
			if (directMap.Count <= 0)
				return;

			Dictionary<string, Material> materialMap = new Dictionary<string, Material>();
			FilteredElementCollector docMaterials = new FilteredElementCollector(document).OfClass(typeof(Material));
			foreach (Element item in docMaterials.ToElements())
				materialMap.Add(item.Name, (Material)item);

			Dictionary<double, Material> colorMap = new Dictionary<double, Material>();
			// Создание материалов
			{
				Transaction transaction = new Transaction(document, "ALVIRIA:Materials creation");
				transaction.Start();

				string materialName = "Alviria.Abstract.Diffuse.Invalid";
				Material material;
				if (materialMap.ContainsKey(materialName))
					material = materialMap[materialName];
				else
				{
					ElementId materialId = Material.Create(document, materialName);
					material = (Material)document.GetElement(materialId);
				}
				material.Color = new Color(255, 0, 0);
				material.Transparency = 0;

				foreach (var color in directMap)
				{
					double direct = color.Key;
					materialName = string.Format("Alviria.Abstract.Direct.{0}", direct);
					if (materialMap.ContainsKey(materialName))
						material = materialMap[materialName];
					else
					{
						ElementId materialId = Material.Create(document, materialName);
						material = (Material)document.GetElement(materialId);
					}
					material.Color = color.Value.Item1;
					material.Transparency = color.Value.Item2 * 100 / 255;
					colorMap.Add(color.Key, material);
				}

				transaction.Commit();
			}

			// Окрашивание
			Transaction transaction2 = new Transaction(document, "ALVIRIA:Direct reflection coloring");
			transaction2.Start();

			foreach (var item in ids)
			{
				DirectShape directShape = item.Value;
				if (AnalyticalObjectEntityManager.GetTargetView(directShape) != document.ActiveView.Id)
					continue;

				int type = AnalyticalObjectEntityManager.GetObjectType(directShape);

				Parameter diffuseReflection = directShape.LookupParameter(Constants.Parameter_DiffuseReflection);
				Parameter directReflection = directShape.LookupParameter(Constants.Parameter_DirectReflection);
				if (diffuseReflection == null || directReflection == null)
					continue;

				double direct, diffuse, value;
				Material target = null;

				direct = directReflection.AsDouble();
				diffuse = diffuseReflection.AsDouble();

				value = diffuse + direct;

				// The same rule as the diffuse pass applies: one object whose total lies outside 0
				// to 1 rolls back every color change made in this pass.
				if (value < 0 || value > 1)
				{
					MessageBoxUtils.ShowMessageBox("Суммарное отражение одного из элементов не лежит в пределах от 0.0 до 1.0.");
					transaction2.RollBack();
					return;
				}

				// Equality counts as a match. With steps 0, 0.2 and 0.4, a direct value of 0.2
				// selects the 0.2 step, and 0.39 also selects it.
				foreach (var color in colorMap)
				{
					if (color.Key <= direct)
						target = color.Value;
					else
						break;
				}

				if (target == null)
					continue;

				Options options = new Options();
				GeometryElement geom = directShape.get_Geometry(options);
				if (geom == null)
					continue;

				ApplyMaterialToGeometry(document, directShape, geom, target);
			}

			transaction2.Commit();
		}

		/// <summary>
		/// Marks each analytical object of the active view green when diffuse plus direct lies
		/// within 0 to 1, and red otherwise. Unlike the other two reflection passes, an
		/// out-of-range sum does not stop this pass.
		/// </summary>
		private void TotalReflection(Document document)
		{
			var ids = AnalyticalObjectsDataBase.GetAnalyticalObjects(document);
			if (ids == null)
				return;

			// An empty direct scale ends the method before any material is created.
			var directMap = Dictionary.LoadDirectScale();
			if (directMap.Count <= 0)
				return;

			Dictionary<string, Material> materialMap = new Dictionary<string, Material>();
			FilteredElementCollector docMaterials = new FilteredElementCollector(document).OfClass(typeof(Material));
			foreach (Element item in docMaterials.ToElements())
				materialMap.Add(item.Name, (Material)item);

			Material invalid;
			Material valid;
			// Создание материалов
			{
				Transaction transaction = new Transaction(document, "ALVIRIA:Materials creation");
				transaction.Start();

				string materialName = "Alviria.Abstract.Total.Invalid";
				if (materialMap.ContainsKey(materialName))
					invalid = materialMap[materialName];
				else
				{
					ElementId materialId = Material.Create(document, materialName);
					invalid = (Material)document.GetElement(materialId);
				}
				invalid.Color = new Color(255, 0, 0);
				invalid.Transparency = 0;

				materialName = "Alviria.Abstract.Total.Valid";
				if (materialMap.ContainsKey(materialName))
					valid = materialMap[materialName];
				else
				{
					ElementId materialId = Material.Create(document, materialName);
					valid = (Material)document.GetElement(materialId);
				}
				valid.Color = new Color(0, 255, 0);
				valid.Transparency = 0;

				transaction.Commit();
			}

			// Окрашивание
			Transaction transaction2 = new Transaction(document, "ALVIRIA:Total reflection coloring");
			transaction2.Start();

			foreach (var item in ids)
			{
				DirectShape directShape = item.Value;
				if (AnalyticalObjectEntityManager.GetTargetView(directShape) != document.ActiveView.Id)
					continue;

				Parameter diffuseReflection = directShape.LookupParameter(Constants.Parameter_DiffuseReflection);
				Parameter directReflection = directShape.LookupParameter(Constants.Parameter_DirectReflection);
				if (diffuseReflection == null || directReflection == null)
					continue;

				double direct, diffuse, value;
				direct = directReflection.AsDouble();
				diffuse = diffuseReflection.AsDouble();

				value = diffuse + direct;

				Material target;
				// Direct 0.7 and diffuse 0.4 sum to 1.1 and get red; direct 0.3 and diffuse 0.4
				// sum to 0.7 and get green. The bounds 0 and 1 themselves count as valid.
				if (value < 0 || value > 1)
					target = invalid;
				else
					target = valid;

				Options options = new Options();
				GeometryElement geom = directShape.get_Geometry(options);
				if (geom == null)
					continue;

				ApplyMaterialToGeometry(document, directShape, geom, target);
			}

			transaction2.Commit();
		}
		/// <summary>
		/// Loads a mapping dictionary from a file the user picks. A cancelled dialog does nothing,
		/// and a failed read shows the dictionary load-error message.
		/// </summary>
		private void DictionaryImport(Document document)
		{
			System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
			if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				bool result = Dictionary.Read(openFileDialog.FileName);
				if (!result)
				{
					MessageBoxUtils.ShowMessageBox(Constants.Message_MappingDictLoadError);
					return;
				}
			}
		}

		/// <summary>
		/// Lets the user edit the current dictionary text, then reloads it by writing the edited
		/// text to a temporary file and passing that path to Dictionary.Read. The temporary file is
		/// deleted after the read whether or not it succeeded. Exceptions from the dialog or the
		/// file calls are shown and not rethrown.
		/// </summary>
		private void DictionaryEdit(Document document)
		{
			try
			{
				Dialogs.TextEditDialog textEditDialog = new Dialogs.TextEditDialog(Dictionary.Content);

				if (textEditDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					string tempFilename = Path.GetTempFileName();
					File.WriteAllText(tempFilename, textEditDialog.GetContent());
					if (!Dictionary.Read(tempFilename))
						MessageBoxUtils.ShowMessageBox(Constants.Message_MappingDictLoadError);
					File.Delete(tempFilename);
				}
			}
			catch (Exception e)
			{
				MessageBoxUtils.ShowMessageBox(e.Message);
				return;
			}
		}

		/// <summary>
		/// Builds or updates an analytical view only from the shell found by the last calculation.
		/// Doors and windows in the shell are passed to the creator separately, and every other
		/// shell element goes to SetExternalShellObjects. Without a calculator, the creator gets no
		/// objects.
		/// </summary>
		private void BuildExternalShell(UIApplication uiApplication)
		{
			Document document = uiApplication.ActiveUIDocument.Document;

			LightingModelTopologyCreator lightingModelTopology = new LightingModelTopologyCreator(document);
			// These are the same fixed limits as in BuildTopology and Build; changing one of them
			// means changing all three places.
			lightingModelTopology.MaxRoomsCount = 5;
			lightingModelTopology.MaxDoorsCount = 10;
			lightingModelTopology.MaxWindowsCount = 10;
			lightingModelTopology.MaxShellObjectsCount = 20;
			lightingModelTopology.MaxFormsCount = 5;
			lightingModelTopology.OpenShellAsSolid = true;

			if (m_ShellCalculator != null)
			{
				List<FamilyInstance> doors = new List<FamilyInstance>();
				List<FamilyInstance> windows = new List<FamilyInstance>();
				Dictionary<ElementId, HashSet<Reference>> shellObjects = new Dictionary<ElementId, HashSet<Reference>>();
				foreach (var item in m_ShellCalculator.GetExternalShell())
				{
					var element = document.GetElement(item.Key);
					// Only elements whose exact type is FamilyInstance and that have a category
					// can be sorted out as doors or windows. Everything else, including family
					// instances of other categories, stays in the shell set.
					if (element.GetType() == typeof(FamilyInstance) && element.Category != null)
					{
						if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors)
						{
							doors.Add((FamilyInstance)element);
							continue;
						}
						if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows)
						{
							windows.Add((FamilyInstance)element);
							continue;
						}
					}
					shellObjects.Add(item.Key, item.Value);
				}

				lightingModelTopology.SetExternalShellObjects(shellObjects);
				if (doors.Count > 0)
					lightingModelTopology.SetDoors(doors);
				if (windows.Count > 0)
					lightingModelTopology.SetWindows(windows);
			}

			View analyticalView = null;
			// With no stored view, a new analytical view is created from the active view and the
			// build settings are saved on it. Otherwise the stored view is updated, and its id is
			// cleared so the next build creates a new view again.
			if (LAMSettings.ViewToUpdate == ElementId.InvalidElementId)
			{
				string analyticalModelPrefix = Localizer.LOC("lm_analytical_model_prefix");
				analyticalView = lightingModelTopology.Create(document.ActiveView, analyticalModelPrefix);
				if (analyticalView == null)
				{
					MessageBoxUtils.ShowMessageBox(string.Format("Не удалось создать аналитический вид {0}", analyticalModelPrefix));
					return;
				}

				// After Create, a separate transaction records the LAMSettings values used, so the
				// new view carries its own build settings.
				Transaction t = new Transaction(document, "СИТИС:Сохранение настроек создания светотехнической модели");
				t.Start();
				// The model name is the localized prefix followed by a [mini] suffix.
				AnalyticalViewEntityManager.SetModelName(analyticalView, string.Format("{0}[mini]", analyticalModelPrefix));
				AnalyticalViewEntityManager.SetStepProperty(analyticalView, LAMSettings.Step);
				AnalyticalViewEntityManager.SetPrecisionProperty(analyticalView, LAMSettings.Precision);
				AnalyticalViewEntityManager.SetShellProperty(analyticalView, LAMSettings.Shell);
				AnalyticalViewEntityManager.SetRoomsProperty(analyticalView, LAMSettings.Spaces);
				AnalyticalViewEntityManager.SetStairsProperty(analyticalView, LAMSettings.Stairs);
				AnalyticalViewEntityManager.SetFormsProperty(analyticalView, LAMSettings.Forms);
				AnalyticalViewEntityManager.SetTopologyProperty(analyticalView, LAMSettings.Topology);
				AnalyticalViewEntityManager.SetMappingProperty(analyticalView, LAMSettings.Mapping);
				AnalyticalViewEntityManager.SetModelTypeProperty(analyticalView, (Int32)LAMSettings.ModelType);
				t.Commit();
			}
			else
			{
				Element element = document.GetElement(LAMSettings.ViewToUpdate);
				if (element != null)
				{
					analyticalView = (View)element;
					lightingModelTopology.Update(analyticalView);
					// The id is cleared only when the stored view still exists. If that view was
					// deleted, the id stays set and the failure message below is shown.
					LAMSettings.ViewToUpdate = ElementId.InvalidElementId;
				}
			}

			if (analyticalView == null)
			{
				MessageBoxUtils.ShowMessageBox("Не удалось обновить аналитический вид.");
				return;
			}

			// Switches the user interface to the created or updated analytical view.
			AnalyticalViewManager.ActivateView(uiApplication, analyticalView);
		}
		/// <summary>
		/// Builds or updates an analytical view from model elements instead of the calculator's
		/// shell. It takes all spatial elements when Spaces is set, room-bounded windows and doors
		/// when Topology is set, and stairs when Stairs is set.
		/// </summary>
		private void BuildTopology(UIApplication uiApplication)
		{
			Document document = uiApplication.ActiveUIDocument.Document;

			LightingModelTopologyCreator lightingModelTopology = new LightingModelTopologyCreator(document);
			lightingModelTopology.MaxRoomsCount = 5;
			lightingModelTopology.MaxDoorsCount = 10;
			lightingModelTopology.MaxWindowsCount = 10;
			lightingModelTopology.MaxShellObjectsCount = 20;
			lightingModelTopology.MaxFormsCount = 5;
			lightingModelTopology.OpenShellAsSolid = true;

			List<Stairs> stairs = new List<Stairs>();
			if (LAMSettings.Spaces)
			{
				List<SpatialElement> rooms = new List<SpatialElement>();
				// All non-type SpatialElements are collected, so rooms, spaces and areas are all
				// included.
				FilteredElementCollector roomCollector = new FilteredElementCollector(document).OfClass(typeof(SpatialElement)).WhereElementIsNotElementType();
				foreach (SpatialElement room in roomCollector.ToElements())
					rooms.Add(room);
				lightingModelTopology.SetRooms(rooms);
			}
			if (LAMSettings.Topology)
			{
				List<FamilyInstance> windows = new List<FamilyInstance>();
				FilteredElementCollector windowCollector = new FilteredElementCollector(document).OfCategory(BuiltInCategory.OST_Windows).OfClass(typeof(FamilyInstance)).WhereElementIsNotElementType();
				foreach (FamilyInstance window in windowCollector.ToElements())
				{
					// Windows and doors without a room on both sides are left out, so only
					// openings between two rooms reach the creator.
					if (window.FromRoom == null || window.ToRoom == null)
						continue;
					windows.Add(window);
				}
				lightingModelTopology.SetWindows(windows);

				List<FamilyInstance> doors = new List<FamilyInstance>();
				FilteredElementCollector doorCollector = new FilteredElementCollector(document).OfCategory(BuiltInCategory.OST_Doors).OfClass(typeof(FamilyInstance)).WhereElementIsNotElementType();
				foreach (FamilyInstance door in doorCollector.ToElements())
				{
					if (door.FromRoom == null || door.ToRoom == null)
						continue;
					doors.Add(door);
				}
				lightingModelTopology.SetDoors(doors);
			}
			if (LAMSettings.Stairs)
			{
				FilteredElementCollector stairsCollector = new FilteredElementCollector(document).OfCategory(BuiltInCategory.OST_Stairs).OfClass(typeof(Stairs)).WhereElementIsNotElementType();
				foreach (Stairs stair in stairsCollector.ToElements())
					stairs.Add(stair);
				// SetRooms, SetWindows, SetDoors and SetStairs are called even with empty lists
				// here, whereas Build passes only non-empty lists.
				lightingModelTopology.SetStairs(stairs);
			}

			View analyticalView = null;
			if (LAMSettings.ViewToUpdate == ElementId.InvalidElementId)
			{
				string analyticalModelPrefix = Localizer.LOC("lm_analytical_model_prefix");
				analyticalView = lightingModelTopology.Create(document.ActiveView, analyticalModelPrefix);
				if (analyticalView == null)
				{
					MessageBoxUtils.ShowMessageBox(string.Format("Не удалось создать аналитический вид {0}", analyticalModelPrefix));
					return;
				}

				Transaction t = new Transaction(document, "СИТИС:Сохранение настроек создания светотехнической модели");
				t.Start();
				AnalyticalViewEntityManager.SetModelName(analyticalView, string.Format("{0}[mini]", analyticalModelPrefix));
				AnalyticalViewEntityManager.SetStepProperty(analyticalView, LAMSettings.Step);
				AnalyticalViewEntityManager.SetPrecisionProperty(analyticalView, LAMSettings.Precision);
				AnalyticalViewEntityManager.SetShellProperty(analyticalView, LAMSettings.Shell);
				AnalyticalViewEntityManager.SetRoomsProperty(analyticalView, LAMSettings.Spaces);
				AnalyticalViewEntityManager.SetStairsProperty(analyticalView, LAMSettings.Stairs);
				AnalyticalViewEntityManager.SetFormsProperty(analyticalView, LAMSettings.Forms);
				AnalyticalViewEntityManager.SetTopologyProperty(analyticalView, LAMSettings.Topology);
				AnalyticalViewEntityManager.SetMappingProperty(analyticalView, LAMSettings.Mapping);
				AnalyticalViewEntityManager.SetModelTypeProperty(analyticalView, (Int32)LAMSettings.ModelType);
				t.Commit();
			}
			else
			{
				Element element = document.GetElement(LAMSettings.ViewToUpdate);
				if (element != null)
				{
					analyticalView = (View)element;
					lightingModelTopology.Update(analyticalView);
					LAMSettings.ViewToUpdate = ElementId.InvalidElementId;
				}
			}

			if (analyticalView == null)
			{
				MessageBoxUtils.ShowMessageBox("Не удалось обновить аналитический вид.");
				return;
			}

			AnalyticalViewManager.ActivateView(uiApplication, analyticalView);
		}
		/// <summary>
		/// The general build used for CreateLightingModel. It merges masses when Forms is set and
		/// the calculator's shell when Shell is set. For space-planning models it also adds
		/// collected windows, doors, rooms and stairs, then passes only the non-empty lists to the
		/// creator.
		/// </summary>
		private void Build(UIApplication uiApplication)
		{
			Document document = uiApplication.ActiveUIDocument.Document;

			LightingModelTopologyCreator lightingModelTopology = new LightingModelTopologyCreator(document);
			lightingModelTopology.MaxRoomsCount = 5;
			lightingModelTopology.MaxDoorsCount = 10;
			lightingModelTopology.MaxWindowsCount = 10;
			lightingModelTopology.MaxShellObjectsCount = 20;
			lightingModelTopology.MaxFormsCount = 5;
			// Only this build method sets the creator's Type, taking it from
			// LAMSettings.ModelType.
			lightingModelTopology.Type = LAMSettings.ModelType;
			lightingModelTopology.OpenShellAsSolid = true;

			List<Stairs> stairs = new List<Stairs>();
			List<SpatialElement> rooms = new List<SpatialElement>();
			List<FamilyInstance> doors = new List<FamilyInstance>();
			List<ElementId> doorsId = new List<ElementId>();
			List<FamilyInstance> windows = new List<FamilyInstance>();
			List<ElementId> windowsId = new List<ElementId>();
			Dictionary<ElementId, HashSet<Reference>> shellObjects = new Dictionary<ElementId, HashSet<Reference>>();

			#region получение формообразующих масс и добавление в dictionary<elementId, HashSet<Reference>>
			if (LAMSettings.Forms)
			{
				// Mass family instances are collected only when Forms is set.
				FilteredElementCollector massCollector = new FilteredElementCollector(document).WhereElementIsNotElementType().OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Mass);	//< только таки семейства элементов
				foreach (ElementId massId in massCollector.ToElementIds())
				{
					// Masses are added with a null reference set, while shell entries from the
					// calculator carry their own references.
					shellObjects.Add(massId, null);
				}
			}
			#endregion

			if (LAMSettings.Shell)
			{
				#region получение объектов из m_ShellCalculator и распределение их
				// If Shell is set but no calculation has run since the last Build, no shell
				// objects, doors or windows come from the shell.
				if (m_ShellCalculator != null)
				{
					foreach (var item in m_ShellCalculator.GetExternalShell())
					{
						var element = document.GetElement(item.Key);
						if (element.GetType() == typeof(FamilyInstance) && element.Category != null)
						{
							if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Doors)
							{
								// The ids of doors and windows taken from the shell are recorded,
								// so the topology collectors below do not add them a second time.
								doorsId.Add(element.Id);
								doors.Add((FamilyInstance)element);
								continue;
							}
							if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Windows)
							{
								windowsId.Add(element.Id);
								windows.Add((FamilyInstance)element);
								continue;
							}
						}
						shellObjects.Add(item.Key, item.Value);
					}
					// Releasing the calculator means each calculation's results feed exactly one
					// Build.
					m_ShellCalculator = null;
				}
				#endregion
			}

			// Windows, doors, rooms and stairs are collected only for space-planning models;
			// urban-planning models get masses and shell alone.
			if (lightingModelTopology.Type == AnalyticalModelType.SpacePlaning)
			{
				#region задание правильных окон и дверей из коллекторов в случае, если они не указаны пользователем 
				if (LAMSettings.Topology)
				{
					FilteredElementCollector windowCollector = new FilteredElementCollector(document).OfCategory(BuiltInCategory.OST_Windows).OfClass(typeof(FamilyInstance)).WhereElementIsNotElementType();
					foreach (FamilyInstance window in windowCollector.ToElements())
					{
						// Unlike BuildTopology, there is no room check here: every window not
						// already taken from the shell is added, and the same holds for doors
						// below.
						if (windowsId.Contains(window.Id))
							continue;
						windows.Add(window);
					}

					FilteredElementCollector doorCollector = new FilteredElementCollector(document).OfCategory(BuiltInCategory.OST_Doors).OfClass(typeof(FamilyInstance)).WhereElementIsNotElementType();
					foreach (FamilyInstance door in doorCollector.ToElements())
					{
						if (doorsId.Contains(door.Id))
							continue;
						doors.Add(door);
					}
				}
				#endregion

				#region задание комнат и лестниц
				if (LAMSettings.Spaces)
				{
					FilteredElementCollector roomCollector = new FilteredElementCollector(document).OfClass(typeof(SpatialElement)).WhereElementIsNotElementType();
					foreach (SpatialElement room in roomCollector.ToElements())
						rooms.Add(room);
				}

				if (LAMSettings.Stairs)
				{
					FilteredElementCollector stairsCollector = new FilteredElementCollector(document).OfCategory(BuiltInCategory.OST_Stairs).OfClass(typeof(Stairs)).WhereElementIsNotElementType();
					foreach (Stairs stair in stairsCollector.ToElements())
						stairs.Add(stair);
				}
				#endregion
			}
			//если невыбраны комнаты, то НЕ задается мэпинг
			if (rooms.Count > 0)
				lightingModelTopology.SetRooms(rooms);
			// лестницы
			if (stairs.Count > 0)
				lightingModelTopology.SetStairs(stairs);
			// окна
			if (windows.Count > 0)
				lightingModelTopology.SetWindows(windows);
			//двери
			if (doors.Count > 0)
				lightingModelTopology.SetDoors(doors);
			//фасады
			if (shellObjects.Count > 0)
				lightingModelTopology.SetExternalShellObjects(shellObjects);

			View analyticalView = null;
			// This is the same create-or-update branch as in the other two build methods, with the
			// same settings saved on a new view.
			if (LAMSettings.ViewToUpdate == ElementId.InvalidElementId)
			{
				string analyticalModelPrefix = Localizer.LOC("lm_analytical_model_prefix");
				analyticalView = lightingModelTopology.Create(document.ActiveView, analyticalModelPrefix);
				if (analyticalView == null)
				{
					MessageBoxUtils.ShowMessageBox(string.Format("Не удалось создать аналитический вид {0}", analyticalModelPrefix));
					return;
				}

				Transaction t = new Transaction(document, "СИТИС:Сохранение настроек создания светотехнической модели");
				t.Start();
				AnalyticalViewEntityManager.SetModelName(analyticalView, string.Format("{0}[mini]", analyticalModelPrefix));
				AnalyticalViewEntityManager.SetStepProperty(analyticalView, LAMSettings.Step);
				AnalyticalViewEntityManager.SetPrecisionProperty(analyticalView, LAMSettings.Precision);
				AnalyticalViewEntityManager.SetShellProperty(analyticalView, LAMSettings.Shell);
				AnalyticalViewEntityManager.SetRoomsProperty(analyticalView, LAMSettings.Spaces);
				AnalyticalViewEntityManager.SetStairsProperty(analyticalView, LAMSettings.Stairs);
				AnalyticalViewEntityManager.SetFormsProperty(analyticalView, LAMSettings.Forms);
				AnalyticalViewEntityManager.SetTopologyProperty(analyticalView, LAMSettings.Topology);
				AnalyticalViewEntityManager.SetMappingProperty(analyticalView, LAMSettings.Mapping);
				AnalyticalViewEntityManager.SetModelTypeProperty(analyticalView, (Int32)LAMSettings.ModelType);
				t.Commit();
			}
			else
			{
				Element element = document.GetElement(LAMSettings.ViewToUpdate);
				if (element != null)
				{
					analyticalView = (View)element;
					lightingModelTopology.Update(analyticalView);
					LAMSettings.ViewToUpdate = ElementId.InvalidElementId;
				}
			}

			if (analyticalView == null)
			{
				MessageBoxUtils.ShowMessageBox("Не удалось обновить аналитический вид.");
				return;
			}

			AnalyticalViewManager.ActivateView(uiApplication, analyticalView);
		}

		/// <summary>
		/// Colors the space objects of the active analytical view by whether their source element's
		/// name has a code in the view's mapping dictionary. Objects with a code get the valid
		/// material and those without get the invalid one. Both materials are 50 percent
		/// transparent and take their colors from Dictionary.
		/// </summary>
		private void ApplyDictionary(UIApplication uiApplication)
		{
			Document document = uiApplication.ActiveUIDocument.Document;
			var analyticalObjects = AnalyticalObjectsDataBase.GetAnalyticalObjects(document);
			if (analyticalObjects == null)
				return;

			// Runs only on an analytical view, and ends without a message when the mapping text
			// fails to parse.
			if (AnalyticalViewEntityManager.GetParentViewId(document.ActiveView) == ElementId.InvalidElementId)
				return;

			string mapping = MappingManager.GetDictionary(document, AnalyticalViewEntityManager.GetMappingProperty(document.ActiveView));
			if (!Dictionary.Parse(mapping))
				return;

			LightingModelTopologyCreator lightingModelTopology = new LightingModelTopologyCreator(document);

			Dictionary<string, Material> materialMap = new Dictionary<string, Material>();
			FilteredElementCollector docMaterials = new FilteredElementCollector(document).OfClass(typeof(Material));
			foreach (Element item in docMaterials.ToElements())
				materialMap.Add(item.Name, (Material)item);

			// Called before ColorValid and ColorInvalid are read for the two materials; its return
			// value is not used.
			Dictionary.LoadMapScale();

			Material validMaterial;
			Material invalidMaterial;
			// Создание материалов
			{
				Transaction transaction = new Transaction(document, "ALVIRIA:Materials creation");
				transaction.Start();

				string materialName = "Alviria.Abstract.Space.Valid";
				if (materialMap.ContainsKey(materialName))
					validMaterial = materialMap[materialName];
				else
				{
					ElementId materialId = Material.Create(document, materialName);
					validMaterial = (Material)document.GetElement(materialId);
				}
				validMaterial.Color = Dictionary.ColorValid;
				validMaterial.Transparency = 50;

				materialName = "Alviria.Abstract.Space.Invalid";
				if (materialMap.ContainsKey(materialName))
					invalidMaterial = materialMap[materialName];
				else
				{
					ElementId materialId = Material.Create(document, materialName);
					invalidMaterial = (Material)document.GetElement(materialId);
				}
				invalidMaterial.Color = Dictionary.ColorInvalid;
				invalidMaterial.Transparency = 50;

				transaction.Commit();
			}

			// Окрашивание
			Transaction transaction2 = new Transaction(document, "ALVIRIA:Space coloring");
			transaction2.Start();

			foreach (var item in analyticalObjects)
			{
				DirectShape directShape = item.Value;

				if (document.ActiveView.Id != AnalyticalObjectEntityManager.GetTargetView(directShape))
					continue;

				int objectType = AnalyticalObjectEntityManager.GetObjectType(directShape);
				// Only objects of the Space type or of type 2 are colored; all others keep their
				// current material.
				if (objectType != LightingModelTopologyCreator.ObjectType_Space &&
					objectType != 2)
					continue;

				string entityName = string.Empty;
				// The code is looked up by the name of the element the analytical object was made
				// from. A missing parent leaves the name empty, so that object gets the invalid
				// material.
				ElementId parentId = AnalyticalObjectEntityManager.GetParent(directShape);
				Element parentObject = document.GetElement(parentId);
				if (parentObject != null)
					entityName = Dictionary.GetCode(parentObject.Name);

				// An empty or whitespace-only code counts as unmapped.
				if (string.IsNullOrEmpty(entityName) || string.IsNullOrWhiteSpace(entityName))
				{
					Options options = new Options();
					GeometryElement geom = directShape.get_Geometry(options);
					if (geom == null)
						continue;

					ApplyMaterialToGeometry(document, directShape, geom, invalidMaterial);
				}
				else
				{
					Options options = new Options();
					GeometryElement geom = directShape.get_Geometry(options);
					if (geom == null)
						continue;

					ApplyMaterialToGeometry(document, directShape, geom, validMaterial);
				}
			}

			transaction2.Commit();
		}

		/// <summary>
		/// Restores the creator's default material on the analytical objects of the active view.
		/// For ApplyShellColoring and ApplyTopologyColoring every such object is reset; for
		/// ApplySpaceColoring only objects of the Space type or type 2 are. The choice depends on
		/// m_RequestId, which Execute sets.
		/// </summary>
		private void ResetColoring(UIApplication uiApplication)
		{
			Document document = uiApplication.ActiveUIDocument.Document;
			var analyticalObjects = AnalyticalObjectsDataBase.GetAnalyticalObjects(document);
			if (analyticalObjects == null)
				return;

			LightingModelTopologyCreator lightingModelTopology = new LightingModelTopologyCreator(document);

			Transaction transaction = new Transaction(document, "ALVIRIA:Diffuse reflection coloring");
			transaction.Start();

			foreach (var item in analyticalObjects)
			{
				DirectShape directShape = item.Value;
				ElementId targetViewId = AnalyticalObjectEntityManager.GetTargetView(directShape);
				if (document.ActiveView.Id != targetViewId)
					continue;

				if ((m_RequestId != RequestId.ApplySpaceColoring) ||
					(AnalyticalObjectEntityManager.GetObjectType(directShape) == LightingModelTopologyCreator.ObjectType_Space) ||
					(AnalyticalObjectEntityManager.GetObjectType(directShape) == 2))
				{
					lightingModelTopology.ApplyMaterial(directShape);
				}
			}

			transaction.Commit();
		}

		/// <summary>
		/// Formal check: every reflection-surface object of the active view that has both
		/// parameters must have diffuse plus direct within 0 to 1. The first failure shows the
		/// failure message and stops. Having no analytical-object database also counts as failure,
		/// while objects missing the parameters are skipped. For example, 0.6 plus 0.5 is 1.1,
		/// which fails.
		/// </summary>
		private void ModelCheck(UIApplication uiApplication)
		{
			Document document = uiApplication.ActiveUIDocument.Document;
			var analyticalObjects = AnalyticalObjectsDataBase.GetAnalyticalObjects(document);
			if (analyticalObjects == null)
			{
				MessageBoxUtils.ShowMessageBox(Constants.Message_ModelFormalCheckFailed);
				return;
			}

			foreach (var item in analyticalObjects)
			{
				DirectShape directShape = item.Value;
				ElementId targetViewId = AnalyticalObjectEntityManager.GetTargetView(directShape);
				if (document.ActiveView.Id != targetViewId)
					continue;

				if (AnalyticalObjectEntityManager.GetObjectType(directShape) != LightingModelTopologyCreator.ObjectType_ReflectionSurface)
					continue;

				Parameter diffuseReflectionParameter = directShape.LookupParameter(Constants.Parameter_DiffuseReflection);
				Parameter directReflectionParameter = directShape.LookupParameter(Constants.Parameter_DirectReflection);
				if (diffuseReflectionParameter == null || directReflectionParameter == null)
					continue;

				double diffuseReflection = diffuseReflectionParameter.AsDouble();
				double valid = directReflectionParameter.AsDouble() + diffuseReflection;
				if (valid > 1 || valid < 0)
				{
					MessageBoxUtils.ShowMessageBox(Constants.Message_ModelFormalCheckFailed);
					return;
				}
			}
			MessageBoxUtils.ShowMessageBox(Constants.Message_ModelFormalCheckSucceed);
		}

		/// <summary>
		/// Reads the element's geometry with default Options and applies the material; an element
		/// without geometry is left unchanged.
		/// </summary>
		private void ApplyMaterial(Document document, Element element, Material material)
		{
			Options options = new Options();
			GeometryElement geom = element.get_Geometry(options);
			if (geom == null)
				return;

			ApplyMaterialToGeometry(document, element, geom, material);
		}

		/// <summary>
		/// Makes the visibility of analytical group members in the active 3D view match the check
		/// boxes of the properties pane's tree. A checked parent applies each child's own check
		/// state, and an unchecked parent hides the members of all its children. An item without
		/// children applies its own check state to its group.
		/// </summary>
		private void HideGroups(UIApplication uiApplication)
		{
			Document document = uiApplication.ActiveUIDocument.Document;
			if (document == null)
				return;

			View view = document.ActiveView;
			if (view == null)
				return;

			if (view.GetType() != typeof(View3D))
				return;

			List<DataStorage> groups = AnalyticalGroupManager.GetAnalyticalGroups(document, view.Id);

			// Groups are keyed by name. When two groups share a name, only the first is kept, and
			// groups with no member list are left out.
			Dictionary<string, List<ElementId>> groupsMap = new Dictionary<string, List<ElementId>>();
			foreach (DataStorage group in groups)
			{
				string groupName = AnalyticalGroupEntityManager.GetName(group);
				List<ElementId> ids = AnalyticalGroupEntityManager.GetMembers(group);
				if ((ids != null) && (!groupsMap.ContainsKey(groupName)))
					groupsMap.Add(groupName, ids);
			}

			List<ElementId> unhideList = new List<ElementId>();
			List<ElementId> hideList = new List<ElementId>();

			List<GroupTreeViewItem> items = Plugin_LightingModel.GetPropertiesDockablePane().GetTreeViewItems();
			foreach (GroupTreeViewItem groupItem in items)
			{
				if (groupItem.Children.Count > 0)
				{
					if (groupItem.IsChecked)
					{
						foreach (GroupTreeViewItem child in groupItem.Children)
						{
							foreach (ElementId id in groupsMap[child.Name])
							{
								Element element = document.GetElement(id);
								if (element == null)
									continue;
								// Elements that cannot be hidden in this view are ignored. Only
								// actual state changes are queued, so elements already in the
								// wanted state are left alone.
								if (!element.CanBeHidden(view))
									continue;
								if (child.IsChecked)
								{
									if (element.IsHidden(view))
										unhideList.Add(id);
								}
								else
								{
									if (!element.IsHidden(view))
										hideList.Add(id);
								}
							}
						}
					}
					else
					{
						foreach (GroupTreeViewItem child in groupItem.Children)
						{
							foreach (ElementId id in groupsMap[child.Name])
							{
								Element element = document.GetElement(id);
								if (element == null)
									continue;
								if (element.CanBeHidden(view))
									if (!element.IsHidden(view))
										hideList.Add(id);
							}
						}
					}
				}
				else
				{
					// A childless item whose name matches no group is skipped.
					if (groupsMap.ContainsKey(groupItem.Name))
						foreach (ElementId id in groupsMap[groupItem.Name])
						{
							Element element = document.GetElement(id);
							if (element == null)
								continue;
							if (!element.CanBeHidden(view))
								continue;
							if (groupItem.IsChecked)
							{
								if (element.IsHidden(view))
									unhideList.Add(id);
							}
							else
							{
								if (!element.IsHidden(view))
									hideList.Add(id);
							}
						}
				}
			}

			// All hiding and unhiding happens in one transaction, and each view call is made only
			// when its list has something to change.
			Transaction transaction = new Transaction(document, "ALVIRIA:Groups hiding");

			transaction.Start();
			if (hideList.Count > 0)
				view.HideElements(hideList);
			if (unhideList.Count > 0)
				view.UnhideElements(unhideList);
			transaction.Commit();
		}

		/// <summary>
		/// Fills the properties pane with the active 3D view's model-type label, plus totals of
		/// members, faces and groups over its analytical groups. For example, two groups with 3 and
		/// 4 members and 10 and 12 faces give Objects 7, Faces 22 and Groups 2.
		/// </summary>
		private void UpdateModelProperties(UIApplication uiApplication)
		{
			Document document = uiApplication.ActiveUIDocument.Document;
			if (document == null)
				return;

			View view = document.ActiveView;
			if (view == null)
				return;

			if (view.GetType() != typeof(View3D))
				return;

			Dictionary<string, string> properties = new Dictionary<string, string>();

			// The model type stored on the view picks the label; any value other than the two
			// known types is shown as non-analytical.
			int modelType = AnalyticalViewEntityManager.GetModelTypeProperty(view);
			if (modelType == (int)AnalyticalModelType.SpacePlaning)
				properties.Add("Type", "Объемно планировочная модель (ОПМ)");
			else if (modelType == (int)AnalyticalModelType.UrbanPlaning)
				properties.Add("Type", "Градостроительная модель (ГМ)");
			else
				properties.Add("Type", "Не аналитическая");

			int objects = 0;
			int faces = 0;
			List<DataStorage> groups = AnalyticalGroupManager.GetAnalyticalGroups(document, view.Id);
			int groupsCount = groups.Count;
			foreach (DataStorage group in groups)
			{
				objects += AnalyticalGroupEntityManager.GetMembersCount(group);
				faces += AnalyticalGroupEntityManager.GetTotalFacesCount(group);
			}

			if (objects > 0)
				properties.Add("Objects", objects.ToString());
			else
				properties.Add("Objects", string.Empty);

			// Faces is filled in only when there are objects, so with zero objects both the
			// Objects and Faces values are empty strings.
			if (objects > 0)
				properties.Add("Faces", faces.ToString());
			else
				properties.Add("Faces", string.Empty);

			if (groupsCount > 0)
				properties.Add("Groups", groupsCount.ToString());
			else
				properties.Add("Groups", string.Empty);

			Plugin_LightingModel.GetPropertiesDockablePane().UpdateModelProperties(properties);
		}

		/// <summary>
		/// Unhides every hidden member of every analytical group of the active 3D view, whatever
		/// the pane's check states are.
		/// </summary>
		private void UnhideGroups(UIApplication uiApplication)
		{
			Document document = uiApplication.ActiveUIDocument.Document;
			if (document == null)
				return;

			View view = document.ActiveView;
			if (view == null)
				return;

			if (view.GetType() != typeof(View3D))
				return;

			List<DataStorage> groups = AnalyticalGroupManager.GetAnalyticalGroups(document, view.Id);

			List<ElementId> unhideList = new List<ElementId>();

			foreach (DataStorage group in groups)
			{
				List<ElementId> ids = AnalyticalGroupEntityManager.GetMembers(group);
				foreach (ElementId id in ids)
				{
					Element element = document.GetElement(id);
					if ((element != null) && element.IsHidden(view))
						unhideList.Add(id);
				}
			}

			Transaction transaction = new Transaction(document, "ALVIRIA:Groups unhiding");
			transaction.Start();
			if (unhideList.Count > 0)
				view.UnhideElements(unhideList);
			transaction.Commit();
		}

		/// <summary>
		/// Returns the fixed handler name set at field initialization.
		/// </summary>
		public virtual String GetName()
		{
			return m_Name;
		}

		/// <summary>
		/// Entry point Revit calls when the external event is raised. It takes the pending request,
		/// records it in m_RequestId for the handlers that read it, and runs the matching handler.
		/// </summary>
		public virtual void Execute(UIApplication uiapp)
		{
			Document document = uiapp.ActiveUIDocument.Document;
			// Take is called outside the try block, so an exception thrown by Take is not caught
			// here.
			m_RequestId = m_Request.Take();
			try
			{
				switch (m_RequestId)
				{
				// StartCalculation and Calculation differ only in the full flag that is passed
				// through to the ray-trace thread.
				case RequestId.StartCalculation:
						Calculation(uiapp, false);
						break;
					case RequestId.StartTopology:
						BuildTopology(uiapp);
						break;
					case RequestId.Calculation:
						Calculation(uiapp, true);
						break;
					case RequestId.Clear:
						Clear(document);
						break;
					// ExportModel runs the BimML export and then the IFC export on the same
					// document, one after the other.
					case RequestId.ExportModel:
						ExportBimML(uiapp);
						ExportIFC(document);
						break;
					case RequestId.Import:
						MessageBoxUtils.ShowMessageBox("Импорт не реализован");
						break;
					// Служебные запросы. Не для пользователя
					case RequestId.Finish:
						// Finish, StartService and StopService do nothing in this handler.
						break;
					case RequestId.StartService:
						break;
					case RequestId.StopService:
						break;
					case RequestId.ProceedBundle:
						ProceedBundle();
						break;
					case RequestId.ModelCheck:
						ModelCheck(uiapp);
						break;
					case RequestId.DiffuseReflection:
						DiffuseReflection(document);
						break;
					case RequestId.DirectReflection:
						DirectReflection(document);
						break;
					case RequestId.ExportIFC:
						ExportIFC(document);
						break;
					case RequestId.DictionaryImport:
						DictionaryImport(document);
						break;
					case RequestId.DictionaryEdit:
						DictionaryEdit(document);
						break;
					case RequestId.ApplyDictionary:
						ApplyDictionary(uiapp);
						break;
					case RequestId.CreateExternalShell:
						BuildExternalShell(uiapp);
						break;
					case RequestId.CreateTopology:
						BuildTopology(uiapp);
						break;
					case RequestId.CreateLightingModel:
						Build(uiapp);
						break;
					case RequestId.ExportBimML:
						ExportBimML(uiapp);
						break;
					case RequestId.UpdateModel:
						Update(uiapp);
						break;
					// All three coloring requests go to ResetColoring, which uses m_RequestId to
					// limit ApplySpaceColoring to space objects.
					case RequestId.ApplyShellColoring:
						ResetColoring(uiapp);
						break;
					case RequestId.ApplyTopologyColoring:
						ResetColoring(uiapp);
						break;
					case RequestId.ApplySpaceColoring:
						ResetColoring(uiapp);
						break;
					case RequestId.HideGroups:
						HideGroups(uiapp);
						break;
					case RequestId.UnhideGroups:
						UnhideGroups(uiapp);
						break;
					case RequestId.UpdateModelProperties:
						UpdateModelProperties(uiapp);
						break;
					case RequestId.TotalReflection:
						TotalReflection(document);
						break;
				}
			}
			catch (Exception e)
			{
				// Any exception from a handler is shown as a message and not rethrown.
				MessageBoxUtils.ShowMessageBox(e.Message);
			}
		}
	}
}
