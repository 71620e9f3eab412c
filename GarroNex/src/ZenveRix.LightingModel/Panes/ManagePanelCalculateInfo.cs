/*
 * Holds the counts and timing figures that a management panel shows for a lighting calculation, in
 * four groups: scene, calculation, outer shell and model. It then renders them as a numbered text
 * report. Values are set through plain properties, except the whole-second actual time, which is
 * derived when the millisecond time is set. The Clear methods zero one group at a time or all
 * groups at once, so a caller can reset a group before filling it again. ToString reads the fields
 * directly and places each group's numbers after its labels from Constants.
 */
namespace ZenveRix.LightingModel
{
    public class ManagePanelCalculateInfo
    {
        private int m_ObjectsCount;
        private int m_FacesCount;
        private int m_RaysCount;

        private int m_ExpectedTime;
        /// <summary>
        /// Whole seconds derived from m_ActualTimeMS. It has no setter of its own, so it changes
        /// only through ActualTimeMS or TimeClear.
        /// </summary>
        private int m_ActualTime;
        private int m_ActualTimeMS;
        private int m_PercentageDifference;

        private int m_ShellObjectsCount;
        private int m_ShellFacesCount;

        private int m_RoomsCount;
        private int m_DoorsCount;
        private int m_WindowsCount;

        #region SceneInfo
        public int SceneObjectCount
        {
            get
            {
                return m_ObjectsCount;
            }
            set
            {
                m_ObjectsCount = value;
            }
        }
        public int SceneFaceCount
        {
            get
            {
                return m_FacesCount;
            }
            set
            {
                m_FacesCount = value;
            }
        }
        public int SceneRayCount
        {
            get
            {
                return m_RaysCount;
            }
            set
            {
                m_RaysCount = value;
            }
        }
        #endregion

        #region CalculateInfo
        public int ShellObjectCount
        {
            get
            {
                return m_ShellObjectsCount;
            }
            set
            {
                m_ShellObjectsCount = value;
            }
        }
        public int ShellFaceCount
        {
            get
            {
                return m_ShellFacesCount;
            }
            set
            {
                m_ShellFacesCount = value;
            }
        }
        public int ExpectedTime
        {
            get
            {
                return m_ExpectedTime;
            }
            set
            {
                m_ExpectedTime = value;
            }
        }
        public int ActualTime
        {
            get
            {
                return m_ActualTime;
            }
        }
        public int ActualTimeMS
        {
            get
            {
                return m_ActualTimeMS;
            }
            set
            {
                // Truncating integer division keeps the two fields in step: 2500 ms gives
                // ActualTime 2, 999 ms gives 0, and -1500 ms gives -1 because C# rounds toward
                // zero.
                m_ActualTimeMS = value;
                m_ActualTime = value / 1000;
            }
        }
        /// <summary>
        /// Stored as given; nothing here computes it from ExpectedTime and ActualTime.
        /// </summary>
        public int TimePercentageDifference
        {
            get
            {
                return m_PercentageDifference;
            }

            set
            {
                m_PercentageDifference = value;
            }
        }
        #endregion

        #region ModelInfo
        public int ModelRoomCount
        {
            get
            {
                return m_RoomsCount;
            }
            set
            {
                m_RoomsCount = value;
            }
        }
        public int ModelDoorCount
        {
            get
            {
                return m_DoorsCount;
            }
            set
            {
                m_DoorsCount = value;
            }
        }
        public int ModelWindowCount
        {
            get
            {
                return m_WindowsCount;
            }
            set
            {
                m_WindowsCount = value;
            }
        }
        #endregion

        public void SceneClear()
        {
            m_ObjectsCount = 0;
            m_FacesCount = 0;
            m_RaysCount = 0;
        }

        /// <summary>
        /// Zeroes both the millisecond field and the derived second field, so the two stay
        /// consistent after a reset.
        /// </summary>
        public void TimeClear()
        {
            m_ExpectedTime = 0;
            m_ActualTime = 0;
            m_ActualTimeMS = 0;
            m_PercentageDifference = 0;
        }

        public void ShellClear()
        {
            m_ShellObjectsCount = 0;
            m_ShellFacesCount = 0;
        }

        public void ModelClear()
        {
            m_RoomsCount = 0;
            m_DoorsCount = 0;
            m_WindowsCount = 0;
        }

        public void FullClear()
        {
            SceneClear();
            TimeClear();
            // Zeroes the shell fields inline, which has the same effect as calling ShellClear.
            m_ShellObjectsCount = 0;
            m_ShellFacesCount = 0;
            ModelClear();
        }

        /// <summary>
        /// Builds four numbered sections, each a header line followed by one tab-indented sub-line
        /// of space-separated values. For example, 3 objects, 12 faces and 1000 rays give a scene
        /// sub-line of 1.1., then the scene label, then 3 12 1000.
        /// </summary>
        public override string ToString()
        {
            // The leading newline starts the report on a fresh line, and every section except the
            // last ends with its own newline.
            string SceneInfo = string.Format("\n" +
                "1.{0}\n\t1.1. {1} {2}\n", Constants.ManagePanel_Info_Scene, Constants.ManagePanel_Info_Scene_OFR, string.Format("{0} {1} {2}", m_ObjectsCount, m_FacesCount, m_RaysCount));

            // Prints ActualTime in whole seconds, not ActualTimeMS, so a run of 2500 ms shows as
            // 2.
            string CalculationInfo = string.Format("2.{0}\n\t2.1. {1} {2}\n", Constants.ManagePanel_Info_Calculation, Constants.ManagePanel_Info_Calculation_T, string.Format("{0} {1} {2}", m_ExpectedTime, m_ActualTime, m_PercentageDifference));

            string ShellInfo = string.Format("3.{0}\n\t3.1. {1} {2}\n", Constants.ManagePanel_Info_Shell, Constants.ManagePanel_Info_Shell_OF, string.Format("{0} {1}", m_ShellObjectsCount, m_ShellFacesCount));

            // No trailing newline, so the report ends right after the window count.
            string ModelInfo = string.Format("4.{0}\n\t4.1. {1} {2}", Constants.ManagePanel_Info_Model, Constants.ManagePanel_Info_Model_RDW, string.Format("{0} {1} {2}", m_RoomsCount, m_DoorsCount, m_WindowsCount));
            return string.Format("{0}{1}{2}{3}",SceneInfo, CalculationInfo , ShellInfo, ModelInfo);
        }
    }
}
