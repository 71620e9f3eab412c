/*
 * Keeps the text labels used for object, face and ray counts and for the manage panel report
 * sections. They are compile-time constants, so any change takes effect only after the code that
 * uses them is rebuilt.
 */
namespace ZenveRix.LightingModel.RayTraceLibraryUI {
    public static class Constants {
        #region Units
        public const string Units_ObjectCount = "шт.";
        public const string Units_FaceTotalCount = "граней";
        public const string Units_RayCount = "лучей";

        #endregion
    

        /// <summary>
        /// Each report group has a header constant and a shorter label ending in a colon. The label
        /// goes before the group's numbers, in the same order as its listed columns.
        /// </summary>
        public const string ManagePanel_Info_Scene_OFR = "Объектов | Граней | Лучей:";
        public const string ManagePanel_Info_Scene = "Сцена расчета. Objects | Faces | Rays";

        public const string ManagePanel_Info_Calculation_T = "Ожидаемое | Выполнено | Точность:";
        public const string ManagePanel_Info_Calculation = "Расчет. Expected | Result | Accuracy (%)";

        public const string ManagePanel_Info_Shell_OF = "Объекты | Грани:";
        public const string ManagePanel_Info_Shell = "Внешняя оболочка. Objects | Faces";

        public const string ManagePanel_Info_Model_RDW = "Помещения | Двери | Окна:";
        public const string ManagePanel_Info_Model = "Модель. Rooms | Doors | Windows";


    }
}
