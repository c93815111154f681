namespace GoogleDataRecovery.Helper
{
    /// <summary>
    /// Names of the multi-label analytics reports (category, action, label keys and values).
    /// </summary>
    public class DataAnalystics_Helper
    {
        public enum TypeLabelAnalystics { DataInfo, DataRecover }

        public enum ActionLabelAnalystics { Info_ClickRecover, Click_Recover }

        public enum FourLabelName { Label1, Label2, Label3, Label4 }

        public enum LabeDevie { PC }
    }
}
